using System;
using System.Data;
using System.Data.Common;


using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.ReferenceSystemServices;
using System.Windows.Markup;



namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// abstract base class for spatialData database commands
    /// </summary>
    public abstract class SpatialDbCommand : DbCommand
    {

        #region Data Members
        protected FeatureMetadata _metadata;
        protected string _commandText;

        #endregion

        #region Constructors

        public SpatialDbCommand()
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
        #endregion

        #region Methods

        /// <summary>
        /// overridable validation run before command execution, checks that connection is open
        /// and command text is supplied
        /// </summary>
        protected virtual void validateBeforeRun()
        {
                // Recovery runs before the open check, so a connection whose XState is Open but
                // whose State is not gets reopened here instead of being rejected.
                this.recoverConnectionFromXState();
            if (this.Connection == null || this.Connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("Connection must valid and open");
            }
            if (this.CommandText == null || this.CommandText == "")
            {
                throw new InvalidOperationException("command text must be supplied");
            }
        }


        /// <summary>
        /// Reopens only when XState is Open, the connection string is non-empty and State is not
        /// already Open. The cast requires Connection to be a SpatialDbConnection; any other
        /// DbConnection throws InvalidCastException.
        /// </summary>
        protected  void recoverConnectionFromXState()
        {
            if (this.Connection != null)
            {
                if (((SpatialDbConnection)this.Connection).XState == ConnectionState.Open && this.Connection.ConnectionString != "")
                {
                    if (this.Connection.State != ConnectionState.Open)
                    {
                        this.Connection.Open();
                    }
                }

            }
        }
       

        /// <summary>
        /// for SpatialData command implementations method accepts strings in the form of featureName, schema.featureName or catalog.schema.featureName
        /// </summary>
        /// <param name="fullTableName"></param>
        /// <returns></returns>
        protected virtual FeatureQualifier parseFeatureQualifierFromLongName(string fullTableName)
        {
            // Qualifiers fill from the right: "cat.sch.tbl" gives Catalog "cat", Schema "sch",
            // Name "tbl"; "sch.tbl" leaves Catalog null; "tbl" leaves both null. An empty string
            // gives Name "", and four or more parts throw.
            string[] tblQfrs = fullTableName.Split(new char[]{'.'});
            if (tblQfrs.Length < 1 || tblQfrs.Length > 3)
            {
                throw new System.ArgumentException("invalid table qualifier " + fullTableName);
            }
            FeatureQualifier ftq = new FeatureQualifier();
            if (tblQfrs.Length > 2)
            {
                ftq.Schema = tblQfrs[tblQfrs.Length - 2];
                ftq.Catalog = tblQfrs[tblQfrs.Length - 3];

            }
            else if (tblQfrs.Length > 1)
            {
                ftq.Schema = tblQfrs[tblQfrs.Length - 2];

            }
            ftq.Name = tblQfrs[tblQfrs.Length - 1];

            return ftq;
        }

        #endregion
          /// <summary>
      /// parses xml representation of coordinate system and returns result as ReferenceSystemServices.CoordinateSystem
      /// </summary>
      /// <param name="csInfo"></param>
      /// <returns></returns>
        protected CoordinateSystem parseCoordinateSystemInfo(string csInfo)
        {
            CoordinateSystem retVal = null;
            Object obj = null;
            try
            {
                // XAML is tried first; any exception, including a failed cast to CoordinateSystem,
                // drops through to the text patterns below.
                obj = XamlReader.Parse(csInfo);
                retVal = (CoordinateSystem)obj;
                return retVal;
            }
            catch
            {
            }
            // if xaml parsing fails we match authority:code notation e.g. EPSG:26909319
            string pattern = "((?<authority>EPSG)\\:(?<code>\\w+))";
            // This first form only recognises the EPSG authority. A match of length 0 means
            // nothing matched.
            System.Text.RegularExpressions.Match mtch = new System.Text.RegularExpressions.Regex(pattern).Match(csInfo);
            if (mtch.Length == 0)
            { // we match  standalone Authority & Code ex. Authority=EPSG;Code=26909319
            
                // Second form, Authority=X;Code=Y, with optional whitespace and an optional
                // semicolon; any word authority is accepted here.
                pattern = "((?<authorityLabel>Authority)\\s*\\=\\s*(?<authority>\\w+)\\s*\\;?\\s*(?<codeLabel>Code)\\s*\\=\\s*(?<code>\\w+))";
                mtch = new System.Text.RegularExpressions.Regex(pattern).Match(csInfo);
                if (mtch.Length == 0)
                {
                    throw new System.ArgumentException("canot parse coordinate system Authority=xxx \r\n                                        and Code=xxx from csInfo:" + csInfo);
                }
            }
            // Both patterns name their groups authority and code, so these reads work whichever
            // pattern matched.
            string authority = mtch.Groups["authority"].Captures[0].Value;
            string code = mtch.Groups["code"].Captures[0].Value;
            // StorageUnits=... is required in every accepted form; without it parsing throws even
            // when authority and code were found.
            pattern = "(StorageUnits\\s*\\=\\s*(?<storegeUnitName>\\w+))";
            mtch = new System.Text.RegularExpressions.Regex(pattern).Match(csInfo);
            if (mtch.Length == 0)
            {
                throw new System.ArgumentException("canot parse coordinate system storage units from csInfo:" + csInfo);
            }
            string storageUnit = mtch.Groups["storegeUnitName"].Captures[0].Value;
            // A null result means the library holds no entry for this authority, code and unit
            // triple.
            retVal = SystemEnvironment.SRSLibrary.SearchBy(authority, code, storageUnit);
            
            if( retVal == null)
            {
                throw new System.ArgumentException("coordinate system specified by "+
                    "Authority= "+authority+", Code= "+code+" and " + 
                    " StorageUnits= "+ storageUnit+
                    " not found in ReferenceSystemServices.SearchCoordinateSystem database please update your system database first or change coordinate system definition in your database (vendor specific task)"); 

            }
            return retVal; 
        }
        #region Metadata Query methods
        /// <summary>
        /// Commands count as equal by runtime type, command text, connection parameters and
        /// parameter count only; parameter names and values are not compared. Both connections are
        /// cast to SpatialDbConnection.
        /// </summary>
        public bool EqualParams(SpatialDbCommand anotherCmd)
        {

            if (anotherCmd == null)
            {
                return false;
            }
            bool g = this.GetType() == anotherCmd.GetType()
              && this.CommandText == anotherCmd.CommandText
              && ((SpatialDbConnection)this.Connection).EqualParams(((SpatialDbConnection)anotherCmd.Connection))
              && this.Parameters.Count == anotherCmd.Parameters.Count;
            
            return g;
            
        }

        /// <summary>
        /// gets whole featureTable's metadata as one schema - table - field combination does not call field's meatadata separetly
        /// should be performet only once to replace first query call when spatial features data source is assigned 
        /// </summary>
        /// <returns></returns>
        public  abstract FeatureMetadata GetFeatureMetadata();

        /// <summary>
        /// gets complete metadata for given feature, featureName must follow catalog.schema.featureName notation
        /// </summary>
        /// <param name="forceMetadataByFeatureName"></param>
        /// <returns></returns>
        public abstract FeatureMetadata GetFeatureMetadata(string forceMetadataByFeatureName);

        /// <summary>
        /// get a feature metadata object for given catalog, schema and feature name
        /// </summary>
        /// <param name="catalog">feature table catalog qualifier</param>
        /// <param name="schema">feature table schema qualifier</param>
        /// <param name="featureName">featureTable Name qualifier</param>
        /// <returns></returns>
        protected abstract FeatureMetadata GetFeatureMetadata(string catalog, string schema, string featureName);

        #endregion


    }
}
