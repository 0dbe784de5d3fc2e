/*
 * Builds test maps with the Tordaria GIS library and renders them to PNG files. Each test method
 * sets up a MemGridMap: pixel size, a projected coordinate system looked up by authority, code and
 * unit, an extent and scales. It then opens a data connection, wraps a query or table in a
 * command, pairs that command with a styled renderer in a legend node, and finally calls Draw and
 * saves the bitmap. The renderers take the map in their constructors, so the map is configured
 * before any layer is added. Main runs only the raster test from testRaster.
 */
using System;
using Tordaria.Gis;
using Tordaria.Gis.Drawing;
using Tordaria.Gis.Drawing.GDIPlus;
using Tordaria.Gis.DataServices.GDO.Sqlserver;
using Tordaria.Gis.DataServices.SHP;
using Tordaria.Gis.RenderingServices;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Tordaria.Gis.ReferenceSystemServices;
using System.Drawing.Imaging;
using System.Drawing;
using System.Data.SqlClient;

using Tordaria.Gis.DataServices;

using Tordaria.Gis.Geometry.Support;

namespace testGridMap
{
   class Program
   {


      /// <summary>
      /// Turns each pair of hex digits into one byte, so "0aFF" gives { 10, 255 }; the length must
      /// be even, since for an odd length the last Substring(i, 2) runs past the end and throws.
      /// </summary>
      public static byte[] StringToByteArray(string hex)
      {
         int NumberChars = hex.Length;
         byte[] bytes = new byte[NumberChars / 2];
         for (int i = 0; i < NumberChars; i += 2)
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
         return bytes;
      }


      static void Main(string[] args)
      {
         testRaster.testRasterTransformed();
      }
      public static void testRenderVectorPolygons()
      {
         MemGridMap testmap = new MemGridMap();

         testmap.Width = 800;
         testmap.Height = 600;

         testmap.ProjectedCoordinateSystem =
             (ProjectedCoordinateSystem)Tordaria.Gis.ReferenceSystemServices.SearchCoordinateSystem.ByAuthorityAndCode(
             "INGR",
             "49",
             "metre");

         // The extent spans 1000 by 1000 metres, drawn into the 800 by 600 pixel image set above.
         testmap.ProjectionExtent = new BoundingBox(866000, 1103000, 867000, 1104000);
         testmap.NominalScale = 5000;
         testmap.ApplyMapRangeAsSpatialFilter = true;

         testmap.Scale = 30000;

         MemGridMap map = testmap;

         GdoSqlConnection conn = new GdoSqlConnection();
         // One connection is opened here and reused by both commands below;
         // MultipleActiveResultSets lets SQL Server keep more than one result set open on a single
         // connection.
         conn.ConnectionString = "Data Source=localhost; \r\n         " +
                                    "Initial Catalog=DS_LHPO_WORK;\r\n\t\t\t\t " +
                                    "Integrated Security = True;\r\n         " +
                                    "MultipleActiveResultSets=True";
         conn.Open();

         GdoSqlCommand cmd = new GdoSqlCommand();
         cmd.Connection = conn;
         cmd.CommandType = System.Data.CommandType.Text;
         cmd.CommandText = @"select * from [DS_LHPO_WORK].[dbo].[F_A_PSK]";



         Style s = new Style();
         s.Enabled = true;
         s.StyleScaleType = StyleScaleType.NominalScale;

         s.Components.Add("Color", System.Drawing.Color.Black);
         s.Components.Add("LineWidth", 2);
         // FromArgb takes alpha first, so alpha 128 fills the polygons green at about half
         // opacity.
         s.Components.Add("FillColor", System.Drawing.Color.FromArgb(128, 50, 255, 50));

         SurfaceGridRenderer sgr = new SurfaceGridRenderer(map, s);

         // Layers are inserted into the legend in this order: polygons first, then labels.
         LegendNode legendNode = map.Legend.CreateLegendNode(cmd, sgr);
         map.Legend.InsertNode(legendNode);

         // A second command is created rather than changing the first, which the polygon legend
         // node was built from.
         cmd = new GdoSqlCommand();
         cmd.Connection = conn;
         cmd.CommandType = System.Data.CommandType.Text;
         cmd.CommandText = @"select * from [DS_LHPO_WORK].[dbo].[F_T_Porostni_skupina]";



         s = new Style();
         s.Enabled = true;
         s.StyleScaleType = StyleScaleType.NominalScale;

         // This style carries font settings instead of line and fill colours, matching the
         // LabelGridRenderer it is passed to.
         s.Components.Add("FontFamilyName", "Arial");
         s.Components.Add("FontSize", 10);
         s.Components.Add("FontStyle", System.Drawing.FontStyle.Regular);
         s.Components.Add("GraphicsUnit", System.Drawing.GraphicsUnit.Point);
         s.Components.Add("FontColor", System.Drawing.Color.Black);

         LabelGridRenderer lgr = new LabelGridRenderer(map, s);

         legendNode = map.Legend.CreateLegendNode(cmd, lgr);
         map.Legend.InsertNode(legendNode);

         System.Drawing.Bitmap bm = map.Draw();

         bm.Save(@"c:\temp\druha.png", ImageFormat.Png);
      }

      private static void testSHP()
      {

         MemGridMap testmap = new MemGridMap();
         testmap.Width = 800;
         testmap.Height = 600;

         testmap.ProjectedCoordinateSystem =
             (ProjectedCoordinateSystem)Tordaria.Gis.ReferenceSystemServices.SearchCoordinateSystem.ByAuthorityAndCode(
             "INGR",
             "49",
             "metre");

         // The box is again 1000 by 1000 units, but with negative coordinates, unlike the positive
         // extent in testRenderVectorPolygons.
         testmap.ProjectionExtent = new BoundingBox(-778000, -978000, -777000, -977000);
         testmap.NominalScale = 5000;
         testmap.ApplyMapRangeAsSpatialFilter = true;

         testmap.Scale = 150000;

         MemGridMap map = testmap;

         ShpConnection conn = new ShpConnection();
         // The SHP connection states its own coordinate system, INGR 49 in metres, the same one
         // the map is set to above.
         conn.ConnectionString = "Data Source=C:\\temp\\GRDS_LCR\\geofond ; \r\n         " +
                                    "CoordinateSystemAuthority=INGR ;\r\n         " +
                                    "CoordinateSystemCode = 49 ;\r\n         " +
                                    "CoordinateStorageUnits = metre ;\r\n         " +
                                    "TextEncoding = 1252";
         conn.Open();

         ShpSelectCommand cmd = new ShpSelectCommand();
         cmd.Connection = conn;
         // TableDirect makes CommandText a table name rather than a query, here a layer read
         // through the SHP connection.
         cmd.CommandType = System.Data.CommandType.TableDirect;
         cmd.CommandText = "lonbpolcr";



         Style s = new Style();
         s.Enabled = true;
         s.StyleScaleType = StyleScaleType.NominalScale;

         s.Components.Add("Color", System.Drawing.Color.Black);
         s.Components.Add("LineWidth", 2);
         s.Components.Add("FillColor", System.Drawing.Color.FromArgb(128, 50, 255, 50));

         SurfaceGridRenderer sgr = new SurfaceGridRenderer(map, s);

         LegendNode legendNode = map.Legend.CreateLegendNode(cmd, sgr);
         map.Legend.InsertNode(legendNode);

         System.Drawing.Bitmap bm = map.Draw();

         bm.Save(@"c:\temp\shp.png", ImageFormat.Png);
      }
   }
}
