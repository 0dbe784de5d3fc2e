namespace Tordaria.Gis.RenderingServices.PlanarBase {
    using System;
    using System.Collections.Generic;
    using Tordaria.Gis.DataServices.Metadata;

    /// <summary>
    /// Base class for all data-bound legend nodes
    /// </summary>
    public abstract class DataLegendNodeBase: LegendNode {
        /// <summary>
        /// Set by prepareRenders once renderers report at least one visual attribute; it is never
        /// cleared there.
        /// </summary>
        protected bool _hasVisualAttributes;
        protected FeatureMetadata _featureMetadata;
        protected RendererList _renderers;
        /// <summary>
        /// visual attributes collected from renderers and their styles
        /// </summary>
        protected DataVisualAttributes _visualAttributes;
        /// <summary>
        /// creates empty base instance
        /// </summary>
        protected DataLegendNodeBase() {
            _renderers = new RendererList();
            _visualAttributes = new DataVisualAttributes();
        }
        /// <summary>
        /// Creates an instace <c>DataLegendNodeBase</c> with specified parent node and title
        /// </summary>
        /// <param name="parent">LegendNodeBase instance - tree parent</param>
        /// <param name="title">title of the node</param>
        protected DataLegendNodeBase(LegendNode parent, string title)
            : base(parent, title) {
                _renderers = new RendererList();
                _visualAttributes = new DataVisualAttributes();
        }
        /// <summary>
        /// Collection of renderers
        /// </summary>
        public RendererList Renderers {
            get { return _renderers; }
            set {
                   if (value == null)
                       throw new ArgumentException("null renderers invalid");
                _renderers = value;
                prepareRenders();
            }
        }

        /// <summary>
        /// Dictionary containing all needed attributes in the form AttributeName,    AttributeValue
        /// </summary>
        public virtual DataVisualAttributes VisualAttributes {
           get {
                return _visualAttributes;
           }
        }
        /// <summary>
        /// Binds each renderer to one geometry field of the feature metadata and merges the visual
        /// attribute names of renderers and styles into one shared dictionary. It does nothing
        /// until metadata is set.
        /// </summary>
        protected virtual void prepareRenders()
        {
            bool found;
            if (_featureMetadata == null)
                return;

            // With several geometry fields the renderer must name its field, because no default
            // can be chosen.
            if (_featureMetadata.GeometryFieldsMetadata.Length > 1)
            {
                foreach (RendererBase item in _renderers)
                {
                    if (item.SpatialFieldName == null || item.SpatialFieldName == "")
                        throw new ArgumentException("renderer(s) for {'" + _featureMetadata.Name + "'} with multiple geometry fields, must supply its SpatialFieldNamethat corresponds to one of feature geometry field names" );
                }

            }
            else if (_featureMetadata.GeometryFieldsMetadata.Length == 1)
            { 
                foreach (RendererBase item in _renderers)
                {
                    // With a single geometry field an empty name is filled with that field. A null
                    // name is not caught here and fails at ToLower.
                    if (item.SpatialFieldName == "")
                        item.SpatialFieldName = _featureMetadata.GeometryFieldsMetadata[0].Name;
                    else if (item.SpatialFieldName.ToLower() != _featureMetadata.GeometryFieldsMetadata[0].Name.ToLower()) 
                        throw new ArgumentException("invalid field name " + item.SpatialFieldName + " specified in renderer.");
                }
            }
            else throw new ArgumentException("invalid input metadata");

            // Names are compared case-insensitively. If two fields differ only by case, the last
            // match wins.
            foreach (RendererBase item in _renderers)
            {
                found = false;
                foreach (SpatialFieldMetadata gF in _featureMetadata.GeometryFieldsMetadata)
                {
                    if (item.SpatialFieldName.ToLower() == gF.Name.ToLower())
                    {
                        found = true;
                        item.SpatialFieldMetadata = gF;
                    }
                }                
                if (!found)
                    throw new ArgumentException("SpatialFieldName:" + item.SpatialFieldName + "not exists in FeatureMetadata");

            }
            foreach (RendererBase renderers in _renderers)
            {
                // PrepareToRender runs before the shared attribute dictionary is attached, so
                // anything it sets in VisualAttributes is merged below.
                renderers.PrepareToRender();
                renderers.DataVisualAttributes = _visualAttributes;
                if (renderers.VisualAttributes != null)
                {
                    if (renderers.VisualAttributes.Count > 0)
                    {
                        foreach (string attr in renderers.VisualAttributes)
                        {
                            if (!_visualAttributes.ContainsKey(attr))
                            {
                                // Only the keys are collected, with null values; existing keys are
                                // left as they are, so names shared by several renderers appear
                                // once.
                                _visualAttributes.Add(attr, null);
                            }
                        }

                    }
                }
                    // renderer and style have descendant class and style must be initialized with specific inherited
                    // style, because of label attributes field, attributes of label's style etc.
                    // therefore are added attributes from specific instance style, not style as property of renderer.
                    // because renderer's style is a ancestor (less) then renderer's specific instance's style.
                foreach (string attr in renderers.Style.VisualAttributes)
                {
                    if (!_visualAttributes.ContainsKey(attr))
                    {
                        _visualAttributes.Add(attr, null);
                    }
                }
                    
            }


            if (_visualAttributes.Count > 0)
                _hasVisualAttributes = true;
        }
   }
}
