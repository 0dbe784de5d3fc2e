namespace Tordaria.Gis.RenderingServices.PlanarBase {
    using System;
    using System.Collections.Generic;
    using Tordaria.Gis.DataServices.Metadata;
    using Tordaria.Gis.DataServices;
    using Tordaria.Gis.Geometry;
    using Tordaria.Gis.ReferenceSystemServices.Transformations;
    
    /// <summary>
    /// Node has no own DataConnector, data are objects passed  from outer of renderer 
    /// by Data property. Metadata of rendered data can be specified in FeatureMetadata 
    /// class instance. Data must be IEnumerable. Also has GeometryConverter
    /// property to enable specify a way how retrieve GeometryBase instances from rendered
    /// objects.
    /// </summary>
    public class ObjectLegendNode: DataLegendNodeBase {
        /// <summary>
        /// Enumerable object store features
        /// </summary>
        protected System.Collections.IEnumerable _data;
        /// <summary>
        /// instance of GeometryConverter used to convert outer stored data to GeometryBase instance
        /// </summary>
        protected IGeometryConverter _converter;
        /// <summary>
        /// Initializes an ObjectLegendNode with parent node, title, data and feature metadata
        /// </summary>
        /// <param name="parent">instance of LegendNodeBase - parent in tree hierarchy</param>
        /// <param name="data">Enumerable object - object instance that stores features or geometry data
        ///                    to draw</param>
        /// <param name="metadata">describes data structure of rendered data</param>
        /// <param name="title">title of node</param>
        public ObjectLegendNode(LegendNode parent, System.Collections.IEnumerable data, FeatureMetadata metadata, string title):base(parent, title) {
            _nodeType = LegendNodeType.DataNode;
            _data = data;
            _featureMetadata = metadata;
        }
        /// <summary>
        /// Initializes an ObjectLegendNode with parent node, title, data and feature metadata
        /// </summary>
        /// <param name="parent">instance of LegendNodeBase - parent in tree hierarchy</param>
        /// <param name="data">Enumerable object - object instance that stores features or geometry data
        ///                    to draw</param>
        /// <param name="metadata">describes data structure of rendered data</param>
        /// <param name="converter">instance that can convert</param>
        /// <param name="title">title of node</param>
        public ObjectLegendNode(LegendNode parent, System.Collections.IEnumerable data, FeatureMetadata metadata, IGeometryConverter converter, string title)
            : base(parent, title) {
            _nodeType = LegendNodeType.DataNode;
            _data = data;
            _converter = converter;
            _featureMetadata = metadata;

        }
        /// <summary>
        /// Renders data
        /// </summary>
        public override void RenderData() {
            GeometryBase gData;
            Dictionary<string, SRSTransform> transforms = new Dictionary<string, SRSTransform>();
            SRSTransform tF;
            foreach (SpatialFieldMetadata gF in this._featureMetadata.GeometryFieldsMetadata) {
                // Dictionary.Add throws if two geometry fields share a name.
                transforms.Add(gF.Name, Legend.Map.SRSTransformCache.GetTransform(gF.SRS, false));
            }
            foreach(object item in _data) {
                foreach (System.Collections.Generic.KeyValuePair<string, SRSTransform> kvp in transforms) {
                    if (_converter != null)
                        gData = _converter.getGeometry(item, kvp.Key);
                    else gData = (GeometryBase)item;


                    foreach (RendererBase renderer in Renderers) {

                        // For grids the inverse transform is fetched or computed, but only the
                        // geometry is passed to RenderGeometry.
                        if (gData is Grid) { // grids use inverted transform to actually map to map crs
                            if (kvp.Value.IsInversible)
                                tF = kvp.Value.Inverse();
                            else tF = Legend.Map.SRSTransformCache.GetTransform(kvp.Value.Source, true);

                            renderer.RenderGeometry(gData);
                        }
                        else renderer.RenderGeometry(gData);

                    }
                }
            }


        }
      public System.Collections.IEnumerable Data {
         get {
            return _data;
         }
         set {
            // Setting Data re-runs prepareRenders, so invalid renderer field names surface here.
            if(value == null)
               throw new ArgumentException("Data is null");
            _data = value;
            prepareRenders();
         }
      }

      public FeatureMetadata FeatureMetadata {
         get {
            return _featureMetadata;
         }
         set {
            if (value == null)
               throw new ArgumentException("FeatureMetadata is null");
            _featureMetadata = value;
            prepareRenders();
         }
      }

      public IGeometryConverter GeometryConverter {
         get {
            return _converter;
         }
         set {
            if (value == null)
               throw new ArgumentException("GeometryConverter is null");
            _converter = value;
            prepareRenders();
         }
      }
   }
}
