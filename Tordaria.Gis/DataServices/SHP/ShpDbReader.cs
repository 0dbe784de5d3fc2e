/*
 * Streams the records of one shape file as data reader rows. The .shx index locates each .shp
 * record, whose content bytes are kept for the geometry column, and the .dbf row with the same
 * record index supplies the attribute columns. The constructor opens all three files and reads the
 * .dbf field layout once. Read then advances record by record, skipping records whose bounding box
 * misses the optional filter box, and GetValue decodes a column from the current bytes only when
 * it is asked for. Column 0 is the geometry field and column n is .dbf field n-1, and Close
 * releases the three file handles.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices.SHP
{
    /// <summary>
    /// Walks the .shp records (found through the .shx index) and the .dbf rows together. Column 0
    /// is the geometry field, returned as geometry decoded by the shape file GeometryFactory; the
    /// other columns are the .dbf fields decoded with the connection's code page.
    /// </summary>
    public class ShpDbReader : SpatialDbDataReader
    {
        #region Fields
        private BinaryReader _shp;
        private BinaryReader _shx;
        private BinaryReader _dbf;
        private Encoding _encoding;
        /// <summary>
        /// Optional filter box; null keeps every record, null shapes included.
        /// </summary>
        private BoundingBox _filter;
        private string _geometryFieldName;
        /// <summary>
        /// Decodes record content into geometry; GetValue sets the shape type on it before each
        /// decode.
        /// </summary>
        private GeometryFactory _shpF;

        /// <summary>
        /// Number of entries in the .shx index, counted before any filtering.
        /// </summary>
        private int _recordCount;
        /// <summary>
        /// Index of the current record; -1 before the first Read.
        /// </summary>
        private int _current = -1;
        /// <summary>
        /// Content bytes of the current .shp record, starting with the shape type and without the
        /// 8-byte record header; null before the first Read and after the last.
        /// </summary>
        private byte[] _shape;
        /// <summary>
        /// Raw bytes of the current .dbf row, deletion flag included.
        /// </summary>
        private byte[] _row;

        private int _dbfHeaderLength;
        private int _dbfRecordLength;
        private List<string> _fieldNames = new List<string>();
        private List<char> _fieldTypes = new List<char>();
        /// <summary>
        /// Start of each field within a .dbf row; fields follow one another with no gap.
        /// </summary>
        private List<int> _fieldOffsets = new List<int>();
        private List<int> _fieldLengths = new List<int>();
        #endregion

        #region Constructor
        internal ShpDbReader(ShpSelectCommand command, FeatureMetadata metadata, BoundingBox filter)
        {
            ShpConnection conn = command.Connection;
            // Only the first geometry field of the metadata names column 0.
            _geometryFieldName = metadata.GeometryFieldsMetadata[0].Name;
            _filter = filter;
            _encoding = Encoding.GetEncoding(conn.TextEncoding);
            _shpF = new GeometryFactory();
            // The same factory is also set as the inherited geometry converter.
            _geometryConverter = _shpF;

            // The three files are found from the command text and stay open until Close or
            // Dispose.
            _shp = new BinaryReader(File.OpenRead(conn.GetFilePath(command.CommandText, ".shp")));
            _shx = new BinaryReader(File.OpenRead(conn.GetFilePath(command.CommandText, ".shx")));
            _dbf = new BinaryReader(File.OpenRead(conn.GetFilePath(command.CommandText, ".dbf")));

            // the .shx has a 100 byte header and 8 bytes (offset, content length) a record
            _recordCount = (int)((_shx.BaseStream.Length - 100) / 8);

            // .dbf header: record count at 4, header and record length at 8 and 10, then the
            // 32 byte field descriptors up to the 0x0D terminator
            _dbf.BaseStream.Seek(8, SeekOrigin.Begin);
            _dbfHeaderLength = _dbf.ReadInt16();
            // The record length covers the deletion flag and every field, so row i starts at
            // header length + i * record length.
            _dbfRecordLength = _dbf.ReadInt16();
            int offset = 1; // deletion flag
            // Descriptors are read while a whole 32-byte block still fits inside the header, and a
            // 0x0D byte ends the list earlier; e.g. two fields of lengths 10 and 4 get offsets 1
            // and 11.
            for (int pos = 32; pos + 32 <= _dbfHeaderLength; pos += 32)
            {
                _dbf.BaseStream.Seek(pos, SeekOrigin.Begin);
                byte[] descriptor = _dbf.ReadBytes(32);
                if (descriptor[0] == 0x0D)
                    break;
                // The name runs up to the first zero byte in the 11-byte name area, or takes all
                // 11 bytes when none is zero; byte 11 holds the type letter and byte 16 the
                // length.
                int nameLength = Array.IndexOf(descriptor, (byte)0, 0, 11);
                _fieldNames.Add(Encoding.ASCII.GetString(descriptor, 0, nameLength < 0 ? 11 : nameLength));
                _fieldTypes.Add((char)descriptor[11]);
                _fieldOffsets.Add(offset);
                _fieldLengths.Add(descriptor[16]);
                offset += descriptor[16];
            }
        }
        #endregion

        /// <summary>
        /// Record offsets and lengths in shape files are big-endian, unlike BinaryReader.ReadInt32,
        /// so the bytes are joined by hand; bytes 00 00 00 32 give 50.
        /// </summary>
        private static int readBigEndianInt32(BinaryReader file)
        {
            byte[] b = file.ReadBytes(4);
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        /// <summary>
        /// bounding box of the current shape; the other shapes keep it after the shape type,
        /// a point is its own box
        /// </summary>
        private BoundingBox shapeBounds()
        {
            // E.g. a point at (3, 7) gives the box (3, 7, 3, 7), so the filter test treats points
            // the same as any other shape.
            ShapeGeometryTypes type = shapeType;
            if (type == ShapeGeometryTypes.Point || type == ShapeGeometryTypes.PointZ || type == ShapeGeometryTypes.PointM)
                return new BoundingBox(BitConverter.ToDouble(_shape, 4), BitConverter.ToDouble(_shape, 12), BitConverter.ToDouble(_shape, 4), BitConverter.ToDouble(_shape, 12));
            return new BoundingBox(BitConverter.ToDouble(_shape, 4), BitConverter.ToDouble(_shape, 12), BitConverter.ToDouble(_shape, 20), BitConverter.ToDouble(_shape, 28));
        }

        private ShapeGeometryTypes shapeType
        {
            // Read little-endian from the first four content bytes; _shape must already be set by
            // Read.
            get { return (ShapeGeometryTypes)BitConverter.ToInt32(_shape, 0); }
        }

        #region DbDataReader implementation

        #region Class properties implementation
        public override int Depth
        {
            get { return 0; }
        }

        public override bool IsClosed
        {
            // Close nulls only _shp, so that field alone marks the closed state.
            get { return _shp == null; }
        }

        public override int RecordsAffected
        {
            get { return -1; }
        }
        #endregion

        #region Class reader methods implementation
        public override void Close()
        {
            // A second Close does nothing.
            if (_shp == null)
                return;
            _shp.Close();
            _shx.Close();
            _dbf.Close();
            _shp = null;
        }

        public override bool NextResult()
        {
            return false;
        }

        public override bool Read()
        {
            // Starts after the current record, so each Read resumes where the last one stopped;
            // once the end is reached _current stays at the last index and later calls keep
            // returning false.
            while (_current + 1 < _recordCount)
            {
                _current++;
                // Each index entry sits 8 bytes apart after the 100-byte header, and its offset is
                // counted in 16-bit words, so doubling gives bytes: offset 50 is byte 100, just
                // past the .shp header.
                _shx.BaseStream.Seek(100 + _current * 8, SeekOrigin.Begin);
                long shpOffset = readBigEndianInt32(_shx) * 2L;
                // Skipping 4 bytes passes the record number to reach the content length, also in
                // words; a length of 10 gives the 20 content bytes of a plain point (type, X, Y).
                _shp.BaseStream.Seek(shpOffset + 4, SeekOrigin.Begin);
                int contentLength = readBigEndianInt32(_shp) * 2;
                _shape = _shp.ReadBytes(contentLength);

                // null shapes have no box, so a filter never keeps them
                if (_filter != null && (shapeType == ShapeGeometryTypes.NullShape || !shapeBounds().Intersects(_filter)))
                    continue;

                // The .dbf row is chosen by the same record index, so rows must line up with .shp
                // records; the long cast keeps the offset from overflowing int on large files.
                _dbf.BaseStream.Seek(_dbfHeaderLength + (long)_current * _dbfRecordLength, SeekOrigin.Begin);
                _row = _dbf.ReadBytes(_dbfRecordLength);
                return true;
            }
            // Clearing both buffers makes GetValue throw once the records are used up.
            _shape = null;
            _row = null;
            return false;
        }

        public override DataTable GetSchemaTable()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Class row methods implementation
        public override int FieldCount
        {
            // One geometry column plus every .dbf field.
            get { return _fieldNames.Count + 1; }
        }

        public override bool HasRows
        {
            // True whenever the index has any entry, even if the filter would skip all of them.
            get { return _recordCount > 0; }
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }

        public override string GetName(int i)
        {
            if (i == 0)
                return _geometryFieldName;
            // Any other ordinal maps to .dbf field i-1; out of range, the list indexer throws.
            return _fieldNames[i - 1];
        }

        public override string GetDataTypeName(int i)
        {
            if (i == 0)
                return "Geometry";
            return _fieldTypes[i - 1].ToString();
        }

        public override Type GetFieldType(int i)
        {
            if (i == 0)
                return typeof(GeometryBase);
            // N and F numbers map to double, L to bool and D to DateTime; character fields and any
            // other letter map to string.
            switch (_fieldTypes[i - 1])
            {
                case 'N':
                case 'F':
                    return typeof(double);
                case 'L':
                    return typeof(bool);
                case 'D':
                    return typeof(DateTime);
                default:
                    return typeof(string);
            }
        }

        public override object GetValue(int i)
        {
            if (_shape == null)
                throw new InvalidOperationException("no current record, call Read first");
            if (i == 0)
            {
                // A null shape has no geometry and returns DBNull.
                if (shapeType == ShapeGeometryTypes.NullShape)
                    return DBNull.Value;
                // The factory gets the shape type before it decodes the content, and decoding runs
                // again on every request for column 0.
                _shpF.CurrentGeomType = shapeType;
                return _shpF.createGeometry(_shape);
            }

            // Each field is cut from the row at its offset and length, decoded with the
            // connection's code page and trimmed of padding blanks.
            string text = _encoding.GetString(_row, _fieldOffsets[i - 1], _fieldLengths[i - 1]).Trim();
            switch (_fieldTypes[i - 1])
            {
                case 'N':
                case 'F':
                    // Blank text, or text starting with '*', counts as null; other text parses
                    // with the invariant culture, so "12.50" gives 12.5.
                    if (text == "" || text[0] == '*')
                        return DBNull.Value;
                    return double.Parse(text, CultureInfo.InvariantCulture);
                case 'L':
                    if (text == "" || text == "?")
                        return DBNull.Value;
                    // Only a first letter of T, t, Y or y gives true; any other letter gives
                    // false, and blank or ? gives null.
                    return "TtYy".IndexOf(text[0]) >= 0;
                case 'D':
                    if (text == "")
                        return DBNull.Value;
                    // Dates must be eight digits, year then month then day; any other text makes
                    // ParseExact throw FormatException.
                    return DateTime.ParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture);
                default:
                    return text;
            }
        }

        public override int GetValues(object[] values)
        {
            int i = 0;
            // Fills only as many slots as both the array and the row allow, and returns that
            // count.
            for (; i < values.Length && i < FieldCount; i++)
                values[i] = GetValue(i);
            return i;
        }

        public override int GetOrdinal(string name)
        {
            // Names compare case-insensitively, column 0 included; an unknown name throws
            // IndexOutOfRangeException.
            for (int i = 0; i < FieldCount; i++)
                if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
                    return i;
            throw new IndexOutOfRangeException(name);
        }

        public override object this[int i]
        {
            get { return GetValue(i); }
        }

        public override object this[string name]
        {
            get { return this[GetOrdinal(name)]; }
        }
        #endregion

        #region Boxing operations implementation
        public override bool GetBoolean(int i)
        {
            // The typed getters cast or convert the GetValue result, so a DBNull value makes them
            // throw InvalidCastException; Convert rounds doubles for the integer getters, e.g. 2.5
            // gives 2 with Convert.ToInt32.
            return (bool)GetValue(i);
        }

        public override byte GetByte(int i)
        {
            return Convert.ToByte(GetValue(i));
        }

        public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public override char GetChar(int i)
        {
            throw new NotSupportedException();
        }

        public override long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public override Guid GetGuid(int i)
        {
            throw new NotSupportedException();
        }

        public override Int16 GetInt16(int i)
        {
            return Convert.ToInt16(GetValue(i));
        }

        public override Int32 GetInt32(int i)
        {
            return Convert.ToInt32(GetValue(i));
        }

        public override Int64 GetInt64(int i)
        {
            return Convert.ToInt64(GetValue(i));
        }

        public override float GetFloat(int i)
        {
            return Convert.ToSingle(GetValue(i));
        }

        public override double GetDouble(int i)
        {
            return Convert.ToDouble(GetValue(i));
        }

        public override string GetString(int i)
        {
            // Only string columns pass this cast; a number, bool or date column throws
            // InvalidCastException.
            return (string)GetValue(i);
        }

        public override decimal GetDecimal(int i)
        {
            return Convert.ToDecimal(GetValue(i));
        }

        public override DateTime GetDateTime(int i)
        {
            return (DateTime)GetValue(i);
        }

        public override bool IsDBNull(int i)
        {
            // The value is decoded just to test it, so asking about column 0 decodes the geometry.
            return GetValue(i) is DBNull;
        }
        #endregion
        #endregion

        #region IDisposable implementation
        protected override void Dispose(bool disposing)
        {
            // Dispose(true) closes the three files through Close.
            if (disposing)
                Close();
        }
        #endregion
    }
}
