/*
 * Wraps a parameter for the spatial command layer by storing name, type, size, source column or
 * value in base-class fields. Every constructor chains to the empty one first. SqlDbType arguments
 * are turned into the DbType the base expects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace Tordaria.Gis.DataServices.GDO.Sqlserver
{
    /// <summary>
    /// Sql Server SqlParameter 
    /// </summary>
    public class GdoSqlParameter : SptlDbParameter
    {
       public GdoSqlParameter()
       {
       }


       public GdoSqlParameter(string parameterName, SqlDbType dbType, int size, string sourceColumn):this()
       {
           _parameterName = parameterName;
            // A throwaway SqlParameter maps the SqlDbType to its matching DbType, e.g.
            // SqlDbType.NVarChar yields DbType.String.
            _dbType = new SqlParameter(parameterName, dbType).DbType;
            _size = size;
            _sourceColumn = sourceColumn;
       }

       public GdoSqlParameter(string parameterName, Object value)
           : this()
       {
           this._parameterName = parameterName;
           // No DbType is assigned here, so _dbType keeps whatever the base holds.
           this._value = value;
       }

       public override DbType DbType
        {
            get
            {
                return _dbType;
            }

            set
            {
                _dbType = value;
            }
        }

       public GdoSqlParameter(string parameterName, SqlDbType dbType):this()
       {
           _parameterName = parameterName;
           // Same mapping as above; size and source column are not assigned.
           _dbType = new SqlParameter(parameterName, dbType).DbType;
       }
    }
}
