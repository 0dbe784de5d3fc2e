using System.Collections.Generic;
using System.Drawing;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Description of a color map image band.
    /// </summary>
    public class ColorMapBand : Band
    {

        List<Color> _colorMap;

        /// <summary>
        /// The base constructor has already checked the range and read the blocks. This check also
        /// requires a multiple of 8, so a depth of 1 is rejected here.
        /// </summary>
        public ColorMapBand(ImageFrame image, int bitsPerSample)
            : base(image, bitsPerSample)
        {
            if (bitsPerSample % 8 != 0 || bitsPerSample < 1 || bitsPerSample > 48)
                throw new System.ArgumentException("invalid bps value for color map image");
            prepareColorMap();
            _bitsPerBand = bitsPerSample;
        }

        private void prepareColorMap()
        {
            // the tag holds all red values, then all green, then all blue;
            // values are 16 bits and are shifted down to 8 bits
            _colorMap = new List<Color>();
            
            Tag ifdTag = _image.Ifd.GetTag(TagId.COLORMAP);
            // Number of entries per channel. For example, a tag count of 768 gives 256 colours.
            int halfLenght = ifdTag.Count / 3;
            for (int i = 0; i < halfLenght; i++)
            {
                // Keeping the high byte maps 0xFFFF to 255 and 0x8000 to 128.
                _colorMap.Add(Color.FromArgb(
                    ifdTag.getElementAsInt(i) >> 8,
                    ifdTag.getElementAsInt(i + halfLenght) >> 8,
                    ifdTag.getElementAsInt(i + halfLenght + halfLenght) >> 8)
                    );   
            }
        }
       
        public List<Color> ColorMap
        {
            get
            {
                return _colorMap;
            }
        }


    }
}
