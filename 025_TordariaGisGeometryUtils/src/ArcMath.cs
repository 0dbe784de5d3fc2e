/*
 * Strokes circular arcs into polylines and offers small angle helpers for the XY plane. A static
 * table of unit-circle points every 5 degrees is filled once by the static constructor and is only
 * read afterwards. getStrokedArc checks the arc, then getStrokedArc2d maps the start and end to
 * table indexes through GetAngleIndex. It walks the table counter-clockwise between them, scaling
 * each entry by the radius around the centre, and reverses the result when the normal's K is
 * negative. GetCircleCenter rebuilds a centre from a chord and radius, and the angle helpers
 * return degrees measured counter-clockwise from +X.
 */
using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.Utils
{
    public static class ArcMath
    {
        /// <summary>
        /// One table entry: a point (X, Y) on the unit circle and its angle in degrees, which is
        /// five times the entry's index.
        /// </summary>
        private struct CircleStrokePoint
        {  
            public double X;
            public double Y;
            public int angle;
        }

        /// <summary>
        /// Lookup table of 73 entries from 0 to 360 degrees, so entry i lies i × 5 degrees
        /// counter-clockwise from +X; every stroking call reads it.
        /// </summary>
        private static CircleStrokePoint[] oStrokeArray;

        /// <summary>
        /// The static constructor runs before any member is used, so every method can read
        /// oStrokeArray without checking it.
        /// </summary>
        static ArcMath()
        {
            InitCircleArray();
        }

        /// <summary>
        /// Calculates and returns the center of a circle through 2(StartPoint,Endpoint) points and on the given radius
        /// in 2d space (the z-coordinate is ignored).
        /// </summary>
        public static Coordinate GetCircleCenter(ICoordinate StartPoint, ICoordinate EndPoint, double radius, IVector NormalVector)
        {
            double dx, dy, d;
            double p0p1_x, p0p1_y;

            Coordinate oEndCoord = new Coordinate();

            dx = EndPoint.X - StartPoint.X;
            dy = EndPoint.Y - StartPoint.Y;

            // d is the chord length, and h below is the distance from the chord midpoint to the
            // centre.
            d = Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2));
            // A radius shorter than half the chord makes the root negative, so h is NaN; equal
            // points give d = 0 and NaN from the divisions below.
            double h = Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(d / 2, 2));
            // Only the sign of K is read, and it picks which of the two possible centres is
            // returned.
            if (NormalVector.K < 0) h = -h;
            p0p1_x = dx / d;
            p0p1_y = dy / d;

            // From the chord midpoint, step h along the left-hand normal (-dy, dx)/d, or the
            // right-hand one for a negative K. Example:
            // (0,0) to (2,0) with radius sqrt 2 gives d = 2, h = 1 and centre (1,1).
            oEndCoord.X = StartPoint.X + 0.5 * d * p0p1_x - h * p0p1_y;
            oEndCoord.Y = StartPoint.Y + 0.5 * d * p0p1_y + h * p0p1_x;
            // Z is always 0, whatever the Z values of the inputs.
            oEndCoord.Z = 0.0;

            return oEndCoord;
        }

        /// <summary>
        /// Returns the direction of (x, y) in degrees, from 0 up to but not including 360. Atan
        /// gives a reference angle, which is made positive, and the quadrant tests rebuild the full
        /// angle; the zero vector throws ArgumentException.
        /// </summary>
        public static double GetAngleByVector(double x, double y)
        {
            if (x == 0 && y == 0)
                throw new ArgumentException("invalid input vector", "x = 0 and y = 0");

            // For x = 0 the division yields an infinity and Atan returns ±π/2, so the axes need no
            // special case.
            double dAngle = Math.Atan(y / x);

            if (dAngle < 0)
                dAngle *= -1;

            if (x >= 0 && y >= 0)
            {
                //do nothing
            }
            else if (x < 0 && y >= 0)
            {
                // Example: (-1, 1) gives Atan -π/4, made π/4, so π - π/4 = 135 degrees; (-1, 0)
                // gives 180.
                dAngle = Math.PI - dAngle;
            }
            else if (x < 0 && y < 0)
            {
                // Example: (-1, -1) gives π/4, which becomes 5π/4 = 225 degrees.
                dAngle = Math.PI + dAngle;
            }
            else
            {
                // This branch covers the fourth quarter and the negative Y axis, so (0, -5) gives 270.
                dAngle = 2 * Math.PI - dAngle;
            }

            return dAngle * 180 / Math.PI;
        }

        /// <summary>
        /// First direction minus second, without wrapping, so the result lies between -360 and 360:
        /// (0, 1) against (1, 0) gives 90, and the reverse gives -90. A zero vector throws as in
        /// GetAngleByVector.
        /// </summary>
        public static double GetAngleBetweenVectors(double x1, double y1, double x2, double y2)
        {
            return GetAngleByVector(x1, y1) - GetAngleByVector(x2, y2);
        }

        /// <summary>
        /// Only arcs whose ends share a Z and whose normal has K of exactly 1 or -1 are stroked;
        /// anything else throws ApplicationException. The casts to Coordinate throw
        /// InvalidCastException for any other ICoordinate type.
        /// </summary>
        public static LineString getStrokedArc(Arc geom)
        {
            if (((Coordinate)geom.coordList.startPoint).Z != ((Coordinate)geom.coordList.endPoint).Z ||
                Math.Abs(geom.normalVector.K)!=1)
                throw new ApplicationException("3d circle stroke not supported");

            LineString oCircleStroke = new LineString();

           
            // Stroking uses X and Y only, so Z is not carried into the result.
            oCircleStroke.coordList = getStrokedArc2d(geom.coordList.startPoint, geom.coordList.endPoint,
                geom.centerPoint, geom.normalVector, geom.radius);
            
            return oCircleStroke;
        }

        /// <summary>
        /// Calculates and returns a stroke for the arc in 2d space (the z-coordinate is ignored).
        /// </summary>
        private static CoordinateList getStrokedArc2d(ICoordinate oStartPoint, ICoordinate oEndPoint,
            ICoordinate CenterPoint, IVector NormalVector, double Radius)
        {
            double PointX, PointY;
            int iStartIndex, iEndIndex, n, j;

            Coordinate oStart = new Coordinate();
            Coordinate oEnd = new Coordinate();

            // A negative radius is used as its magnitude; dividing by it below puts the end
            // vectors on the table's unit circle.
            Radius = Math.Abs(Radius);

            // The table is walked with a rising index, which is counter-clockwise, so for a
            // negative K the ends are swapped here and the finished list is reversed at the end to
            // restore the caller's start-to-end order.
            if (NormalVector.K < 0)
            {
                oStart.X = oEndPoint.X;
                oStart.Y = oEndPoint.Y;
                oEnd.X = oStartPoint.X;
                oEnd.Y = oStartPoint.Y;
            }
            else
            {
                oStart.X = oStartPoint.X;
                oStart.Y = oStartPoint.Y;
                oEnd.X = oEndPoint.X;
                oEnd.Y = oEndPoint.Y;
            }

            // The start's sector index plus one is the first table entry past the start, so the
            // start point is not repeated. Example: a start at 12 degrees lies in sector 2, so
            // stroking begins at entry 3 (15 degrees).
            PointX = (oStart.X - CenterPoint.X) / Radius;
            PointY = (oStart.Y - CenterPoint.Y) / Radius;
            iStartIndex = GetAngleIndex(PointX, PointY) + 1;

            PointX = (oEnd.X - CenterPoint.X) / Radius;
            PointY = (oEnd.Y - CenterPoint.Y) / Radius;
            // The end keeps its own sector index, so the last table point is the one at or before
            // the end angle.
            iEndIndex = GetAngleIndex(PointX, PointY);

            // When the end index is lower (or the same sector, with the end clockwise of the start),
            // the arc passes through 0 degrees. The count covers indexes from the start up to 71 and
            // then from 0 up to the end index.
            if(iEndIndex < iStartIndex - 1 || (iEndIndex == iStartIndex - 1 && (oStart.X - CenterPoint.X) * (oEnd.Y - CenterPoint.Y) - (oStart.Y - CenterPoint.Y) * (oEnd.X - CenterPoint.X) <= 0))
            {
                // Example: a start at 350 degrees (sector 70, start index 71) and an end at 12
                // degrees (sector 2) give 0 + 3 + 2 = 5, then 6 after the increment below: start,
                // 355, 0, 5, 10 and end.
                n = (71 - iStartIndex) + 3;
                // Equal start and end points give a cross product of 0 and land in this branch, so
                // they are stroked as a full circle: 72 table points plus the two ends, 74 in all.
                n += iEndIndex;
            }
            else
                n = iEndIndex - iStartIndex + 2;
            // n is the number of coordinates in the result. Example: start index 3 and end index 5
            // give 5 - 3 + 2 + 1 = 5, which is the two ends plus table indexes 3 to 5.
            n += 1;

            CoordinateList oList = new CoordinateList(n, Dimension.Dim2D);

            int i = iStartIndex;

            ((Coordinate)oList.startPoint).X = oStart.X;
            ((Coordinate)oList.startPoint).Y = oStart.Y;
            // Slots 1 to n - 2 take table points scaled by the radius and moved to the centre.
            // Slots 0 and n - 1 hold the exact end coordinates, which are copied even if they lie
            // off the circle.
            for (j = 1; j <= n - 2; j++)
            {
                // Only a wrapping walk passes entry 71. It jumps to entry 0 and skips entry 72,
                // which holds the same point as entry 0.
                if (iEndIndex < iStartIndex && i > 71)
                    i = 0;

                oList[j].X = oStrokeArray[i].X * Radius + CenterPoint.X;
                oList[j].Y = oStrokeArray[i].Y * Radius + CenterPoint.Y;

                i++;
            }

            j = (n - 1);
            oList[j].X = oEnd.X;
            oList[j].Y = oEnd.Y;

            if (NormalVector.K < 0)
            {
                // Reverses the list in place by swapping slot k with slot n - 1 - k for k up to
                // n/2 - 1. For n = 5 the pairs are 0–4 and 1–3, and slot 2 stays.
                i = (int)Math.Floor((double)(n / 2));
                i -= 1;
                j = n - 1;
                for (int k = 0; k <= i; k++)
                {
                    double dx = oList[k].X;
                    double dy = oList[k].Y;

                    oList[k].X = oList[j - k].X;
                    oList[k].Y = oList[j - k].Y;
                    oList[j - k].X = dx;
                    oList[j - k].Y = dy;
                }
            }

            return oList;
        }

        /// <summary>
        /// Maps a unit vector to the index of the last table entry at or before its angle: both 12
        /// degrees and exactly 10 degrees give 2. A quarter is chosen from the signs of X and Y,
        /// with bounds widened by 0.0038 so that points near an axis still fall into a block. That
        /// quarter's entries are then scanned in rising angle until one lies past the point, and
        /// the entry before it is returned.
        /// </summary>
        private static int GetAngleIndex(double X, double Y)
        {
            // In the first quarter X falls as the angle rises, so the first entry whose X is more
            // than 0.0019 below the point's X is past it. Example: 12 degrees has X 0.978, entry 3
            // is the first below 0.976, and 2 is returned.
            if (X > -0.0038 && Y >= -0.0038)
            {
                for (int i = 0; i <= 19; i++)
                {
                    if (X - 0.0019 > oStrokeArray[i].X)
                    {
                        return (i - 1);
                    }
                }
            }

            // In the second quarter Y falls as the angle rises, so Y is compared instead of X.
            if (X <= -0.0038 && Y > -0.0038)
            {
                for (int i = 18; i <= 37; i++)
                {
                    if (Y - 0.0019 > oStrokeArray[i].Y)
                    {
                        return (i - 1);
                    }
                }
            }

            // In the third quarter X rises with the angle, so the test becomes less-than with the
            // slack added.
            if (X < -0.0038 && Y <= -0.0038)
            {
                for (int i = 36; i <= 54; i++)
                {
                    if (X + 0.0019 < oStrokeArray[i].X)
                    {
                        // The entry just before the first match is returned.
                        if (i <= 36) return i - 1;
                        return (i - 1);
                    }
                }
            }

            // In the fourth quarter Y rises with the angle; entry 72, with Y = 0, guarantees a
            // match for any Y below -0.0038.
            if (X >= -0.0038 && Y < -0.0038)
            {
                for (int i = 54; i <= 72; i++)
                {
                    if (Y + 0.0019 < oStrokeArray[i].Y)
                    {
                        return (i - 1);
                    }
                }
            }

            // Reached only when none of the four quarter tests holds, for instance when X or Y is
            // NaN.
            return -1;
        }

        /// <summary>
        /// Entry 72 repeats entry 0 at 360 degrees, so the fourth-quarter scan in GetAngleIndex
        /// always finds an entry past any point below the X axis.
        /// </summary>
        private static void InitCircleArray()
        {
            oStrokeArray = new CircleStrokePoint[73];

            oStrokeArray[0].X = 1;
            oStrokeArray[0].Y = 0;
            oStrokeArray[0].angle = (0);

            oStrokeArray[1].X = 0.996194698;
            oStrokeArray[1].Y = 0.087155743;
            oStrokeArray[1].angle = (5);


            oStrokeArray[2].X = 0.984807753;
            oStrokeArray[2].Y = 0.173648178;
            oStrokeArray[2].angle = (10);


            oStrokeArray[3].X = 0.965925826;
            oStrokeArray[3].Y = 0.258819045;
            oStrokeArray[3].angle = (15);

            oStrokeArray[4].X = 0.939692621;
            oStrokeArray[4].Y = 0.342020143;
            oStrokeArray[4].angle = (20);


            oStrokeArray[5].X = 0.906307787;
            oStrokeArray[5].Y = 0.422618262;
            oStrokeArray[5].angle = (25);


            oStrokeArray[6].X = 0.866025404;
            oStrokeArray[6].Y = 0.5;
            oStrokeArray[6].angle = (30);


            oStrokeArray[7].X = 0.819152044;
            oStrokeArray[7].Y = 0.573576436;
            oStrokeArray[7].angle = (35);


            oStrokeArray[8].X = 0.766044443;
            oStrokeArray[8].Y = 0.64278761;
            oStrokeArray[8].angle = (40);

            oStrokeArray[9].X = 0.707106781;
            oStrokeArray[9].Y = 0.707106781;
            oStrokeArray[9].angle = (45);

            oStrokeArray[10].X = 0.64278761;
            oStrokeArray[10].Y = 0.766044443;
            oStrokeArray[10].angle = (50);

            oStrokeArray[11].X = 0.573576436;
            oStrokeArray[11].Y = 0.819152044;
            oStrokeArray[11].angle = (55);

            oStrokeArray[12].X = 0.5;
            oStrokeArray[12].Y = 0.866025404;
            oStrokeArray[12].angle = (60);

            oStrokeArray[13].X = 0.422618262;
            oStrokeArray[13].Y = 0.906307787;
            oStrokeArray[13].angle = (65);

            oStrokeArray[14].X = 0.342020143;
            oStrokeArray[14].Y = 0.939692621;
            oStrokeArray[14].angle = (70);

            oStrokeArray[15].X = 0.258819045;
            oStrokeArray[15].Y = 0.965925826;
            oStrokeArray[15].angle = (75);

            oStrokeArray[16].X = 0.173648178;
            oStrokeArray[16].Y = 0.984807753;
            oStrokeArray[16].angle = (80);

            oStrokeArray[17].X = 0.087155743;
            oStrokeArray[17].Y = 0.996194698;
            oStrokeArray[17].angle = (85);

            oStrokeArray[18].X = 0.0;
            oStrokeArray[18].Y = 1;
            oStrokeArray[18].angle = (90);

            oStrokeArray[19].X = -0.087155743;
            oStrokeArray[19].Y = 0.996194698;
            oStrokeArray[19].angle = (95);

            oStrokeArray[20].X = -0.173648178;
            oStrokeArray[20].Y = 0.984807753;
            oStrokeArray[20].angle = (100);

            oStrokeArray[21].X = -0.258819045;
            oStrokeArray[21].Y = 0.965925826;
            oStrokeArray[21].angle = (105);

            oStrokeArray[22].X = -0.342020143;
            oStrokeArray[22].Y = 0.939692621;
            oStrokeArray[22].angle = (110);

            oStrokeArray[23].X = -0.422618262;
            oStrokeArray[23].Y = 0.906307787;
            oStrokeArray[23].angle = (115);

            oStrokeArray[24].X = -0.5;
            oStrokeArray[24].Y = 0.866025404;
            oStrokeArray[24].angle = (120);

            oStrokeArray[25].X = -0.573576436;
            oStrokeArray[25].Y = 0.819152044;
            oStrokeArray[25].angle = (125);

            oStrokeArray[26].X = -0.64278761;
            oStrokeArray[26].Y = 0.766044443;
            oStrokeArray[26].angle = (130);

            oStrokeArray[27].X = -0.707106781;
            oStrokeArray[27].Y = 0.707106781;
            oStrokeArray[27].angle = (135);

            oStrokeArray[28].X = -0.766044443;
            oStrokeArray[28].Y = 0.64278761;
            oStrokeArray[28].angle = (140);

            oStrokeArray[29].X = -0.819152044;
            oStrokeArray[29].Y = 0.573576436;
            oStrokeArray[29].angle = (145);

            oStrokeArray[30].X = -0.866025404;
            oStrokeArray[30].Y = 0.5;
            oStrokeArray[30].angle = (150);

            oStrokeArray[31].X = -0.906307787;
            oStrokeArray[31].Y = 0.422618262;
            oStrokeArray[31].angle = (155);

            oStrokeArray[32].X = -0.939692621;
            oStrokeArray[32].Y = 0.342020143;
            oStrokeArray[32].angle = (160);

            oStrokeArray[33].X = -0.965925826;
            oStrokeArray[33].Y = 0.258819045;
            oStrokeArray[33].angle = (165);

            oStrokeArray[34].X = -0.984807753;
            oStrokeArray[34].Y = 0.173648178;
            oStrokeArray[34].angle = (170);

            oStrokeArray[35].X = -0.996194698;
            oStrokeArray[35].Y = 0.087155743;
            oStrokeArray[35].angle = (175);

            oStrokeArray[36].X = -1.0;
            oStrokeArray[36].Y = 0.0;
            oStrokeArray[36].angle = (180);

            oStrokeArray[37].X = -0.996194698;
            oStrokeArray[37].Y = -0.087155743;
            oStrokeArray[37].angle = (185);

            oStrokeArray[38].X = -0.984807753;
            oStrokeArray[38].Y = -0.173648178;
            oStrokeArray[38].angle = (190);

            oStrokeArray[39].X = -0.965925826;
            oStrokeArray[39].Y = -0.258819045;
            oStrokeArray[39].angle = (195);

            oStrokeArray[40].X = -0.939692621;
            oStrokeArray[40].Y = -0.342020143;
            oStrokeArray[40].angle = (200);

            oStrokeArray[41].X = -0.906307787;
            oStrokeArray[41].Y = -0.422618262;
            oStrokeArray[41].angle = (205);

            oStrokeArray[42].X = -0.866025404;
            oStrokeArray[42].Y = -0.5;
            oStrokeArray[42].angle = (210);

            oStrokeArray[43].X = -0.819152044;
            oStrokeArray[43].Y = -0.573576436;
            oStrokeArray[43].angle = (215);

            oStrokeArray[44].X = -0.766044443;
            oStrokeArray[44].Y = -0.64278761;
            oStrokeArray[44].angle = (220);

            oStrokeArray[45].X = -0.707106781;
            oStrokeArray[45].Y = -0.707106781;
            oStrokeArray[45].angle = (225);

            oStrokeArray[46].X = -0.64278761;
            oStrokeArray[46].Y = -0.766044443;
            oStrokeArray[46].angle = (230);

            oStrokeArray[47].X = -0.573576436;
            oStrokeArray[47].Y = -0.819152044;
            oStrokeArray[47].angle = (235);

            oStrokeArray[48].X = -0.5;
            oStrokeArray[48].Y = -0.866025404;
            oStrokeArray[48].angle = (240);

            oStrokeArray[49].X = -0.422618262;
            oStrokeArray[49].Y = -0.906307787;
            oStrokeArray[49].angle = (245);

            oStrokeArray[50].X = -0.342020143;
            oStrokeArray[50].Y = -0.939692621;
            oStrokeArray[50].angle = (250);

            oStrokeArray[51].X = -0.258819045;
            oStrokeArray[51].Y = -0.965925826;
            oStrokeArray[51].angle = (255);

            oStrokeArray[52].X = -0.173648178;
            oStrokeArray[52].Y = -0.984807753;
            oStrokeArray[52].angle = (260);

            oStrokeArray[53].X = -0.087155743;
            oStrokeArray[53].Y = -0.996194698;
            oStrokeArray[53].angle = (265);

            oStrokeArray[54].X = 0.0;
            oStrokeArray[54].Y = -1.0;
            oStrokeArray[54].angle = (270);

            oStrokeArray[55].X = 0.087155743;
            oStrokeArray[55].Y = -0.996194698;
            oStrokeArray[55].angle = (275);

            oStrokeArray[56].X = 0.173648178;
            oStrokeArray[56].Y = -0.984807753;
            oStrokeArray[56].angle = (280);

            oStrokeArray[57].X = 0.258819045;
            oStrokeArray[57].Y = -0.965925826;
            oStrokeArray[57].angle = (285);

            oStrokeArray[58].X = 0.342020143;
            oStrokeArray[58].Y = -0.939692621;
            oStrokeArray[58].angle = (290);

            oStrokeArray[59].X = 0.422618262;
            oStrokeArray[59].Y = -0.906307787;
            oStrokeArray[59].angle = (295);

            oStrokeArray[60].X = 0.5;
            oStrokeArray[60].Y = -0.866025404;
            oStrokeArray[60].angle = (300);

            oStrokeArray[61].X = 0.573576436;
            oStrokeArray[61].Y = -0.819152044;
            oStrokeArray[61].angle = (305);

            oStrokeArray[62].X = 0.64278761;
            oStrokeArray[62].Y = -0.766044443;
            oStrokeArray[62].angle = (310);

            oStrokeArray[63].X = 0.707106781;
            oStrokeArray[63].Y = -0.707106781;
            oStrokeArray[63].angle = (315);

            oStrokeArray[64].X = 0.766044443;
            oStrokeArray[64].Y = -0.64278761;
            oStrokeArray[64].angle = (320);

            oStrokeArray[65].X = 0.819152044;
            oStrokeArray[65].Y = -0.573576436;
            oStrokeArray[65].angle = (325);

            oStrokeArray[66].X = 0.866025404;
            oStrokeArray[66].Y = -0.5;
            oStrokeArray[66].angle = (330);

            oStrokeArray[67].X = 0.906307787;
            oStrokeArray[67].Y = -0.422618262;
            oStrokeArray[67].angle = (335);

            oStrokeArray[68].X = 0.939692621;
            oStrokeArray[68].Y = -0.342020143;
            oStrokeArray[68].angle = (340);

            oStrokeArray[69].X = 0.965925826;
            oStrokeArray[69].Y = -0.258819045;
            oStrokeArray[69].angle = (345);

            oStrokeArray[70].X = 0.984807753;
            oStrokeArray[70].Y = -0.173648178;
            oStrokeArray[70].angle = (350);

            oStrokeArray[71].X = 0.996194698;
            oStrokeArray[71].Y = -0.087155743;
            oStrokeArray[71].angle = (355);

            oStrokeArray[72].X = 1.0;
            oStrokeArray[72].Y = 0.0;
            oStrokeArray[72].angle = (360);
        }
    }
}
