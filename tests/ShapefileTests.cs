/*
 * Tests the shapefile provider by writing small .shp, .shx and .dbf triplets into a fresh
 * temporary folder, then reading them through ShpConnection and ShpSelectCommand. The checks cover
 * geometry, attributes, metadata, schema, spatial filtering, code pages and saving and loading a
 * document. The helpers build on each other: Square gives closed ring coordinates, Parts packs
 * rings into one shape record body, and WriteShapefile frames those bodies with big-endian
 * headers, writes the index and writes a dBASE table. Open and Command then produce an opened
 * connection and a table-direct command on it. One test runs the external testGDO program against
 * a folder laid out the way it expects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Path = System.IO.Path;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.DataServices.SHP;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Xunit;

namespace Tordaria.Gis.Tests
{
    /// <summary>
    /// The shapefile provider (DataServices.SHP) as testGDO and testGridMap use it, on small .shp/.shx/.dbf files
    /// written by the tests.
    /// </summary>
    public class ShapefileTests
    {
        #region shapefile writer
        // rings as x,y pairs; outer rings clockwise, holes counter-clockwise
        static double[] Square(double x, double y, double size, bool clockwise = true)
        {
            // Each ring has five points, so ten doubles, and the last point equals the first;
            // Square(0, 0, 10) gives 0,0, 0,10, 10,10, 10,0, 0,0.
            return clockwise
                ? new[] { x, y, x, y + size, x + size, y + size, x + size, y, x, y }
                : new[] { x, y, x + size, y, x + size, y + size, x, y + size, x, y };
        }

        static byte[] Parts(ShapeGeometryTypes type, params double[][] parts)
        {
            var all = parts.SelectMany(p => p).ToArray();
            var xs = all.Where((v, i) => i % 2 == 0).ToArray();
            var ys = all.Where((v, i) => i % 2 == 1).ToArray();
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // BinaryWriter writes little-endian, which is the byte order of a shape record body:
            // the type, then xmin, ymin, xmax, ymax.
            w.Write((int)type);
            w.Write(xs.Min()); w.Write(ys.Min()); w.Write(xs.Max()); w.Write(ys.Max());
            // A Multipoint body has no part count and no part index array, only the point count
            // and the coordinates.
            if (type != ShapeGeometryTypes.Multipoint)
                w.Write(parts.Length);
            w.Write(all.Length / 2);
            int start = 0;
            if (type != ShapeGeometryTypes.Multipoint)
                foreach (var p in parts) { w.Write(start); start += p.Length / 2; }
            foreach (var v in all) w.Write(v);
            return ms.ToArray();
        }

        /// <summary>
        /// Four zero bytes are a body whose shape type is 0, the shapefile null shape with no
        /// further content.
        /// </summary>
        static readonly byte[] NullShape = new byte[4];

        /// <summary>
        /// The file code, file length and record headers of .shp and .shx are big-endian, which
        /// BinaryWriter cannot write directly.
        /// </summary>
        static byte[] BE(int v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        static byte[] ShpHeader(ShapeGeometryTypes type, int lengthBytes)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // File code 9994, then 20 unused bytes, then the file length counted in 16-bit words,
            // hence the division by 2.
            w.Write(BE(9994)); w.Write(new byte[20]); w.Write(BE(lengthBytes / 2));
            w.Write(1000); w.Write((int)type);
            // The header box is fixed at 0,0 to 1000,1000 whatever the records hold, and the 32
            // zero bytes cover the Z and M ranges. The total is 4+20+4+4+4+32+32 = 100 bytes.
            w.Write(0.0); w.Write(0.0); w.Write(1000.0); w.Write(1000.0); w.Write(new byte[32]);
            return ms.ToArray();
        }

        /// <summary>fields as "NAME:C:10"; rows already in the text the .dbf holds</summary>
        static void WriteShapefile(string folder, string name, ShapeGeometryTypes type, byte[][] shapes,
                                   string[] fields, string[][] rows, int codePage = 1252)
        {
            var shp = new MemoryStream();
            var shx = new MemoryStream();
            // Records begin right after the 100-byte header.
            int offset = 100;
            for (int i = 0; i < shapes.Length; i++)
            {
                // Each index entry holds the record offset and the content length, both in 16-bit
                // words, so the first record at byte 100 is stored as 50.
                shx.Write(BE(offset / 2), 0, 4); shx.Write(BE(shapes[i].Length / 2), 0, 4);
                // Record numbers in the record header are 1-based.
                shp.Write(BE(i + 1), 0, 4); shp.Write(BE(shapes[i].Length / 2), 0, 4);
                shp.Write(shapes[i], 0, shapes[i].Length);
                // Each record adds its 8-byte header to its body. A one-ring polygon body is
                // 4+32+4+4+4+80 = 128 bytes, so the offset moves from 100 to 236.
                offset += 8 + shapes[i].Length;
            }
            // After the loop, offset equals the whole .shp size, which the header stores as the
            // file length.
            File.WriteAllBytes(Path.Combine(folder, name + ".shp"), ShpHeader(type, offset).Concat(shp.ToArray()).ToArray());
            // The index is the 100-byte header plus 8 bytes per record.
            File.WriteAllBytes(Path.Combine(folder, name + ".shx"), ShpHeader(type, 100 + 8 * shapes.Length).Concat(shx.ToArray()).ToArray());

            // Each field spec is split into name, one-letter type and width, e.g. "NAZEV:C:12".
            var defs = fields.Select(f => f.Split(':')).ToArray();
            // The extra byte is the deletion flag written before each row.
            int recordLength = 1 + defs.Sum(d => int.Parse(d[2]));
            var dbf = new MemoryStream();
            var w = new BinaryWriter(dbf);
            // Version byte 3, three zero date bytes, then the row count as a little-endian 32-bit
            // integer.
            w.Write((byte)3); w.Write(new byte[3]); w.Write(rows.Length);
            // Header size is 32 bytes, plus 32 per field descriptor, plus the terminator; two
            // fields give 97. The 20 zero bytes fill the rest of the 32-byte file header.
            w.Write((short)(33 + 32 * defs.Length)); w.Write((short)recordLength); w.Write(new byte[20]);
            foreach (var d in defs)
            {
                var fd = new byte[32];
                // The name goes at offset 0, the type letter at offset 11 and the width at offset
                // 16. The decimal count stays zero.
                System.Text.Encoding.ASCII.GetBytes(d[0]).CopyTo(fd, 0);
                fd[11] = (byte)d[1][0];
                fd[16] = byte.Parse(d[2]);
                w.Write(fd);
            }
            // 0x0D ends the field descriptor array.
            w.Write((byte)0x0D);
            var enc = System.Text.Encoding.GetEncoding(codePage);
            foreach (var row in rows)
            {
                // A blank flag marks the row as not deleted.
                w.Write((byte)' ');
                for (int i = 0; i < defs.Length; i++)
                    w.Write(enc.GetBytes(row[i].PadRight(int.Parse(defs[i][2]))));
            }
            // 0x1A is the dBASE end-of-file marker.
            w.Write((byte)0x1A);
            File.WriteAllBytes(Path.Combine(folder, name + ".dbf"), dbf.ToArray());
        }

        static string NewFolder()
        {
            // A GUID in "N" form makes the folder name unique per call, so tests do not share
            // files.
            string dir = Path.Combine(Path.GetTempPath(), "shp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The folder is removed only when the current AppDomain unloads, so its files stay
            // readable for the rest of that domain's tests.
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Directory.Delete(dir, true);
            return dir;
        }

        static ShpConnection Open(string folder, int codePage = 1252)
        {
            // the form testGDO and testGridMap write: blanks and line breaks around keys and values
            var conn = new ShpConnection
            {
                ConnectionString = "Data Source=" + folder + " ; \r\n         CoordinateSystemAuthority=INGR ;\r\n" +
                                   "         CoordinateSystemCode = 49 ;\r\n         CoordinateStorageUnits = metre ;\r\n" +
                                   "         TextEncoding = " + codePage
            };
            // The connection is returned already opened. Open on a folder that does not exist
            // throws DirectoryNotFoundException, as the schema test checks.
            conn.Open();
            return conn;
        }

        static ShpSelectCommand Command(ShpConnection conn, string name)
        {
            // With TableDirect, CommandText is the shapefile base name without extension.
            return new ShpSelectCommand { Connection = conn, CommandType = CommandType.TableDirect, CommandText = name };
        }

        static double[] Coords(GeometryBase g)
        {
            // Only LineRing and LineString are handled. Their points are flattened back to x,y
            // pairs so they compare directly with Square output.
            var list = g is LineRing ? ((LineRing)g).coordList : ((LineString)g).coordList;
            var r = new List<double>();
            for (int i = 0; i < list.Count; i++) { r.Add(list[i].X); r.Add(list[i].Y); }
            return r.ToArray();
        }
        #endregion

        [Fact]
        public void TestGDO_OpensTheFolderAndReadsTwoRecords()
        {
            // the program's working folder holds a folder literally named as the path in testGDO
            string dir = NewFolder();
            // Where this string is not a rooted path, Path.Combine places it under dir as one
            // folder name. Where it is rooted, Path.Combine returns it unchanged.
            string geofond = Path.Combine(dir, @"C:\temp\GRDS_LCR\geofond");
            Directory.CreateDirectory(geofond);
            WriteShapefile(geofond, "lonbpolcr", ShapeGeometryTypes.Polygon,
                new[] { Parts(ShapeGeometryTypes.Polygon, Square(-778000, -978000, 100)),
                        Parts(ShapeGeometryTypes.Polygon, Square(-777500, -977500, 50)) },
                new[] { "ID:N:6" }, new[] { new[] { "1" }, new[] { "2" } });

            // testGDO.exe is expected beside the test assembly, with the temp folder as its
            // working directory.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "testGDO.exe");
            // Under Mono, the exe is started through the mono launcher with its path quoted.
            // Elsewhere it is started directly.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new System.Diagnostics.ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : "")
            { UseShellExecute = false, WorkingDirectory = dir, RedirectStandardError = true };
            using (var p = System.Diagnostics.Process.Start(start))
            {
                // Standard error is read to the end before WaitForExit, so a full pipe buffer
                // cannot block the child process while the test waits.
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // A nonzero exit code fails the test and shows the captured standard error as the
                // message.
                Assert.True(p.ExitCode == 0, error);
            }
        }

        [Fact]
        public void Reader_GivesGeometryAndAttributesOfEveryRecord()
        {
            string dir = NewFolder();
            WriteShapefile(dir, "lonbpolcr", ShapeGeometryTypes.Polygon,
                new[] { Parts(ShapeGeometryTypes.Polygon, Square(-778000, -978000, 100)),
                        Parts(ShapeGeometryTypes.Polygon, Square(-777500, -977500, 50)) },
                new[] { "KOD:N:6", "NAZEV:C:12" }, new[] { new[] { "11", "Lipno" }, new[] { "12.5", "Orlik" } });

            ShpSelectCommand cmd = Command(Open(dir), "lonbpolcr");
            FeatureMetadata meta = cmd.GetFeatureMetadata();
            Assert.Equal("lonbpolcr", meta.Name);
            // A file of polygon records is reported as a Surface geometry field.
            Assert.Equal(DomainGeometryType.Surface, meta.GeometryFieldsMetadata[0].DomainType);
            // The authority comes from the CoordinateSystemAuthority key in the connection string.
            Assert.Equal("INGR", meta.GeometryFieldsMetadata[0].SRS.Metadata.Authority);

            using (ShpDbReader r = cmd.ExecuteReader())
            {
                Assert.True(r.HasRows);
                Assert.Equal(3, r.FieldCount);
                Assert.True(r.Read());
                var poly = Assert.IsType<Polygon>(r.GetValue(r.GetOrdinal(meta.GeometryFieldsMetadata[0].Name)));
                Assert.Equal(Square(-778000, -978000, 100), Coords(poly[0]));
                // An N field comes back as a double even when its text is the integer "11".
                Assert.Equal(11.0, r["KOD"]);
                Assert.Equal("Lipno", r["NAZEV"]);
                Assert.True(r.Read());
                Assert.Equal(Square(-777500, -977500, 50), Coords(((Polygon)r.GetValue(0))[0]));
                // "12.5" in an N field with zero decimals is still read as 12.5.
                Assert.Equal(12.5, r.GetDouble(1));
                Assert.Equal("Orlik", r.GetString(2));
                // Read returns false after the last of the two records.
                Assert.False(r.Read());
            }
        }

        [Fact]
        public void Document_WithAConnectionAndACommandOnIt_IsSavedLoadedAndReads()
        {
            EnvironmentTests.InNewDomain(SaveAndLoadDocument);
        }

        static void SaveAndLoadDocument()
        {
            string dir = NewFolder();
            WriteShapefile(dir, "parcels", ShapeGeometryTypes.Polygon, new[] { Parts(ShapeGeometryTypes.Polygon, Square(0, 0, 10)) },
                new[] { "ID:N:3" }, new[] { new[] { "7" } });
            ShpConnection conn = Open(dir);
            // The connection is registered under a key, and the command is added with its
            // Connection still pointing at it, before the document is saved as XAML.
            DocumentService.Document.DbConnections.Add("parcels", conn);
            DocumentService.Document.DbCommands.Add(Command(conn, "parcels"));
            string file = Path.Combine(dir, "document.xaml");
            DocumentService.SaveDocument(file);
            using (FileStream fs = File.OpenRead(file))
                Assert.True(DocumentService.LoadDocument(fs));

            // After loading, the document holds exactly one command. Its connection string matches
            // the original, so the connection was rebuilt from the saved document.
            var cmd = Assert.IsType<ShpSelectCommand>(Assert.Single(DocumentService.Document.DbCommands));
            Assert.Equal("parcels", cmd.CommandText);
            Assert.Equal(conn.ConnectionString, cmd.Connection.ConnectionString);
            // The reloaded command must still open the files and return the saved record.
            using (ShpDbReader r = cmd.ExecuteReader())
            {
                Assert.True(r.Read());
                Assert.Equal(Square(0, 0, 10), Coords(((Polygon)r.GetValue(0))[0]));
                Assert.Equal(7.0, r["ID"]);
            }
        }

        [Fact]
        public void MultiPartShapes_EachPartItsOwnPoints_ClockwiseRingsStartPolygons()
        {
            // The factory is used without any file. CurrentGeomType must be set before each
            // createGeometry call, since the bodies here are passed in one after another.
            var f = new Tordaria.Gis.DataServices.SHP.GeometryFactory();

            // outer ring, its hole, a second outer ring
            f.CurrentGeomType = ShapeGeometryTypes.Polygon;
            // The clockwise outer ring, its counter-clockwise hole and a second clockwise ring
            // become two polygons. The first polygon has the hole as its second ring.
            var area = Assert.IsType<MultiArea>(f.createGeometry(Parts(ShapeGeometryTypes.Polygon,
                Square(0, 0, 10), Square(2, 2, 2, false), Square(20, 20, 5))));
            Assert.Equal(2, area.Count);
            var first = (Polygon)area[0];
            Assert.Equal(2, first.Count);
            Assert.Equal(Square(0, 0, 10), Coords(first[0]));
            Assert.Equal(Square(2, 2, 2, false), Coords(first[1]));
            Assert.Single((Polygon)area[1]);
            Assert.Equal(Square(20, 20, 5), Coords(((Polygon)area[1])[0]));

            f.CurrentGeomType = ShapeGeometryTypes.LineString;
            // Two line parts become a MultiLine whose lines keep only their own points: two
            // points, then three.
            var lines = Assert.IsType<MultiLine>(f.createGeometry(Parts(ShapeGeometryTypes.LineString,
                new double[] { 0, 0, 1, 1 }, new double[] { 5, 5, 6, 6, 7, 5 })));
            Assert.Equal(new double[] { 0, 0, 1, 1 }, Coords(lines[0]));
            Assert.Equal(new double[] { 5, 5, 6, 6, 7, 5 }, Coords(lines[1]));

            f.CurrentGeomType = ShapeGeometryTypes.Multipoint;
            var points = Assert.IsType<MultiPoint>(f.createGeometry(Parts(ShapeGeometryTypes.Multipoint, new double[] { 1, 2, 3, 4 })));
            // The second point of a multipoint body is the pair 3,4, so its X is 3.
            Assert.Equal(3.0, ((Point)points[1]).Origin[0].X);

            // a point written by the factory reads back
            var p = (Point)Tordaria.Gis.DataServices.SHP.GeometryFactory.binaryToPoint((byte[])f.saveGeometry(new Point(7, 8, 0)));
            Assert.Equal(8.0, p.Origin[0].Y);
        }

        [Fact]
        public void SpatialFilter_KeepsRecordsMeetingTheBox_NullShapeIsDBNull()
        {
            string dir = NewFolder();
            WriteShapefile(dir, "parcels", ShapeGeometryTypes.Polygon,
                new[] { Parts(ShapeGeometryTypes.Polygon, Square(0, 0, 10)), NullShape,
                        Parts(ShapeGeometryTypes.Polygon, Square(100, 100, 10)) },
                new[] { "ID:N:3" }, new[] { new[] { "1" }, new[] { "2" }, new[] { "3" } });
            ShpSelectCommand cmd = Command(Open(dir), "parcels");

            using (ShpDbReader r = cmd.ExecuteReader())
            {
                Assert.True(r.Read());
                // The null-shape record is not skipped. It yields a row with DBNull geometry and
                // its own attribute, ID 2.
                Assert.True(r.Read());
                Assert.Equal(DBNull.Value, r.GetValue(0));
                Assert.Equal(2.0, r["ID"]);
                Assert.True(r.Read());
                Assert.Equal(3.0, r["ID"]);
            }

            // as CommandLegendNode sets it, keyed by the geometry field name
            var sfs = new SpatialFilterSet();
            sfs.Add(cmd.GetFeatureMetadata().GeometryFieldsMetadata[0].Name, new BoundingBox(105, 105, 200, 200));
            DbParameter p = ((DbCommand)cmd).CreateParameter();
            // The provider finds the filter by this parameter name on the command.
            p.ParameterName = "Tordaria.Gis.CoarseSpatialFilterSet";
            p.Value = sfs;
            ((DbCommand)cmd).Parameters.Add(p);
            // The filtered read goes through the base DbCommand, and the reader is cast to
            // SpatialDbDataReader.
            using (var r = (SpatialDbDataReader)((DbCommand)cmd).ExecuteReader())
            {
                Assert.True(r.Read());
                Assert.Equal(3.0, r["ID"]);
                Assert.False(r.Read());
            }
        }

        [Fact]
        public void TextFields_DecodedWithTheConnectionCodePage()
        {
            string dir = NewFolder();
            // The name is encoded with code page 1250, and the connection's TextEncoding of 1250
            // decodes it back to the same text.
            WriteShapefile(dir, "obce", ShapeGeometryTypes.Polygon, new[] { Parts(ShapeGeometryTypes.Polygon, Square(0, 0, 1)) },
                new[] { "NAZEV:C:12" }, new[] { new[] { "Třeboň" } }, 1250);
            using (ShpDbReader r = Command(Open(dir, 1250), "obce").ExecuteReader())
            {
                r.Read();
                Assert.Equal("Třeboň", r["NAZEV"]);
            }
        }

        [Fact]
        public void Schema_FeaturesAndFields_MissingFolderRefused()
        {
            string dir = NewFolder();
            WriteShapefile(dir, "roads", ShapeGeometryTypes.LineString, new[] { Parts(ShapeGeometryTypes.LineString, new double[] { 0, 0, 1, 1 }) },
                new[] { "ID:N:3" }, new[] { new[] { "1" } });
            WriteShapefile(dir, "lakes", ShapeGeometryTypes.Polygon, new[] { Parts(ShapeGeometryTypes.Polygon, Square(0, 0, 1)) },
                new[] { "ID:N:3" }, new[] { new[] { "1" } });
            ShpConnection conn = Open(dir);

            // Each shapefile in the folder is one FEATURES row.
            Assert.Equal(2, conn.GetSpatialSchema("FEATURES").Rows.Count);
            // The third restriction entry is the feature name, which narrows the rows to roads.
            DataTable features = conn.GetSpatialSchema("FEATURES", new string[] { null, null, "roads", null, null, null, null, null, null, null });
            Assert.Equal("roads", Assert.Single(features.Rows.Cast<DataRow>())["FEATURE_NAME"]);

            DataRow field = Assert.Single(conn.GetSpatialSchema("FIELDS", new string[] { null, null, "roads", null, null, null, null }).Rows.Cast<DataRow>());
            // DOMAIN_GEOMETRY_TYPE holds the raw shape type number from the file.
            Assert.Equal((int)ShapeGeometryTypes.LineString, field["DOMAIN_GEOMETRY_TYPE"]);
            // The coordinate system id is built from the Authority, Code and StorageUnits keys of
            // the connection string.
            Assert.Equal("Authority=INGR;Code=49;StorageUnits=metre", field["COORDINATESYSTEM_ID"]);

            var missing = new ShpConnection { ConnectionString = "Data Source=" + Path.Combine(dir, "nothing") + "; TextEncoding=1252" };
            // Open refuses a folder that does not exist.
            Assert.Throws<DirectoryNotFoundException>(() => missing.Open());
        }
    }
}
