using System.Windows.Media;
using System.Windows.Media.Imaging;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.GridSupport
{

    public abstract class GridFrameBase
    {
        protected GridFrameBase()
        { }

        public virtual BoundingBox Bounds { get; set; }

        /// <summary>
        /// Only subclasses assign the image; callers get it read-only.
        /// </summary>
        public BitmapSource Data { get; protected set; }

        // frame geometry in pixels
        public abstract int Width { get; }
        public abstract int Height { get; }

        public abstract PixelFormat PixelFormat { get; }
        /// <summary>
        /// Typed as object, so callers must cast it to the subclass's palette type.
        /// </summary>
        public abstract object Palette { get; }
    }
}
