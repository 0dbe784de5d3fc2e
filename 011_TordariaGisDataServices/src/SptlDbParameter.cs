using System;
using System.Data;
using System.Data.Common;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// A plain value holder with no validation; its ParameterName is the key
    /// SptlDbParameterCollection stores it under.
    /// </summary>
    public class SptlDbParameter : DbParameter
    {
        #region Data Members
         /// <summary>
         /// Stays at default(DbType), which is AnsiString, unless a constructor or the setter
         /// assigns it.
         /// </summary>
         protected DbType _dbType;
        protected ParameterDirection _direction = ParameterDirection.Input;
        protected bool _isNullable;
        /// <summary>
        /// Null until set; adding a parameter with a null name to the collection throws.
        /// </summary>
        protected string _parameterName = null;

        protected object _value;

        protected string _sourceColumn;

        /// <summary>
        ///The maximum size, in bytes, of the data within the column.
        /// </summary>
        protected int _size = 0;

        /// <summary>
        /// These defaults match the usual DbParameter defaults: no null mapping, and the Current
        /// row version.
        /// </summary>
        protected bool _sourceColumnNullMapping = false;

        protected DataRowVersion _sourceVersion = DataRowVersion.Current;



        #endregion 

        #region Constructors
        public SptlDbParameter()
        {
        }
        public SptlDbParameter(string parameterName, DbType dbType, int size, string sourceColumn):this()
        {
            _parameterName = parameterName;
            _dbType = dbType;
            _size = size;
            _sourceColumn = sourceColumn;
        }

        /// <summary>
        /// This constructor leaves DbType at its default and Size at 0, so set them when the
        /// provider needs them.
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
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the DbType of the parameter.
        /// </summary>
        public override DbType DbType { get { return _dbType; } set { _dbType = value; } }

        /// <summary>
        /// Gets or sets a value that indicates whether the parameter is input-only, 
        /// output-only, a bidirectional parameter, or a stored procedure return value parameter.
        /// </summary>
        public override ParameterDirection Direction { get { return _direction; } set { _direction = value; } }

        /// <summary>
        /// Gets a value indicating whether the parameter accepts null values.
        /// </summary>
        public override bool IsNullable { get { return _isNullable; } set { _isNullable = value; } }

        /// <summary>
        /// Gets or sets the name of the SptlDbParameter.
        /// </summary>
        public override string ParameterName { get { return _parameterName; } set { _parameterName = value; } }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public override object Value { get { return _value; } set { _value = value; } }

        /// <summary>
        /// Gets or sets the name of the source column mapped to the DataSet and used for loading or returning the Value.
        /// </summary>
        public override string SourceColumn
        {
            get { return _sourceColumn; }
            set { _sourceColumn = value; }
        }

        /// <summary>
        /// Gets or sets the maximum size, in bytes, of the data within the column.
        /// </summary>
        public override int Size { get { return _size; } set { _size = value; } }
        #endregion

        #region Methods

        /// <summary>
        /// resetting the type associated with this SptlDbParameter is not supported
        /// </summary>
        public override void ResetDbType()
        {
            // There is no inferred type to return to, so the type must be set explicitly through
            // DbType.
            throw new NotSupportedException();

        }

        /// <summary>
        /// Gets or sets a value that specifies the DataRowVersion to use when loading Value.
        /// </summary>
        public override System.Data.DataRowVersion SourceVersion { get { return _sourceVersion; } set { _sourceVersion = value; } }

        /// <summary>
        /// Gets or sets whether the source column is nullable. This allows DbCommandBuilder to 
        /// correctly generate Update statements for nullable columns.
        /// </summary>
        public override bool SourceColumnNullMapping { get { return _sourceColumnNullMapping; } set { _sourceColumnNullMapping = value; } }
        #endregion
       
    }
}
