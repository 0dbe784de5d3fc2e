/*
 * Plain DbParameter whose every property reads and writes a protected field, with no conversion or
 * checking. Defaults are Input direction, Current source version and not nullable. Each
 * constructor sets only the values it takes, and ResetDbType is not supported.
 */
using System;
using System.Data.Common;
using System.Data;

namespace Tordaria.Gis.DataServices
{
    public class SptlDbParameter : DbParameter
    {
        #region implementing fields for internal use
        protected DbType _dbType;
        protected ParameterDirection _direction = ParameterDirection.Input;

        protected bool _isNullable = false;

        protected String _parameterName;

        protected object _value;

        protected string _sourceColumn;

        protected int _size;

        protected DataRowVersion _sourceVersion = DataRowVersion.Current;

        protected bool _sourceColumnNullMapping;
        #endregion implementing fields for internal use

        #region constructors
        public SptlDbParameter() : base()
        {
        }

        /// <summary>
        /// Sets name, type, size and source column; Value stays null.
        /// </summary>
        public SptlDbParameter(string parameterName, DbType dbType, int size, string sourceColumn) : this()
        {
            _parameterName = parameterName;
            _dbType = dbType;
            _size = size;
            _sourceColumn = sourceColumn;
        }

        /// <summary>
        /// DbType stays at its enum default here; setting Value does not infer a type from it.
        /// </summary>
        public SptlDbParameter(string parameterName, object value) : this()
        {
            _parameterName = parameterName;
            _value = value;
        }

        public SptlDbParameter(string parameterName, DbType dbType) : this()
        {
            _parameterName = parameterName;
            _dbType = dbType;
        }
        #endregion constructors

        #region implementing properties DbParameter
        public override DbType DbType
        {
            get { return _dbType; }
            set { _dbType = value; }
        }

        public override ParameterDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public override bool IsNullable
        {
            get { return _isNullable; }
            set { _isNullable = value; }
        }

        /// <summary>
        /// SptlDbParameterCollection files a parameter under this name when it is added, so
        /// renaming it afterwards does not change its key there.
        /// </summary>
        public override string ParameterName
        {
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        /// <summary>
        /// Stored exactly as given; Size is not checked against it.
        /// </summary>
        public override object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override string SourceColumn
        {
            get { return _sourceColumn; }

            set { _sourceColumn = value; }
        }

        public override int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Throws NotSupportedException, so DbType can only be changed by assigning it directly.
        /// </summary>
        public override void ResetDbType()
        {
            throw new NotSupportedException();
        }

        public override DataRowVersion SourceVersion
        {
            get { return _sourceVersion; }
            set { _sourceVersion = value; }
        }

        public override bool SourceColumnNullMapping
        {
            get { return _sourceColumnNullMapping; }
            set { _sourceColumnNullMapping = value; }
        }
        #endregion implementing properties DbParameter
    }
}
