using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// common abstract base class for spatialData database connections
    /// </summary>
    public abstract class SpatialDbConnection : DbConnection
    {
        #region Data

        /// <summary>
        /// Intended state, kept apart from State; SpatialDbCommand reopens the connection when this
        /// says Open while State does not.
        /// </summary>
        protected ConnectionState _xstate;

        public Dictionary<string, Object> Extensions = new Dictionary<string, Object>();
        /// <summary>
        /// Starts as "" and the Name setter rejects null, so Name is never null; EqualParams
        /// compares it.
        /// </summary>
        protected string _connName = "";
        

        #endregion

        #region Constructors

        public SpatialDbConnection()
        {
        }

        public SpatialDbConnection(string connectionString)
            : this()
        {
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return _connName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("connection name cant be null, please supply valid (not null) name");
                }
                _connName = value;
            }
        }

        /// <summary>
        /// Set by callers to record the state the connection should be in; nothing here syncs it
        /// with State.
        /// </summary>
        public ConnectionState XState
        {
            get { return _xstate; }
            set { _xstate = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Equal when runtime type, Name and ConnectionString all match; current State and XState
        /// are not compared.
        /// </summary>
        public bool EqualParams(SpatialDbConnection anotherConn)
        {

            if (anotherConn == null)
            {
                return false;
            }
            bool g = this.GetType() == anotherConn.GetType()
              && this.Name == anotherConn.Name
              && this.ConnectionString == anotherConn.ConnectionString;

            return g;

        }

        /// <summary>
        /// get spatialData/feature info as datatable, the same as invoking this method
        /// with "FEATURES" string
        /// </summary>
        /// <returns></returns>
        public virtual DataTable GetSpatialSchema()
        {
            // "FEATURES" and "FEATURES_INFO" both route to getFeaturesInfo.
            return GetSpatialSchema("FEATURES");
        }
        /// <summary>
        /// get spatialData/feature info as datatable
        /// </summary>
        /// <param name="tableAlias">spatialData dictionary metadata table alias, e.g.
        /// "FEATURES" to query features tables</param>
        /// <returns></returns>
        public virtual DataTable GetSpatialSchema(string tableAlias)
        {
            // Passes a null filter. The create*Filter helpers index into the array, so
            // implementations must handle null before calling them.
            return GetSpatialSchema(tableAlias, null);
        }
        /// <summary>
        /// get spatialData/feature info as datatable for given spatialData dictionary alias
        /// </summary>
        /// <param name="tableAlias"></param>
        /// <param name="tableRowFilter">string array representattion of tableAlias columns E.g.
        /// for FEATURES alias : string[]{ CATALOG_NAME,SCHEMA_NAME,SHORTTITLE,TYPENAME,TITLE,ABSTRACT,AUTHORITY,BOUNDS,CONTACTINFO,KEYWORDS }
        /// this array will be used for a filter to get wanted sitems
        /// </param>
        /// <returns></returns>
        public virtual DataTable GetSpatialSchema(string tableAlias, string[] tableRowFilter)
        {
            // The open check comes before the alias switch, so a closed connection throws
            // InvalidOperationException even for an unknown alias.
            if (State != ConnectionState.Open)
            {
                throw new InvalidOperationException("cant perform on closed connection");

            }
            // Aliases are matched case-sensitively and must equal the SpatialSchemaTables
            // constants exactly.
            switch (tableAlias)
            {
                case "FEATURES":
                    return getFeaturesInfo(tableRowFilter);
                    
                case "FEATURES_INFO":
                    return getFeaturesInfo(tableRowFilter);
                case "FIELDS":
                    return getFieldsInfo(tableRowFilter);
                case "COORDINATE_SYSTEMS":
                    return getCsInfo(tableRowFilter);
                case "SPATIAL_INDEXES":
                    return getSpatialIndexInfo(tableRowFilter);
                case "SPATIAL_TILE_INDEXES_INFO":
                    return getTileSpatialIndexInfo(tableRowFilter);
                case "SPATIAL_QTREE_INDEXES_INFO":
                    return getQtreeSpatialIndexInfo(tableRowFilter);

                default:
                    throw new ArgumentException("invalid table alias");

            }
        }

        /// <summary>
        /// returns FEATURES info table
        /// </summary>
        /// <returns></returns>
        protected abstract DataTable getFeaturesInfo(string[] tableRowFilter);
        /// <summary>
        /// returns FIELDS info table
        /// </summary>
        /// <returns></returns>
        protected abstract DataTable getFieldsInfo(string[] tableRowFilter);
        /// <summary>
        /// returns COORDINATE_SYSTEMS info table
        /// </summary>
        /// <returns></returns>
        protected abstract DataTable getCsInfo(string[] tableRowFilter);

        /// <summary>
        /// returns SPATIAL_INDEXES info table
        /// </summary>
        /// <returns></returns>
        protected abstract DataTable getSpatialIndexInfo(string[] tableRowFilter);
        /// <summary>
        /// returns SPATIAL_TILE_INDEXES_INFO info table
        /// </summary>
        /// <returns></returns>
        protected abstract DataTable getTileSpatialIndexInfo(string[] tableRowFilter);
        /// <summary>
        /// returns SPATIAL_QTREE_INDEXES_INFO info table
        /// </summary>
        /// <returns></returns>
        protected abstract DataTable getQtreeSpatialIndexInfo(string[] tableRowFilter);

        /// <summary>
        /// spatialData version of filter used for querying FEATURE_INFO
        /// </summary>
        /// <param name="rowFilterArray">10 elements original rowFilter array use for querying spatialData dictionarymust be exact 10 items array 
        /// null or Empty stringIf elements are set to null or empty string - they are skipped
        /// 10 array elements represent FEATURE_INFO view fields</param>
        /// <returns></returns>
        protected string createFeatureInfoFilter(string[] rowFilterArray)
        {
            // Positions map to columns in fixed order: 0 FEATURE_CATALOG, 1 FEATURE_SCHEMA, 2
            // FEATURE_NAME, 3 FEATURE_TYPE, 4 TITLE, 5 ABSTRACT, 6 AUTHORITY, 7 BOUNDS, 8
            // CONTACTINFO, 9 KEYWORDS. Null or empty entries are skipped. Example: {"C", null,
            // "roads", "", ...} gives "FEATURE_CATALOG = 'C' AND FEATURE_NAME = 'roads'". If every
            // entry is empty the result is "", meaning no filter.
            string strSimpleFilterWhere = "";
            // The length must be exactly 10; a null array throws NullReferenceException here.
            if (rowFilterArray.Length != 10)
            {
                throw new System.ArgumentException("filter must be exact 10 elements array");
            }
            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_CATALOG", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_SCHEMA", rowFilterArray[1]);
            }
            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_NAME", rowFilterArray[2]);
            }
            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_TYPE", rowFilterArray[3]);
            }

            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "TITLE", rowFilterArray[4]);
            }
            if (rowFilterArray[5] != null && rowFilterArray[5] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "ABSTRACT", rowFilterArray[5]);
            }
            if (rowFilterArray[6] != null && rowFilterArray[6] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "AUTHORITY", rowFilterArray[6]);
            }
            if (rowFilterArray[7] != null && rowFilterArray[7] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "BOUNDS", rowFilterArray[7]);
            }
            if (rowFilterArray[8] != null && rowFilterArray[8] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "CONTACTINFO", rowFilterArray[8]);
            }
            if (rowFilterArray[9] != null && rowFilterArray[9] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "KEYWORDS", rowFilterArray[9]);
            }

            return strSimpleFilterWhere;
        }
        /// <summary>
        /// spatialData version of filter used for querying FIELDS
        /// </summary>
        /// <param name="rowFilterArray">7 elements original rowFilter array use for querying spatialData dictionarymust be exact 7 items array 
        /// null or Empty stringIf elements are set to null or empty string - they are skipped
        /// 7 array elements represent FIELDS view fields</param>
        /// <returns></returns>
        protected string createFieldsInfoFilter(string[] rowFilterArray)
        {
            // Positions map to FEATURE_CATALOG, FEATURE_SCHEMA, FEATURE_NAME, FIELD_NAME, TITLE,
            // DOMAIN_GEOMETRY_TYPE and COORDINATESYSTEM_ID in that order. Empty entries are
            // skipped, and an all-empty array gives "".
            string strSimpleFilterWhere = "";
            // The length must be exactly 7.
            if (rowFilterArray.Length != 7)
            {
                throw new System.ArgumentException("filter must be exact 7 elements array");
            }
            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_CATALOG", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_SCHEMA", rowFilterArray[1]);
            }
            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_NAME", rowFilterArray[2]);
            }
            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FIELD_NAME", rowFilterArray[3]);
            }

            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "TITLE", rowFilterArray[4]);
            }
            if (rowFilterArray[5] != null && rowFilterArray[5] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "DOMAIN_GEOMETRY_TYPE", rowFilterArray[5]);
            }
            if (rowFilterArray[6] != null && rowFilterArray[6] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "COORDINATESYSTEM_ID", rowFilterArray[6]);
            }
            return strSimpleFilterWhere;
        }

        /// <summary>
        /// spatialData version of filter used for querying coordinate system info
        /// </summary>
        /// <param name="rowFilterArray">
        /// 2 elements original rowFilter array use for querying spatialData dictionarymust be exact 2 items array 
        /// null or Empty stringIf elements are set to null or empty string - they are skipped
        /// 2 array elements represent  CoordinateSystems columns
        /// </param>
        /// <returns></returns>
        protected string createCoordSystemInfoFilter(string[] rowFilterArray)
        {
            // No length check here: the array needs at least 2 entries, fewer throw
            // IndexOutOfRangeException, and extra entries are ignored.
            string strSimpleFilterWhere = "";

            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "COORDINATESYSTEM_ID", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "COORDINATESYSTEM_INFO", rowFilterArray[1]);
            }

            return strSimpleFilterWhere;
        }

        /// <summary>
        /// spatialData version of filter used for querying spatial_indexes
        /// </summary>
        /// <param name="rowFilterArray">
        /// 5 elements original rowFilter array use for querying spatialData dictionarymust be exact 5 items array 
        /// null or Empty stringIf elements are set to null or empty string - they are skipped
        /// 5 array elements represent  Spatial_Index columns
        /// </param>
        /// <returns></returns>
        protected string createSpatialIndexInfoFilter(string[] rowFilterArray)
        {
            // Needs at least 5 entries, mapped to FEATURE_CATALOG, FEATURE_SCHEMA, FEATURE_NAME,
            // FIELD_NAME and SPATIAL_INDEX_TYPE; extra entries are ignored.
            string strSimpleFilterWhere = "";

            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_CATALOG", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_SCHEMA", rowFilterArray[1]);
            }
            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_NAME", rowFilterArray[2]);
            }
            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FIELD_NAME", rowFilterArray[3]);
            }


            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "SPATIAL_INDEX_TYPE", rowFilterArray[4]);
            }
            return strSimpleFilterWhere;
        }
        /// <summary>
        /// spatialData version of filter used for querying tile_spatial_indexes_info
        /// </summary>
        /// <param name="rowFilterArray">
        /// 7 elements original rowFilter array use for querying spatialData dictionarymust be exact 7 items array 
        /// null or Empty stringIf elements are set to null or empty string - they are skipped
        /// 7 array elements represent  Tile_Spatial_Index columns
        /// </param>
        /// <returns></returns>
        protected string createTileSpatialIndexInfoFilter(string[] rowFilterArray)
        {
            // Needs at least 7 entries; the last three map to TILE_FIELD_NAME, TILE_FN_NAME and
            // FILTER_OPTIONS, and extra entries are ignored.
            string strSimpleFilterWhere = "";

            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_CATALOG", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_SCHEMA", rowFilterArray[1]);
            }
            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FEATURE_NAME", rowFilterArray[2]);
            }
            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FIELD_NAME", rowFilterArray[3]);
            }


            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "TILE_FIELD_NAME", rowFilterArray[4]);
            }
            if (rowFilterArray[5] != null && rowFilterArray[5] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "TILE_FN_NAME", rowFilterArray[5]);
            }
            if (rowFilterArray[6] != null && rowFilterArray[6] != "")
            {
                addParamToSimpleSqlWhere(ref strSimpleFilterWhere, "FILTER_OPTIONS", rowFilterArray[6]);
            }
            return strSimpleFilterWhere;
        }


        /// <summary>
        /// Appends one condition of the form name = 'value'. Single quotes in the value are
        /// doubled, so O'Neil becomes 'O''Neil'. The column name is inserted as given.
        /// </summary>
        protected void addParamToSimpleSqlWhere(ref string strOut, string paramName, string paramValue)
        {
            string safeValue = paramValue == null ? null : paramValue.Replace("'", "''");
            // Only the first condition has no leading AND; later ones are joined with AND.
            if (strOut != "")
            {
                strOut += " AND " + paramName + " = '" + safeValue + "'";
            }
            else
            {
                strOut += paramName + " = '" + safeValue + "'";
            }

        }
        #endregion
    }
}
