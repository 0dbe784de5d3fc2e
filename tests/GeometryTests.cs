/*
 * Tests geometry support: parsing and writing coordinate text in degrees, minutes and seconds, and
 * counterclockwise vector angles. It also covers coordinate lists over 2D and 3D ordinates or a
 * shared byte buffer, envelopes of lists, collections and arcs, arc stroking and label normals.
 * One test loads the testGeometryServices assembly and invokes its non-public static Main by
 * reflection, so any exception from that program fails the test. The other tests use small inputs
 * with answers that can be worked out by hand, often points on a circle of radius 10 around the
 * origin, and compare to a fixed number of decimals.
 */
using System;
using System.Linq;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;
using Xunit;

namespace Tordaria.Gis.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void GeometryProgramRunsToItsEnd()
        {
            // Loaded by assembly name, so testGeometryServices must resolve from the test
            // directory. An exception thrown inside Main comes out of Invoke wrapped and fails the
            // test.
            var program = System.Reflection.Assembly.Load("testGeometryServices").GetType("testGeometryServices.Program");
            program.GetMethod("Main", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .Invoke(null, new object[] { new string[0] });
        }

        [Fact]
        public void DmsTextParsesWritesAndParsesBack()
        {
            // Both degree, prime and double-prime marks and space-separated parts are accepted.
            // Latitude comes first in the text but ends up in Y, and W makes X negative.
            Coordinate c = Coordinate.Parse("40°44′55″N, 73 59 11W");
            // 73°59′11″W gives -(73 + 59/60 + 11/3600) ≈ -73.98639.
            Assert.Equal(-(73 + 59 / 60.0 + 11 / 3600.0), c.X, 9);
            Assert.Equal(40 + 44 / 60.0 + 55 / 3600.0, c.Y, 9);

            // The format writes latitude with N or S, then longitude with E or W, each as
            // colon-separated parts, and Parse reads that form back.
            string text = c.ToString("deg->ddd:mm:ss|NE");
            Assert.Equal("40:44:55N, 73:59:11W", text);
            Coordinate back = Coordinate.Parse(text);
            Assert.Equal(c.X, back.X, 9);
            Assert.Equal(c.Y, back.Y, 9);
        }

        [Fact]
        public void DmsSecondsAreRoundedBeforeSplitting()
        {
            var c = new Coordinate(14.0 + 25 / 60.0 + 59.9999999 / 3600.0, -(50.0 + 5 / 60.0), 0);
            // 59.9999999 seconds must round up to 14:26:0 rather than show 25 minutes and 60
            // seconds. Minutes and seconds are not zero-padded, as 50:5:0S shows.
            Assert.Equal("50:5:0S, 14:26:0E", c.ToString("deg->ddd:mm:ss|NE"));
            // Plain numbers separated by semicolons are read as X, Y and Z in that order.
            Coordinate plain = Coordinate.Parse("14.5; -50.25; 300");
            Assert.Equal(new double[] { 14.5, -50.25, 300 }, new[] { plain.X, plain.Y, plain.Z });
        }

        [Theory]
        [InlineData(1, 1, 45)]
        [InlineData(-1, 1, 135)]
        [InlineData(-0.89, -1.09, 230.77)]
        [InlineData(0.89, -0.89, 315)]
        [InlineData(1, 0, 0)]
        public void VectorAngleIsCounterClockwiseInEachQuadrant(double i, double j, double expected)
        {
            // Angles are in degrees counterclockwise from the positive X axis. For example,
            // (-0.89, -1.09) is in the third quadrant: 180 + atan(1.09/0.89) ≈ 180 + 50.77 =
            // 230.77.
            Assert.Equal(expected, GridMath.GetVectorCcwAngle(new Vector(i, j, 0)), 2);
        }

        [Fact]
        public void OrdinatesAreReadFrom2DAnd3DLists()
        {
            // Flat ordinates are grouped by dimension. In 3D, index 1 takes the fourth to sixth
            // values; in 2D it takes the third and fourth, and Z reads as 0.
            var list3 = new CoordinateList(Dimension.dim3D, 1, 2, 3, 4, 5, 6);
            Assert.Equal(new double[] { 4, 5, 6 }, new[] { list3[1].X, list3[1].Y, list3[1].Z });
            var list2 = new CoordinateList(Dimension.dim2D, 1, 2, 3, 4);
            Assert.Equal(new double[] { 3, 4, 0 }, new[] { list2[1].X, list2[1].Y, list2[1].Z });
        }

        [Fact]
        public void EnvelopeHoldsEveryPoint()
        {
            var list = new CoordinateList(Dimension.dim2D, 5, -1, -2, 7, 3, 3);
            BoundingBox box = list.getEnvelope();
            // For the points (5,-1), (-2,7) and (3,3), left and bottom come from different points
            // (-2 and -1) and right and top are 5 and 7. A LineString over the same list reports
            // the same left edge.
            Assert.Equal(new double[] { -2, -1, 5, 7 }, new[] { box.Left, box.Bottom, box.Right, box.Top });
            Assert.Equal(-2, new LineString { coordList = list }.BoundingBox.Left);
        }

        [Fact]
        public void CollectionIsEmptyWithTheEmptyBoxUntilAnItemIsAdded()
        {
            var points = new MultiPoint();
            Assert.True(points.IsEmpty);
            // An empty MultiPoint and an empty Polygon both equal a default BoundingBox by value.
            Assert.Equal(new BoundingBox(), points.BoundingBox);
            Assert.Equal(new BoundingBox(), new Polygon().BoundingBox);
            points.Add(new Point(5, -1, 0));
            Assert.False(points.IsEmpty);
            Assert.Equal(5, points.BoundingBox.Left);
            // Clear makes the collection empty again.
            points.Clear();
            Assert.True(points.IsEmpty);
        }

        [Fact]
        public void ClockwiseArcHasItsCentreRightOfTheChord()
        {
            var arc = new Arc(0, 10, 0, 10, 0, 0, 0, 0, -1, 10);
            // From (0,10) to (10,0) with radius 10, both (0,0) and (10,10) are 10 from each end.
            // The test expects (0,0), rounded to nine decimals.
            Assert.Equal(new double[] { 0, 0 }, new[] { Math.Round(arc.centerPoint.X, 9), Math.Round(arc.centerPoint.Y, 9) });
        }

        [Fact]
        public void ArcEnvelopeWidensOnTheSidesTheArcPasses()
        {
            // Upper right (30 degrees) to lower left (200 degrees) counterclockwise passes the top and
            // the leftmost point; the same arc from its other end clockwise gives the same box.
            Func<double, double> x = a => 10 * Math.Cos(a * Math.PI / 180), y = a => 10 * Math.Sin(a * Math.PI / 180);
            foreach (Arc arc in new[] { new Arc(x(30), y(30), 0, x(200), y(200), 0, 0, 0, 1, 10), new Arc(x(200), y(200), 0, x(30), y(30), 0, 0, 0, -1, 10) })
            {
                BoundingBox box = arc.BoundingBox;
                // Left -10 and top 10 are the circle points at 180 and 90 degrees that the arc
                // passes. Right is the 30 degree end, x(30) ≈ 8.66, and bottom is the 200 degree
                // end, y(200) ≈ -3.42.
                Assert.Equal(new[] { -10, y(200), x(30), 10 }.Select(v => Math.Round(v, 9)), new[] { box.Left, box.Bottom, box.Right, box.Top }.Select(v => Math.Round(v, 9)));
            }
        }

        [Theory]
        [InlineData(12, 28, 5)]
        [InlineData(12, 13, 2)]
        [InlineData(90, 180, 20)]
        public void StrokedArcStaysBetweenItsEnds(double from, double to, int count)
        {
            Func<double, double> x = a => 10 * Math.Cos(a * Math.PI / 180), y = a => 10 * Math.Sin(a * Math.PI / 180);
            // Strokes the arc counterclockwise from angle from to angle to. The point count comes
            // from the theory data, for example 5 points for a 16 degree span and 20 for a 90
            // degree span.
            CoordinateList line = ArcMath.getStrokedArc(new Arc(x(from), y(from), 0, x(to), y(to), 0, 0, 0, 1, 10)).coordList;
            Assert.Equal(count, line.Count);
            for (int i = 0; i < line.Count; i++)
            {
                // Each point's polar angle must lie inside the span, with 1e-6 slack at the ends
                // for rounding.
                double angle = Math.Atan2(line[i].Y, line[i].X) * 180 / Math.PI;
                Assert.InRange(angle, from - 1e-6, to + 1e-6);
            }
        }

        [Fact]
        public void RefConstructorSharesTheCallersBuffer()
        {
            byte[] data = new byte[4 + 16];
            // Two doubles are written from byte offset 4, after four leading bytes.
            Buffer.BlockCopy(new double[] { 1.5, 2.5 }, 0, data, 4, 16);
            // The array is passed by ref with offset 4 and a count of one 2D coordinate, so the
            // list reads and writes the caller's bytes.
            var list = new CoordinateList(ref data, 4, 1, Dimension.dim2D);
            Assert.Equal(2.5, list[0].Y);
            list[0].X = 9;
            // The new X shows up in the caller's array at offset 4, so the list took no copy of
            // it.
            Assert.Equal(9.0, BitConverter.ToDouble(data, 4));
        }

        [Fact]
        public void LabelHasUpwardNormalVector()
        {
            // Both the empty constructor and the one taking values give a normal whose K component
            // is 1.
            Assert.Equal(1.0, new Label().NormalVector.K);
            Assert.Equal(1.0, new Label(1, 2, 3, "x").NormalVector.K);
        }
    }
}
