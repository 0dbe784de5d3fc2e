using System.Windows.Media;
using System.Windows.Media.Imaging;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.GridSupport
{

    public abstract class GridFrameBase
    {
        protected GridFrameBase()
        { }

        protected BoundingBox _bounds;
        public virtual BoundingBox Bounds { get { return _bounds; } set { _bounds = value; } }

        /// <summary>
        /// The frame's image, read-only; subclasses hand out their own image object.
        /// </summary>
        public abstract object Data { get; }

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
