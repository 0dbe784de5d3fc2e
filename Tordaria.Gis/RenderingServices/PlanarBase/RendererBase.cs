/*
 * Base for renderers that draw one geometry at a time onto a map with a style. It keeps the map,
 * the style and the metadata of the geometry field it reads, and derives from them, through the
 * map's transform cache, the transform out of the field's reference system. Subclasses supply the
 * drawing, the renderable test and the geometry domain. CommandLegendNode looks up each row's
 * geometry by SpatialFieldName and calls RenderGeometry.
 */
using System;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public abstract class RendererBase
    {
        protected SpatialFieldMetadata _spatialFieldMetadata;
        protected SRSTransform _forwardTransform;
        protected SRSTransform _reverseTransform;
        protected MapBase _map;
        protected RenderStyle _style;
        protected DomainGeometryType _geometryDomain;
        /// <summary>
        /// Column read from each data row; it stays empty until set directly or through
        /// SpatialFieldMetadata.
        /// </summary>
        protected string _srcSpatialFieldName = "";
        protected RendererBase() { }
        protected RendererBase(MapBase map, RenderStyle style)
        {
            // Both map and style are required here; the parameterless constructor leaves them
            // null.
            if (!(map != null && style != null)) throw new ArgumentException("invalid null map or transform or style");
            _map = map;
            _style = style;
        }
        public virtual void PrepareToRender()
        {
            // Fails for a renderer built without a map or a style; overrides can call this to keep
            // the check.
            if (!(_map != null && _style != null)) throw new ApplicationException("incomplete renreder " + this.ToString() + ", cant continue");
        }
        public string SpatialFieldName
        {
            get { return _srcSpatialFieldName; }
            set
            {
                if (value == "") throw new ArgumentException("SpatialFieldName, null");
                _srcSpatialFieldName = value;
            }
        }
        public SpatialFieldMetadata SpatialFieldMetadata
        {
            get { return _spatialFieldMetadata; }
            set
            {
                if (value == null) throw new ArgumentException("SpatialFieldName, null");
                _spatialFieldMetadata = value;
                // Setting the metadata overwrites any field name set earlier with the metadata's
                // name.
                _srcSpatialFieldName = _spatialFieldMetadata.Name;
                // The forward transform is computed only when a map is already present; otherwise
                // it is left unchanged.
                prepareTransforms();
            }
        }

        public RenderStyle Style
        {
            get { return _style; }
            set
            {
                if (value == null) throw new ArgumentException("invalid null style", "style");
                _style = value;
            }
        }
        protected string _evaluatorStr;
        public virtual string VisualAttributeEvaluator
        {
            get { return _evaluatorStr; }
            set
            {
                if (value != "") parseParameters();
                _evaluatorStr = value;
            }
        }
        protected void parseParameters()
        {
        }
        protected VisualAttributes _visualAttributes;
        public virtual VisualAttributes VisualAttributes
        {
            get { return _visualAttributes; }
            set { _visualAttributes = value; }
        }
        protected DataVisualAttributes _dataVisualAttributes;
        public DataVisualAttributes DataVisualAttributes
        {
            set { _dataVisualAttributes = value; }
        }
        /// <summary>
        /// CommandLegendNode calls this once per row for each non-null geometry.
        /// </summary>
        public abstract void RenderGeometry(GeometryBase geometry);
        public abstract bool IsRenderable(GeometryBase geometry);
        protected abstract MapBase renderMap { set; }
        protected abstract RenderStyle renderStyle { get; set; }

        public abstract DomainGeometryType RendererGeometryDomain { get; }
        protected virtual void prepareTransforms()
        {
            if (_map != null && _spatialFieldMetadata != null) _forwardTransform = _map.SRSTransformCache.GetTransform(_spatialFieldMetadata.SRS, false);
        }
    }
 
} 
