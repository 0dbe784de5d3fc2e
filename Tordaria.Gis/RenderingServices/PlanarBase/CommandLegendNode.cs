/*
 * Draws the rows of a database command on the map through the node's renderers. Setting Data first
 * registers the command and its connection in the shared document, so equal commands and
 * same-named connections are reused, and then checks the command's spatial metadata. RenderData
 * can add the map extent as a filter parameter, transformed into each geometry field's reference
 * system. It then runs the command and passes each row's geometry to every renderer in list order.
 */
using System;
using System.Collections.Generic;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.DataServices;
using System.Data.Common;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using System.Data;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using System.Xml.Serialization;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class CommandLegendNode : DataLegendNodeBase
    {
        /// <summary>
        /// The command whose rows are drawn; it may be swapped for an equal command that the
        /// document already holds.
        /// </summary>
        protected SpatialDbCommand _data;
        public CommandLegendNode()
            : base()
        {
        }

        public override void RenderData()
        {
            // Throws before the command runs, so a node without renderers never queries the
            // database.
            if (Renderers.Count == 0) throw new ApplicationException("no renderer available to render data");
            prepareRenders();
            if (Legend.Map.ApplyMapRangeAsSpatialFilter)
            {
                SpatialFilterSet sfs = new SpatialFilterSet();
                SpatialFieldMetadata[] sfmlist = _data.GetFeatureMetadata().GeometryFieldsMetadata;

                foreach (SpatialFieldMetadata sfm in sfmlist)
                {
                    SRSTransform trans = Legend.Map.SRSTransformCache.GetTransform(sfm.SRS, true);
                    // One filter entry per geometry field, keyed by field name: a layer with two
                    // geometry columns in different systems gets two boxes, each being the same
                    // map extent expressed in that column's system.
                    sfs.Add(sfm.Name, trans.TransformBox(Legend.Map.ProjectionExtent));
                }
                // The parameter is updated in place when present, so repeated renders don't add a
                // second filter parameter to the command.
                if (_data.Parameters.Contains("Tordaria.Gis.CoarseSpatialFilterSet"))
                    _data.Parameters["Tordaria.Gis.CoarseSpatialFilterSet"].Value = sfs;
                else
                {
                    DbParameter p = _data.CreateParameter();
                    p.ParameterName = "Tordaria.Gis.CoarseSpatialFilterSet";
                    p.Value = sfs;
                    _data.Parameters.Add(p);
                }
            }
            using (SpatialDbDataReader dbr = (SpatialDbDataReader)_data.ExecuteReader())
            {
            // The using block still disposes the reader on this early return.
            if (!dbr.HasRows) return;
            
            while (dbr.Read())
                foreach (RendererBase renderer in Renderers)
                {
                    if (_hasVisualAttributes)
                    {
                        // Keys are copied into a list first so that writing values does not alter
                        // the collection being enumerated; the values are refreshed for every
                        // renderer on every row from the column of the same name.
                        foreach (string key in new List<string>(_visualAttributes.Keys))
                            _visualAttributes[key] = dbr.GetValue(dbr.GetOrdinal(key));
                    }
                    // A DBNull value in the spatial column is not a geometry and is skipped.
                    GeometryBase geom = dbr.GetValue(dbr.GetOrdinal(renderer.SpatialFieldName)) as GeometryBase;
                    if (geom != null)
                        renderer.RenderGeometry(geom);
                }
            }
        }
        public SpatialDbCommand Data
        {
            get
            {
                return _data;
            }
            set
            {
                if (value == null) throw new ArgumentException("Data is null");
                _data = value;
                // May replace _data with the document's equal command, so the metadata below is
                // read from whichever command the node ends up holding.
                resolveCachedItems(_data);
                _featureMetadata = _data.GetFeatureMetadata();
                // _data is already assigned when these checks throw.
                if (_featureMetadata == null) throw new ArgumentException("invalid command, missing spatial metadata");
                if (_featureMetadata.GeometryFieldsMetadata.Length < 1) throw new ArgumentException("invalid command, no geometries found");
                prepareRenders(); 
            }
        }
        protected void resolveCachedItems(SpatialDbCommand cmd)
        {
            // Connections are matched by name: an unknown name is registered, a known name with
            // equal parameters makes the command share the registered connection, and a known name
            // with different parameters throws.
            SpatialDbConnection stmpcon = (SpatialDbConnection)cmd.Connection;
            SpatialDbConnection tmpCon;
            int idx;

            if (DocumentService.Document.DbConnections.ContainsKey(stmpcon.Name))
                tmpCon = DocumentService.Document.DbConnections[stmpcon.Name];
            else
                tmpCon = null;

            if (tmpCon == null)
                DocumentService.Document.DbConnections.Add(stmpcon.Name, stmpcon);
            else
                if (stmpcon.EqualParams(tmpCon))
                    cmd.Connection = tmpCon;
                else
                    throw new ArgumentException("connection pool already contains different connection with name {'" + stmpcon.Name + "'}. Please provide different name");

            // IndexOf finds an equal command already in the document; the node then uses that
            // shared instance, and otherwise cmd is added.
            idx = DocumentService.Document.DbCommands.IndexOf(cmd);
            if (idx >= 0)
                _data = DocumentService.Document.DbCommands[idx];
            else
                DocumentService.Document.DbCommands.Add(cmd);
         }       
    
    }//class CommandLegendNode
}//namespace
