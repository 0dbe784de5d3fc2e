/*
 * Round-trips geometries through the GDO blob, WKB and WKT geometry factories and checks that
 * shapes, holes, labels, arcs and collection members come back intact. It also exercises
 * GdoSqlCommand: splitting table qualifiers, its parameter collection, reading feature metadata,
 * and adding a coarse bounding-box filter to the SQL text. The helpers build coordinate lists and
 * a polygon with one hole. BigEndian builds big-endian WKB buffers. Call invokes non-public
 * methods by reflection. SchemaOnlyConnection answers the command's schema queries with tables
 * built in memory and reports itself open, so metadata can be read without querying a database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.DataServices.GDO.Sqlserver;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Xunit;

namespace Tordaria.Gis.Tests
{
    /// <summary>
    /// Spatial data services: the GDO, WKB and WKT geometry factories and the GDO SQL Server
    /// command's rules (SQL Server itself is replaced by schema tables built here).
    /// </summary>
    public class DataServicesTests
    {
        /// <summary>
        /// The flat values are taken as x, y, z triples, so Xyz(0, 0, 0, 5, 5, 1) is two points; Xy
        /// takes x, y pairs.
        /// </summary>
        static CoordinateList Xyz(params double[] v) { return new CoordinateList(Dimension.dim3D, v); }
        static CoordinateList Xy(params double[] v) { return new CoordinateList(Dimension.dim2D, v); }
        /// <summary>
        /// Sets coordList on a new LineRing directly instead of adding points one by one.
        /// </summary>
        static LineRing Ring(CoordinateList c) { var r = new LineRing(); r.coordList = c; return r; }

        /// <summary>
        /// Flattens a list back into the same x, y[, z] order the helpers above take, so expected
        /// coordinates can be compared as plain double arrays.
        /// </summary>
        static double[] Values(CoordinateList c)
        {
            var list = new List<double>();
            for (int i = 0; i < c.Count; i++)
            {
                list.Add(c[i].X); list.Add(c[i].Y);
                // Z is appended only for dim3D lists, so a 2D list of four points yields eight
                // values and a 3D one twelve.
                if (c.dimension == Dimension.dim3D) list.Add(c[i].Z);
            }
            return list.ToArray();
        }

        static Polygon PolygonWithHole(bool threeD)
        {
            // For 3D, the x values at even indexes pass through as they are, and each y at an odd
            // index is followed by a 0 for z. So {2, 2, 3, 2} becomes {2, 2, 0, 3, 2, 0}.
            Func<double[], CoordinateList> coords = xy => threeD
                ? Xyz(xy.Select((v, i) => i % 2 == 0 ? new[] { v } : new[] { v, 0.0 }).SelectMany(a => a).ToArray())
                : Xy(xy);
            var p = new Polygon();
            // The exterior is a closed 10 by 10 square: five points, with the last equal to the
            // first.
            p.Add(Ring(coords(new double[] { 0, 0, 10, 0, 10, 10, 0, 10, 0, 0 })));
            // The hole is a closed triangle of four points. It is the second ring added, so it is
            // member 1 of the polygon.
            p.Add(Ring(coords(new double[] { 2, 2, 3, 2, 3, 3, 2, 2 })));
            return p;
        }

        [Fact]
        public void GdoBlobOfEachKindIsReadBack()
        {
            var gdo = new Tordaria.Gis.DataServices.GDO.GeometryFactory();
            // Each check saves the geometry to a blob and reads that blob back through the same
            // factory.
            Func<GeometryBase, GeometryBase> back = g => gdo.createGeometry(gdo.saveGeometry(g));

            var point = (Point)back(new Point(1, 2, 3) { Rotation = 30 });
            Assert.Equal(new double[] { 1, 2, 3 }, Values(point.Origin));
            // The last argument is a precision, so the rotation must match to 9 decimal places.
            Assert.Equal(30, point.Rotation, 9);

            var line = new LineString(); line.coordList = Xyz(0, 0, 0, 5, 5, 1, 10, 0, 2);
            Assert.Equal(Values(line.coordList), Values(((LineString)back(line)).coordList));

            var polygon = (Polygon)back(PolygonWithHole(true));
            Assert.Equal(2, polygon.Count);
            // The z values of 0 come from PolygonWithHole(true), so the hole must keep its third
            // dimension through the blob.
            Assert.Equal(new double[] { 2, 2, 0, 3, 2, 0, 3, 3, 0, 2, 2, 0 }, Values(((LineRing)polygon[1]).coordList));

            var arc = (Arc)back(new Arc(0, 0, 0, 2, 0, 0, 0, 0, 1, 1));
            Assert.Equal(new double[] { 0, 0, 0, 2, 0, 0 }, Values(arc.coordList));
            // The constructor arguments give the start 0,0,0, the end 2,0,0, the normal 0,0,1 and
            // the radius 1, and all of them must be read back.
            Assert.Equal(new double[] { 0, 0, 1, 1 }, new[] { arc.normalVector.I, arc.normalVector.J, arc.normalVector.K, arc.radius });

            // One label is in WindowAnsi with plain ASCII text; the other is Unicode with accented
            // characters outside ASCII. Each label is checked for text, alignment, encoding,
            // rotation and origin.
            var ansi = new Label(7, 8, 9, "Porost 12", Label.TextAlignmentType.TopRight) { TextEncoding = Label.TextEncodingType.WindowAnsi, Rotation = 0.5 };
            var unicode = new Label(1, 1, 0, "Lesní porost č. 5", Label.TextAlignmentType.BottomLeft) { TextEncoding = Label.TextEncodingType.Unicode };
            foreach (var label in new[] { ansi, unicode })
            {
                var read = (Label)back(label);
                Assert.Equal(label.Text, read.Text);
                Assert.Equal(label.TextAlignment, read.TextAlignment);
                Assert.Equal(label.TextEncoding, read.TextEncoding);
                Assert.Equal(label.Rotation, read.Rotation);
                Assert.Equal(Values(label.Origin), Values(read.Origin));
                // Neither label set a normal, yet both come back with K equal to 1.
                Assert.Equal(1, read.NormalVector.K);
            }

            // items sit at offsets inside the blob: the nested decoders must read from there
            var collection = new GeometryCollection();
            // The members are of four kinds, and the polygon and the label have variable length,
            // so later members start at offsets that depend on the earlier ones.
            foreach (var g in new GeometryBase[] { new Point(5, 6, 0), unicode, PolygonWithHole(true), new Arc(1, 1, 0, 3, 1, 0, 0, 0, -1, 1) })
                collection.Add(g);
            var items = (GeometryCollection)back(collection);
            // The member types must come back in the order they were added.
            Assert.Equal(new[] { typeof(Point), typeof(Label), typeof(Polygon), typeof(Arc) }, items.Select(g => g.GetType()).ToArray());
            Assert.Equal(unicode.Text, ((Label)items[1]).Text);
            Assert.Equal(new double[] { 2, 2, 0, 3, 2, 0, 3, 3, 0, 2, 2, 0 }, Values(((LineRing)((Polygon)items[2])[1]).coordList));
            Assert.Equal(new double[] { 1, 1, 0, 3, 1, 0 }, Values(((Arc)items[3]).coordList));
            // This arc's normal is -1, unlike the standalone arc's +1, so its own normal must be
            // read and not a default.
            Assert.Equal(-1, ((Arc)items[3]).normalVector.K);

            var points = new MultiPoint(); points.Add(new Point(1, 1, 1)); points.Add(new Point(2, 2, 2));
            Assert.IsType<MultiPoint>(back(points));

            // an oriented point facing straight down (i = 0, j = -1) as stored
            var down = new List<byte>(new Guid("0FD2FFC8-8CBC-11CF-ABDE-08003601B769").ToByteArray());
            // The blob is the 16-byte Guid followed by six doubles in machine byte order: the
            // origin 1, 2, 3 and then the vector 0, -1, 0.
            foreach (double v in new double[] { 1, 2, 3, 0, -1, 0 }) down.AddRange(BitConverter.GetBytes(v));
            // The stored vector with j = -1 is read as a rotation of 270, to 9 decimal places.
            Assert.Equal(270, ((Point)gdo.createGeometry(down.ToArray())).Rotation, 9);
        }

        static byte[] BigEndian(params object[] parts)
        {
            var bytes = new List<byte>();
            foreach (object p in parts)
            {
                // A byte becomes one byte and an int four. Anything else is cast to double and
                // becomes eight, so coordinates must be written as 1.0 and not 1, or the cast
                // throws.
                byte[] b = p is byte ? new[] { (byte)p } : p is int ? BitConverter.GetBytes((int)p) : BitConverter.GetBytes((double)p);
                // Only multi-byte values are reversed on little-endian machines, which turns every
                // int and double into big-endian order.
                if (BitConverter.IsLittleEndian && b.Length > 1) Array.Reverse(b);
                bytes.AddRange(b);
            }
            return bytes.ToArray();
        }

        [Fact]
        public void WkbIsReadInBothByteOrdersAndWrittenBack()
        {
            var wkb = new Tordaria.Gis.DataServices.WKB.GeometryFactory();

            // The leading byte 0 marks big-endian order, the int 1 is the point type, and the two
            // doubles are x and y.
            var point = (Point)wkb.createGeometry(BigEndian((byte)0, 1, 1.5, -2.0));
            Assert.Equal(new[] { 1.5, -2.0 }, Values(point.Origin));
            // Type 3 is a polygon. It is followed by a ring count of 1, a point count of 4 and the
            // four x, y pairs.
            var polygon = (Polygon)wkb.createGeometry(BigEndian((byte)0, 3, 1, 4, 0.0, 0.0, 4.0, 0.0, 4.0, 4.0, 0.0, 0.0));
            Assert.Equal(new double[] { 0, 0, 4, 0, 4, 4, 0, 0 }, Values(((LineRing)polygon[0]).coordList));
            // Type 4 is a multipoint with a count of 2. Each member repeats its own order byte and
            // type 1 before its coordinates.
            var multi = (MultiPoint)wkb.createGeometry(BigEndian((byte)0, 4, 2, (byte)0, 1, 1.0, 2.0, (byte)0, 1, 3.0, 4.0));
            Assert.Equal(new double[] { 3, 4 }, Values(((Point)multi[1]).Origin));

            // written in the machine's order, flagged by the first byte
            byte[] written = (byte[])wkb.saveGeometry(point);
            // In WKB the first byte is 1 for little-endian and 0 for big-endian, so the expected
            // value follows the test machine.
            Assert.Equal(BitConverter.IsLittleEndian ? 1 : 0, written[0]);
            Assert.Equal(new[] { 1.5, -2.0 }, Values(((Point)wkb.createGeometry(written)).Origin));
            // A 2D polygon with a hole is saved and read, to check that the second ring survives
            // the writer.
            var hole = (Polygon)wkb.createGeometry(wkb.saveGeometry(PolygonWithHole(false)));
            Assert.Equal(new double[] { 2, 2, 3, 2, 3, 3, 2, 2 }, Values(((LineRing)hole[1]).coordList));
        }

        [Fact]
        public void WktIsReadAndWrittenBack()
        {
            var wkt = new Tordaria.Gis.DataServices.WKT.GeometryFactory();
            const string text = "POLYGON((0 0,10 0,10 10,0 10,0 0),(2 2,3 2,3 3,2 2))";

            var polygon = (Polygon)wkt.createGeometry(text);
            Assert.Equal(new double[] { 2, 2, 3, 2, 3, 3, 2, 2 }, Values(((LineRing)polygon[1]).coordList));
            // The saved text must match the input exactly, so the writer's formatting has to stay
            // as it is: no space after commas, and whole values without a decimal point.
            Assert.Equal(text, (string)wkt.saveGeometry(polygon));

            var areas = (MultiArea)wkt.createGeometry("MULTIPOLYGON(((0 0,1 0,1 1,0 0)),((5 5,6 5,6 6,5 5),(5.2 5.1,5.8 5.1,5.8 5.7,5.2 5.1)))");
            Assert.Equal(2, ((Polygon)areas[1]).Count);
            // Take(2) checks only the first point of the hole in the second polygon.
            Assert.Equal(new[] { 5.2, 5.1 }, Values(((LineRing)((Polygon)areas[1])[1]).coordList).Take(2));
            const string members = "GEOMETRYCOLLECTION(POINT(1 2),LINESTRING(0 0,1 1),POLYGON((0 0,1 0,1 1,0 0)))";
            var collection = (GeometryCollection)wkt.createGeometry(members);
            Assert.Equal(new[] { typeof(Point), typeof(LineString), typeof(Polygon) }, collection.Select(g => g.GetType()).ToArray());
            Assert.Equal(new double[] { 1, 2 }, Values(((Point)collection[0]).Origin));
            Assert.Equal(members, (string)wkt.saveGeometry(collection));
            const string lines = "MULTILINESTRING((0 0,1 1),(2 2,3 3))";
            Assert.Equal(lines, (string)wkt.saveGeometry(wkt.createGeometry(lines)));
            // A Label has no WKT form, so canSave refuses it.
            Assert.False(wkt.canSave(new Label(0, 0, 0, "x")));
        }

        /// <summary>
        /// The method is looked up by name among the instance non-public methods of the declaring
        /// type.
        /// </summary>
        static object Call(object target, Type declaring, string method, params object[] args)
        {
            try
            {
                return declaring.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception lets Assert.Throws see the method's own exception
                // type rather than TargetInvocationException.
                throw e.InnerException;
            }
        }

        [Fact]
        public void TableQualifierIsSplitFromLongNameAndFromSqlText()
        {
            var cmd = new GdoSqlCommand();
            // A three-part name splits into catalog, schema and name.
            var fq = (FeatureQualifier)Call(cmd, typeof(SpatialDbCommand), "parseFeatureQualifierFromLongName", "TEST_RASTRY.dbo.GR_PORS");
            Assert.Equal(new[] { "TEST_RASTRY", "dbo", "GR_PORS" }, new[] { fq.Catalog, fq.Schema, fq.Name });
            fq = (FeatureQualifier)Call(cmd, typeof(SpatialDbCommand), "parseFeatureQualifierFromLongName", "dbo.roads");
            // With two parts the catalog stays null.
            Assert.Equal(new[] { null, "dbo", "roads" }, new[] { fq.Catalog, fq.Schema, fq.Name });
            // Four parts are rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => Call(cmd, typeof(SpatialDbCommand), "parseFeatureQualifierFromLongName", "a.b.c.d"));

            // The word after the table, here r, becomes the alias.
            fq = (FeatureQualifier)Call(cmd, typeof(GdoSqlCommand), "parseTableQualifierFromSqlText", "select * from dbo.roads r where r.ID > 5");
            Assert.Equal(new[] { null, "dbo", "roads", "r" }, new[] { fq.Catalog, fq.Schema, fq.Name, fq.Alias });
            // a keyword after the table is no alias
            fq = (FeatureQualifier)Call(cmd, typeof(GdoSqlCommand), "parseTableQualifierFromSqlText", "select * from [DS_LHPO_WORK].[dbo].[F_A_PSK] where ID > 5");
            // The square brackets are stripped from each part. The alias is an empty string, not
            // null.
            Assert.Equal(new[] { "DS_LHPO_WORK", "dbo", "F_A_PSK", "" }, new[] { fq.Catalog, fq.Schema, fq.Name, fq.Alias });
            // Text without a from clause yields null.
            Assert.Null(Call(cmd, typeof(GdoSqlCommand), "parseTableQualifierFromSqlText", "select 1"));
        }

        [Fact]
        public void ParameterCollectionTakesOnlySpatialParametersAndYieldsThem()
        {
            DbCommand cmd = new GdoSqlCommand();
            DbParameter p = cmd.CreateParameter();
            p.ParameterName = "Tordaria.Gis.CoarseSpatialFilterSet";
            p.Value = new SpatialFilterSet();
            cmd.Parameters.Add(p);

            // A plain SqlParameter is rejected, so the collection keeps only p.
            Assert.Throws<ArgumentException>(() => cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@x", 1)));
            Assert.True(cmd.Parameters.Contains("Tordaria.Gis.CoarseSpatialFilterSet"));
            Assert.Same(p, cmd.Parameters["Tordaria.Gis.CoarseSpatialFilterSet"]);
            // Enumerating the collection yields the added parameter and nothing else.
            Assert.Equal(new object[] { p }, cmd.Parameters.Cast<object>().ToArray());
            DbParameter q = cmd.CreateParameter();
            q.ParameterName = p.ParameterName;
            // Setting the indexer by name replaces the stored parameter.
            cmd.Parameters[p.ParameterName] = q;
            Assert.Same(q, cmd.Parameters[p.ParameterName]);
        }
        /// <summary>
        /// A GDO connection whose schema tables are built here instead of read from SQL Server.
        /// </summary>
        class SchemaOnlyConnection : GdoSqlConnection
        {
            /// <summary>
            /// Keeps the filter passed to getFeaturesInfo so a test can check which catalog, schema
            /// and name the command asked for.
            /// </summary>
            public string[] FeatureFilter;
            /// <summary>
            /// Fresh GUIDs on each run; getCsInfo tells the two systems apart by comparing
            /// filter[0] with the text of Krovak.
            /// </summary>
            static readonly Guid Krovak = Guid.NewGuid(), PlateCarree = Guid.NewGuid();

            /// <summary>
            /// Columns added by name are string-typed, and each row's values must follow the column
            /// order in the list.
            /// </summary>
            static DataTable Table(string columns, params object[][] rows)
            {
                var t = new DataTable();
                foreach (string c in columns.Split(','))
                    t.Columns.Add(c);
                foreach (object[] r in rows)
                    t.Rows.Add(r);
                return t;
            }

            /// <summary>
            /// Always reported open, so the command reads schema through this object without
            /// opening a connection.
            /// </summary>
            public override ConnectionState State { get { return ConnectionState.Open; } }

            protected override DataTable getFeaturesInfo(string[] filter)
            {
                FeatureFilter = filter;
                // The feature name echoes filter[2], and the keywords are one semicolon-separated
                // string that the command is expected to split.
                return Table("FEATURE_NAME,TITLE,ABSTRACT,AUTHORITY,CONTACTINFO,KEYWORDS", new object[] { filter[2], "Stands", "", "", "", "forest;stand" });
            }

            protected override DataTable getFieldsInfo(string[] filter)
            {
                DataTable t = Table("FIELD_NAME", new object[] { "Geometry" }, new object[] { "Centre" });
                // Typed columns are added after the rows exist, so each row's values are set by
                // index below.
                t.Columns.Add("DOMAIN_GEOMETRY_TYPE", typeof(int));
                t.Columns.Add("COORDINATESYSTEM_ID", typeof(Guid));
                // The domain type 4 is expected back as Surface and 2 as Point.
                t.Rows[0][1] = 4; t.Rows[0][2] = Krovak;
                t.Rows[1][1] = 2; t.Rows[1][2] = PlateCarree;
                return t;
            }

            protected override DataTable getCsInfo(string[] filter)
            {
                // One system is described as key-value pairs and the other as an EPSG:code prefix,
                // so both forms of parsing are covered.
                return Table("COORDINATESYSTEM_INFO", new object[] { filter[0] == Krovak.ToString() ? "Authority=INGR; Code=49; StorageUnits=metre" : "EPSG:32662 StorageUnits=metre" });
            }

            protected override DataTable getSpatialIndexInfo(string[] filter)
            {
                // Gives the Geometry field a BoundsIndex entry.
                return Table("COLUMN_NAME,SPATIAL_INDEX_TYPE", new object[] { "Geometry", "BoundsIndex" });
            }
        }

        [Fact]
        public void CommandReadsFeatureMetadataAndAppliesTheCoarseSpatialFilter()
        {
            var conn = new SchemaOnlyConnection();
            var cmd = new GdoSqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "select * from [DS_LHPO_WORK].[dbo].[F_A_PSK] p";

            FeatureMetadata metadata = cmd.GetFeatureMetadata();
            // The metadata is also cached in Extensions under FeatureMetadata.
            Assert.Same(metadata, cmd.Extensions["FeatureMetadata"]);
            Assert.Equal(new[] { "DS_LHPO_WORK", "dbo", "F_A_PSK" }, conn.FeatureFilter.Take(3));
            Assert.Equal(new[] { "forest", "stand" }, metadata.KeyWords);
            SpatialFieldMetadata[] fields = metadata.GeometryFieldsMetadata;
            Assert.Equal(new[] { DomainGeometryType.Surface, DomainGeometryType.Point }, fields.Select(f => f.DomainType).ToArray());
            Assert.Equal(new[] { "INGR:49", "EPSG:32662" }, fields.Select(f => f.SRS.Metadata.Authority + ":" + f.SRS.Metadata.AuthorityCode).ToArray());
            // Key-value text with no Authority is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => Call(cmd, typeof(SpatialDbCommand), "parseCoordinateSystemInfo", "Code=49"));

            DbParameter p = ((DbCommand)cmd).CreateParameter();
            p.ParameterName = "Tordaria.Gis.CoarseSpatialFilterSet";
            // The box values are xlo 1, ylo 2, xhi 3 and yhi 4, as the check on the parameter
            // values below confirms.
            p.Value = new SpatialFilterSet { { "Geometry", new BoundingBox(1, 2, 3, 4) } };
            cmd.Parameters.Add(p);
            Call(cmd, typeof(GdoSqlCommand), "prepareSpatialFilters");
            // The clause keeps rows whose stored box overlaps the filter. A row with x from 0 to 2
            // passes the x test against the filter range 1 to 3, because 0 < 3 and 2 > 1.
            Assert.EndsWith("[F_A_PSK] p where p.Geometry_xlo < @CoarseSpatialFilter_xhi and p.Geometry_ylo < @CoarseSpatialFilter_yhi and " +
                            "p.Geometry_xhi > @CoarseSpatialFilter_xlo and p.Geometry_yhi > @CoarseSpatialFilter_ylo ", cmd.CommandText);
            // The private SqlCommand behind the GDO command receives the four bound values.
            var sql = (System.Data.SqlClient.SqlCommand)typeof(GdoSqlCommand).GetField("_sqlCmd", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cmd);
            Assert.Equal(new object[] { 1.0, 2.0, 3.0, 4.0 }, new[] { "xlo", "ylo", "xhi", "yhi" }.Select(n => sql.Parameters["@CoarseSpatialFilter_" + n].Value).ToArray());
        }

        [Fact]
        public void CommandPassesItsQueryParametersAndFiltersBeforeOrderBy()
        {
            // A command made with its text alone has no connection to read metadata through yet.
            Assert.Null(new GdoSqlCommand("select * from roads").Connection);

            const string text = "select * from [DS_LHPO_WORK].[dbo].[F_A_PSK] p where p.ID > @id order by p.ID";
            var cmd = new GdoSqlCommand(text, new SchemaOnlyConnection());
            cmd.Parameters.Add(new GdoSqlParameter("@id", 5));
            cmd.Parameters.Add(new GdoSqlParameter("Tordaria.Gis.CoarseSpatialFilterSet", new SpatialFilterSet { { "Geometry", new BoundingBox(1, 2, 3, 4) } }));
            // The SqlConnection behind the schema-only connection is closed, so only the preparation runs.
            Assert.Throws<InvalidOperationException>(() => cmd.ExecuteReader());
            var sql = (System.Data.SqlClient.SqlCommand)typeof(GdoSqlCommand).GetField("_sqlCmd", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cmd);
            Assert.Equal(5, sql.Parameters["@id"].Value);
            // The filter set is turned into the four bound values and is not passed on as a
            // parameter itself.
            Assert.False(sql.Parameters.Contains("Tordaria.Gis.CoarseSpatialFilterSet"));
            Assert.Equal(3.0, sql.Parameters["@CoarseSpatialFilter_xhi"].Value);
            // The filtered text served that execution only: the text as set is back, to be filtered once again.
            Assert.Equal(text, cmd.CommandText);
            Call(cmd, typeof(GdoSqlCommand), "prepareSpatialFilters");
            // The filter joins the existing where clause with and, and it is placed before order
            // by, not appended after it.
            Assert.EndsWith("where p.ID > @id  and p.Geometry_xlo < @CoarseSpatialFilter_xhi and p.Geometry_ylo < @CoarseSpatialFilter_yhi and " +
                            "p.Geometry_xhi > @CoarseSpatialFilter_xlo and p.Geometry_yhi > @CoarseSpatialFilter_ylo  order by p.ID", cmd.CommandText);

            // Metadata forced from a feature, on a text whose table cannot be told: the text runs unfiltered.
            var forced = new GdoSqlCommand();
            forced.Connection = new SchemaOnlyConnection();
            // The metadata comes from the named feature, because the exec text has no from clause
            // to take a table from.
            forced.Parameters.Add(new GdoSqlParameter("Tordaria.Gis.ForceMetadataFromSpecificFeature", "DS_LHPO_WORK.dbo.F_A_PSK"));
            forced.CommandText = "exec dbo.stands_in_view";
            forced.Parameters.Add(new GdoSqlParameter("Tordaria.Gis.CoarseSpatialFilterSet", new SpatialFilterSet { { "Geometry", new BoundingBox(1, 2, 3, 4) } }));
            Call(forced, typeof(GdoSqlCommand), "prepareSpatialFilters");
            Assert.Equal("exec dbo.stands_in_view", forced.CommandText);
        }
    }
}
