/*
 * Exercises the XGL geometry code through its public members and, where members are not public,
 * through reflection. Points, coordinate lists, arcs and polygons are built, written as INGR
 * binary or WKB, read back and compared. Each test checks byte lengths, leading bytes and the raw
 * doubles at fixed offsets, then checks that a round trip gives back the same values or bytes. The
 * helpers at the end build WKB with a BinaryWriter and copy doubles or sub-arrays out of byte
 * buffers for the assertions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tordaria.Gis.Tests
{
    public class XglTests
    {
        /// <summary>
        /// Types that are fetched by name, such as XGL.Program and XGL.arcGeometry, are looked up
        /// in this assembly.
        /// </summary>
        private static readonly Assembly Xgl = typeof(XGL.pointGeometry).Assembly;

        private static XGL.pointGeometry ReadPoint(byte[] data)
        {
            // binaryToPoint is a non-public instance method, so it is found with NonPublic |
            // Instance and invoked on a new factory.
            MethodInfo read = typeof(XGL.ingrGeometryFactory).GetMethod("binaryToPoint", BindingFlags.Instance | BindingFlags.NonPublic);
            return (XGL.pointGeometry)read.Invoke(new XGL.ingrGeometryFactory(), new object[] { data });
        }

        [Fact]
        public void XglProgramWritesAndReadsThePointAndBuildsTheArc()
        {
            // Main is invoked with no arguments; this step passes as long as it does not throw.
            Xgl.GetType("XGL.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

            byte[] data = new XGL.ingrGeometryFactory().geometryToBinary(new XGL.pointGeometry(10, 20, 30));
            // The test expects 40 bytes: a 16-byte header followed by three 8-byte doubles for X,
            // Y and Z.
            Assert.Equal(40, data.Length);
            Assert.Equal(192, data[0]);
            XGL.pointGeometry read = ReadPoint(data);
            XGL.coordList origin = read.origin;
            Assert.Equal(new double[] { 10, 20, 30 }, new[] { origin[0].X, origin[0].Y, origin[0].Z });
            // Written back, the point read from the blob gives the same blob.
            Assert.Equal(data, new XGL.ingrGeometryFactory().geometryToBinary(read));

            // The arc runs from (10,10) to (20,20) with radius 15. The chord is about 14.14 long,
            // so the centre lies about 13.23 from (15,15) on the bisector, at roughly (5.65,
            // 24.35) or (24.35, 5.65).
            object arc = Activator.CreateInstance(Xgl.GetType("XGL.arcGeometry"), 10.0, 10.0, 0.0, 20.0, 20.0, 0.0, 0.0, 0.0, 1.0, 15.0);
            var centre = (XGL.IPoint)arc.GetType().GetField("centerPoint").GetValue(arc);
            // Both ends must lie 15 from the centre, to 9 decimal places.
            Assert.Equal(15, Math.Sqrt(Math.Pow(10 - centre.X, 2) + Math.Pow(10 - centre.Y, 2)), 9);
            Assert.Equal(15, Math.Sqrt(Math.Pow(20 - centre.X, 2) + Math.Pow(20 - centre.Y, 2)), 9);
            // This picks the first of the two possible centres, the one up and to the left of the
            // chord.
            Assert.True(centre.X < 10 && centre.Y > 20);

            // Upper right (30 degrees) to lower left (200 degrees) counterclockwise: the box reaches
            // the top and the leftmost point of the circle.
            Func<double, double> x = a => 10 * Math.Cos(a * Math.PI / 180), y = a => 10 * Math.Sin(a * Math.PI / 180);
            // On a circle of radius 10 about the origin, going from 30 to 200 degrees passes 90
            // degrees, so the highest y is 10. It also passes 180 degrees, so the lowest x is -10.
            arc = Activator.CreateInstance(Xgl.GetType("XGL.arcGeometry"), x(30), y(30), 0.0, x(200), y(200), 0.0, 0.0, 0.0, 1.0, 10.0);
            double[] box = (double[])arc.GetType().GetMethod("Envelope").Invoke(arc, null);
            // Indices 0, 1, 2 and 5 of the envelope are compared with -10, y(200) ≈ -3.42, x(30) ≈
            // 8.66 and 10. Rounding both sides to 9 places absorbs floating-point error.
            Assert.Equal(new[] { -10, y(200), x(30), 10 }.Select(v => Math.Round(v, 9)), new[] { box[0], box[1], box[2], box[5] }.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void CoordListReadsOrdinatesIn2DAnd3DAndStoresIn3D()
        {
            var flat = new XGL.coordList(XGL.coordList.dimensions.dim2D, 1, 2, 3, 4);
            Assert.Equal(new double[] { 3, 4, 0 }, new[] { flat[1].X, flat[1].Y, flat[1].Z });
            // A 2D list written as 3D storage gets a zero Z after each X,Y pair.
            Assert.Equal(new double[] { 1, 2, 0, 3, 4, 0 }, Doubles(flat.coords2storage(XGL.coordList.dimensions.dim3D), 0));

            // The first 8 bytes are padding, so the constructor must honour its offset argument.
            byte[] data = new byte[8 + 48];
            Buffer.BlockCopy(new double[] { 5, 6, 7, 8, 9, 10 }, 0, data, 8, 48);
            var deep = new XGL.coordList(ref data, 8, 2, XGL.coordList.dimensions.dim3D);
            Assert.Equal(new double[] { 8, 9, 10 }, new[] { deep[1].X, deep[1].Y, deep[1].Z });
            // Writing 3D coordinates as 2D storage drops each Z.
            Assert.Equal(new double[] { 5, 6, 8, 9 }, Doubles(deep.coords2storage(XGL.coordList.dimensions.dim2D), 0));

            var point = new XGL.pointGeometry { origin = new XGL.coordList(XGL.coordList.dimensions.dim2D, 1, 2), rotation = 135 };
            byte[] oriented = new XGL.ingrGeometryFactory().geometryToBinary(point);
            // With a rotation set, the blob is 64 bytes: the 16-byte header plus six doubles.
            Assert.Equal(64, oriented.Length);
            Assert.Equal(200, oriented[0]);
            XGL.pointGeometry back = ReadPoint(oriented);
            Assert.Equal(new double[] { 1, 2, 0 }, new[] { back.origin.X, back.origin.Y, back.origin.Z });
            Assert.Equal(135, back.rotation, 9);
        }

        [Fact]
        public void PointAndOrientedPointWriteWhatTheyRead()
        {
            var point = new XGL.Point();
            // This is WKB for a point: byte-order flag 1 (little-endian), geometry type 1, then X
            // and Y.
            point.ImportFromWKB(Bytes(w => { w.Write((byte)1); w.Write(1); w.Write(3.5); w.Write(-4.5); }));
            // The clone gives the test its own copy of the array that the point returned.
            byte[] ingr = (byte[])point.ExportToINGRB().Clone();
            Assert.Equal(40, ingr.Length);
            Assert.Equal(192, ingr[0]);
            // The coordinates start at offset 16, and the missing Z is stored as 0.
            Assert.Equal(new double[] { 3.5, -4.5, 0 }, Doubles(ingr, 16));
            var back = new XGL.Point();
            back.ImportFromINGRB(ingr);
            Assert.Equal(new[] { 3.5, -4.5 }, new[] { back.X, back.Y });
            var made = (XGL.Point)new XGL.GeometryFactory().CreateFromINGRB(ingr);
            Assert.Equal(new[] { 3.5, -4.5 }, new[] { made.X, made.Y });

            byte[] blob = new byte[64];
            blob[0] = 200;
            Buffer.BlockCopy(new double[] { 1, 2, 3, -1, 1, 0 }, 0, blob, 16, 48);
            // Passing nonPublic true lets reflection use the parameterless constructor even if it
            // is not public.
            var oriented = (XGL.OrientedPoint)Activator.CreateInstance(typeof(XGL.OrientedPoint), true);
            oriented.ImportFromINGRB(blob);
            byte[] written = oriented.ExportToINGRB();
            Assert.Equal(new Guid("0FD2FFC8-8CBC-11CF-ABDE-08003601B769").ToByteArray(), Slice(written, 0, 16));
            // Only the header is rewritten; the 48 bytes of doubles come back unchanged.
            Assert.Equal(Slice(blob, 16, 48), Slice(written, 16, 48));

            byte[] wkb = Bytes(w => { w.Write((byte)1); w.Write(1); w.Write(3.5); w.Write(-4.5); });
            Assert.Equal(wkb, point.ExportToWKB());
            // This overwrites the 4th and 5th doubles, the direction vector, with (0, -1). Its
            // angle of -90 degrees is expected to read as 270.
            Buffer.BlockCopy(new double[] { 0, -1 }, 0, blob, 40, 16);
            Assert.Equal(270, ReadPoint(blob).rotation);
        }

        [Fact]
        public void PolygonsRoundTripThroughIngrBinary()
        {
            double[] outer = { 0, 0, 10, 0, 10, 10, 0, 10, 0, 0 };
            double[] hole = { 2, 2, 4, 2, 4, 4, 2, 2 };

            var simple = new XGL.Polygon();
            simple.ImportFromWKB(PolygonWkb(outer));
            byte[] one = simple.ExportToINGRB();
            // 141 bytes: 21 bytes before the vertices, then 24 bytes (three doubles) for each of
            // the 5 vertices.
            Assert.Equal(1 + 20 + 5 * 24, one.Length);
            Assert.Equal(new byte[] { 195, 195 }, new[] { one[0], one[1] });
            // The second vertex of the outer ring, (10, 0), comes back with a zero Z.
            Assert.Equal(new double[] { 10, 0, 0 }, Slice(Doubles(one, 21), 3, 3));
            var simpleBack = new XGL.Polygon();
            simpleBack.ImportFromINGRB(one);
            Assert.Equal(0, simpleBack.NumInteriorRings());
            Assert.Equal(simple.ExteriorRing.ExportToWKB(), simpleBack.ExteriorRing.ExportToWKB());

            var holed = new XGL.Polygon();
            holed.ImportFromWKB(PolygonWkb(outer, hole));
            byte[] two = holed.ExportToINGRB();
            Assert.Equal(197, two[0]);
            var holedBack = new XGL.Polygon();
            holedBack.ImportFromINGRB(two);
            Assert.Equal(1, holedBack.NumInteriorRings());
            Assert.Equal(holed.ExteriorRing.ExportToWKB(), holedBack.ExteriorRing.ExportToWKB());
            Assert.Equal(holed.InteriorRing(0).ExportToWKB(), holedBack.InteriorRing(0).ExportToWKB());
            // The hole's 4 points are three distinct corners plus the closing repeat of (2,2).
            Assert.Equal(4, ((XGL.LinearRing)holedBack.InteriorRing(0)).NumPoints());
            Assert.Equal(PolygonWkb(outer, hole), holed.ExportToWKB());
            // The ring's envelope is five corners as X,Y pairs, starting and ending at (10,10).
            Assert.Equal(new double[] { 10, 10, 0, 10, 0, 0, 10, 0, 10, 10 }, ((XGL.LinearRing)holed.ExteriorRing).Envelope());
        }

        private static byte[] PolygonWkb(params double[][] rings)
        {
            return Bytes(w =>
            {
                // WKB polygon: byte-order flag, type 3, then the ring count. Each ring follows as
                // a point count and its X,Y doubles.
                w.Write((byte)1); w.Write(3); w.Write(rings.Length);
                foreach (double[] ring in rings)
                {
                    w.Write(ring.Length / 2);
                    foreach (double d in ring) w.Write(d);
                }
            });
        }

        private static byte[] Bytes(Action<BinaryWriter> write)
        {
            // BinaryWriter writes little-endian, matching the byte-order flag of 1 used in the WKB
            // built here.
            var stream = new MemoryStream();
            write(new BinaryWriter(stream));
            return stream.ToArray();
        }

        private static double[] Doubles(byte[] data, int offset)
        {
            // Integer division drops any trailing bytes that do not make up a whole double.
            var values = new double[(data.Length - offset) / 8];
            Buffer.BlockCopy(data, offset, values, 0, values.Length * 8);
            return values;
        }

        private static T[] Slice<T>(T[] data, int offset, int count)
        {
            var part = new T[count];
            Array.Copy(data, offset, part, 0, count);
            return part;
        }
    }
}
