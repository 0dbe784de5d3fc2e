/*
 * Wraps a SqlCommand so that queries against spatial feature tables carry spatial metadata and
 * coarse bounding-box filters. Whenever the text is set on an open connection, the table named
 * after FROM, or a feature forced by a control parameter, is looked up through the connection's
 * spatial schema queries, and the resulting FeatureMetadata is kept in _metadata and in
 * Extensions. Text, type, timeout, transaction and SQL connection all live on the inner
 * SqlCommand, which is what actually runs. Before every execution the caller's parameters are
 * copied onto it. The reader paths also append index-based filter conditions for the columns named
 * in a filter set, run the rewritten text, then put the plain text back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;


namespace Tordaria.Gis.DataServices.GDO.Sqlserver {
   /// <summary>
   /// Parameters whose names start with Tordaria.Gis. are control values read by this class and
   /// never sent to SQL Server. ForceMetadataFromSpecificFeature names the feature whose metadata
   /// to use, and CoarseSpatialFilterSet maps geometry column names to bounding boxes.
   /// </summary>
   public class GdoSqlCommand : SpatialDbCommand {

      /// <summary>
      /// The command that really executes; most properties read and write straight through to it,
      /// so its text is the current, possibly filter-rewritten, text.
      /// </summary>
      protected SqlCommand _sqlCmd;
      /// <summary>
      /// Kept equal to _sqlCmd.Transaction by the Transaction setter.
      /// </summary>
      protected SqlTransaction _trans; 
      /// <summary>
      /// Supplies the SqlConnection through its Extensions["SqlConnection"] entry and answers the
      /// GetSpatialSchema lookups used for metadata and filters.
      /// </summary>
      protected GdoSqlConnection _connection;
      /// <summary>
      /// Caller-facing parameters; only those outside the Tordaria.Gis. prefix reach _sqlCmd, and
      /// only when prepareSqlParameters runs.
      /// </summary>
      protected GdoSqlParameterCollection _parameters;

      /// <summary>
      /// Works out which feature the command reads and loads its metadata. A forced feature name
      /// wins over parsing and works for any command type, while plain text is parsed for its FROM
      /// table. For any other command type without the forced parameter neither branch runs, and
      /// the existing _metadata, possibly null, is what gets stored. Runs from the CommandText
      /// setter, including every rewrite made by the filter methods, and from prepareSpatialFilters
      /// when _metadata is still null.
      /// </summary>
      protected override void prepareSpatialMetadata() {
         if (CommandText == "" || CommandText == null)
            return;
         // A command made with its text alone gets its metadata once a connection is set and the
         // text is set again.
         if (Connection == null || Connection.State != ConnectionState.Open)
            return;
         FeatureQualifier fq;

         // The forced parameter is checked before any parsing, so it is used even when the text
         // names another table.
         if(Parameters.Contains("Tordaria.Gis.ForceMetadataFromSpecificFeature")) {
            fq = parseFeatureQualifierFromLongName((string)Parameters["Tordaria.Gis.ForceMetadataFromSpecificFeature"].Value);
            _metadata = getSpatialMetadata(fq.Catalog, fq.Schema, fq.Name);
         }
         else if(CommandType == CommandType.Text) {
            fq = parseTableQualifierFromSqlText(CommandText);
            // No recognisable FROM clause: _metadata and Extensions are left as they are.
            if(fq == null)
               return;
            _metadata = getSpatialMetadata(fq.Catalog, fq.Schema, fq.Name);
         }        
         // save the metadata in the Extensions property
         if(Extensions.ContainsKey("FeatureMetadata"))
            Extensions["FeatureMetadata"] = _metadata;
         else
            Extensions.Add("FeatureMetadata", _metadata);
      }

      /// <summary>
      /// Builds FeatureMetadata from three schema queries: FEATURES for the descriptive fields,
      /// FIELDS for one entry per geometry field, and COORDINATE_SYSTEMS per field for its spatial
      /// reference. Each restriction array puts catalog, schema and name first and leaves the rest
      /// null.
      /// </summary>
      protected override FeatureMetadata getSpatialMetadata(string catalog, string schema, string featureName) {
         DataTable dt = Connection.GetSpatialSchema("FEATURES", new string[10] { catalog, schema, featureName, null, null, null, null, null, null, null });
         // Zero matching features and several matching features both throw.
         if (dt.Rows.Count != 1)
            throw new ArgumentException("invalid FeatureName specified, either not exists or ambiguitous");
         // Direct string casts mean a DBNull in any of these columns throws InvalidCastException;
         // a KEYWORDS value of "roads;rivers" becomes two keywords.
         FeatureMetadata metadata = new FeatureMetadata {
            Abstract = (string)dt.Rows[0]["ABSTRACT"],
            Authority = (string)dt.Rows[0]["AUTHORITY"],
            Name = (string)dt.Rows[0]["FEATURE_NAME"],
            ContactInfo = ContactInfo.Parse((string)dt.Rows[0]["CONTACTINFO"]),
            KeyWords = ((string)dt.Rows[0]["KEYWORDS"]).Split(';'),
            Title = (string)dt.Rows[0]["TITLE"]
         };
         dt = Connection.GetSpatialSchema("FIELDS", new string[7] { catalog, schema, featureName, null, null, null, null });
         // Sized from the row count, so a feature with no geometry fields gets an empty array
         // rather than null.
         metadata.GeometryFieldsMetadata = new SpatialFieldMetadata[dt.Rows.Count];
         for (int i = 0; i < dt.Rows.Count; ++i) {
            metadata.GeometryFieldsMetadata[i] = new SpatialFieldMetadata();
            metadata.GeometryFieldsMetadata[i].Name = (string)dt.Rows[i]["FIELD_NAME"];
            // The coordinate system id is a Guid column and is passed to the schema query in its
            // string form.
            string coordinateSystemId = ((Guid)dt.Rows[i]["COORDINATESYSTEM_ID"]).ToString();
            DataTable srs = Connection.GetSpatialSchema("COORDINATE_SYSTEMS", new string[2] { coordinateSystemId, null });
            // Only the first coordinate system row is read.
            if(srs.Rows[0]["COORDINATESYSTEM_INFO"] is DBNull)
               throw new ApplicationException("null COORDINATESYSTEM_INFO, cant create metadata");
            metadata.GeometryFieldsMetadata[i].SRS = base.parseCoordinateSystemInfo((string)srs.Rows[0]["COORDINATESYSTEM_INFO"]);
            // Several codes share a domain type: 1 and 2 both give Point, and 3, 5, 7 and 33 all
            // give Line. Any code not listed throws.
            switch ((int)dt.Rows[i]["DOMAIN_GEOMETRY_TYPE"]) {
               case 1:
                  metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Point;
                  break;
               case 2:
                  metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Point;
                  break;
               case 3:
                  metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Line;
                  break;
               case 5:
               case 33:
                  metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Line;
                  break;
               case 10:
                  metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Grid;
                  break;
               case 7:
                  metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Line;
                  break;
               case 4:
                  metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Surface;
                  break;
               default:
                  throw new ApplicationException("invalid gdo domain geometry type " + dt.Rows[i]["DOMAIN_GEOMETRY_TYPE"].ToString());
            }
         }
         return metadata;
      }

      // definition : (from|FROM) (\[?(schemaname)\]?\.\[?(ownername)\]?\.\[?(tablename)\]?)|(\[?(schemaname)\]?\.\.\[?(tablename)\]?)|(\[?(ownername)\]?\.\[?(tablename)\]?)|(\[?(tablename)\]?) (alias)?
      protected FeatureQualifier parseTableQualifierFromSqlText(string cmdText) {
         if (cmdText == null)
            return null;

         // FROM is matched letter by letter in either case, and square brackets round each name
         // are optional. The first alternative that fits wins, so a.b.c is read as three parts
         // before a..c or a.b are tried.
         string definition = @"((?<from>(F|f)(R|r)(O|o)(M|m))\s*((\[?(?<schemaname>\w+)\]?\.\[?(?<ownername>\w+)\]?\.\[?(?<tablename>\w+)\]?)|(\[?(?<schemaname>\w+)\]?\.\.\[?(?<tablename>\w+)\]?)|(\[?(?<ownername>\w+)\]?\.\[?(?<tablename>\w+)\]?)|(\[?(?<tablename>\w+)\]?))\s*(?<alias>\w+)?)+";         
         Regex reg = new Regex(definition);
         Match match = reg.Match(cmdText);

         FeatureQualifier tq = new FeatureQualifier();

         // A failed match has length 0.
         if (match.Length < 1)
            return null;
         // The outer + lets one match hold several back-to-back FROM segments; only a match with
         // exactly one is used, and otherwise no qualifier is returned.
         if (match.Groups["from"].Captures.Count == 1) {
            tq.Catalog = match.Groups["schemaname"].Captures.Count == 1 ? match.Groups["schemaname"].Captures[0].Value : null;
            tq.Schema = match.Groups["ownername"].Captures.Count == 1 ? match.Groups["ownername"].Captures[0].Value : null;
            // Every alternative captures tablename, so this capture exists whenever FROM did.
            tq.Name = match.Groups["tablename"].Captures[0].Value;

            // The word after the table may be a keyword rather than an alias. In "FROM Roads WHERE
            // x = 1" the alias group holds WHERE, which is rejected and leaves Alias unset. An
            // accepted alias is stored lower-cased.
            if (match.Groups["alias"].Captures.Count > 0) { // check for conflicts
               string word = match.Groups["alias"].Captures[0].Value.Trim().ToLower();
               if (!(word == "where" || word == "group" || word == "left" || word == "right" || word == "inner" || word == "outer" || word == "join"))
                  tq.Alias = word;
            }
            return tq;
         }
         else
            return null;
      }

      public GdoSqlCommand() {
         _parameters = new GdoSqlParameterCollection();
         _sqlCmd = new SqlCommand();
      }
      
      public GdoSqlCommand(string cmdText) : this() {
         CommandText = cmdText;
      }
      
      /// <summary>
      /// Connection is set before CommandText so that the text's metadata can be loaded at once if
      /// the connection is open.
      /// </summary>
      public GdoSqlCommand(string cmdText, GdoSqlConnection connection) : this() {
         Connection = connection;
         _sqlCmd.Connection = (SqlConnection)connection.Extensions["SqlConnection"]; ;
         CommandText = cmdText;
      }
      
      /// <summary>
      /// Transaction is set last, after the Connection setter has cleared any earlier one.
      /// </summary>
      public GdoSqlCommand(string cmdText, GdoSqlConnection connection, SqlTransaction txn) : this(cmdText, connection) {
         Transaction = txn;
      }

      /// <summary>
      /// Always false; assignments are ignored.
      /// </summary>
      public override bool DesignTimeVisible {
         get { 
            return false; 
         }
         set { 
            // do nothing 
         }
      }
      
      public override string CommandText {
         get { 
            return _sqlCmd.CommandText; 
         }
         // Null or empty text is ignored and the previous text kept; any other value reloads the
         // spatial metadata, which only takes effect on an open connection.
         set {
            if ((value != null && value != "")) {
               _sqlCmd.CommandText = value;
               prepareSpatialMetadata();
            }
         }
      }

      public override int CommandTimeout {
         get {
            return _sqlCmd.CommandTimeout;
         }
         set {
            _sqlCmd.CommandTimeout = value; 
         }
      }

      public override CommandType CommandType {
         get {
            return _sqlCmd.CommandType;
         }
         set {
            _sqlCmd.CommandType = value;
         }
      }

      protected override DbConnection DbConnection {
         get { 
            return Connection; 
         }
         set {
            Connection = (GdoSqlConnection)value;
         }
      }

      public GdoSqlConnection Connection {
         get { 
            return _connection; 
         }
         set {
            // Moving to a different connection drops the transaction, since a transaction belongs
            // to the connection it was begun on.
            if(_connection != value)
               Transaction = null;
            _connection = value;
            // The SqlConnection is taken from the GdoSqlConnection's Extensions entry.
            _sqlCmd.Connection =  (SqlConnection)_connection.Extensions["SqlConnection"];
         }
      }

      public GdoSqlParameterCollection Parameters {
         get { 
            return _parameters; 
         }      
      }

      public XCommandParameters XParameters {
         get { 
            return Parameters.xparams; 
         }
         set{
            Parameters.xparams = value;
         }
      }

      protected override DbParameterCollection DbParameterCollection {
         get { 
            return Parameters; 
         }
      }

      public DbTransaction Transaction {
         get { 
            return _trans; 
         }
         set {
            // A value that is not a SqlTransaction throws InvalidCastException; null clears the
            // transaction on both this command and _sqlCmd.
            _trans = (SqlTransaction)value; 
            _sqlCmd.Transaction = _trans;
         }
      }

      protected override DbTransaction DbTransaction {
         get { 
            return Transaction; 
         }
         set {
            Transaction = value;            
         }
      }

      public override UpdateRowSource UpdatedRowSource {
         get { 
            return _sqlCmd.UpdatedRowSource; 
         }
         set {
            _sqlCmd.UpdatedRowSource = value;
         }
      }

      public override void Cancel() {
         _sqlCmd.Cancel();
      }

      public GdoSqlParameter CreateParameter() {         
         return new GdoSqlParameter();
      }
      
      protected override DbParameter CreateDbParameter() {         
         return CreateParameter();
      }
      
      /// <summary>
      /// Runs the text as set, with no spatial filters; control parameters are not sent.
      /// </summary>
      public override int ExecuteNonQuery() {
         validateBeforeRun();
         prepareSqlParameters();
         return _sqlCmd.ExecuteNonQuery();
      }
      
      /// <summary>
      /// Spatial filters are applied only on the reader paths; ExecuteNonQuery and ExecuteScalar
      /// run the text as set. The filtered text serves one execution, and the text as set is
      /// put back, so a command executed again is filtered once.
      /// </summary>
      public GdoSqlDataReader ExecuteReader() {
         // Parameters are copied before the text is saved, so the filter parameters added
         // afterwards land on the same SqlCommand and remain there after the text is restored.
         validateBeforeRun();
         prepareSqlParameters();
         string text = _sqlCmd.CommandText;
         // do intervene      
         if(Parameters != null)
            prepareSpatialFilters();
         // this should return my implementation of datareader which provides spatial operation services.
         try {
            // The SqlDataReader is wrapped together with this command.
            return getgdosqlDataReader(_sqlCmd.ExecuteReader());
         } finally {
            // Writing _sqlCmd directly rather than through CommandText restores the text without
            // another metadata lookup; the finally block does this also when execution throws.
            _sqlCmd.CommandText = text;
         }
      }

      /// <summary>
      /// Same steps as the overload without arguments, with the behavior passed on to
      /// SqlCommand.ExecuteReader.
      /// </summary>
      public GdoSqlDataReader ExecuteReader(CommandBehavior behavior) {
         validateBeforeRun();
         prepareSqlParameters();
         string text = _sqlCmd.CommandText;
         if(Parameters != null)
            prepareSpatialFilters();
         try {
            return getgdosqlDataReader(_sqlCmd.ExecuteReader(behavior));
         } finally {
            _sqlCmd.CommandText = text;
         }
      }

      /// <summary>
      /// Routes DbCommand.ExecuteReader callers through the spatial path so they get a
      /// GdoSqlDataReader.
      /// </summary>
      protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
         return ExecuteReader(behavior);
      }

      private GdoSqlDataReader getgdosqlDataReader(SqlDataReader dr) {
         GdoSqlDataReader gdosqldr = new GdoSqlDataReader(this, dr);
         return gdosqldr;
      }

      /// <summary>
      /// Like ExecuteNonQuery, runs the text unfiltered.
      /// </summary>
      public override object ExecuteScalar() {
         validateBeforeRun();
         prepareSqlParameters();
         return _sqlCmd.ExecuteScalar();
      }

      public override void Prepare() {
      }

      protected override void  Dispose(bool disposing) {
      }
      
      /// <summary>
      /// Appends filter conditions for each indexed geometry column that has a box in the
      /// CoarseSpatialFilterSet parameter. The condition follows the column's SPATIAL_INDEX_TYPE:
      /// boundsindex adds a box-overlap test, tileindex a tile membership test, and
      /// tileandboundsindex both.
      /// </summary>
      protected void prepareSpatialFilters() {
         // Filters are appended to the end of the text, before a closing ORDER BY; after a GROUP BY
         // clause they would not form a valid query. The check matches only the exact lowercase
         // "group by" with a single space.
         if (CommandText.ToLower().Contains("group by"))
            throw new ArgumentException("sorry, group by is currently unsupported");
         // With no filter set the reader runs the text unchanged.
         if (!Parameters.Contains("Tordaria.Gis.CoarseSpatialFilterSet"))
            return;
         // Keys are geometry column names as they appear in COLUMN_NAME of the index rows.
         Dictionary<string,BoundingBox> spatialFilterSet= (Dictionary<string,BoundingBox>)Parameters["Tordaria.Gis.CoarseSpatialFilterSet"].Value;
         // Metadata is required even though the filter conditions themselves are built from the
         // index rows.
         if (_metadata == null)
            prepareSpatialMetadata();
         if(_metadata == null)
               throw new ApplicationException("no metadata available for this command, \r\n                                         cant prepare spatial filters");
            
         if(CommandType == CommandType.Text){
            // implement the spatial filter handling here
            FeatureQualifier fq = parseTableQualifierFromSqlText(CommandText);
            // A text whose table cannot be told (forced metadata) runs unfiltered, as other command
            // types do.
            if(fq == null)
               return;
            // check if the fq is aliased 
            if(fq.Alias != "")
               fq.Alias += ".";
            // get the spatial index
            DataTable dt = _connection.GetSpatialSchema("SPATIAL_INDEXES",
                                                            new string[5] {
                                                            fq.Catalog,
                                                            fq.Schema,
                                                            fq.Name,
                                                            null,
                                                            null });
            // A table with no spatial index rows runs unfiltered.
            if(dt.Rows.Count == 0)
               return;
            // Each qualifying row rewrites CommandText in turn, so conditions for several columns
            // accumulate: the first starts a WHERE clause when there is none, and later ones are
            // joined with and.
            for(int i=0;i<dt.Rows.Count;++i){
               // A row of type none ends filtering at once, leaving any conditions already added
               // for earlier rows in place.
               if(dt.Rows[i]["SPATIAL_INDEX_TYPE"].ToString().ToLower() == "none"){
                  return;
               }
               if(!spatialFilterSet.ContainsKey(dt.Rows[i]["COLUMN_NAME"].ToString()))
                  continue;
               else if(dt.Rows[i]["SPATIAL_INDEX_TYPE"].ToString().ToLower() == "boundsindex" &&
                        spatialFilterSet.ContainsKey(dt.Rows[i]["COLUMN_NAME"].ToString()))
               {
                  prepareSpatialFilterByBounds(fq,dt.Rows[i]["COLUMN_NAME"].ToString());
               }
               else if(dt.Rows[i]["SPATIAL_INDEX_TYPE"].ToString().ToLower() == "tileindex" &&
                        spatialFilterSet.ContainsKey(dt.Rows[i]["COLUMN_NAME"].ToString()))
               {
                     prepareTileSpatialFilterByBounds(fq, dt.Rows[i]["COLUMN_NAME"].ToString());
               }
               else if(dt.Rows[i]["SPATIAL_INDEX_TYPE"].ToString().ToLower() == "tileandboundsindex" &&
                        spatialFilterSet.ContainsKey(dt.Rows[i]["COLUMN_NAME"].ToString()))
               {
                  prepareSpatialFilterByBounds(fq, dt.Rows[i]["COLUMN_NAME"].ToString());
                  prepareTileSpatialFilterByBounds(fq, dt.Rows[i]["COLUMN_NAME"].ToString());
               }
               // The four parameter names are the same for every column, so when several columns
               // are filtered the values sent are those of the last one. A row of an index type
               // not listed above still gets parameters but no condition.
               prepareSpatialFilterParameter("@CoarseSpatialFilter_xlo", spatialFilterSet[dt.Rows[i]["COLUMN_NAME"].ToString()].Left   ); 
               prepareSpatialFilterParameter("@CoarseSpatialFilter_ylo", spatialFilterSet[dt.Rows[i]["COLUMN_NAME"].ToString()].Bottom ); 
               prepareSpatialFilterParameter("@CoarseSpatialFilter_xhi", spatialFilterSet[dt.Rows[i]["COLUMN_NAME"].ToString()].Right  ); 
               prepareSpatialFilterParameter("@CoarseSpatialFilter_yhi", spatialFilterSet[dt.Rows[i]["COLUMN_NAME"].ToString()].Top    ); 
            }
         }
      }

      /// <summary>
      /// Adds a strict rectangle-overlap test between the column's stored extents (columns named
      /// after the geometry column with _xlo, _ylo, _xhi, _yhi) and the filter box. With a stored x
      /// range of 0 to 10 and a filter x range of 5 to 20, 0 &lt; 20 and 10 &gt; 5 keep the row; a
      /// feature whose xhi equals the filter's xlo is dropped because the comparisons are strict.
      /// </summary>
      protected void prepareSpatialFilterByBounds(FeatureQualifier tq, string geometryColumnName) {
         string tmpCommandText = CommandText;
         // A closing ORDER BY is taken off and put back after the condition.
         int orderBy = tmpCommandText.ToLower().LastIndexOf("order by");
         // The kept ORDER BY text gets a leading space; the last occurrence, in any letter case,
         // is the one cut.
         string orderByText = orderBy < 0 ? "" : " " + tmpCommandText.Substring(orderBy);
         if (orderBy >= 0)
            tmpCommandText = tmpCommandText.Substring(0, orderBy);
         // Any "where" in the remaining text, in any case and anywhere, makes the condition join
         // with and instead of starting a WHERE clause.
         if (tmpCommandText.ToLower().Contains("where"))
            tmpCommandText += " and ";
         else
            tmpCommandText += " where ";

         // A non-empty alias, already ending in a dot, prefixes each column; for column Geom and
         // alias r. the first test reads r.Geom_xlo < @CoarseSpatialFilter_xhi.
         tmpCommandText += tq.Alias + geometryColumnName + "_xlo < @CoarseSpatialFilter_xhi and " +
                           tq.Alias + geometryColumnName + "_ylo < @CoarseSpatialFilter_yhi and " +
                           tq.Alias + geometryColumnName + "_xhi > @CoarseSpatialFilter_xlo and " +
                           tq.Alias + geometryColumnName + "_yhi > @CoarseSpatialFilter_ylo ";
         // Assigning through CommandText reruns prepareSpatialMetadata on the rewritten text.
         CommandText = tmpCommandText + orderByText;
         
      }
      
      /// <summary>
      /// Keeps only rows whose tile field value is among the rows returned by the index's tile
      /// function for the filter box; the field and function names come from
      /// SPATIAL_TILE_INDEXES_INFO.
      /// </summary>
      protected void prepareTileSpatialFilterByBounds(FeatureQualifier tq, string geometryColumnName){
         string tmpCommandText = CommandText;
         int orderBy = tmpCommandText.ToLower().LastIndexOf("order by");
         string orderByText = orderBy < 0 ? "" : " " + tmpCommandText.Substring(orderBy);
         if (orderBy >= 0)
            tmpCommandText = tmpCommandText.Substring(0, orderBy);

         DataTable dt =  _connection.GetSpatialSchema("SPATIAL_TILE_INDEXES_INFO",
                                                      new string[8] {
                                                      tq.Catalog,
                                                      tq.Schema,
                                                      tq.Name,
                                                      null,
                                                      null,
                                                      null,
                                                      null,
                                                      null });
         // Only the first info row is read, and only option 1 is handled.
         if ((int)dt.Rows[0]["FILTER_OPTIONS"] != 1)
            throw new ApplicationException("sorry FILTER_OPTIONS != 1 is unsupported now");

         // mimic the relaxed spatial filter by bounds sql statement
         if (tmpCommandText.ToLower().Contains("where"))
            tmpCommandText += " and ";
         else
            tmpCommandText += " where ";

         tmpCommandText += tq.Alias + dt.Rows[0]["TILE_FIELD_NAME"].ToString() + 
                           " in ( select * from " +
                           dt.Rows[0]["TILE_FN_NAME"].ToString() + 
                           "(@CoarseSpatialFilter_xlo, @CoarseSpatialFilter_ylo, @CoarseSpatialFilter_xhi, @CoarseSpatialFilter_yhi) )";

         CommandText = tmpCommandText + orderByText;

      }
      
      /// <summary>
      /// The query's own parameters go on to the SqlCommand; those named Tordaria.Gis.* steer this
      /// command and stay here. An existing one is reused, as with the filter parameters.
      /// </summary>
      protected void prepareSqlParameters() {
         // Every entry is cast to SptlDbParameter as it is enumerated. Values are added or updated
         // but never removed, so a parameter dropped from Parameters stays on _sqlCmd with its
         // last value.
         foreach (SptlDbParameter p in Parameters) {
            if (p.ParameterName.StartsWith("Tordaria.Gis."))
               continue;
            if (_sqlCmd.Parameters.Contains(p.ParameterName))
               _sqlCmd.Parameters[p.ParameterName].Value = p.Value;
            else
               _sqlCmd.Parameters.AddWithValue(p.ParameterName, p.Value);
         }
      }

      /// <summary>
      /// Updating an existing parameter means repeated executions set new values rather than adding
      /// the same name twice; the values are the double sides of a BoundingBox.
      /// </summary>
      protected void prepareSpatialFilterParameter(string parameterName, double parameterValue) {
         if (_sqlCmd.Parameters.Contains(parameterName))
            _sqlCmd.Parameters[parameterName].Value = parameterValue;
         else {
            SqlParameter parameter = _sqlCmd.CreateParameter();
            parameter.ParameterName = parameterName;
            parameter.Value = parameterValue;
            _sqlCmd.Parameters.Add(parameter);
         }

      }
   }
}
