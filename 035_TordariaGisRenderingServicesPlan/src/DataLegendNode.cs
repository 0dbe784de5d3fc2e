using System.Collections.Generic;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.ReferenceSystems;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.DataServices.Metadata;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class DataLegendNode : LegendNode
    {
        protected SpatialDbCommand _data;

        public DataLegendNode(LegendNode parent, SpatialDbCommand data, string title)
            : base(parent, title)
        {
            
            _nodeType = LegendNodeType.DataNode;

            _data = data;
        }

        public override void RenderData()
        {
            // Each geometry field gets the map bounds changed into its own reference system, so
            // the data source can filter before rows are read.
            if (Legend.Map.ApplyMapRangeAsSpatialFilter)
            {
                //bbox stuff
                Dictionary<string, BoundingBox> bboxDict = new Dictionary<string, BoundingBox>();

                foreach (GeometryFieldMetadata gfm in _data.Metadata.GeometryFieldsMetadata)
                {
                    Tordaria.Gis.ReferenceSystemServices.Transformations.SRSTransform mapToData =
                        Legend.Map.SRSTransformCache.GetTransform(gfm.SRS, true);

                    //transform the map extent bounds to data coordinates
                    BoundingBox bbox = mapToData.TransformBox(Legend.Map.Extent.Bounds);
                    // A duplicate field name throws on Add.
                    bboxDict.Add(gfm.Name, bbox);
                }

                _data.CoarseSpatialFilters = bboxDict;
            }
            
            //Transformation Stuff
            Dictionary<string, ReferenceSystemServices.Transformations.SRSTransform> srsDict = 
                new Dictionary<string,ReferenceSystemServices.Transformations.SRSTransform>();
            // Transforms are looked up once per field before reading, not once per row.
            foreach (GeometryFieldMetadata gfm in _data.Metadata.GeometryFieldsMetadata)
            {
                if (gfm.DomainType == DomainGeometryType.Grid)
                {
                    //should get the bidirectional transform here otherwaise getting 
                    //inverse transform from the transform does not return 
                    //corresponding inverse transform that is used to produce the 
                    //forward transform
                    Tordaria.Gis.ReferenceSystemServices.Transformations.SRSTransform dataToMap =
                        Legend.Map.SRSTransformCache.GetTransform(gfm.SRS, true);
                }
                //transform data to map
                Tordaria.Gis.ReferenceSystemServices.Transformations.SRSTransform transform =
                    Legend.Map.SRSTransformCache.GetTransform(gfm.SRS,false);
                // The key is the column name, which is later looked up by ordinal in each row.
                srsDict.Add(gfm.Name, transform);
            }

            //evaluate SpatialDbCommand with the SpatialDbDataReader
            using (SpatialDbDataReader sdbdr =(SpatialDbDataReader)_data.ExecuteReader())
            {

                //Loop over the rows of the fetched data and render
                while (sdbdr.Read())
                {
                    //and preform the actual transform of each geometry fields of the data row.
                    //using the previously built Srs dictionaries
                    foreach (KeyValuePair<string, ReferenceSystemServices.Transformations.SRSTransform> srs in srsDict)
                    {
                        foreach (Renderer renderer in this.Renderers)
                        {
                            // A null value is neither a Grid nor vector data, so it is skipped.
                            if (sdbdr.GetValue(sdbdr.GetOrdinal(srs.Key)) as GeometryBase is Tordaria.Gis.Geometry.Grid)
                            {
                                //then handle the raster representation

                                ((Grid)sdbdr.GetValue(sdbdr.GetOrdinal(srs.Key))).Transform = srs.Value;
                                // When no inverse can be made, the two-way cached transform for
                                // the source system is used in its place.
                                if (srs.Value.IsInversible)
                                {
                                    ((Grid)sdbdr.GetValue(sdbdr.GetOrdinal(srs.Key))).InverseTransform =
                                        srs.Value.Inverse();
                                }
                                else
                                {
                                    ((Grid)sdbdr.GetValue(sdbdr.GetOrdinal(srs.Key))).InverseTransform =
                                        Legend.Map.SRSTransformCache.GetTransform(srs.Value.Source, true);
                                }
                                // Each renderer in the list gets every geometry field of every
                                // row.
                                renderer.RenderGeometry((Grid)sdbdr.GetValue(sdbdr.GetOrdinal(srs.Key)));
                            }
                            else if (sdbdr.GetValue(sdbdr.GetOrdinal(srs.Key)) is GeometryBase)
                            {
                                //i.e. it is vector data
                                renderer.RenderGeometry(
                                    srs.Value.Transform((GeometryBase)sdbdr.GetValue(
                                    sdbdr.GetOrdinal(srs.Key))));
                            }
                        }
                    }
                }

            }
            
        }

        public  SpatialDbCommand Data
        {
            get
            {
                return _data;
            }
        }
    }
}
