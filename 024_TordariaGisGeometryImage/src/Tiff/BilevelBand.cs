namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Description of a 1-bit bilevel image band with either white or black as the color of
    /// minimum sample value.
    /// </summary>
    public class BilevelBand : Band
    {
        TiffFaxT6Option _T6Option;
        TiffFaxT4Option _T4Options;
        FillOrderType _fillOrder = FillOrderType.MSB2LSB;

        /// <summary>
        /// The depth is always 1 bit per sample. Fill order and the T6 and T4 options are set to
        /// fixed values here and are not taken from the image.
        /// </summary>
        public BilevelBand(ImageFrame image)
            : base(image, 1)
        {
            _fillOrder = FillOrderType.MSB2LSB;
            _T6Option = TiffFaxT6Option.Compressed;
            _T4Options = TiffFaxT4Option.Encoding2D;
        }

        public FillOrderType FillOrder
        {
            get
            {
                return _fillOrder;
            }
        }

        public TiffFaxT6Option T6Options
        {
            get
            {
                return _T6Option;
            }
        }
    }
}
