/*
 * Abstract base for spatial database commands that adds feature metadata, table-name parsing,
 * pre-run checks and coordinate system parsing on top of DbCommand. Metadata is filled lazily from
 * the subclass's getFeatureMetadata and cached, while ForceFeatureMetadata or the setter replace
 * the cached value. validateBeforeRun first tries to reopen a connection whose XState says Open,
 * then requires an open connection and non-empty command text. parseCoordinateSystemInfo builds a
 * CoordinateSystem either from XAML or from authority, code and storage unit text looked up in the
 * environment.
 */
using System;
using System.Linq;
using System.Data;

using System.Data.Common;


using System.Windows.Markup;

using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.GeometryFactoryBase;
using Tordaria.Gis.DataServices.Metadata;
using System.Text.RegularExpressions;

namespace Tordaria.Gis.DataServices
{
    public abstract class SpatialDbCommand : DbCommand, IFeatureSet
    {
        protected string _commandText;
        private FeatureMetadata _metadata;
        /// <summary>
        /// The first read calls getFeatureMetadata and caches the result; if that returns null, the
        /// next read calls it again.
        /// </summary>
        public FeatureMetadata Metadata { get { if (_metadata == null) { _metadata = getFeatureMetadata(); } return _metadata; } set { _metadata = value; } }
        public void ForceFeatureMetadata(string forceMetadataByFeatureName)
        {
             // Replaces the cached metadata with the subclass's result for the given feature name,
             // so later Metadata reads skip getFeatureMetadata.
             this.Metadata=forceFeatureMetadata(forceMetadataByFeatureName);
        }
        protected abstract FeatureMetadata forceFeatureMetadata(string forceMetadataByFeatureName);
        protected abstract FeatureMetadata getFeatureMetadata();
        protected abstract FeatureMetadata getFeatureMetadata(string catalog, string schema, string featureName);
        public abstract FeatureDataSourceTypeEnum FeatureDataSourceType { get; }
        /// <summary>
        /// Splits on dots and fills from the right: "a.b.c" gives Catalog a, Schema b, Name c;
        /// "b.c" gives Schema b, Name c; "c" gives only Name c, leaving Catalog and Schema null.
        /// </summary>
        protected virtual FeatureQualifier parseFeatureQualifierFromLongName(String fullTableName)
        {
           // parse table name in 'long manner' with qualifiers such as table name  or catalog.schema.table
            //table name consists dot-separated from 1 to 3 elements names
            String[] names = fullTableName.Split('.');

            // Four or more dot-separated parts, such as "a.b.c.d", throw.
            if (names.Length < 1 || names.Length > 3)
            {
                throw new ArgumentException("invalid table qualifier " + fullTableName);
            }
            FeatureQualifier fq = new FeatureQualifier();
            
            //with catalog or schema or both
            if (names.Length > 2)
            {
                fq.Schema = names[names.Length - 2];
                fq.Catalog = names[names.Length - 3];
            }
            else if (names.Length > 1)
            {
                fq.Schema = names[names.Length - 2];
            }
            //else - no catalog or schema (catalog+table, schema+table or finally simple [just name that is...] table name)
            fq.Name = names[names.Length - 1];
            return fq;
        }

        public SpatialDbCommand() : base() { }
        public SpatialDbCommand(string cmdText) : this() { _commandText = cmdText; }
        public SpatialDbCommand(string cmdText, SpatialDbConnection connection)
            : this(cmdText)
        {
            Connection = connection;
        }
        /// <summary>
        /// Equal when both commands have the same runtime type, the same CommandText, connections
        /// that pass SpatialDbConnection.EqualParams, and the same number of parameters; parameter
        /// names and values are not compared.
        /// </summary>
        public bool EqualParams(SpatialDbCommand anotherCmd)
        {
            if (anotherCmd == null)
            {
                return false;
            }
            //compare exactly this type (not base/inherited types)
            if (this.GetType() != anotherCmd.GetType())
            {
                return false;
            }
            if (CommandText != anotherCmd.CommandText)
            {
                return false;
            }
            // Both Connection values are cast to SpatialDbConnection, so each command must hold
            // one.
            if (!((SpatialDbConnection)Connection).EqualParams(((SpatialDbConnection)anotherCmd.Connection)))
            {
                return false;
            }
            if (Parameters.Count != anotherCmd.Parameters.Count)
            {
                return false;
            }
            return true;
        }

         protected virtual void validateBeforeRun()
        {
            // Runs before the state check so that a connection marked Open in XState but closed
            // underneath is reopened and then passes.
            recoverConnectionFromXState();
            if (Connection == null || Connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("Connection must valid and open");
            }
            if (CommandText == null || CommandText == "")
            {
                throw new InvalidOperationException("command text must be supplied");
            }
           
        }

        protected void recoverConnectionFromXState()
        {
            // Reopens only when XState is Open, a connection string is set and the base State is
            // not Open; otherwise it does nothing.
            if (((SpatialDbConnection)Connection).XState == ConnectionState.Open && Connection.ConnectionString != "" && Connection.State != ConnectionState.Open)
            {
                //try to re-open, that supposed to be successful, if connection string has be set
                Connection.Open();
            }
        }

        //parser substrings
        //EPSG:2039
        //Authority=EPSG;Code=2039
        //Authority = EPSG;Code = 2039
       
        protected CoordinateSystem parseCoordinateSystemInfo(String csInfo)
        {
           //XAML representation of csInfo shall be first,  alternatives are the"EPSG:2039" or another strings to be supported in future
            CoordinateSystem cs=null;
            // XAML is tried first; any parse or cast exception is swallowed, and the text falls
            // through to the pattern forms.
            try
            {
               
                cs = (CoordinateSystem) XamlReader.Parse(csInfo);
                return cs;
            }
            catch 
            {
            }
             Match mathAuthorityInfo;

            // Matches the short form, where "EPSG:1234" gives authority EPSG and code 1234;
            // failing that, the Authority=...;Code=... form is tried, with optional spaces and
            // semicolon.
            String ptrnAuthorityInfoEpsg = "((?<authority>EPSG)\\:(?<code>\\w+))";
            mathAuthorityInfo = new Regex(ptrnAuthorityInfoEpsg).Match(csInfo);
            if (mathAuthorityInfo.Length == 0)
                {
                    String ptrnAuthorityInfoOther = "((?<authorityLabel>Authority)\\s*\\=\\s*(?<authority>\\w+)\\s*\\;?\\s*(?<codeLabel>Code)\\s*\\=\\s*(?<code>\\w+))";
                    mathAuthorityInfo = new Regex(ptrnAuthorityInfoOther).Match(csInfo);
                    if (mathAuthorityInfo.Length == 0)
                    {
                        throw new ArgumentException("canot parse coordinate system Authority=xxx \r\n                                        and Code=xxx from csInfo:" + csInfo);
                    }

                }
                String authority = mathAuthorityInfo.Groups["authority"].Captures[0].Value;
                String code = mathAuthorityInfo.Groups["code"].Captures[0].Value;

                // Storage units are required in both text forms: "EPSG:1234 StorageUnits=Meter"
                // yields authority EPSG, code 1234 and units Meter, while text without
                // StorageUnits throws.
                String ptrnUnitName = "(StorageUnits\\s*\\=\\s*(?<storegeUnitName>\\w+))";
                mathAuthorityInfo = new Regex(ptrnUnitName).Match(csInfo);
                if (mathAuthorityInfo.Length == 0)
                {

                    throw new ArgumentException("canot parse coordinate system storage units from csInfo:" + csInfo);

                }
            String units = mathAuthorityInfo.Groups["storegeUnitName"].Captures[0].Value;
                 // The three parts are looked up in the environment's reference system search, and
                 // no match throws instead of returning null.
                 cs = Tordaria.Gis.Environment.SearchSrsBy(authority,code,units);
                if (cs == null)
                {
                    throw new ArgumentException("coordinate system specified by Authority= " + authority + ", Code= " + code + " and  StorageUnits= " + units + " not found in ReferenceSystemServices.SearchCoordinateSystem database please update your system database first or change coordinate system definition in your database (vendor specific task)");
                }
                return cs;
        }
    }
}
