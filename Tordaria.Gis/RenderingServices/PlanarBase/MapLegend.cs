/*
 * Root of a map's legend: it holds the map and the display order, and builds nodes for three kinds
 * of layer source. A database command becomes a command node only after every geometry field has
 * been checked for a transform. An enumerable of geometries, or of objects with a converter,
 * becomes an object node. Each factory attaches the given renderers but does not insert the node;
 * callers add it through InsertNode.
 */
using System.Collections;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class MapLegend : LeafLegendNode
    {
        protected MapBase _map;
        protected DisplayOrder _displayOrder;
        /// <summary>
        /// Leaves the map and the display order null.
        /// </summary>
        public MapLegend() : base() { }
        public MapLegend(MapBase map)
            : base(null, "Legend")
        {
            _map = map;
            _displayOrder = new DisplayOrder(this);
            // The child collection is wired here directly because the base constructor does not
            // set a parent.
            ChildNodes.DisplayOrder = _displayOrder;
            ChildNodes.Parent = this;
        }
        public MapBase Map
        {
            get { return _map; }
        }
        public DisplayOrder DisplayOrder
        {
            get
            {
                return _displayOrder;
            }
        }

        public LegendNode CreateLegendNode(string title)
        {
            // Creates a titled group node with no data.
            return new LeafLegendNode(this, title);
        }

        public LegendNode CreateLegendNode(SpatialDbCommand dsc, params RendererBase[] geomRenderers)
        {
            FeatureMetadata meta = dsc.GetFeatureMetadata();
            if (meta == null) throw new System.ArgumentException("null spatial metadata in SpatialDbCommand, cand append to legend");
            // Fails before any node is built, so an unsupported reference system never registers
            // the command in the document.
            prepareTransforms(meta);
            CommandLegendNode cln = new CommandLegendNode();
            // Setting Data registers the command and its connection in the document and validates
            // its geometry fields.
            cln.Data = dsc;
            cln.Title = meta.Name;
            cln.Renderers = new RendererList(geomRenderers);
            return cln;
        }
        public LegendNode CreateLegendNode(IEnumerable data, FeatureMetadata metadata, params RendererBase[] geomRenderers)
        {
            if (metadata == null) throw new System.ArgumentException("null spatial metadata supplied, cand append to legend");
            LegendNode node;
            // Every element is checked before the node is made; the first non-geometry element
            // throws, and an empty sequence passes.
            foreach (object o in data)
                if (!(o is Tordaria.Gis.Geometry.GeometryBase))
                    throw new System.ArgumentException("IEnumerable must return collection of GeometryBase in this case\r\n                                       otherwise use CreateLegendNode with IConverter parameter");

            // The geometry renderers passed in are attached to this node.
            node = new ObjectLegendNode(null, data, metadata, metadata.Name);
            ((ObjectLegendNode)node).Renderers = new RendererList(geomRenderers);
            return node;
        }
        public LegendNode CreateLegendNode(IEnumerable data, FeatureMetadata metadata, IGeometryConverter converter, params RendererBase[] geomRenderers)
        {
            if (metadata == null) throw new System.ArgumentException("null spatial metadata supplied, cand append to legend");
            // The renderers passed in are attached here as well.
            ObjectLegendNode node = new ObjectLegendNode(null, data, metadata, converter, metadata.Name);
            node.Renderers = new RendererList(geomRenderers);
            return node;
        }
        protected void prepareTransforms(FeatureMetadata m)
        {
            foreach (SpatialFieldMetadata smeta in m.GeometryFieldsMetadata)
            {
                // Throws, naming the layer and the system, when the map's transform cache returns
                // no transform.
                if (Legend.Map.SRSTransformCache.GetTransform(smeta.SRS, true) == null)
                    throw new System.ApplicationException("unsupported coordinate system in " + m.Name + ", system cant find transformation for " + smeta.SRS.Metadata.Name);
            }
        }
    } //class MapLegend
}//namespace
