/*
 * Presents one decoded bitmap frame as a grid frame. Pixel size, format and palette are read live
 * from the frame. The georeferenced bounds are stored separately and can be replaced.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Tordaria.Gis.Geometry.GridSupport; using Tordaria.Gis.Support; 
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices
{
    public class GridFrame:GridFrameBase 
    {
        BitmapFrame _frame;

        public GridFrame(BitmapFrame frame, BoundingBox bounds)
        {
            _bounds = bounds;
            _frame = frame;
        }

        public override int Height
        {
            // Counts pixels, not map units; the map extent comes from Bounds.
            get { return _frame.PixelHeight; }
        }

        public override int Width
        {
            get { return _frame.PixelWidth; }
        }

        public override PixelFormat PixelFormat
        {
            get
            {
                return _frame.Format;
            }
        }

        public override BoundingBox Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                // Replacing the bounds affects only this frame, not its sibling frames.
                _bounds=value;
            }
        }

        public override object Palette {
            get
            {
                return _frame.Palette;
            }
        }

        public override object Data {
            // Hands out the underlying BitmapFrame itself, so callers read pixels directly from
            // the decoder's frame.
            get {return _frame;}
            }
    }
}
