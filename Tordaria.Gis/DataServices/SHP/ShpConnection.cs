/*
 * Exposes a folder of shape files through the ADO.NET connection classes. The connection string
 * names the folder, the coordinate system applied to every file and the .dbf code page. Open only
 * checks that the folder exists, so the connection itself never holds a file open. Each schema
 * query scans the folder again, reading every .shp header for its shape type and bounds, and
 * builds a feature, field or coordinate system table in memory that a row filter expression can
 * narrow. Commands made here carry this connection, which supplies them with file paths, the code
 * page and the coordinate system text when a reader is built.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices.SHP
{
    /// <summary>
    /// A connection to a folder of shape files (.shp, .shx, .dbf); every shape file is a feature
    /// with one geometry field in the coordinate system named by the connection string.
    /// </summary>
    public class ShpConnection : SpatialDbConnection
    {
        /// <summary>
        /// Name of the single geometry field reported for every shape file; the fields schema uses
        /// it as both FIELD_NAME and TITLE.
        /// </summary>
        public const string GeometryFieldName = "Geometry";

        protected string _connectionString = "";
        protected string _dataSource = "";
        protected string _csAuthority = "";
        protected string _csCode = "";
        protected string _csStorageUnits = "";
        /// <summary>
        /// Code page 1252 applies when the connection string gives no TextEncoding; the reader
        /// turns this number into an Encoding.
        /// </summary>
        protected int _textEncoding = 1252;
        protected ConnectionState _state = ConnectionState.Closed;

        public ShpConnection()
        {
        }

        public ShpConnection(string connectionString) : this()
        {
            ConnectionString = connectionString;
        }

        public override void Open()
        {
            // Only the folder is checked; a missing or unreadable shape file shows up later, when
            // a schema query or a reader opens it.
            if (!Directory.Exists(_dataSource))
                throw new DirectoryNotFoundException("shape file folder not found: " + _dataSource);
            _state = ConnectionState.Open;
        }

        public override void Close()
        {
            // No handles are held, so closing only changes the reported state; readers already
            // created keep their own files open.
            _state = ConnectionState.Closed;
        }

        protected override DbCommand CreateDbCommand()
        {
            // Routes the base class factory to CreateCommand, so generic callers also get a
            // command bound to this connection.
            return CreateCommand();
        }

        public ShpSelectCommand CreateCommand()
        {
            ShpSelectCommand command = new ShpSelectCommand();
            command.Connection = this;
            return command;
        }

        /// <summary>
        /// Data Source=folder; CoordinateSystemAuthority=..; CoordinateSystemCode=..;
        /// CoordinateStorageUnits=..; TextEncoding=code page of the .dbf files.
        /// Blanks and line breaks around keys and values are ignored.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                // Null becomes empty. Nothing is reset first, so a key not named in the new string
                // keeps the value from an earlier assignment.
                _connectionString = value ?? "";
                foreach (string pair in _connectionString.Split(';'))
                {
                    // Pieces without '=' are skipped, so a trailing ';' or an empty piece does no
                    // harm; only the first '=' splits, so a value may itself contain '='.
                    int eq = pair.IndexOf('=');
                    if (eq < 0)
                        continue;
                    // Keys match case-insensitively after trimming, but the inner gap must be
                    // exactly one space; for example " Data Source = maps " sets the folder to
                    // "maps".
                    string key = pair.Substring(0, eq).Trim().ToLower();
                    string val = pair.Substring(eq + 1).Trim();
                    switch (key)
                    {
                        case "data source":
                            _dataSource = val;
                            break;
                        case "coordinatesystemauthority":
                            _csAuthority = val;
                            break;
                        case "coordinatesystemcode":
                            _csCode = val;
                            break;
                        case "coordinatestorageunits":
                            _csStorageUnits = val;
                            break;
                        case "textencoding":
                            // int.Parse throws FormatException on a non-numeric code page; an
                            // unknown number only fails later, when a reader calls
                            // Encoding.GetEncoding.
                            _textEncoding = int.Parse(val);
                            break;
                        default:
                            // An unrecognised key throws, so a misspelt key is not silently
                            // ignored; keys that came before it in the same string stay set.
                            throw new ArgumentException("unknown connection string key " + key);
                    }
                }
            }
        }

        public override string DataSource
        {
            get { return _dataSource; }
        }

        public override string Database
        {
            get { return _dataSource; }
        }

        /// <summary>
        /// code page of the .dbf text fields
        /// </summary>
        public int TextEncoding
        {
            get { return _textEncoding; }
        }

        /// <summary>
        /// coordinate system of every shape file in the folder, in the form parsed by
        /// SpatialDbCommand.parseCoordinateSystemInfo
        /// </summary>
        public string CoordinateSystemInfo
        {
            // Built fresh on each call from its three parts, e.g. authority A, code 1 and no units
            // give "Authority=A;Code=1;StorageUnits="; the same text serves as both ID and
            // description in the schema tables.
            get { return "Authority=" + _csAuthority + ";Code=" + _csCode + ";StorageUnits=" + _csStorageUnits; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        public override string ServerVersion
        {
            get { return ""; }
        }

        public override ConnectionState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Gets or Sets the state of the connection is any between
        /// Open and Closed
        /// </summary>
        public override ConnectionState XState
        {
            get
            {
                return this.State;
            }
            set
            {
                // Opening happens only once a connection string has been set; without one the
                // request is ignored, and states other than Open and Closed are ignored as well.
                if (value == ConnectionState.Open && _connectionString != "")
                    Open();
                else if (value == ConnectionState.Closed)
                    Close();
            }
        }

        /// <summary>
        /// full path of a shape file part (.shp, .shx, .dbf) of the given feature
        /// </summary>
        public string GetFilePath(string featureName, string extension)
        {
            // The extension must include its dot, e.g. ("roads", ".dbf") gives roads.dbf inside
            // the data source folder.
            return Path.Combine(_dataSource, featureName + extension);
        }

        /// <summary>
        /// reads shape type and bounds from the 100 byte header of a .shp file
        /// </summary>
        internal static ShapeGeometryTypes readShpHeader(string shpPath, out BoundingBox bounds)
        {
            using (BinaryReader file = new BinaryReader(File.OpenRead(shpPath)))
            {
                // The header holds the shape type as a little-endian int at byte 32, followed by
                // Xmin, Ymin, Xmax and Ymax as doubles; BinaryReader reads little-endian, so no
                // byte swap is needed, and the doubles go to BoundingBox in file order.
                file.BaseStream.Seek(32, SeekOrigin.Begin);
                ShapeGeometryTypes type = (ShapeGeometryTypes)file.ReadInt32();
                bounds = new BoundingBox(file.ReadDouble(), file.ReadDouble(), file.ReadDouble(), file.ReadDouble());
                return type;
            }
        }

        protected DataTable selectRows(DataTable dt, string filterString)
        {
            // An empty filter returns the input table itself, not a copy.
            if (filterString == "")
                return dt;
            // Clone copies only the columns, and ImportRow then copies each matching row; an
            // invalid filter expression makes Select throw.
            DataTable result = dt.Clone();
            foreach (DataRow row in dt.Select(filterString))
                result.ImportRow(row);
            return result;
        }

        protected override DataTable getFeaturesInfo(string[] rowFilterArray)
        {
            string filterString = "";
            // A null restriction array means no filter, so every row is returned; otherwise the
            // array is turned into a row filter expression.
            if (rowFilterArray != null)
                filterString = createFeatureInfoFilter(rowFilterArray);

            DataTable dt = new DataTable("Features");
            foreach (string column in new string[] { "FEATURE_CATALOG", "FEATURE_SCHEMA", "FEATURE_NAME", "FEATURE_TYPE", "TITLE", "ABSTRACT", "AUTHORITY", "BOUNDS", "CONTACTINFO", "KEYWORDS" })
                dt.Columns.Add(column, typeof(string));

            // Each .shp file becomes one feature row named after the file without its extension,
            // and its header is read just for the bounds, which are stored as BoundingBox text; an
            // empty folder gives an empty table.
            foreach (string shpPath in Directory.GetFiles(_dataSource, "*.shp"))
            {
                BoundingBox bounds;
                readShpHeader(shpPath, out bounds);
                string name = Path.GetFileNameWithoutExtension(shpPath);
                dt.Rows.Add("", "", name, "SHAPEFILE", name, "", "", bounds.ToString(), "", "");
            }
            return selectRows(dt, filterString);
        }

        protected override DataTable getFieldsInfo(string[] rowFilterArray)
        {
            string filterString = "";
            if (rowFilterArray != null)
                filterString = createFieldsInfoFilter(rowFilterArray);

            DataTable dt = new DataTable("Fields");
            foreach (string column in new string[] { "FEATURE_CATALOG", "FEATURE_SCHEMA", "FEATURE_NAME", "FIELD_NAME", "TITLE" })
                dt.Columns.Add(column, typeof(string));
            // The geometry type column is typed int so that the command can unbox it and map it to
            // a domain type.
            dt.Columns.Add("DOMAIN_GEOMETRY_TYPE", typeof(int));
            dt.Columns.Add("COORDINATESYSTEM_ID", typeof(string));

            foreach (string shpPath in Directory.GetFiles(_dataSource, "*.shp"))
            {
                BoundingBox bounds;
                ShapeGeometryTypes type = readShpHeader(shpPath, out bounds);
                // One row per shape file, always with the same geometry field name and with the
                // connection's coordinate system text as its ID.
                dt.Rows.Add("", "", Path.GetFileNameWithoutExtension(shpPath), GeometryFieldName, GeometryFieldName, (int)type, CoordinateSystemInfo);
            }
            return selectRows(dt, filterString);
        }

        protected override DataTable getCsInfo(string[] rowFilterArray)
        {
            string filterString = "";
            if (rowFilterArray != null)
                filterString = createCoordSystemInfoFilter(rowFilterArray);

            DataTable dt = new DataTable("CoordinateSystems");
            dt.Columns.Add("COORDINATESYSTEM_ID", typeof(string));
            dt.Columns.Add("COORDINATESYSTEM_INFO", typeof(string));
            // There is exactly one coordinate system, shared by every shape file, so the table
            // holds a single row.
            dt.Rows.Add(CoordinateSystemInfo, CoordinateSystemInfo);
            return selectRows(dt, filterString);
        }

        protected override DataTable getSpatialIndexInfo(string[] rowFilterArray)
        {
            // Spatial index queries of every kind are unsupported here and throw.
            throw new NotSupportedException();
        }

        protected override DataTable getTileSpatialIndexInfo(string[] rowFilterArray)
        {
            throw new NotSupportedException();
        }

        protected override DataTable getQtreeSpatialIndexInfo(string[] rowFilterArray)
        {
            throw new NotSupportedException();
        }
    }
}
