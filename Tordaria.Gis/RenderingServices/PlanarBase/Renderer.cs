/*
 * Abstract base for drawing geometries: it holds the map, the display transform and the style that
 * subclasses use in their own RenderGeometry, IsRenderable and domain members. IConverter pulls a
 * geometry out of a data item by the id of its field.
 */
using System;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public abstract class Renderer
    {
        protected MapBase _map;
        protected RenderStyle _style;
        protected DisplayTransformMatrix _transform;
        protected DomainGeometryType _geometryDomain;


        /// <summary>
        /// Leaves map, transform and style null, so Style and DisplayTransform return null until
        /// assigned.
        /// </summary>
        public Renderer()
        {
        }
        public Renderer(MapBase map, DisplayTransformMatrix transform, RenderStyle style)
        {
            // If any of the three is null, it throws before any field is assigned.
            if (map == null || transform == null || style == null)
            {
                throw new ArgumentException("invalid null map or transform or style");
            }
            _map = map;
            _transform = transform;
            _style = style;
        }
        
        public abstract void RenderGeometry(GeometryBase geometry);
        public abstract bool IsRenderable(GeometryBase geometry);

        public RenderStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                // Unlike the parameterless constructor, the setter never lets style become null.
                if (value == null)
                {
                    throw new ArgumentException("invalid null style", "style");
                }
                _style = value;
            }
        }
        /// <summary>
        /// Read-only; only the three-argument constructor gives it a value.
        /// </summary>
        public DisplayTransformMatrix DisplayTransform
        {
            get
            {
                return _transform;
            }
        }

        protected abstract RenderStyle renderStyle { get; set; }

        public abstract DomainGeometryType  RendererGeometryDomain { get; }

    }

    public interface IConverter
    {
        GeometryBase getGeometry(object dataItem,string idOfGeometryField);

    }

}
