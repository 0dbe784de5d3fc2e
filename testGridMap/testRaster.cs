/*
 * Renders one raster layer from SQL Server into c:\temp\prvni.png, and is the method Main in
 * Program calls. The map is configured as in the other tests. A GridGridRenderer, built with an
 * initializer and an empty Style, is then paired with a query over the raster table in a legend
 * node before Draw.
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
	public static class testRaster
	{

		public static void testRasterTransformed()
		{
			MemGridMap testmap = new MemGridMap();

			testmap.Width = 800;
			testmap.Height = 600;

			testmap.ProjectedCoordinateSystem =
				(ProjectedCoordinateSystem)Tordaria.Gis.ReferenceSystemServices.SearchCoordinateSystem.ByAuthorityAndCode(
				"INGR",
				"49",
				"metre");

			// The extent is 2500 units wide and 2000 high, a 1.25 ratio against the 800 by 600
			// image's 1.33.
			testmap.ProjectionExtent = new BoundingBox(-436500, -1139999, -434000, -1137999);
			testmap.NominalScale = 5000;
			testmap.ApplyMapRangeAsSpatialFilter = true;

			testmap.Scale = 15000;

			MemGridMap map = testmap;

			GdoSqlConnection conn = new GdoSqlConnection();
			conn.ConnectionString = "Data Source=localhost; \r\n         " +
									   "Initial Catalog=TEST_RASTRY;\r\n\t\t\t\t " +
									   "Integrated Security = True;\r\n         " +
									   "MultipleActiveResultSets=True";

			conn.Name = "raster maps";
			conn.Open();

			GdoSqlCommand cmd = new GdoSqlCommand();
			cmd.Connection = conn;
			cmd.CommandType = System.Data.CommandType.Text;
			cmd.CommandText = @"select * from [TEST_RASTRY].[dbo].[GR_PORS]";



			// Unlike the vector renderers, this one gets its map and style through properties, and
			// its SpatialFieldName is set to the Geometry column name.
			GridGridRenderer ggr = new GridGridRenderer
			{
				Map = map,
				Style = new Style(),
				SpatialFieldName = "Geometry"
			};



			LegendNode legendNode = map.Legend.CreateLegendNode(cmd, ggr);
			map.Legend.InsertNode(legendNode);



			Bitmap bm = map.Draw();

			bm.Save(@"c:\temp\prvni.png", ImageFormat.Png);
		}
	}
}
