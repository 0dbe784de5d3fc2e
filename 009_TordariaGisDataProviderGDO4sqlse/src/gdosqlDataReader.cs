/*
 * Wraps a SqlDataReader and presents columns whose names appear in the supplied list as geometry.
 * GetDataTypeName, GetFieldType and GetValue check the column's name against that list. Matching
 * columns report "Geometry" and GeometryBase, and their raw bytes are turned into objects by the
 * GeometryFactory created with the reader. The indexers and GetValues go through GetValue, so they
 * convert too, while the typed getters and navigation members pass straight to the inner reader.
 * Disposing closes the inner reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;

using Tordaria.Gis.Geometry;
using Tordaria.Gis.Data;
using Tordaria.Gis.Data.GDO;
 

namespace Tordaria.Gis.DataProvider.GDO4sqlserver
{
    //Represents one or more result sets from the execution of a command against a SQL Server database.
    public class gdosqlDataReader: DbDataReader 
    {
        //come from sqlcommand result;
        private SqlDataReader _sqlDr;
        /// <summary>
        /// One factory per reader, reused for every geometry value read.
        /// </summary>
        private GeometryFactory _gdoF;
        /// <summary>
        /// Holds the list instance the command built. A later ExecuteReader on that command builds
        /// a new list, so this one stays as it was. Matching uses exact, case-sensitive string
        /// equality on column names.
        /// </summary>
        private List<string> _gfieldNames;

        internal gdosqlDataReader(SqlDataReader dr, List<string> gfieldNames) 
        {
            _sqlDr = dr;
            _gfieldNames = gfieldNames;
            _gdoF = new GeometryFactory();
        }
        
        //not reader's implelmentation, come from sqldr
        #region BaseDataReader interface
        public override int Depth
        {
            // Always reports 0, without asking the inner reader.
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
        public override void Close()
        {
            _sqlDr.Close();
        }
        public override bool NextResult()
        {
            return _sqlDr.NextResult();
        }
        public override bool Read()
        {
            return _sqlDr.Read();
        }
        public override DataTable GetSchemaTable()
        {
            throw new NotSupportedException();
        }

        public override int FieldCount
        {
            get { return _sqlDr.FieldCount; }
        }

        public override bool HasRows
        {
            get { return _sqlDr.HasRows; }
        }

        public override IEnumerator GetEnumerator()
        {
            return _sqlDr.GetEnumerator();
        }
        #endregion

        #region special implelmentation
        public override string GetName(int i)
        {
            return _sqlDr.GetName(i);
        }
        public override string GetDataTypeName(int i)
        {
            // List.Contains scans the whole list on each call, so the cost of these checks grows
            // with the number of geometry names.
            if (_gfieldNames.Contains(_sqlDr.GetName(i)))
                return "Geometry";
            return _sqlDr.GetDataTypeName(i);
        }
        public override Type GetFieldType(int i)
        {
            if (_gfieldNames.Contains(_sqlDr.GetName(i)))
                return typeof(GeometryBase);
            return _sqlDr.GetFieldType(i);
        }
        
        public override object GetValue(int i)
        {
            if (_gfieldNames.Contains(_sqlDr.GetName(i)))
                return _gdoF.createGeometry(_sqlDr.GetSqlBytes(i));

            return _sqlDr.GetValue(i);
        }
        public override int GetValues(object[] values)
        {
            //copy all column vlaues to given buffer
            int n = 0;
            // n and i advance together, so the number copied is the smaller of the buffer length
            // and FieldCount. A 3-slot buffer on a 5-column row gets columns 0 to 2 and returns 3.
            for (int i = 0; n < values.Length && i < _sqlDr.FieldCount; n++, i++)
                values[n] = GetValue(i);
            return n;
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
            // Resolves the name first, so access by name gets the same geometry conversion as
            // access by index.
            get { return this[GetOrdinal(name)]; }
        }

        public override bool GetBoolean(int i)
        {
            return _sqlDr.GetBoolean(i);
        }

        public override byte GetByte(int i)
        {
            return _sqlDr.GetByte(i);
        }

        public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            // Typed getters such as this one read the inner reader directly, so a geometry column
            // comes back as raw data, not as a converted object.
            return _sqlDr.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public override char GetChar(int i)
        {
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

        public void Dispose()
        {
            // Hides the base parameterless Dispose. It runs the close path below and then
            // suppresses finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Only a disposing call closes the inner reader; a false argument does nothing.
            if (disposing)
            {
                try
                {
                    Close();
                }
                catch (Exception e)
                {
                    // Any failure from Close is rethrown as a SystemException whose message names
                    // the original exception's type and this reader's type. The original exception
                    // is not attached as the inner exception.
                    throw (new SystemException("An exception of type " + e.GetType() + " was encountered while closing the " + this.GetType().ToString() + "."));
                }
            }
        }
        #endregion
    }
}
