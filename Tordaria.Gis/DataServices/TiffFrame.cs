using Tordaria.Gis.Geometry.GridSupport;
using Tordaria.Gis.Geometry.Support;
using System.Windows.Media;
using Tordaria.Gis.Imaging.Tiff;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// Wraps one frame decoded by the project's TIFF decoder as a grid frame.
    /// </summary>
    public class TiffFrame : GridFrame
    {
        BlockBitmapSource _frame;
        #region Constructors
        
        public TiffFrame(BlockBitmapSource frame, BoundingBox bounds)
        {
            _frame = frame;
            _bounds = bounds;
        }
        #endregion

        #region Overrides
        public override int Height
        {
            get { return _frame.PixelHeight; }
        }

        public override int Width
        {
            get { return _frame.PixelWidth; }
        }

        public override PixelFormat PixelFormat
        {
            // The frame's format: a bilevel page decoded as 8 bits is Indexed8, not the
            // metadata's BlackWhite.
            get { return _frame.Format; }
        }

        public override BoundingBox Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public override object Palette
        {
            get { return _frame.Palette; }
        }
        public override object Data
        {
            // Hands out the decoder frame itself, so callers must cast to BlockBitmapSource.
            get { return _frame;  }
        }


        #endregion
    }
}
