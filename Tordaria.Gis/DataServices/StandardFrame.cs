/*
 * Presents a decoded BitmapFrame as a GridFrame, reading size, pixel format and palette straight
 * from the frame while keeping its own settable geographic bounds.
 */
using Tordaria.Gis.Geometry.GridSupport;
using Tordaria.Gis.Geometry.Support;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace Tordaria.Gis.DataServices
{
    public class StandardFrame : GridFrame
    {
        /// <summary>
        /// Data returns this same object, so callers receive the decoded bitmap itself.
        /// </summary>
        BitmapFrame _frame;
        #region Constructors
        public StandardFrame(BitmapFrame frame, BoundingBox bounds)
        {
            // _bounds comes from GridFrame; Bounds reads and replaces it without touching the
            // frame.
            _bounds = bounds;
            _frame = frame;
        }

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
            get { return _frame;  }
        }
        #endregion
    }
}
