using Tordaria.Gis.Geometry.GridSupport;
using Tordaria.Gis.Geometry.Support;
using System.Windows.Media;
using Tordaria.Gis.Imaging.Tiff;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// Wraps one frame decoded by the project's TIFF decoder as a grid frame, so it exposes the
    /// decoder's own metadata-derived pixel format instead of a WPF one.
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
            // Pixel format is mapped from the TIFF metadata on every read, not cached at
            // construction.
            get { return _frame.TiffMetadata.MapPixelFormat(); }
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
