/*
 * Wraps a SqlCommand so that the readers it returns report and convert geometry columns. Property
 * and execution calls are forwarded to the inner _sqlCmd, and _trans is kept in step with its
 * Transaction. Before a reader is returned, validateBeforeRun checks for an open connection and
 * command text. Then prepareCommand runs a second query on the same connection and transaction to
 * gather a list of column names, which getgdosqlDataReader hands to a new gdosqlDataReader.
 * ExecuteNonQuery and ExecuteScalar skip that lookup and return the plain SqlCommand results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.ComponentModel;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Data;

namespace Tordaria.Gis.DataProvider.GDO4sqlserver
{    
    public class gdoSqlCommand : DbCommand 
    {
        /// <summary>
        /// Inner command that does all execution; every constructor creates it, so it is never
        /// null.
        /// </summary>
        private SqlCommand _sqlCmd;
        /// <summary>
        /// Mirror of _sqlCmd.Transaction, kept in step by the Transaction setter and reused by
        /// prepareCommand so the name lookup runs inside the same transaction.
        /// </summary>
        private SqlTransaction _trans;
        /// <summary>
        /// Filled by prepareCommand before each reader is created; null until the first
        /// ExecuteReader call, and replaced with a new list on every later one.
        /// </summary>
        private List<string> _gFieldNames;

        //public function
        #region ctor
        public gdoSqlCommand() 
        {
            _sqlCmd = new SqlCommand();
        }
        public gdoSqlCommand(string cmdText) 
        {
            _sqlCmd = new SqlCommand();
            _sqlCmd.CommandText = cmdText;
        }
        public gdoSqlCommand(string cmdText, SqlConnection connection)
        {
            _sqlCmd = new SqlCommand();
            _sqlCmd.CommandText = cmdText;
            _sqlCmd.Connection = connection;
        }

        public gdoSqlCommand(string cmdText, SqlConnection connection, SqlTransaction txn)
        {
            _sqlCmd = new SqlCommand();
            _sqlCmd.CommandText = cmdText;
            _sqlCmd.Connection = connection;
            // Goes through the property so that _trans and _sqlCmd.Transaction are set together.
            this.Transaction = txn;
        }
        #endregion
        
        #region private helper
        private void prepareCommand()
        {
            // A separate command on the same connection, so the text and parameters of _sqlCmd are
            // left untouched by the lookup.
            SqlCommand cmd = _sqlCmd.Connection.CreateCommand();
            cmd.Transaction = _trans;
            cmd.CommandText = gdosqlCommand.sqlGetGeometryFieldNames;
            SqlDataReader dr = cmd.ExecuteReader();

            _gFieldNames = new List<string>();
            while (dr.Read())
            {
                // Only the first column of each row is read, as a string, and each value becomes
                // one name in the list.
                _gFieldNames.Add(dr.GetString(0));
            }
            // The lookup reader must be closed before _sqlCmd.ExecuteReader runs, because a
            // SqlConnection without multiple active result sets allows only one open reader at a
            // time.
            dr.Close();
        }
        private void validateBeforeRun()
        {
            // Both checks throw InvalidOperationException before anything is sent, so a missing or
            // closed connection, or null or empty text, never reaches SqlCommand.
            if (_sqlCmd.Connection == null || _sqlCmd.Connection.State != ConnectionState.Open)
                throw (new InvalidOperationException("Connection must valid and open"));
            if (_sqlCmd.CommandText == null || _sqlCmd.CommandText == "")
                throw (new InvalidOperationException("command text must be supplied"));
        }
        #endregion

        #region properties
        public override bool DesignTimeVisible
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        
        public override string CommandText
        {
            get { return _sqlCmd.CommandText; }
            set { _sqlCmd.CommandText = value; }
        }
        public override int CommandTimeout
        {
            get { return _sqlCmd.CommandTimeout; }
            set { _sqlCmd.CommandTimeout = value; }
        }
        public override CommandType CommandType
        {
            get { return _sqlCmd.CommandType; }
            set { _sqlCmd.CommandType = value; }
        }

        public new SqlConnection Connection
        {
            get { return _sqlCmd.Connection; }
            set
            {
                // Compared by reference, so reassigning the same connection instance keeps the
                // current transaction.
                if (_sqlCmd.Connection != value)
                    //new connecton will be not transaction
                    this.Transaction = null;
                _sqlCmd.Connection = value;
            }
        }

        protected override DbConnection DbConnection
        {
            get
            {
                return this.Connection;
            }
            set
            {
                // A DbConnection that is not a SqlConnection throws InvalidCastException here;
                // null passes through and clears the transaction if a connection was set.
                this.Connection = (SqlConnection)value;
            }
        }

        public new SqlParameterCollection Parameters
        {
            get { return _sqlCmd.Parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return Parameters;}
        }

        public new DbTransaction Transaction
        {
            get
            {
                return _trans;
            }
            set
            {
                // Same cast rule as the connection: null clears the transaction, and a
                // DbTransaction that is not a SqlTransaction throws InvalidCastException.
                _trans = (SqlTransaction)value;
                _sqlCmd.Transaction = _trans;
            }
        }
        protected override DbTransaction DbTransaction
        {
            get
            {
                return Transaction;
            }
            set
            {
                Transaction = value;
            }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get
            {
                return _sqlCmd.UpdatedRowSource;
            }
            set
            {
                _sqlCmd.UpdatedRowSource = value;
            }
        }
        #endregion
        
        #region public function
        public override void Cancel()
        {
            _sqlCmd.Cancel();
        }
        public new DbParameter CreateParameter()
        {
            return new SqlParameter();
        }
        protected override DbParameter CreateDbParameter()
        {
            return CreateParameter();
        }
        public override int ExecuteNonQuery()
        {
            validateBeforeRun();
            // No name lookup here, since no reader is returned to convert values.
            return _sqlCmd.ExecuteNonQuery();
        }
        public new DbDataReader ExecuteReader()
        {
            validateBeforeRun();
            // Order matters: validation ensures the connection is open before prepareCommand uses
            // it, and the lookup reader is closed before the main reader opens.
            prepareCommand();
            return getgdosqlDataReader(_sqlCmd.ExecuteReader());
        }
        public new DbDataReader ExecuteReader(CommandBehavior behavior)
        {
            validateBeforeRun();
            prepareCommand();
            return getgdosqlDataReader(_sqlCmd.ExecuteReader(behavior));
        }
        /// <summary>
        /// Calls made through the base DbCommand.ExecuteReader overloads land here, so they also
        /// get the geometry-aware reader.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }
        private gdosqlDataReader getgdosqlDataReader(SqlDataReader dr)
        {
            gdosqlDataReader gdoRd = new gdosqlDataReader(dr, _gFieldNames);
            return gdoRd;
        }
        public override object ExecuteScalar()
        {
            validateBeforeRun();
            return _sqlCmd.ExecuteScalar();
        }

        public override void Prepare()
        {

        }
        #endregion

        #region dispose
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

    }
}
