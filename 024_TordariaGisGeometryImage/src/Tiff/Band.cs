/*
 * Holds the bit depth of one band of an image frame and, while being constructed, builds one Block
 * for each strip or tile offset recorded in the frame's directory. The constructor checks the
 * depth, stores the frame and then calls readBlocks. As a result, a subclass constructor body
 * already sees a filled Blocks array. Decoders walk Blocks to find the byte ranges they must read
 * for the band.
 */
namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// This class represents a <see cref="ImageFrame">ImageFrame's</see>
    /// band
    /// <para>
    /// A band might be an instance of one of these classes:
    /// </para>
    /// <list type="bullet">
    /// <item>
    /// <description><see cref="BilevelBand"/></description>
    /// </item>
    /// <item>
    /// <description><see cref="GrayscaleBand"/></description>
    /// </item>
    /// <item>
    /// <description><see cref="ColorMapBand"/></description>
    /// </item>
    /// </list>
    /// </summary>
    public abstract class Band 
    {
        protected int _bitsPerBand;
        protected ImageFrame _image;
        protected Block[] _blocks;

        public Band(ImageFrame image, int bitsPerSample)
        {
            if( image == null )
                throw new System.ArgumentException( "invalid image" );

            // The two checks together accept 1 or a multiple of 8 up to 48, that is 1, 8, 16, 24,
            // 32, 40 or 48. A depth such as 12 passes the range test but fails the multiple-of-8
            // test.
            if( bitsPerSample < 1 || bitsPerSample > 48 )
                throw new System.ArgumentException("invalid bitPerSample value, must be range (1-48)");

            if( bitsPerSample % 8 != 0 && bitsPerSample != 1 )
                throw new System.ArgumentException("invalid bitPerSample value, if not = 1 then must be modulo of 8");

            _bitsPerBand = bitsPerSample;
            _image = image;
            // readBlocks dereferences _image, so both fields must be assigned before this call.
            readBlocks();
        }

        public int BitsPerBand
        {
            get
            {
                return _bitsPerBand;
            }
        }

        public Block[] Blocks
        {
            get
            {
                return _blocks;
            }
        }


        /// <summary>
        /// The number of blocks equals the entry count of TILEOFFSETS for tiled frames, or of
        /// STRIPOFFSETS otherwise. Each Block keeps just the frame and its index, and looks up its
        /// offset and size in the directory when asked.
        /// </summary>
        private void readBlocks()
        {
            int blocksCount;

            if (_image.IsTiled)
                blocksCount = _image.Ifd.GetTag(TagId.TILEOFFSETS).Count;
            else
                blocksCount = _image.Ifd.GetTag(TagId.STRIPOFFSETS).Count;

            _blocks = new Block[blocksCount];

            for (int i = 0; i < blocksCount; i++)
            {
                _blocks[i] = new Block(_image, i);
            }
        }

    }
}
