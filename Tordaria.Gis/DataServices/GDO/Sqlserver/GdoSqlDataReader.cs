/*
 * Wraps a SQL Server SqlDataReader so that columns named as geometry fields in the command's
 * feature metadata are reported and returned as geometry objects. Most other members pass straight
 * through to the wrapped reader. The constructor collects the geometry field names once.
 * GetDataTypeName, GetFieldType and GetValue then compare each column's name against that list on
 * every call. GetValues and both indexers read through GetValue, so they also yield geometries,
 * and disposing closes the wrapped reader.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Tordaria.Gis.DataServices.Metadata;

// Ado.Net namespaces
using System.Data;
using System.Data.SqlClient;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.DataServices.GDO.Sqlserver
{  
    public class GdoSqlDataReader : SpatialDbDataReader
    {
        #region Fields
        private SqlDataReader _sqlDr;
        private FeatureMetadata _metadata;
        /// <summary>
        /// Turns the stored bytes of a geometry column into a geometry object; one instance serves
        /// every row and column.
        /// </summary>
        private GeometryFactory _gdoF;
        /// <summary>
        /// Names of the geometry columns. List.Contains compares them exactly, so a result column
        /// whose name differs in case from the metadata name is treated as an ordinary column.
        /// </summary>
        private List<string> _gfieldNames;
        #endregion

        #region Constructor
        internal GdoSqlDataReader(GdoSqlCommand command, SqlDataReader dr)
        {
            _sqlDr = dr;
            // The command's Extensions must hold a FeatureMetadata under "FeatureMetadata".
            // Otherwise the cast or the lookup throws, and no reader is made.
            _metadata = (FeatureMetadata)command.Extensions["FeatureMetadata"];
            _gfieldNames = new List<string>();
            // One name is taken from each geometry field's metadata. An empty
            // GeometryFieldsMetadata leaves the list empty, and every column is then passed
            // through unconverted.
            foreach (SpatialFieldMetadata field in _metadata.GeometryFieldsMetadata)
                _gfieldNames.Add(field.Name);
            _gdoF = new GeometryFactory();
        }
        #endregion

        #region DbDataReader implementation

        #region Class properties implementation
        public override int Depth
        {
            // Reports no nesting, whatever the wrapped reader would say.
            get { return 0; }
        }

        public override bool IsClosed
        {
            get { return _sqlDr.IsClosed; }
        }

        public override int RecordsAffected
        {
            get { return _sqlDr.RecordsAffected; }
        }
        #endregion

        #region Class reader methods implementation
        public override void Close()
        {
            _sqlDr.Close();
        }

        public override bool NextResult()
        {
            return _sqlDr.NextResult();
        }

        /// <summary>
        /// Only advances the wrapped reader; geometry conversion happens later, on each GetValue
        /// call.
        /// </summary>
        public override bool Read()
        {
            return _sqlDr.Read();
        }

        public override DataTable GetSchemaTable()
        {
            return _sqlDr.GetSchemaTable();
        }
        #endregion

        #region Class row methods implementation
        public override int FieldCount
        {
            get { return _sqlDr.FieldCount; }
        }
        public override bool HasRows
        {
            get { return _sqlDr.HasRows; }
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return _sqlDr.GetEnumerator();
        }
        public override string GetName(int i)
        {
            return _sqlDr.GetName(i);
        }
        public override string GetDataTypeName(int i)
        {
            // Geometry columns report "Geometry" instead of the server's type name, in step with
            // what GetValue returns.
            if (_gfieldNames.Contains(_sqlDr.GetName(i)))
                return "Geometry";
            return _sqlDr.GetDataTypeName(i);
        }
        public override Type GetFieldType(int i)
        {
            // GeometryBase is reported so that callers building typed columns expect the object
            // GetValue produces rather than a byte array.
            if (_gfieldNames.Contains(_sqlDr.GetName(i)))
                return typeof(GeometryBase);
            return _sqlDr.GetFieldType(i);
        }

        public override object GetValue(int i)
        {
            // The column's stored binary form is handed to the factory; a NULL geometry comes back
            // as DBNull like any other column. The other typed getters, and GetBytes, still return
            // the raw database value.
            if (_gfieldNames.Contains(_sqlDr.GetName(i)) && !_sqlDr.IsDBNull(i))
                return _gdoF.createGeometry(_sqlDr.GetSqlBytes(i).Value);
            return _sqlDr.GetValue(i);
        }

        public override int GetValues(object[] values)
        {
            int i=0;
            // Copies the smaller of the array length and the field count. For example, a 3-slot
            // array over a 5-column row fills columns 0 to 2 and returns 3, while a 7-slot array
            // gets 5 values and keeps its last two slots.
            for (int y = 0; i < values.Length && y < _sqlDr.FieldCount; i++, y++)
            {
                values[i] = GetValue(y);
            }
            return i;
        }

        public override int GetOrdinal(string name)
        {
            return _sqlDr.GetOrdinal(name);
        }

        public override object this[int i]
        {
            get { return GetValue(i); }
        }

        public override object this[string name]
        {
            // The name is resolved to an ordinal on the wrapped reader and then read through
            // GetValue, so lookups by name also convert geometry.
            get { return this[GetOrdinal(name)]; }
        }
        #endregion

        #region Boxing operations implementation
        public override bool GetBoolean(int i)
        {
            return _sqlDr.GetBoolean(i);
        }

        public override byte GetByte(int i)
        {
            return _sqlDr.GetByte(i);
        }

        /// <summary>
        /// Geometry columns come back here as their raw stored bytes.
        /// </summary>
        public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return _sqlDr.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public override char GetChar(int i)
        {
            // Always throws, unlike GetChars below, which delegates.
            throw new NotSupportedException();
        }

        public override long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return _sqlDr.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        public override Guid GetGuid(int i)
        {
            return _sqlDr.GetGuid(i);
        }
        public override Int16 GetInt16(int i)
        {
            return _sqlDr.GetInt16(i);
        }

        public override Int32 GetInt32(int i)
        {
            return _sqlDr.GetInt32(i);
        }

        public override Int64 GetInt64(int i)
        {
            return _sqlDr.GetInt64(i);
        }

        public override float GetFloat(int i)
        {
            return _sqlDr.GetFloat(i);
        }

        public override double GetDouble(int i)
        {
            return _sqlDr.GetDouble(i);
        }

        public override string GetString(int i)
        {
            return _sqlDr.GetString(i);
        }

        public override decimal GetDecimal(int i)
        {
            return _sqlDr.GetDecimal(i);
        }

        public override DateTime GetDateTime(int i)
        {
            return _sqlDr.GetDateTime(i);
        }

        public override bool IsDBNull(int i)
        {
            return _sqlDr.IsDBNull(i);
        }
        #endregion
        #endregion

        #region IDisposable implementation
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose closes the wrapped reader; a call with disposing false does
            // nothing.
            if (disposing)
                try
                {
                    Close();
                }
                catch (Exception objException)
                {
                    // A failure while closing is replaced by a SystemException. Its message keeps
                    // only the original exception's type name and this class's name.
                    throw new SystemException("An exception of type " + objException.GetType() + " was encountered while closing the " + GetType().ToString() + ".");
                }
        }
        #endregion
    }
}
