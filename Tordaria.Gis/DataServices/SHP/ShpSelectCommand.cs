/*
 * Runs a read of one shape file in the connected folder as an ADO.NET command. The command text
 * names the file, and the feature metadata is built from the connection's FEATURES and FIELDS
 * schema tables. ExecuteReader passes that metadata and an optional filter box to a new
 * ShpDbReader. Changing the text or the connection drops the cached metadata, so it is built again
 * for the new file. Transactions and scalar or non-query execution throw, while timeouts, cancel
 * and prepare do nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices.SHP
{
    /// <summary>
    /// Shape file parameter collection
    /// </summary>
    public class ShpParameterCollection : SptlDbParameterCollection
    {
        internal ShpParameterCollection() : base()
        {
        }
    }

    /// <summary>
    /// Reads one shape file of the connection's folder: CommandType is TableDirect and CommandText
    /// the shape file name. The "Tordaria.Gis.CoarseSpatialFilterSet" parameter keeps only the
    /// records whose bounding box meets the filter box of the geometry field.
    /// </summary>
    public class ShpSelectCommand : SpatialDbCommand
    {
        protected ShpConnection _connection;
        protected ShpParameterCollection _parameters;
        /// <summary>
        /// The text names a shape file, which matches the TableDirect default.
        /// </summary>
        protected CommandType _commandType = CommandType.TableDirect;

        public ShpSelectCommand()
        {
            _parameters = new ShpParameterCollection();
        }

        public ShpSelectCommand(string cmdText) : this()
        {
            CommandText = cmdText;
        }

        public ShpSelectCommand(string cmdText, ShpConnection connection) : this()
        {
            Connection = connection;
            CommandText = cmdText;
        }

        protected override FeatureMetadata getSpatialMetadata(string catalog, string schema, string featureName)
        {
            // Catalog, schema and name fill the first three restrictions and the other seven stay
            // unset; exactly one matching feature row is required, so an unknown name throws
            // ArgumentException.
            DataTable dt = Connection.GetSpatialSchema("FEATURES", new string[10] { catalog, schema, featureName, null, null, null, null, null, null, null });
            if (dt.Rows.Count != 1)
                throw new ArgumentException("invalid FeatureName specified, either not exists or ambiguitous");
            // For this connection the title is the file name and the abstract is empty, and the
            // bounds text written by BoundingBox.ToString is read back through BoundingBox.Parse.
            FeatureMetadata metadata = new FeatureMetadata {
                Name = (string)dt.Rows[0]["FEATURE_NAME"],
                Title = (string)dt.Rows[0]["TITLE"],
                Abstract = (string)dt.Rows[0]["ABSTRACT"],
                Bounds = BoundingBox.Parse((string)dt.Rows[0]["BOUNDS"])
            };
            dt = Connection.GetSpatialSchema("FIELDS", new string[7] { catalog, schema, featureName, null, null, null, null });
            // Each matching FIELDS row becomes one geometry field; the connection lists one per
            // shape file, named Geometry.
            metadata.GeometryFieldsMetadata = new SpatialFieldMetadata[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; ++i) {
                metadata.GeometryFieldsMetadata[i] = new SpatialFieldMetadata();
                metadata.GeometryFieldsMetadata[i].Name = (string)dt.Rows[i]["FIELD_NAME"];
                // The ID column holds the connection's coordinate system text, which the base
                // parser turns into the field's SRS.
                metadata.GeometryFieldsMetadata[i].SRS = base.parseCoordinateSystemInfo((string)dt.Rows[i]["COORDINATESYSTEM_ID"]);
                // The stored int is unboxed as int and then mapped: points and multipoints to
                // Point, lines to Line, polygons and multipatch to Surface, and anything else,
                // null shape included, to Mixed.
                switch ((ShapeGeometryTypes)(int)dt.Rows[i]["DOMAIN_GEOMETRY_TYPE"]) {
                    case ShapeGeometryTypes.Point:
                    case ShapeGeometryTypes.PointZ:
                    case ShapeGeometryTypes.PointM:
                    case ShapeGeometryTypes.Multipoint:
                    case ShapeGeometryTypes.MultiPointZ:
                    case ShapeGeometryTypes.MultiPointM:
                        metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Point;
                        break;
                    case ShapeGeometryTypes.LineString:
                    case ShapeGeometryTypes.LineStringZ:
                    case ShapeGeometryTypes.LineStringM:
                        metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Line;
                        break;
                    case ShapeGeometryTypes.Polygon:
                    case ShapeGeometryTypes.PolygonZ:
                    case ShapeGeometryTypes.PolygonM:
                    case ShapeGeometryTypes.MultiPatch:
                        metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Surface;
                        break;
                    default:
                        metadata.GeometryFieldsMetadata[i].DomainType = DomainGeometryType.Mixed;
                        break;
                }
            }
            return metadata;
        }

        public override bool DesignTimeVisible {
            get { return false; }
            set { }
        }

        public override string CommandText {
            get { return _commandText; }
            set {
                // a new shape file needs new metadata
                if (_commandText != value)
                    _metadata = null;
                _commandText = value;
            }
        }

        public override int CommandTimeout {
            get { return 0; }
            set { }
        }

        public override CommandType CommandType {
            get { return _commandType; }
            set { _commandType = value; }
        }

        protected override DbConnection DbConnection {
            get { return Connection; }
            // A connection of any other type makes the cast throw InvalidCastException.
            set { Connection = (ShpConnection)value; }
        }

        public new ShpConnection Connection {
            get { return _connection; }
            set {
                // Another connection may point at another folder, so the cached metadata is
                // dropped, as it is when the text changes.
                if (_connection != value)
                    _metadata = null;
                _connection = value;
            }
        }

        public new ShpParameterCollection Parameters {
            get { return _parameters; }
        }

        public XCommandParameters XParameters {
            get { return Parameters.xparams; }
            // Reads and writes the extra parameters kept on the parameter collection.
            set { Parameters.xparams = value; }
        }

        protected override DbParameterCollection DbParameterCollection {
            get { return Parameters; }
        }

        protected override DbTransaction DbTransaction {
            get { return null; }
            // Reading gives null and setting throws, since shape files take no transactions.
            set { throw new NotSupportedException(); }
        }

        public override UpdateRowSource UpdatedRowSource {
            get { return UpdateRowSource.None; }
            set { }
        }

        public override void Cancel() {
        }

        public new SptlDbParameter CreateParameter() {
            return new SptlDbParameter();
        }

        protected override DbParameter CreateDbParameter() {
            return CreateParameter();
        }

        public override int ExecuteNonQuery() {
            throw new NotSupportedException();
        }

        public override object ExecuteScalar() {
            throw new NotSupportedException();
        }

        public override void Prepare() {
        }

        public new ShpDbReader ExecuteReader() {
            return ExecuteReader(CommandBehavior.Default);
        }

        /// <summary>
        /// The behavior value is not used. Validation runs first, then the metadata is fetched and
        /// the filter box taken, and the reader opens the files in its constructor.
        /// </summary>
        public new ShpDbReader ExecuteReader(CommandBehavior behavior) {
            validateBeforeRun();
            FeatureMetadata metadata = GetFeatureMetadata();
            return new ShpDbReader(this, metadata, prepareSpatialFilter(metadata));
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
            return ExecuteReader(behavior);
        }

        /// <summary>
        /// the filter box of the geometry field, null without a filter on that field
        /// </summary>
        protected BoundingBox prepareSpatialFilter(FeatureMetadata metadata) {
            // Without the filter parameter the result is null, and the reader then keeps every
            // record.
            if (!Parameters.Contains("Tordaria.Gis.CoarseSpatialFilterSet"))
                return null;
            // The value must be a dictionary from geometry field name to box, or the cast throws;
            // only the entry for the first geometry field, Geometry for this connection, is used.
            Dictionary<string, BoundingBox> spatialFilterSet = (Dictionary<string, BoundingBox>)Parameters["Tordaria.Gis.CoarseSpatialFilterSet"].Value;
            string fieldName = metadata.GeometryFieldsMetadata[0].Name;
            // A filter set with no entry for that field also gives null, so boxes under other
            // names are ignored.
            if (!spatialFilterSet.ContainsKey(fieldName))
                return null;
            return spatialFilterSet[fieldName];
        }
    }
}
