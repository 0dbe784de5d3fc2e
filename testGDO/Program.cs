/*
 * Console entry point that exercises spatial data providers. Main runs only the shapefile routine:
 * it opens a connection over a folder, runs a table-direct select on one named layer and reads two
 * records. The other two routines each open a SQL Server spatial connection, round-trip it through
 * XAML, query one table, read the first row's Geometry column and take metadata from the command's
 * Extensions. One of them also attaches a bounding-box filter as a named parameter. Each routine
 * works in the same order: open the connection, bind a command to it, then execute a reader.
 */
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.DataServices.GDO.Sqlserver;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.DataServices.SHP;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
namespace testGDO
{
   class Program
   {
      static void Main(string[] args)
       {
			testSHP();
       }

       private static void testRastry()
       {
           // Integrated Security signs in with the Windows account of the running process, and
           // MultipleActiveResultSets allows more than one open result set on the connection.
           GdoSqlConnection szd_conn_xaml = new GdoSqlConnection()
           {
               ConnectionString = @"Data Source=localhost; 
         Initial Catalog=TEST_RASTRY;
				 Integrated Security = True;
         MultipleActiveResultSets=True"
           };
           GdoSqlConnection szd_conn = szd_conn_xaml;
           szd_conn.Open();
           // Saves the opened connection as XAML text and parses it back into a separate object.
           // Parse throws if the saved markup cannot be read back.
           string szd_conn_xml = XamlWriter.Save(szd_conn);
           object conn_srv_test = XamlReader.Parse(szd_conn_xml);
           GdoSqlCommand szd_comm = new GdoSqlCommand();
           szd_comm.Connection = szd_conn;
           szd_comm.CommandType = System.Data.CommandType.Text;
           szd_comm.CommandText = @"select * from [TEST_RASTRY].[dbo].[GR_PORS]";
           // The first three restriction values name the database, schema and table, matching the
           // query's three-part name. The FEATURES set is given ten values and FIELDS seven.
           System.Data.DataTable f0 = szd_conn.GetSpatialSchema("FEATURES", new string[] { "TEST_RASTRY", "dbo", "GR_PORS", null, null, null, null, null, null, null });
           System.Data.DataTable f1 = szd_conn.GetSpatialSchema("FIELDS", new string[] { "TEST_RASTRY", "dbo", "GR_PORS", null, null, null, null });
           GdoSqlDataReader szd_read = szd_comm.ExecuteReader();
           szd_read.Read();
           // GetOrdinal finds the Geometry column by name, so its position in the select * result
           // does not matter.
           object geomTst = szd_read.GetValue(szd_read.GetOrdinal("Geometry"));
           // Metadata is taken from the command's Extensions only after ExecuteReader has run.
           FeatureMetadata test_prop = (FeatureMetadata)szd_comm.Extensions["FeatureMetadata"];
           string szd_comm_xml = XamlWriter.Save(szd_comm);
       }

       private static void testvektory()
       {
           GdoSqlConnection szd_conn_xaml = new GdoSqlConnection()
           {
               ConnectionString = @"Data Source=localhost; 
         Initial Catalog=DS_LHPO_WORK;
				 Integrated Security = True;
         MultipleActiveResultSets=True"
           };
           GdoSqlConnection szd_conn = szd_conn_xaml;
           szd_conn.Open();
           string szd_conn_xml = XamlWriter.Save(szd_conn);
           object conn_srv_test = XamlReader.Parse(szd_conn_xml);
           GdoSqlCommand szd_comm = new GdoSqlCommand();
           szd_comm.Connection = szd_conn;
           szd_comm.CommandType = System.Data.CommandType.Text;
           szd_comm.CommandText = @"select * from [DS_LHPO_WORK].[dbo].[F_A_PSK]";
           System.Data.DataTable fields_schema = szd_conn.GetSpatialSchema("FIELDS", new string[] { "DS_LHPO_WORK", "dbo", "F_A_PSK", null, null, null, null });

           Tordaria.Gis.DataServices.SpatialFilterSet szd_fs5 = new SpatialFilterSet();
           // The filter is keyed by the first field name from the FIELDS schema. It uses a box
           // whose corner values are -20 and 20.
           szd_fs5.Add(fields_schema.Rows[0]["FIELD_NAME"].ToString(), new BoundingBox(-20d, -20d, 20d, 20d));
           GdoSqlParameter szd_p1 = szd_comm.CreateParameter();
           // The filter reaches the provider as a parameter identified by this name, not as part
           // of the SQL text.
           szd_p1.ParameterName = "Tordaria.Gis.CoarseSpatialFilterSet";
           szd_p1.Value = szd_fs5;
           szd_comm.Parameters.Add(szd_p1);
           GdoSqlDataReader szd_read = szd_comm.ExecuteReader();
           szd_read.Read();
           object geomTst = szd_read.GetValue(szd_read.GetOrdinal("Geometry"));
           FeatureMetadata test_prop = (FeatureMetadata)szd_comm.Extensions["FeatureMetadata"];
           string szd_comm_xml = XamlWriter.Save(szd_comm);
       }

       private static void testSHP()
       {
		   ShpConnection szd_conn_xaml = new ShpConnection()
            {
                ConnectionString = @"Data Source=C:\temp\GRDS_LCR\geofond ; 
         CoordinateSystemAuthority=INGR ;
         CoordinateSystemCode = 49 ;
         CoordinateStorageUnits = metre ;
         TextEncoding = 1252"
           };

		   ShpConnection szd_conn = szd_conn_xaml;
           szd_conn.Open();

		   ShpSelectCommand szd_comm = new ShpSelectCommand();
           szd_comm.Connection = szd_conn;
           // TableDirect makes CommandText a layer name inside the Data Source folder rather than
           // a query.
           szd_comm.CommandType = System.Data.CommandType.TableDirect;
           szd_comm.CommandText = @"lonbpolcr";
           
		 		   ShpDbReader szd_read = szd_comm.ExecuteReader();
           szd_read.Read();
           // The second Read moves to the second record. Neither Read result is checked.
           szd_read.Read();
       }

   }
}
