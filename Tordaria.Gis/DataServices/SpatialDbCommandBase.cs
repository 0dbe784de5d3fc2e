/*
 * Base for spatial database commands: FeatureQualifier holds the parts of a dotted feature name,
 * and SpatialDbCommand extends DbCommand with feature metadata and coordinate system parsing.
 * GetFeatureMetadata fills _metadata on first need through prepareSpatialMetadata. That method
 * splits a TableDirect command text into catalog, schema and name and passes them to the derived
 * class's getSpatialMetadata. parseCoordinateSystemInfo turns stored coordinate system text into a
 * CoordinateSystem. EqualParams tells whether two commands would run the same text against equal
 * connections.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// Parts of a catalog.schema.name feature name; parseFeatureQualifierFromLongName leaves absent
    /// parts null, and Alias stays empty.
    /// </summary>
    public class FeatureQualifier
    {
        public string Catalog = null;
        public string Schema = null;
        public string Name = null;
        public string Alias = "";
    }

    public abstract class SpatialDbCommand : DbCommand
    {
        #region implementing fields for internal use
        protected string _commandText;
        protected FeatureMetadata _metadata;
        #endregion implementing fields for internal use

        /// <summary>
        /// Keyed store of extra values carried by the command; this class itself never reads or
        /// writes its entries.
        /// </summary>
        public Dictionary<string, object> Extensions = new Dictionary<string, object>();

        #region constructors
        public SpatialDbCommand() : base()
        {
        }

        public SpatialDbCommand(string cmdText) : this()
        {
            _commandText = cmdText;
        }

        public SpatialDbCommand(string cmdText, SpatialDbConnection connection) : this(cmdText)
        {
            Connection = connection;
        }
        #endregion constructors

        /// <summary>
        /// Derived classes look up the feature's metadata here; catalog and schema arrive as empty
        /// strings when the command text omits them.
        /// </summary>
        protected abstract FeatureMetadata getSpatialMetadata(string catalog, string schema, string featureName);

        #region validation methods
        /// <summary>
        /// Throws InvalidOperationException unless the connection is set and open and the command
        /// text is non-empty.
        /// </summary>
        protected virtual void validateBeforeRun()
        {
            if (Connection == null || Connection.State != System.Data.ConnectionState.Open)
                throw new InvalidOperationException("Connection must valid and open");

            if (CommandText == null || CommandText == "")
                throw new InvalidOperationException("command text must be supplied");
        }

        protected virtual void prepareSpatialMetadata()
        {
            // Returns without setting _metadata when there is no text or the connection is not
            // open, so GetFeatureMetadata gives null and tries again on its next call.
            if(CommandText == "" || CommandText == null)
                return;

            if(Connection.State != System.Data.ConnectionState.Open)
                return;

            //- get metadata that describe table behind
            if (CommandType == CommandType.TableDirect)
            {
                //= use getSchema
                string[] tableQualifier = CommandText.Split(new char[] { '.' });

                // Text with more than three dot-separated parts, such as a.b.c.d, is rejected.
                if (tableQualifier.Length < 1 || tableQualifier.Length > 3)
                    throw new ArgumentException("invalid table qualifier " + CommandText);

                string catalog = "";
                string schema = "";
                string featureName = tableQualifier[tableQualifier.Length - 1];

                // Parts are read from the right: "cat.dbo.Roads" gives catalog "cat", schema
                // "dbo", name "Roads"; "dbo.Roads" gives schema "dbo" and an empty catalog;
                // "Roads" leaves both empty.
                if (tableQualifier.Length > 2)
                {
                    schema = tableQualifier[tableQualifier.Length - 2];
                    catalog = tableQualifier[tableQualifier.Length - 3];
                }
                else if(tableQualifier.Length > 1)
                {
                    schema = tableQualifier[tableQualifier.Length - 2];
                }

                _metadata = getSpatialMetadata(catalog, schema, featureName);
            }
            else 
            {
                throw new ArgumentException("unsupported commandType " + CommandType.ToString());
            }
        }
        #endregion validation methods

        #region methods for inheritance by specific command and data reader implementations
        /// <summary>
        /// Splits like prepareSpatialMetadata but leaves a missing catalog or schema null rather
        /// than empty, e.g. "dbo.Roads" gives Catalog null, Schema "dbo", Name "Roads".
        /// </summary>
        protected virtual FeatureQualifier parseFeatureQualifierFromLongName(string fullTableName)
        {
            string[] tableQualifier = fullTableName.Split(new char[] { '.' });

            if (tableQualifier.Length < 1 || tableQualifier.Length > 3)
                throw new ArgumentException("invalid table qualifier " + fullTableName);

            FeatureQualifier fq = new FeatureQualifier();

            if (tableQualifier.Length > 2)
            {
                fq.Schema = tableQualifier[tableQualifier.Length - 2];
                fq.Catalog = tableQualifier[tableQualifier.Length - 3];
            }
            else if (tableQualifier.Length > 1)
            {
                fq.Schema = tableQualifier[tableQualifier.Length - 2];
            }

            fq.Name = tableQualifier[tableQualifier.Length - 1];

            return fq;
        }

        /// <summary>
        /// Tries XAML first: if the text parses and casts to CoordinateSystem it is returned;
        /// otherwise any exception is swallowed and the text is read through key/value patterns.
        /// </summary>
        protected CoordinateSystem parseCoordinateSystemInfo(string csInfo)
        {
            CoordinateSystem cs = null;

            //= check if customs xamlserialization was used
            try
            {
                cs = (CoordinateSystem)System.Windows.Markup.XamlReader.Parse(csInfo);
                return cs;
            }
            catch
            {
            }

            // Looks for "EPSG:code" first and falls back to "Authority=...; Code=...";
            // Match.Length is zero when a pattern finds nothing. For "Authority=EPSG; Code=123;
            // StorageUnits=Meter" the second pattern gives authority "EPSG" and code "123".
            string pattern = @"((?<authority>EPSG)\:(?<code>\w+))";
            System.Text.RegularExpressions.Match m = new System.Text.RegularExpressions.Regex(pattern).Match(csInfo);

            if (m.Length == 0)
            {
                pattern = @"((?<authorityLabel>Authority)\s*\=\s*(?<authority>\w+)\s*\;?\s*(?<codeLabel>Code)\s*\=\s*(?<code>\w+))";
                m = new System.Text.RegularExpressions.Regex(pattern).Match(csInfo);

                if (m.Length == 0)
                    throw new ArgumentException("canot parse coordinate system Authority=xxx \r\n                                        and Code=xxx from csInfo:" + csInfo);
            }

            string authority = m.Groups["authority"].Captures[0].Value;
            string code = m.Groups["code"].Captures[0].Value;

            // StorageUnits=name is required in either form; its word value, e.g. "Meter", goes
            // with authority and code to SearchCoordinateSystem.ByAuthorityAndCode, and a null
            // result throws.
            pattern = @"(StorageUnits\s*\=\s*(?<storegeUnitName>\w+))";
            m = new System.Text.RegularExpressions.Regex(pattern).Match(csInfo);

            if (m.Length == 0)
                throw new ArgumentException("canot parse coordinate system storage units from csInfo:" + csInfo);

            string units = m.Groups["storegeUnitName"].Captures[0].Value;

            cs = SearchCoordinateSystem.ByAuthorityAndCode(authority, code, units);

            if(cs == null)
                throw new ArgumentException("coordinate system specified by Authority= " + authority +
                                            ", Code= " + code + " and  StorageUnits= " + units + "not found" +
                                            " in ReferenceSystemServices.SearchCoordinateSystem database" +
                                            " please update your system database first or change coordinate" +
                                            " system definition in your database (vendor specific task)");

            return cs;
        }
        #endregion methods for inheritance by specific command and data reader implementations

        #region metadata query methods
        /// <summary>
        /// Commands are equal when runtime type and command text match, the connections pass
        /// SpatialDbConnection.EqualParams (type, Name and ConnectionString), and parameter counts
        /// agree; parameter names and values are not compared.
        /// </summary>
        public bool EqualParams(SpatialDbCommand anotherCmd)
        {
            if (anotherCmd == null)
                return false;

            return GetType() == anotherCmd.GetType()
                && CommandText == anotherCmd.CommandText
                && ((SpatialDbConnection)Connection).EqualParams((SpatialDbConnection)anotherCmd.Connection)
                && Parameters.Count == anotherCmd.Parameters.Count;
        }

        /// <summary>
        /// metadata of the feature the command reads, prepared from the command text when not yet done
        /// </summary>
        public virtual FeatureMetadata GetFeatureMetadata()
        {
            // Preparation runs only while _metadata is null, so a found result is cached for later
            // calls.
            if (_metadata == null)
                prepareSpatialMetadata();

            return _metadata;
        }
        #endregion metadata query methods
    }
}
