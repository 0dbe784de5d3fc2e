using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using Tordaria.Gis.DataServices.Metadata;
using System.Windows.Markup;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// base (usable for Vendor specific impl)
    /// implements connection, schema information, fills in schema navigation columns
    /// </summary>
    public abstract class SpatialDbConnection : DbConnection
    {
        public Dictionary<string, object> Extensions = new Dictionary<string, object>();

        protected string _connName = "";

        public SpatialDbConnection() : base()
        {
        }

        /// <summary>
        /// abstract as dependent on connection handler
        /// </summary>
        public abstract ConnectionState XState { get; set; }

        public SpatialDbConnection(string connectionString) : this()
        {
        }

        public string Name
        {
            get { return _connName; }
            set
            {
                if (value == null)
                    throw new ArgumentException("connection name cant be null, please supply valid (not null) name");

                _connName = value;
            }
        }

        public bool EqualParams(SpatialDbConnection anotherConn)
        {
            if (anotherConn == null)
                return false;

            return GetType() == anotherConn.GetType()
                && Name == anotherConn.Name
                && ConnectionString == anotherConn.ConnectionString;
        }

        #region Methods implementing schema information retrieval
        /// <summary>
        /// returns the FEATURES schema table
        /// </summary>
        /// <returns></returns>
        public virtual DataTable GetSpatialSchema()
        {
            return GetSpatialSchema("FEATURES");
        }

        public virtual DataTable GetSpatialSchema(string tableAlias)
        {
            return GetSpatialSchema(tableAlias, null);
        }

        /// <summary>
        /// for current schema
        /// 
        ///	tableAlias			short alias for table (proxy) describing required info
        ///	COORDINATE_SYSTEMS	table describing spatial reference systems
        ///	FIELDS				table describing catalog of data fields and parameters
        ///	FEATURES			table describing available spatial data sets and 
        ///						their spatial and thematic content
        ///	SPATIAL_INDEXES		table showing available spatial indexes on tables and views
        /// 
        /// tableRowFilter is an array of column filters that will be used to query specific information from the selected schema (tableAlias refers to a schema).
        /// For example, the following query might be performed when working with the FEATURES schema:
        /// 0   FEATURE_CATALOG
        /// 1   FEATURE_SCHEMA
        /// 2   FEATURE_NAME
        /// 3   FEATURE_TYPE
        /// 4   TITLE
        /// 5   ABSTRACT
        /// 6   AUTHORITY
        /// 7   BOUNDS
        /// 8   CONTACTINFO
        /// 9   KEYWORDS
        /// 
        /// In this case, tableRowFilter should be a 10-element array. For example, the following code shows how to specify a filter for FEATURES with a FEATURE_NAME value of "Counties" and a FEATURE_TYPE of "TABLE" 
        ///		DataTable dt = DbCnx.GetSpatialSchema("FEATURES_INFO", new string[] { null, null, "Counties", "TABLE", null, null, null, null, null, null});
        /// 
        /// 0   FEATURE_CATALOG
        /// 1   FEATURE_SCHEMA
        /// 2   FEATURE_NAME
        /// 3   FIELD_NAME
        /// 4   TITLE
        /// 5   DOMAIN_GEOMETRY_TYPE
        /// 6   COORDINATESYSTEM_ID
        /// 
        ///	if tableRowFilter is not null and contains a non-null, non-empty element this is filter on return DataTable according element content.
        ///	The filter maps directly on the database tables storing the schema information.
        /// 
        /// </summary>
        /// <param name="tableAlias"></param>
        /// <param name="tableRowFilter"></param>
        /// <returns></returns>
        public virtual DataTable GetSpatialSchema(string tableAlias, string[] tableRowFilter)
        {
            if (State != System.Data.ConnectionState.Open)
                throw new InvalidOperationException("cant perform on closed connection");

            switch (tableAlias)
            {
                case SpatialSchemaTables.Features:
                    return getFeaturesInfo(tableRowFilter);
                case SpatialSchemaTables.FeaturesInfo:
                    return getFeaturesInfo(tableRowFilter);
                case SpatialSchemaTables.Fields:
                    return getFieldsInfo(tableRowFilter);
                case SpatialSchemaTables.CoordinateSystemsInfo:
                    return getCsInfo(tableRowFilter);
                case SpatialSchemaTables.SpatialIndexes:
                    return getSpatialIndexInfo(tableRowFilter);
                case "SPATIAL_TILE_INDEXES_INFO":
                    return getTileSpatialIndexInfo(tableRowFilter);
                case "SPATIAL_QTREE_INDEXES_INFO":
                    return getQtreeSpatialIndexInfo(tableRowFilter);
                default:
                    throw new ArgumentException("invalid table alias");
            }
        }

        protected abstract DataTable getFeaturesInfo(string[] tableRowFilter);
        protected abstract DataTable getFieldsInfo(string[] tableRowFilter);
        protected abstract DataTable getCsInfo(string[] tableRowFilter);
        protected abstract DataTable getSpatialIndexInfo(string[] tableRowFilter);
        protected abstract DataTable getTileSpatialIndexInfo(string[] tableRowFilter);
        protected abstract DataTable getQtreeSpatialIndexInfo(string[] tableRowFilter);

        protected string createFeatureInfoFilter(string[] rowFilterArray)
        {
            string strOut = "";

            if (rowFilterArray.Length != 10)
                throw new ArgumentException("filter must be exact 10 elements array");

            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_CATALOG", rowFilterArray[0]);

            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_SCHEMA", rowFilterArray[1]);

            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_NAME", rowFilterArray[2]);

            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_TYPE", rowFilterArray[3]);

            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
                addParamToSimpleSqlWhere(ref strOut, "TITLE", rowFilterArray[4]);

            if (rowFilterArray[5] != null && rowFilterArray[5] != "")
                addParamToSimpleSqlWhere(ref strOut, "ABSTRACT", rowFilterArray[5]);

            if (rowFilterArray[6] != null && rowFilterArray[6] != "")
                addParamToSimpleSqlWhere(ref strOut, "AUTHORITY", rowFilterArray[6]);

            if (rowFilterArray[7] != null && rowFilterArray[7] != "")
                addParamToSimpleSqlWhere(ref strOut, "BOUNDS", rowFilterArray[7]);

            if (rowFilterArray[8] != null && rowFilterArray[8] != "")
                addParamToSimpleSqlWhere(ref strOut, "CONTACTINFO", rowFilterArray[8]);

            if (rowFilterArray[9] != null && rowFilterArray[9] != "")
                addParamToSimpleSqlWhere(ref strOut, "KEYWORDS", rowFilterArray[9]);

            return strOut;
        }

        protected string createFieldsInfoFilter(string[] rowFilterArray)
        {
            string strOut = "";

            if (rowFilterArray.Length != 7)
                throw new ArgumentException("filter must be exact 7 elements array");

            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_CATALOG", rowFilterArray[0]);

            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_SCHEMA", rowFilterArray[1]);

            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_NAME", rowFilterArray[2]);

            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
                addParamToSimpleSqlWhere(ref strOut, "FIELD_NAME", rowFilterArray[3]);

            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
                addParamToSimpleSqlWhere(ref strOut, "TITLE", rowFilterArray[4]);

            if (rowFilterArray[5] != null && rowFilterArray[5] != "")
                addParamToSimpleSqlWhere(ref strOut, "DOMAIN_GEOMETRY_TYPE", rowFilterArray[5]);

            if (rowFilterArray[6] != null && rowFilterArray[6] != "")
                addParamToSimpleSqlWhere(ref strOut, "COORDINATESYSTEM_ID", rowFilterArray[6]);

            return strOut;
        }

        protected string createCoordSystemInfoFilter(string[] rowFilterArray)
        {
            string strOut = "";

            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
                addParamToSimpleSqlWhere(ref strOut, "COORDINATESYSTEM_ID", rowFilterArray[0]);

            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
                addParamToSimpleSqlWhere(ref strOut, "COORDINATESYSTEM_INFO", rowFilterArray[1]);

            return strOut;
        }

        /// <summary>
        /// [FEATURE_CATALOG], [FEATURE_SCHEMA], [FEATURE_NAME], [FIELD_NAME], [SPATIAL_INDEX_TYPE]
        /// </summary>
        /// <param name="rowFilterArray"></param>
        /// <returns></returns>
        protected string createSpatialIndexInfoFilter(string[] rowFilterArray)
        {
            string strOut = "";

            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_CATALOG", rowFilterArray[0]);

            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_SCHEMA", rowFilterArray[1]);

            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_NAME", rowFilterArray[2]);

            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
                addParamToSimpleSqlWhere(ref strOut, "FIELD_NAME", rowFilterArray[3]);

            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
                addParamToSimpleSqlWhere(ref strOut, "SPATIAL_INDEX_TYPE", rowFilterArray[4]);

            return strOut;
        }

        protected string createTileSpatialIndexInfoFilter(string[] rowFilterArray)
        {
            string strOut = "";

            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_CATALOG", rowFilterArray[0]);

            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_SCHEMA", rowFilterArray[1]);

            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
                addParamToSimpleSqlWhere(ref strOut, "FEATURE_NAME", rowFilterArray[2]);

            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
                addParamToSimpleSqlWhere(ref strOut, "FIELD_NAME", rowFilterArray[3]);

            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
                addParamToSimpleSqlWhere(ref strOut, "TILE_FIELD_NAME", rowFilterArray[4]);

            if (rowFilterArray[5] != null && rowFilterArray[5] != "")
                addParamToSimpleSqlWhere(ref strOut, "TILE_FN_NAME", rowFilterArray[5]);

            if (rowFilterArray[6] != null && rowFilterArray[6] != "")
                addParamToSimpleSqlWhere(ref strOut, "FILTER_OPTIONS", rowFilterArray[6]);

            return strOut;
        }

        protected void addParamToSimpleSqlWhere(ref string strOut, string paramName, string paramValue)
        {
            string escapedValue = (paramValue ?? "").Replace("'", "''");

            if (strOut != "")
                strOut = strOut + " AND " + paramName + " = '" + escapedValue + "'";
            else
                strOut = strOut + paramName + " = '" + escapedValue + "'";
        }
        #endregion Methods implementing schema information retrieval
    }
}
