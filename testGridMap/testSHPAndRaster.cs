/*
 * Draws world country outlines from a shapefile together with a raster layer from SQL Server over
 * a whole-world extent, and saves the result to c:\temp\shp-world.png. The map uses EPSG 32662
 * with KeepNorthUp set. Both layers are added as legend nodes on the same map before a single
 * Draw, and the shapefile node is inserted before the raster node.
 */
using System.Linq;
using Tordaria.Gis.RenderingServices;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Tordaria.Gis.Drawing.GDIPlus;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.DataServices.SHP;
using Tordaria.Gis.DataServices.GDO.Sqlserver;
using System.Drawing.Imaging;
using System.Drawing;


namespace testGridMap
{
   public static class testSHPAndRaster
   {
      public static void testSHPAndTransformedRaster()
      {
         MemGridMap testmap = new MemGridMap();

         testmap.KeepNorthUp = true;

         testmap.Width = 800;
         testmap.Height = 400;



         testmap.ProjectedCoordinateSystem =
             (ProjectedCoordinateSystem)Tordaria.Gis.ReferenceSystemServices.SearchCoordinateSystem.ByAuthorityAndCode(
             "EPSG",
             "32662",
             "");

         // The extent spans 360 by 180 degrees, a 2:1 ratio that matches the 800 by 400 pixel size
         // set above.
         testmap.ProjectionExtent = new BoundingBox(-180, -90, 180, 90);
         testmap.NominalScale = 0.000005;
         testmap.ApplyMapRangeAsSpatialFilter = true;

         // Scale evaluates to 0.25, which is 50000 times the NominalScale of 0.000005.
         testmap.Scale = 0.000025 * 10000;

         MemGridMap map = testmap;

         ShpConnection shpconn = new ShpConnection();
         // The shapefile connection declares EPSG 32662 with projdegree storage units, the same
         // coordinate system the map uses.
         shpconn.ConnectionString = "Data Source=C:\\Program Files\\MapWindow\\MapWindow\\Sample Projects\\World\\Shapefiles ; \r\n         " +
                                    "CoordinateSystemAuthority=EPSG ;\r\n         " +
                                    "CoordinateSystemCode = 32662 ;\r\n         " +
                                    "CoordinateStorageUnits = projdegree ;\r\n         " +
                                    "TextEncoding = 1252";

         shpconn.Name = "World data in SHP";
         shpconn.Open();

         ShpSelectCommand shpcmd = new ShpSelectCommand();
         shpcmd.Connection = shpconn;
         shpcmd.CommandType = System.Data.CommandType.TableDirect;
         shpcmd.CommandText = "world_adm0";



         Style s = new Style();
         s.Enabled = true;
         s.StyleScaleType = StyleScaleType.NominalScale;

         s.Components.Add("Color", Color.Gray);
         s.Components.Add("LineWidth", 1);
         // Alpha 128 makes the blue country fill about half transparent.
         s.Components.Add("FillColor", Color.FromArgb(128, 50, 50, 250));

         SurfaceGridRenderer sgr = new SurfaceGridRenderer(map, s);

       


         LegendNode legendNode = map.Legend.CreateLegendNode(shpcmd, sgr);
         map.Legend.InsertNode(legendNode);



         // A separate SQL Server connection supplies the raster layer, so the map mixes layers
         // from two connections.
         GdoSqlConnection conn = new GdoSqlConnection();
         conn.ConnectionString = "Data Source=localhost; \r\n         " +
                                    "Initial Catalog=TEST_RASTRY;\r\n\t\t\t\t " +
                                    "Integrated Security = True;\r\n         " +
                                    "MultipleActiveResultSets=True";

         conn.Name = "Forest raster maps";
         conn.Open();

         GdoSqlCommand cmd = new GdoSqlCommand();
         cmd.Connection = conn;
         cmd.CommandType = System.Data.CommandType.Text;
         cmd.CommandText = @"select * from [TEST_RASTRY].[dbo].[GR_PORS]";




         // The raster renderer gets an empty Style with no components, unlike the styled vector
         // layer above.
         GridGridRenderer ggr = new GridGridRenderer
             {
                Map = map,
                SpatialFieldName = "Geometry",
                Style = new Style()
             };


         
         legendNode = map.Legend.CreateLegendNode(cmd, ggr);
         map.Legend.InsertNode(legendNode);


         //--------------------------------------------------
         Bitmap bm = map.Draw();

         bm.Save(@"c:\temp\shp-world.png", ImageFormat.Png);

      }
   }
}
