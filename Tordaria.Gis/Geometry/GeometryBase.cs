/*
 * Abstract root of the geometry classes: new instances report empty and not valid until a subclass
 * changes the flags, and BoundingBox asks the subclass each time.
 */
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
    public abstract class GeometryBase
    {
        protected BoundingBox _envelope;
        protected bool _valid = false;
        protected bool _isEmpty = true;

        public GeometryBase() { }

        public bool IsEmpty
        {
            get { return _isEmpty; } 
        }
        public bool Valid
        {
            get { return _valid; }
        }
        public BoundingBox BoundingBox
        {
            get { return getEnvelope(); }
        }
        internal abstract BoundingBox getEnvelope();

    }

}
