/*
 * Abstract base for spatial database connections that adds a name, a separate XState flag, an
 * Extensions dictionary, equality of connection settings and a spatial schema catalogue on top of
 * DbConnection. GetSpatialSchema dispatches a table alias to one of the abstract get*Info methods
 * that subclasses implement, passing the row filter array through unchanged. The protected
 * create*Filter helpers turn such arrays into SQL-style WHERE text by ANDing column = 'value'
 * terms through addParamToSimpleSqlWhere, skipping null or empty elements. FeatureQualifier is a
 * plain holder for a feature's catalog, schema, name and alias.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Data.Common;


namespace Tordaria.Gis.DataServices
{
    public abstract class SpatialDbConnection:DbConnection
    {
        /// <summary>
        /// Starts as an empty string rather than null, and the Name setter keeps it non-null.
        /// </summary>
        protected string _connName = "";
        /// <summary>
        /// Public dictionary that any caller can read or write; nothing in this class reads it.
        /// </summary>
        public Dictionary<string, object> Extensions = new Dictionary<string, object>();
       
        public SpatialDbConnection()
        {
           
        }
        public SpatialDbConnection(string connectionString)
            :this()
        {
           
        }
       
      

        /// <summary>
        /// Null is rejected with ArgumentException, while an empty name is accepted.
        /// </summary>
        public string Name
        { get { return _connName; } set { if (value == null) { throw new ArgumentException("connection name cant be null, please supply valid (not null) name"); } _connName = value; } }
        
        //property over base class state
        protected ConnectionState _xstate;
        /// <summary>
        /// Stored apart from the base State and not changed by anything in this class;
        /// SpatialDbCommand reads it to decide whether to reopen a connection whose State is not
        /// Open.
        /// </summary>
        public ConnectionState XState { get { return _xstate; } set { _xstate = value; } }
       /// <summary>
       /// Equal only for the same runtime type, Name and ConnectionString; state and Extensions are
       /// not compared.
       /// </summary>
       public bool EqualParams(SpatialDbConnection anotherConn)
        {
            if (anotherConn == null)
            {
                return false;
            }
            //compare exactly this type (not base/inherited types)
            if(this.GetType()!= anotherConn.GetType())
            {
                return false;
            }
            if(Name != anotherConn.Name)
            {
                return false;
            }
            if(ConnectionString!=anotherConn.ConnectionString)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// OLE DB limitted -implements just FEATURES and FEATURES_INFO
        /// </summary>
        /// <returns></returns>
        public virtual DataTable GetSpatialSchema()
       {
           // With no alias, the feature list is returned.
           return GetSpatialSchema("FEATURES"); 
       }

        public virtual DataTable GetSpatialSchema(string tableAlias)
        { 
            // A null row filter is handed to the chosen getter as is.
            return GetSpatialSchema(tableAlias,null);
        }
        public virtual DataTable GetSpatialSchema(string tableAlias, string[] tableRowFilter)
        {
            // Every alias requires an open connection, and the check uses the base State, not
            // XState.
            if (State != ConnectionState.Open)
            {
                throw new InvalidOperationException("cant perform on closed connection");
            }
            switch(tableAlias)
            {
                // FEATURES and FEATURES_INFO both go to getFeaturesInfo, so they return the same
                // table.
                case "FEATURES":
                    return getFeaturesInfo(tableRowFilter);
                case "FEATURES_INFO":
                    return getFeaturesInfo(tableRowFilter);
                case "FIELDS":
                    return getFieldsInfo( tableRowFilter);
                case "COORDINATE_SYSTEMS":
                    return getCsInfo(tableRowFilter);
                case "SPATIAL_INDEXES":
                    return getSpatialIndexInfo(tableRowFilter);
                case "SPATIAL_TILE_INDEXES_INFO":
                    return getTileSpatialIndexInfo(tableRowFilter);
                case "SPATIAL_QTREE_INDEXES_INFO":
                    return getQtreeSpatialIndexInfo(tableRowFilter);
                // Aliases are matched case-sensitively, so "features" throws here.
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

        /// <summary>
        /// Elements map by position to ten columns, FEATURE_CATALOG through KEYWORDS. Example: {"",
        /// "public", "roads", null, ...} gives "FEATURE_SCHEMA = 'public' AND FEATURE_NAME =
        /// 'roads'", and an array with only null or empty elements gives an empty filter.
        /// </summary>
        protected string createFeatureInfoFilter(string[] rowFilterArray)
        {
            string filter = "";
            // The array must have exactly ten elements, even when most of them are empty.
            if(rowFilterArray.Length!=10)
            {
                throw new ArgumentException("filter must be exact 10 elements array");
            }
            //simple AND constructore 
            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_CATALOG", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_SCHEMA", rowFilterArray[1]);
            }
            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_NAME", rowFilterArray[2]);
            }
            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_TYPE", rowFilterArray[3]);
            }
            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "TITLE", rowFilterArray[4]);
            }
            if (rowFilterArray[5] != null && rowFilterArray[5] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "ABSTRACT", rowFilterArray[5]);
            }
            if (rowFilterArray[6] != null && rowFilterArray[6] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "AUTHORITY", rowFilterArray[6]);
            }
            if (rowFilterArray[7] != null && rowFilterArray[7] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "BOUNDS", rowFilterArray[7]);
            }
            if (rowFilterArray[8] != null && rowFilterArray[8] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "CONTACTINFO", rowFilterArray[8]);
            }
            if (rowFilterArray[9] != null && rowFilterArray[9] != "")
            {
                
                addParamToSimpleSqlWhere(ref filter, "KEYWORDS", rowFilterArray[9]);
            }
            return filter;
        }

        /// <summary>
        /// Same scheme with exactly seven positions: index 3 is FIELD_NAME, index 4 is TITLE, and
        /// indexes 5 and 6 are the geometry type and the coordinate system id.
        /// </summary>
        protected string createFieldsInfoFilter(string[] rowFilterArray)
        {
            string filter = "";
            if (rowFilterArray.Length != 7)
            {
                throw new ArgumentException("filter must be exact 7 elements array");
            }
            //simple AND constructore 
            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_CATALOG", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_SCHEMA", rowFilterArray[1]);
            }
            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_NAME", rowFilterArray[2]);
            }
            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FIELD_NAME", rowFilterArray[3]);
            }
            if (rowFilterArray[4] != null && rowFilterArray[4] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "TITLE", rowFilterArray[4]);
            }
            if (rowFilterArray[5] != null && rowFilterArray[5] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "DOMAIN_GEOMETRY_TYPE", rowFilterArray[5]);
            }
            if (rowFilterArray[6] != null && rowFilterArray[6] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "COORDINATESYSTEM_ID", rowFilterArray[6]);
            }
            
            return filter;
        }

        /// <summary>
        /// There is no length check: indexes 0 and 1 are read, so a shorter array throws
        /// IndexOutOfRangeException and extra elements are ignored.
        /// </summary>
        protected string createCoordSystemInfoFilter(string[] rowFilterArray)
        {
            string filter = "";
            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "COORDINATESYSTEM_ID", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "COORDINATESYSTEM_INFO", rowFilterArray[1]);
            }
            return filter;
        }

        /// <summary>
        /// Reads five positions, where the last, index 4, filters on SPATIAL_INDEX_TYPE; a shorter
        /// array throws IndexOutOfRangeException.
        /// </summary>
        protected string createSpatialIndexInfoFilter(string[] rowFilterArray)
        {
            string filter = "";
            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_CATALOG", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_SCHEMA", rowFilterArray[1]);
            }
            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_NAME", rowFilterArray[2]);
            }
            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FIELD_NAME", rowFilterArray[3]);
            }
            if ((rowFilterArray[4] != null && rowFilterArray[4] != ""))
            {
                addParamToSimpleSqlWhere(ref filter, "SPATIAL_INDEX_TYPE", rowFilterArray[4]);
            }

            return filter;
        }

        /// <summary>
        /// Reads seven positions: indexes 4 to 6 add TILE_FIELD_NAME, TILE_FN_NAME and
        /// FILTER_OPTIONS to the catalog, schema, feature and field terms.
        /// </summary>
        protected string createTileSpatialIndexInfoFilter(string[] rowFilterArray)
        {
            string filter = "";
            if (rowFilterArray[0] != null && rowFilterArray[0] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_CATALOG", rowFilterArray[0]);
            }
            if (rowFilterArray[1] != null && rowFilterArray[1] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_SCHEMA", rowFilterArray[1]);
            }
            if (rowFilterArray[2] != null && rowFilterArray[2] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FEATURE_NAME", rowFilterArray[2]);
            }
            if (rowFilterArray[3] != null && rowFilterArray[3] != "")
            {
                addParamToSimpleSqlWhere(ref filter, "FIELD_NAME", rowFilterArray[3]);
            }
            if ((rowFilterArray[4] != null && rowFilterArray[4] != ""))
            {
                addParamToSimpleSqlWhere(ref filter, "TILE_FIELD_NAME", rowFilterArray[4]);
            }
            if ((rowFilterArray[5] != null && rowFilterArray[5] != ""))
            {
                addParamToSimpleSqlWhere(ref filter, "TILE_FN_NAME", rowFilterArray[5]);
            }
            if ((rowFilterArray[6] != null && rowFilterArray[6] != ""))
            {
                addParamToSimpleSqlWhere(ref filter, "FILTER_OPTIONS", rowFilterArray[6]);
            }
            return filter;
        }
        /// <summary>
        /// Appends one equality term to strOut, prefixing AND unless strOut is still empty, and
        /// doubles single quotes in the value. Example: starting from "" with FEATURE_NAME and
        /// road's gives "FEATURE_NAME = 'road''s'", and a second call with FIELD_NAME and geom adds
        /// " AND FIELD_NAME = 'geom'". A null value yields ''.
        /// </summary>
        protected void addParamToSimpleSqlWhere(ref string strOut, string paramName, string paramValue)
        {
            if (paramValue != null) { paramValue = paramValue.Replace("'", "''"); }
            if (strOut != "") { strOut += " AND " + paramName + " = '" + paramValue + "'"; } else strOut += paramName + " = '" + paramValue + "'";
        }
    }
    /// <summary>
    /// Filled by SpatialDbCommand.parseFeatureQualifierFromLongName; Catalog and Schema stay null
    /// for shorter names, and Alias defaults to an empty string.
    /// </summary>
    public class FeatureQualifier
    {
        public string Catalog;
        public string Schema;
        public string Name;
        public string Alias = "";
    }
}
