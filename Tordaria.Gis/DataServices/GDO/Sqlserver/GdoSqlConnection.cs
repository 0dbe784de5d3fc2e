using System;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace Tordaria.Gis.DataServices.GDO.Sqlserver
{
    /// <summary>
    /// A connection to a Sqlserver using GDO API
    /// </summary>
    public class GdoSqlConnection : SpatialDbConnection
    {
        SqlConnection _sqlConnection;

        public GdoSqlConnection()
        {
            //Create a inner connection
            _sqlConnection = new SqlConnection();
            //Add it to the customproperties
            this.Extensions.Add("SqlConnection", _sqlConnection);
        }

        public GdoSqlConnection(string connectionString) : this()
        {
            //Set the connection
            _sqlConnection.ConnectionString = connectionString;
        }

        public override void Open()
        {
            _sqlConnection.Open();
        }

        public override void Close()
        {
            _sqlConnection.Close();
        }

        protected override DbCommand CreateDbCommand()
        {
             return CreateCommand();
        }

        public GdoSqlCommand CreateCommand()
        {
            GdoSqlCommand command = new GdoSqlCommand();
            command.Connection = this;
            return command;
        }

        /// <summary>
        /// Gets or sets the string used to open the SQL Database
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return _sqlConnection.ConnectionString;
            }
            set
            {
                //If there is a connection active, recover its state
                //if the new connecitonstring is also valid for the
                //type of connection
                recoverConnectionState(_sqlConnection.State, value);
                _sqlConnection.ConnectionString = value;
            }
        }

        public override string DataSource
        {
            get { return _sqlConnection.DataSource; }
        }

        public override string Database
        {
            get { return _sqlConnection.Database; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            _sqlConnection.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return _sqlConnection.BeginTransaction(isolationLevel);
        }

        public SqlTransaction BeginTransaction()
        {
            return _sqlConnection.BeginTransaction();  
        }

        public override string ServerVersion
        {
            get { return _sqlConnection.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _sqlConnection.State; }
        }

        /// <summary>
        /// Gets or Sets the state of the connection is any between
        /// Open and Closed
        /// </summary>
        public override ConnectionState XState
        {
            get
            {
                //Return the current state
                return this.State;

            }
            set
            {
                //If value is open an connectionstring is when then open
                //the connection. Also if the value is Closed, the only option is to
                //close the connection
                recoverConnectionState(value,  _sqlConnection.ConnectionString);
            }
        }

        /// <summary>
        /// Recreates the connection state by using the given ConnectionstString 
        /// and Connectiion state
        /// </summary>
        /// <param name="connectionStr"></param>
        protected void recoverConnectionState(ConnectionState savedState, string connectionStr)
        {
            //If value is open an connectionstring is when then open
            //the connection. Also if the value is Closed, the only option is to
            //close the connection
             if (savedState == ConnectionState.Open && connectionStr != "")
                _sqlConnection.Open(); 
             else if (savedState == ConnectionState.Closed)
                _sqlConnection.Close();
        }

        protected override DataTable getFeaturesInfo(string[] rowFilterArray)
        {
            string filterString = "";
            if (rowFilterArray != null)
                filterString = createFeatureInfoFilter(rowFilterArray);

            //SQL query for selecting all the Feature of a particular database.
            string query =  "\r\n--Catalog, Schema, Name, Type, Title, Abstract, Authority, Bounds, ContactInfo, Keywords";
            query +=        "\r\nselect * from ";
            query += "\r\n(select t.TABLE_CATALOG as FEATURE_CATALOG,";
            query += "\r\nt.TABLE_SCHEMA as FEATURE_SCHEMA,";
            query +=        "\r\nt.TABLE_NAME as FEATURE_NAME,";
            query +=        "\r\nt.TABLE_TYPE,";
            query +=        "\r\nt.TABLE_NAME as TITLE,";
            query +=        "\r\nIsNull(f.FeatureDescription,'') as ABSTRACT,";
            query +=        "\r\nIsNull(f.FeatureDescription,'') as AUTHORITY,";
            query +=        "\r\nIsNull(f.FeatureDescription,'') as BOUNDS,";
            query +=        "\r\nIsNull(f.FeatureDescription,'') as CONTACTINFO,";
            query +=        "\r\nIsNull(f.FeatureDescription,'') as KEYWORDS";
            query +=        "\r\nfrom INFORMATION_SCHEMA.TABLES t";
            query +=        "\r\njoin  Gfeatures f";
            query +=        "\r\non t.TABLE_NAME = f.FeatureName) t";

            if (filterString != "")
                query += " WHERE " + filterString;

            //Create the DbCommand
            SqlCommand DbCommand = _sqlConnection.CreateCommand();
            DbCommand.CommandType = CommandType.Text;
            DbCommand.CommandText = query;

            //Create DbDataAdapter to get the Dataset with Data
            SqlDataAdapter DbDataAdapter = new SqlDataAdapter();
            DbDataAdapter.SelectCommand = DbCommand;
            DataSet FeatureBaseInfo = new DataSet("FeatureBaseInfo");
            DbDataAdapter.Fill(FeatureBaseInfo, "Features");

            //return the table
            return FeatureBaseInfo.Tables["Features"];
        }

        protected override DataTable getFieldsInfo(string[] rowFilterArray)
        {
            string filterString = "";
            if (rowFilterArray != null)
                filterString = createFieldsInfoFilter(rowFilterArray);

            //SQL query for selecting all the geometry fields of a particular database.
            string query = "\r\n--FEATURE_CATALOG, FEATURE_SCHEMA, FEATURE_NAME, FIELD_NAME, TITLE, ";
            query +=        "\r\n--DOMAIN_GEOMETRY_TYPE, COORDINATESYSTEM_ID";
            query +=        "\r\nselect * from (";
            query +=        "\r\nselect c.TABLE_CATALOG as FEATURE_CATALOG,";
            query +=        "\r\nc.TABLE_SCHEMA as FEATURE_SCHEMA,";
            query +=       "\r\nc.TABLE_NAME as FEATURE_NAME,";
            query +=        "\r\nc.COLUMN_NAME as FIELD_NAME,";
            query +=        "\r\nIsNull(g.FieldDescription,'') as TITLE,";
            query +=        "\r\ng.GeometryType DOMAIN_GEOMETRY_TYPE,";
            query +=        "\r\ng.GCoordSystemGuid as COORDINATESYSTEM_ID";
            query +=        "\r\nfrom INFORMATION_SCHEMA.COLUMNS c";
            query +=        "\r\njoin FieldLookup f";
            query +=       "\r\non f.FeatureName = c.TABLE_NAME and";
            query +=        "\r\nf.FieldName = c.COLUMN_NAME";
            query +=        "\r\njoin  GeometryProperties g";
            query +=        "\r\non f.IndexID = g.IndexID) t";

            if (filterString != "")
                query += " WHERE " + filterString;

            //Create the DbCommand
            SqlCommand DbCommand = _sqlConnection.CreateCommand();
            DbCommand.CommandType = CommandType.Text;
            DbCommand.CommandText = query;

            //Create DbDataAdapter to get the Dataset with Data
            SqlDataAdapter DbDataAdapter = new SqlDataAdapter();
            DbDataAdapter.SelectCommand = DbCommand;
            DataSet FeatureFieldsBaseInfo = new DataSet("FeatureFieldsBaseInfo");
            DbDataAdapter.Fill(FeatureFieldsBaseInfo, "Fields");

            //return the table
            return FeatureFieldsBaseInfo.Tables["Fields"];
        }

        protected override DataTable getCsInfo(string[] rowFilterArray)
        {
            string filterString = "";
            if (rowFilterArray != null)
                filterString = createCoordSystemInfoFilter(rowFilterArray);

            //SQL query for selecting all the coordinate systems of a particular database.
            string query = "\r\n--COORDINATESYSTEM_ID, COORDINATESYSTEM_INFO";
            query +=        "\r\nselect * from (select CSGUID as COORDINATESYSTEM_ID,";
            query +=        "\r\nname + ' ' + description as COORDINATESYSTEM_INFO";
            query +=        "\r\nfrom GCoordSystem) t";

            if (filterString != "")
                query += " WHERE " + filterString;

            //Create the DbCommand
            SqlCommand DbCommand = _sqlConnection.CreateCommand();
            DbCommand.CommandType = CommandType.Text;
            DbCommand.CommandText = query;

            //Create DbDataAdapter to get the Dataset with Data
            SqlDataAdapter DbDataAdapter = new SqlDataAdapter();
            DbDataAdapter.SelectCommand = DbCommand;
            DataSet FeatureCSBaseInfo = new DataSet("FeatureCSBaseInfo");
            DbDataAdapter.Fill(FeatureCSBaseInfo, "CoordinateSystems");

            //return the table
            return FeatureCSBaseInfo.Tables["CoordinateSystems"];
        }

        protected override DataTable getSpatialIndexInfo(string[] rowFilterArray)
        {
            string filterString = "";
            if (rowFilterArray != null)
                filterString = createSpatialIndexInfoFilter(rowFilterArray);

            //SQL query for selecting all the spatial indexes of a particular database.
            string query = "" +
                "\r\nselect * from (" +
                "\r\nselect TABLE_CATALOG as FEATURE_CATALOG," +
                "\r\nTABLE_SCHEMA as FEATURE_SCHEMA," +
                "\r\nTABLE_NAME as FEATURE_NAME," +
                "\r\nCOLUMN_NAME," +
                "\r\ncase" +
                "\r\nwhen " +
                "\r\nexists(select * from GTileIndexes where TABLE_SCHEMA = t.TABLE_SCHEMA and TABLE_NAME = t.TABLE_NAME) and" +
                "\r\n4 = (select count(*) from INFORMATION_SCHEMA.COLUMNS where TABLE_SCHEMA = t.TABLE_SCHEMA and" +
                "\r\n   TABLE_NAME = t.TABLE_NAME and" +
                "\r\n   COLUMN_NAME in (t.COLUMN_NAME + '_xlo'," +
                "\r\n   t.COLUMN_NAME + '_xhi'," +
                "\r\n   t.COLUMN_NAME + '_ylo'," +
                "\r\n   t.COLUMN_NAME + '_yhi')" +
                "\r\n   )" +
                "\r\nthen 'TileAndBoundsIndex'" +
                "\r\nwhen exists(select * from GTileIndexes where TABLE_SCHEMA = t.TABLE_SCHEMA and TABLE_NAME = t.TABLE_NAME)" +
                "\r\nthen 'TileIndex'" +
                "\r\nwhen " +
                "\r\nexists(select * from INFORMATION_SCHEMA.COLUMNS where TABLE_SCHEMA = t.TABLE_SCHEMA and" +
                "\r\n   TABLE_NAME = t.TABLE_NAME and (" +
                "\r\n   t.COLUMN_NAME + '_xlo' = COLUMN_NAME or" +
                "\r\n   t.COLUMN_NAME + '_xhi' = COLUMN_NAME or" +
                "\r\n   t.COLUMN_NAME + '_ylo' = COLUMN_NAME or" +
                "\r\n   t.COLUMN_NAME + '_yhi' = COLUMN_NAME)" +
                "\r\n   )" +
                "\r\nthen 'BoundsIndex'" +
                "\r\nend" +
                "\r\nas SPATIAL_INDEX_TYPE" +
                "\r\nfrom" +
                "\r\n(" +
                "\r\nselect c.TABLE_CATALOG, c.TABLE_SCHEMA, c.TABLE_NAME, c.COLUMN_NAME from INFORMATION_SCHEMA.COLUMNS c" +
                "\r\njoin GFieldMapping g on" +
                "\r\ng.TABLE_NAME = c.TABLE_NAME and" +
                "\r\ng.COLUMN_NAME = c.COLUMN_NAME and" +
                "\r\ng.DATA_SUBTYPE > 0"+
                "\r\n) t" +
                "\r\nwhere t.TABLE_CATALOG = db_name()" +
                "\r\n) t\r\n";

            if (filterString != "")
                query += " WHERE " + filterString;

            //Create the DbCommand
            SqlCommand DbCommand = _sqlConnection.CreateCommand();
            DbCommand.CommandType = CommandType.Text;
            DbCommand.CommandText = query;

            //Create DbDataAdapter to get the Dataset with Data
            SqlDataAdapter DbDataAdapter = new SqlDataAdapter();
            DbDataAdapter.SelectCommand = DbCommand;
            DataSet FeatureSpatialIndexesInfo = new DataSet("FeatureSpatialIndexesInfo");
            DbDataAdapter.Fill(FeatureSpatialIndexesInfo, "SpatialIndexes");

            //return the table
            return FeatureSpatialIndexesInfo.Tables["SpatialIndexes"];
        }

        protected override DataTable getTileSpatialIndexInfo(string[] rowFilterArray)
        {
            string filterString = "";
            if (rowFilterArray != null)
                filterString = createTileSpatialIndexInfoFilter(rowFilterArray);

           //SQL query for selecting all the tile spatial indexes of a particular database.
            string query = ""+
            "\r\nselect * from ("+
            "\r\nselect c.TABLE_CATALOG as FEATURE_CATALOG,"+
            "\r\ngt.TABLE_SCHEMA as FEATURE_SCHEMA,"+
            "\r\ngt.TABLE_NAME as FEATURE_NAME,"+
            "\r\ngt.GEOMETRY_COLUMN_NAME as FIELD_NAME,"+
            "\r\ngt.TILE_COLUMN_NAME as TILE_FIELD_NAME,"+
            "\r\ngt.TILE_TABLE_NAME as TILE_FN_NAME,"+
            "\r\ngt.FILTER_OPTIONS"+
            "\r\nfrom GTileIndexes gt join" +
           "\r\nINFORMATION_SCHEMA.COLUMNS c" +
           "\r\non" +
           "\r\ngt.TABLE_SCHEMA = c.TABLE_SCHEMA and " +
           "\r\ngt.TABLE_NAME = c.TABLE_NAME and" +
           "\r\ngt.GEOMETRY_COLUMN_NAME = c.COLUMN_NAME"+
            "\r\nwhere c.TABLE_CATALOG = db_name()"+
            "\r\n) t\r\n";

            if (filterString != "")
                query += " WHERE " + filterString;

            //Create the DbCommand
            SqlCommand DbCommand = _sqlConnection.CreateCommand();
            DbCommand.CommandType = CommandType.Text;
            DbCommand.CommandText = query;

            //Create DbDataAdapter to get the Dataset with Data
            SqlDataAdapter DbDataAdapter = new SqlDataAdapter();
            DbDataAdapter.SelectCommand = DbCommand;
            DataSet FeatureSpatialIndexesInfo = new DataSet("FeatureSpatialTileIndexesInfo");
            DbDataAdapter.Fill(FeatureSpatialIndexesInfo, "SpatialTileIndexesInfo");

            //return the table
            return FeatureSpatialIndexesInfo.Tables["SpatialTileIndexesInfo"];
        }

        protected override DataTable getQtreeSpatialIndexInfo(string[] rowFilterArray)
        {
            throw new NotSupportedException();
        }
       
    }
}
