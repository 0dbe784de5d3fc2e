/*
 * Turns a circular arc into a polyline by walking a precomputed table of unit-circle points spaced
 * 5 degrees apart, which the static constructor fills once. getStrokedArc checks that the arc is
 * flat and that its normal K is exactly 1 or -1. getStrokedArc2d then uses GetAngleIndex to find
 * the table indices just after the start and at or before the end, counts the points between them
 * (wrapping past 0 degrees when needed) and scales them by the radius around the centre. The
 * public helpers compute a circle centre from a chord and a radius, and the angles of vectors in
 * degrees.
 */
using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.Utils
{
    public static class ArcMath
    {
        /// <summary>
        /// One table entry: a point on the unit circle and its angle in degrees, which is always
        /// five times its index.
        /// </summary>
        private struct CircleStrokePoint
        {
            public double X;
            public double Y;
            public int angle;
        }

        /// <summary>
        /// Runs before any member of the class is used, so the table is filled before GetAngleIndex
        /// or the stroking code reads it.
        /// </summary>
        static ArcMath()
        {
            InitCircleArray();
        }

        /// <summary>
        /// Holds 73 entries, for indices 0 to 72; entry 72 repeats entry 0, so the last scan in
        /// GetAngleIndex can run one past 355 degrees without leaving the array.
        /// </summary>
        static CircleStrokePoint[] oStrokeArray;
        /// <summary>
        /// Margin used by GetAngleIndex. In full it widens each quadrant test past the axes;
        /// halved, it lets a direction that is just short of a table point count as that point.
        /// </summary>
        private const double AngleTolerance = 0.0038;
        /// <summary>
        /// Held as doubles, so the loops cast them to int or compare an int index against them.
        /// </summary>
        private const double HalfCircleIndex = 36d;                                  //* Indes to the middle point of the stroke array */
        private const double TopCircleIndex = 18d;          //* Index to the Top Point (at 90 degree) of the stroke array */
        private const double BottomCircleIndex = 54d;                               //* Index to the Bottom Point (at 270 degree) of the stroke array */
        #region Public Functions

        /// <summary>
        /// Centre of a circle of the given radius through both points, placed at distance h from
        /// the midpoint on the chord's perpendicular; a negative K on NormalVector puts it on the
        /// other side of the chord.
        /// </summary>
        public static Coordinate GetCircleCenter(ICoordinate StartPoint, ICoordinate EndPoint, double radius, IVector NormalVector)
        {
            // Start (0, 0), end (2, 0) and radius √2 give d = 2, h = √(2 - 1) = 1, sin = 1 and cos
            // = 0, so the centre is (1, 1), left of the chord as seen from start to end; with a
            // negative K it is (1, -1). The result's Z is always 0.
            Coordinate JS = new Coordinate();
            double dx, dy, d, h, sin, cos;

            dx = EndPoint.X - StartPoint.X;
            dy = EndPoint.Y - StartPoint.Y;
            d = Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2));
            // h is the distance from the chord midpoint to the centre. When the chord is longer
            // than the diameter, the square root is taken of a negative number, and h and the
            // centre become NaN.
            h = Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(d / 2, 2));
            if (NormalVector.K < 0) h = -h;
            // Equal start and end points give d = 0, and these divisions then produce NaN instead
            // of throwing.
            sin = dx / d;
            cos = dy / d;

            // Start plus half the chord, (dx/2, dy/2), is the midpoint; adding h times (-cos,
            // sin), which is the chord direction turned 90 degrees counter-clockwise, moves to the
            // centre.
            JS.X = StartPoint.X + 0.5 * d * sin - h * cos;
            JS.Y = StartPoint.Y + 0.5 * d * cos + h * sin;
            JS.Z = 0;
            return JS;
        }

        /// <summary>
        /// Returns the direction of (x, y) in degrees from the positive X axis, counter-clockwise,
        /// between 0 and 360. (1, 0) gives 0 and (0, 1) gives 90; for (-1, 1), atan(-1) = -45 is
        /// made 45 and then 180 - 45 = 135; and (-1, -1) gives 225.
        /// </summary>
        public static double GetAngleByVector(double x, double y)
        {
            double dWinkel;

            // Only the zero vector is rejected. x = 0 on its own works, because y / x is then an
            // infinity whose arctangent is ±π/2.
            if (x == 0 && y == 0) throw new ArgumentException("invalid input vector", "x = 0 and y = 0");
            //Arkustangens berechnen
            dWinkel = Math.Atan(y / x);

            //Negative Werte sollen absolut gewertet werden
            if (dWinkel < 0 ) dWinkel *= -1;

            //Winkelwert korrigieren, wenn die Berechnung nicht im
            //ersten Quadrat erfolgt ist (Für MAPTITUDE oder den JavaScript.Math.atan2 Wert)
            if (x >= 0 && y >= 0)
            { //1 Quadrant => Wert Aendern sich nicht
            }
            else if (x < 0 && y >= 0)
            { //2 Quadrant =>
            //Antikehrwert von Dwinkel, da im 2. Quadrat
            //Anstieg gegen negativ Unendlich geht
                dWinkel = Math.PI - dWinkel;
            }
            else if (x < 0 && y < 0)
            { //3 Quadrant   
            //Antikehrwert von Dwinkel, da im 3. Quadrat
            //Anstieg gegen plus Unendlich geht
                dWinkel = Math.PI + dWinkel;
            }
            else
            { //4 Quadrant
                // The negative y axis lands here too, so (0, -1) gives 270.
                dWinkel = 2 * Math.PI - dWinkel; 
            }

            //Bogenmasz in Grad umrechnen
            return (dWinkel * 180d / Math.PI);
        }

        /// <summary>
        /// A plain difference of the two directions, not reduced to any range: (0, 1) against (1,
        /// 0) gives 90 - 0 = 90, the swapped pair gives -90, and (1, -1) against (1, 1) gives 315 -
        /// 45 = 270. A zero vector on either side throws ArgumentException.
        /// </summary>
        public static double GetAngleBetweenVectors(double x1, double y1, double x2, double y2)
        {
            //Winkel der ersten Tangente
            double d1 = GetAngleByVector(x1, y1);

            //Winkel der zweiten Tangente
            double d2 = GetAngleByVector(x2, y2);

            //Winkel der Tangenten, und Rueckgabe der Winkel in Grad
            return (d1 - d2);
        }

        #endregion
        #region Private Functions
        public static LineString getStrokedArc(Arc geom)
        {
            // Only arcs whose start and end share one Z and whose normal K is exactly 1 or -1 are
            // accepted; anything else throws ApplicationException. The returned LineString holds a
            // 2D list, so the arc's Z is not kept.
            if (geom.coordList.startPoint.Z != geom.coordList.endPoint.Z || Math.Abs(geom.normalVector.K)!=1) throw new ApplicationException("3d circle stroke not supported");
            LineString strokedLine = new LineString();
            strokedLine.coordList = getStrokedArc2d(geom.coordList.startPoint, geom.coordList.endPoint, geom.centerPoint,geom.normalVector,geom.radius);
            return strokedLine;
    
        }

        /// <summary>
        /// Builds a counter-clockwise run of points: the start, then each table point after the
        /// start and at or before the end (within AngleTolerance) scaled by Radius around
        /// CenterPoint, then the end. The Z values of the inputs are not read.
        /// </summary>
        private static CoordinateList getStrokedArc2d(ICoordinate oStartPoint, ICoordinate oEndPoint, ICoordinate CenterPoint, IVector NormalVector, double Radius)
        {
            Coordinate oStr;
            Coordinate oEnd;
            // The sign of Radius is dropped; the turning direction comes only from NormalVector.K.
            Radius = Math.Abs(Radius);
            double sinPhi; double cosPhi;
            // A negative K means the arc is given clockwise. Swapping start and end lets the same
            // counter-clockwise walk serve, and the list is reversed at the end.
            if (NormalVector.K < 0)
            {
                // circle runs clockwise
                oStr = new Coordinate();
                oEnd = new Coordinate();
                oStr.X = oEndPoint.X; // startpoint is endpoint
                oStr.Y = oEndPoint.Y;
                oEnd.X = oStartPoint.X; // endpoint is startpoint
                oEnd.Y = oStartPoint.Y;
            }
            else
            {
                oStr = new Coordinate();
                oEnd = new Coordinate();
                oStr.X = oStartPoint.X; // startpoint is startpoint
                oStr.Y = oStartPoint.Y;
                oEnd.X = oEndPoint.X; // endpoint endpoint
                oEnd.Y = oEndPoint.Y;
            }

            // sinPhi and cosPhi hold the X and Y offsets from the centre divided by Radius, in the
            // order GetAngleIndex takes them; they are unit length only if the point lies at
            // Radius from CenterPoint.
            sinPhi = (oStr.X - CenterPoint.X) / Radius;
            cosPhi = (oStr.Y - CenterPoint.Y) / Radius;
            // Adding one gives the first table point strictly after the start direction, so a
            // table point equal to the start, or within the snap margin short of it, is not
            // emitted as well.
            int nStart = GetAngleIndex(sinPhi, cosPhi) + 1;
            sinPhi = (oEnd.X - CenterPoint.X) / Radius;
            cosPhi = (oEnd.Y - CenterPoint.Y) / Radius;

            // No one is added here, so the last table point at or before the end is included.
            int nEnd = GetAngleIndex(sinPhi, cosPhi);

            // Counter-clockwise from 0 to 90 degrees on radius 10 around the origin: nStart = 1
            // and nEnd = 18, with no wrap, so 18 - 1 + 2 = 19, plus one gives 20 points. They are
            // the start (10, 0), table entries 1 to 18 (the last of which is (0, 10)), and the end
            // (0, 10). A start and end in the same 5-degree step with the end ahead give nStart =
            // nEnd + 1 and a count of 1 + 1 = 2, which is just the two endpoints.
            int NumberCoordsToStroke;
            // A start index past the end (one past it only when the end is not counter-clockwise
            // of the start) means the arc passes 0 degrees, so the count runs through index 71 and
            // then from 0.
            if (nStart > nEnd + 1 || (nStart == nEnd + 1 && (oStr.X - CenterPoint.X) * (oEnd.Y - CenterPoint.Y) - (oStr.Y - CenterPoint.Y) * (oEnd.X - CenterPoint.X) <= 0))
            {
                // From 350 to 10 degrees: nStart = 71 and nEnd = 2, so 71 - 71 + 3 + 2 = 5, plus
                // one gives 6 points: the start, entries 71, 0, 1 and 2, and the end. The 73 -
                // nStart + nEnd table points run from nStart to 71 and then from 0 to nEnd.
                NumberCoordsToStroke = 71 - nStart + 3;
                NumberCoordsToStroke += nEnd;
            } else
                NumberCoordsToStroke = nEnd - nStart + 2;
              

            NumberCoordsToStroke += 1; // start and endpoints are added later
            CoordinateList CoordListBuffer;
            // Index 0 holds the start, indices 1 to N - 2 hold the table points and index N - 1
            // holds the end, where N is NumberCoordsToStroke; the new list is 2D.
            CoordListBuffer = new CoordinateList(NumberCoordsToStroke, Dimension.dim2D);

            int StartCoordCounter = nStart;
            CoordListBuffer.startPoint.X = oStr.X;
            CoordListBuffer.startPoint.Y = oStr.Y;
            for (int NumCoordCounter = 1; NumCoordCounter <= NumberCoordsToStroke - 2; NumCoordCounter++)
            {
                // The reset applies only to a wrapping arc. It jumps from 71 to 0, so entry 72,
                // which duplicates entry 0, is never used.
                if (nEnd < nStart && StartCoordCounter > 71)
                    StartCoordCounter = 0;
                // Scales the unit table point by Radius and moves it to CenterPoint.
                CoordListBuffer[NumCoordCounter].X = oStrokeArray[StartCoordCounter].X * Radius + CenterPoint.X;
                CoordListBuffer[NumCoordCounter].Y = oStrokeArray[StartCoordCounter].Y * Radius + CenterPoint.Y;
                StartCoordCounter += 1;
            }

            int lastIndex = NumberCoordsToStroke - 1;

            CoordListBuffer[lastIndex].X = oEnd.X;
            CoordListBuffer[lastIndex].Y = oEnd.Y;

            if (NormalVector.K < 0)
            { // if circle rund clockwise, all points of the array must be reverted
                double Xbuffer;
                double Ybuffer;

                // Entries i and N - 1 - i are swapped for each i below N / 2. With N = 6 the pairs
                // 0-5, 1-4 and 2-3 are swapped; with an odd N the middle entry stays in place.
                StartCoordCounter = (int)Math.Floor((double)(NumberCoordsToStroke / 2));

                StartCoordCounter -= 1;
                nEnd = NumberCoordsToStroke - 1;
                for (int NumCoordCounter = 0; NumCoordCounter <= StartCoordCounter; NumCoordCounter++)
                {
                    Xbuffer = CoordListBuffer[NumCoordCounter].X;
                    Ybuffer = CoordListBuffer[NumCoordCounter].Y;
                    CoordListBuffer[NumCoordCounter].X = CoordListBuffer[nEnd - NumCoordCounter].X;
                    CoordListBuffer[NumCoordCounter].Y = CoordListBuffer[nEnd - NumCoordCounter].Y;
                    CoordListBuffer[nEnd - NumCoordCounter].X = Xbuffer;
                    CoordListBuffer[nEnd - NumCoordCounter].Y = Ybuffer;
                }
            }
            return CoordListBuffer;
        }

        /// <summary>
        /// Dient zur Bestimmung des Index in der Circle-Stroke Array. Dieser Array enthaelt Kreiskoordinaten in 5 Grad Schritten
        /// beginnend mit 0 Grad bei einem Index von 0 und endet mit 360 Grad beim Index 72
        /// Zur Berechnung wird der schnellere Math.atan2 Befehl nicht genommen, da wir nur eine Genauigkeit von 5 Grad haben
        /// wollen. Dafuer eignen sich die in Arrays abgespeicherten Werte schon vollkommen ausreichend. 
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        private static int GetAngleIndex(double X, double Y)
        {
            // Maps a unit vector to the index of the last 5-degree table step at or before its
            // direction, counting counter-clockwise from 0: cos 7° = 0.99255 gives 1, and (0, 1)
            // gives 18. A direction no more than half AngleTolerance short of a table point,
            // measured on the compared axis, gets that point's index. Returns -1 when no branch
            // finds an index.
            int i;

            // At most one of the four branches applies, each covering a quadrant with its borders
            // widened by AngleTolerance. Each branch scans its part of the table on the axis that
            // is monotonic there: X falls over 0-90, Y falls over 90-180, X rises over 180-270 and
            // Y rises over 270-360. The first entry passed by more than half the tolerance ends
            // the scan, and the entry before it is returned. For cos 7°, entries 0 and 1 are not
            // below 0.99255 - 0.0019 but entry 2 (0.98481) is, so 1 is returned.
            if (X > -AngleTolerance && Y >= -AngleTolerance)
            {
                //get angle 0
                for ( i = 0; i <= TopCircleIndex + 1; i++)
                    if (X - AngleTolerance / 2 > oStrokeArray[i].X) return i - 1;
            }

            //Winkel zwischen 90 - 180
            if (X <= -AngleTolerance && Y > -AngleTolerance)
            { 
                //Holt Winkel 90
                for (i = (int)TopCircleIndex; i<= HalfCircleIndex + 1; i++)
                    if (Y - AngleTolerance / 2 > oStrokeArray[i].Y) return i - 1;
            }

            //Winkel zwischen 180 - 270 Grad
            if (X < -AngleTolerance && Y <= -AngleTolerance)
            { 
                //Beginn vom Bogen im 3. Quadranten
                for ( i = (int)HalfCircleIndex; i <=BottomCircleIndex; i++)
                    if (X + AngleTolerance / 2 < oStrokeArray[i].X)
                    {
                        // The 180-270 scan starts at entry 36 and returns it as it is rather than
                        // as 35, so this branch never answers below 180 degrees.
                        if (i > HalfCircleIndex) return i - 1;
                        return i;
                    }
            }

            //Winkel zwischen 270 - 360 
            if (X >= -AngleTolerance && Y < -AngleTolerance)
            { 
                //Holt Winkel 270
                for (i = (int)BottomCircleIndex; i < oStrokeArray.Length; i++)
                    if (Y + AngleTolerance / 2 < oStrokeArray[i].Y) return i - 1;
            }

            return -1;
        }

        private static void InitCircleArray()
        {
            // Entry i holds the unit-circle point at 5 * i degrees, with X the cosine and Y the
            // sine, from 0 degrees at index 0 round to 360 degrees at index 72.
            oStrokeArray = new CircleStrokePoint[73];

            oStrokeArray[0].X = 1.0;
            oStrokeArray[0].Y = 0.0;
            oStrokeArray[0].angle = 0;
            oStrokeArray[1].X = 0.996194698;
            oStrokeArray[1].Y = 0.087155743;
            oStrokeArray[1].angle = 5;
            oStrokeArray[2].X = 0.984807753;
            oStrokeArray[2].Y = 0.173648178;
            oStrokeArray[2].angle = 10;
            oStrokeArray[3].X = 0.965925826;
            oStrokeArray[3].Y = 0.258819045;
            oStrokeArray[3].angle = 15;
            oStrokeArray[4].X = 0.939692621;
            oStrokeArray[4].Y = 0.342020143;
            oStrokeArray[4].angle = 20;
            oStrokeArray[5].X = 0.906307787;
            oStrokeArray[5].Y = 0.422618262;
            oStrokeArray[5].angle = 25;
            oStrokeArray[6].X = 0.866025404;
            oStrokeArray[6].Y = 0.5;
            oStrokeArray[6].angle = 30;
            oStrokeArray[7].X = 0.819152044;
            oStrokeArray[7].Y = 0.573576436;
            oStrokeArray[7].angle = 35;
            oStrokeArray[8].X = 0.766044443;
            oStrokeArray[8].Y = 0.64278761;
            oStrokeArray[8].angle = 40;
            oStrokeArray[9].X = 0.707106781;
            oStrokeArray[9].Y = 0.707106781;
            oStrokeArray[9].angle = 45;
            oStrokeArray[10].X = 0.64278761;
            oStrokeArray[10].Y = 0.766044443;
            oStrokeArray[10].angle = 50;
            oStrokeArray[11].X = 0.573576436;
            oStrokeArray[11].Y = 0.819152044;
            oStrokeArray[11].angle = 55;
            oStrokeArray[12].X = 0.5;
            oStrokeArray[12].Y = 0.866025404;
            oStrokeArray[12].angle = 60;
            oStrokeArray[13].X = 0.422618262;
            oStrokeArray[13].Y = 0.906307787;
            oStrokeArray[13].angle = 65;
            oStrokeArray[14].X = 0.342020143;
            oStrokeArray[14].Y = 0.939692621;
            oStrokeArray[14].angle = 70;
            oStrokeArray[15].X = 0.258819045;
            oStrokeArray[15].Y = 0.965925826;
            oStrokeArray[15].angle = 75;
            oStrokeArray[16].X = 0.173648178;
            oStrokeArray[16].Y = 0.984807753;
            oStrokeArray[16].angle = 80;
            oStrokeArray[17].X = 0.087155743;
            oStrokeArray[17].Y = 0.996194698;
            oStrokeArray[17].angle = 85;
            oStrokeArray[18].X = 0.0;
            oStrokeArray[18].Y=  1.0;
            oStrokeArray[18].angle = 90;
            oStrokeArray[19].X = -0.087155743;
            oStrokeArray[19].Y = 0.996194698;
            oStrokeArray[19].angle = 95;
            oStrokeArray[20].X = -0.173648178;
            oStrokeArray[20].Y = 0.984807753;
            oStrokeArray[20].angle = 100;
            oStrokeArray[21].X = -0.258819045;
            oStrokeArray[21].Y = 0.965925826;
            oStrokeArray[21].angle = 105;
            oStrokeArray[22].X = -0.342020143;
            oStrokeArray[22].Y = 0.939692621;
            oStrokeArray[22].angle = 110;
            oStrokeArray[23].X = -0.422618262;
            oStrokeArray[23].Y = 0.906307787;
            oStrokeArray[23].angle = 115;
            oStrokeArray[24].X = -0.5;
            oStrokeArray[24].Y = 0.866025404;
            oStrokeArray[24].angle = 120;
            oStrokeArray[25].X = -0.573576436;
            oStrokeArray[25].Y = 0.819152044;
            oStrokeArray[25].angle = 125;
            oStrokeArray[26].X = -0.64278761;
            oStrokeArray[26].Y = 0.766044443;
            oStrokeArray[26].angle = 130;
            oStrokeArray[27].X = -0.707106781;
            oStrokeArray[27].Y = 0.707106781;
            oStrokeArray[27].angle = 135;
            oStrokeArray[28].X = -0.766044443;
            oStrokeArray[28].Y = 0.64278761;
            oStrokeArray[28].angle = 140;
            oStrokeArray[29].X = -0.819152044;
            oStrokeArray[29].Y =  0.573576436;
            oStrokeArray[29].angle = 145;
            oStrokeArray[30].X = -0.866025404;
            oStrokeArray[30].Y =  0.5;
            oStrokeArray[30].angle = 150;
            oStrokeArray[31].X = -0.906307787;
            oStrokeArray[31].Y = 0.422618262;
            oStrokeArray[31].angle = 155;
            oStrokeArray[32].X = -0.939692621;
            oStrokeArray[32].Y = 0.342020143;
            oStrokeArray[32].angle = 160;
            oStrokeArray[33].X = -0.965925826;
            oStrokeArray[33].Y =  0.258819045;
            oStrokeArray[33].angle = 165;
            oStrokeArray[34].X = -0.984807753;
            oStrokeArray[34].Y = 0.173648178;
            oStrokeArray[34].angle = 170;
            oStrokeArray[35].X = -0.996194698;
            oStrokeArray[35].Y =  0.087155743;
            oStrokeArray[35].angle = 175;
            oStrokeArray[36].X = -1.0;
            oStrokeArray[36].Y = 0.0;
            oStrokeArray[36].angle = 180;
            oStrokeArray[37].X = -0.996194698;
            oStrokeArray[37].Y = -0.087155743;
            oStrokeArray[37].angle = 185;
            oStrokeArray[38].X = -0.984807753;
            oStrokeArray[38].Y = -0.173648178;
            oStrokeArray[38].angle = 190;
            oStrokeArray[39].X = -0.965925826;
            oStrokeArray[39].Y = -0.258819045;
            oStrokeArray[39].angle = 195;
            oStrokeArray[40].X = -0.939692621;
            oStrokeArray[40].Y = -0.342020143;
            oStrokeArray[40].angle = 200;
            oStrokeArray[41].X = -0.906307787;
            oStrokeArray[41].Y = -0.422618262;
            oStrokeArray[41].angle = 205;
            oStrokeArray[42].X = -0.866025404;
            oStrokeArray[42].Y = -0.5;
            oStrokeArray[42].angle = 210;
            oStrokeArray[43].X = -0.819152044;
            oStrokeArray[43].Y = -0.573576436;
            oStrokeArray[43].angle = 215;
            oStrokeArray[44].X = -0.766044443;
            oStrokeArray[44].Y = -0.64278761;
            oStrokeArray[44].angle = 220;
            oStrokeArray[45].X = -0.707106781;
            oStrokeArray[45].Y = -0.707106781;
            oStrokeArray[45].angle = 225;
            oStrokeArray[46].X = -0.64278761;
            oStrokeArray[46].Y = -0.766044443;
            oStrokeArray[46].angle = 230;
            oStrokeArray[47].X = -0.573576436;
            oStrokeArray[47].Y = -0.819152044;
            oStrokeArray[47].angle = 235;
            oStrokeArray[48].X = -0.5;
            oStrokeArray[48].Y = -0.866025404;
            oStrokeArray[48].angle = 240;
            oStrokeArray[49].X = -0.422618262;
            oStrokeArray[49].Y = -0.906307787;
            oStrokeArray[49].angle = 245;
            oStrokeArray[50].X = -0.342020143;
            oStrokeArray[50].Y = -0.939692621;
            oStrokeArray[50].angle = 250;
            oStrokeArray[51].X = -0.258819045;
            oStrokeArray[51].Y = -0.965925826;
            oStrokeArray[51].angle = 255;
            oStrokeArray[52].X = -0.173648178;
            oStrokeArray[52].Y = -0.984807753;
            oStrokeArray[52].angle = 260;
            oStrokeArray[53].X = -0.087155743;
            oStrokeArray[53].Y = -0.996194698;
            oStrokeArray[53].angle = 265;
            oStrokeArray[54].X = 0.0;
            oStrokeArray[54].Y = -1.0;
            oStrokeArray[54].angle = 270;
            oStrokeArray[55].X = 0.087155743;
            oStrokeArray[55].Y = -0.996194698;
            oStrokeArray[55].angle = 275;
            oStrokeArray[56].X = 0.173648178;
            oStrokeArray[56].Y = -0.984807753;
            oStrokeArray[56].angle = 280;
            oStrokeArray[57].X = 0.258819045;
            oStrokeArray[57].Y = -0.965925826;
            oStrokeArray[57].angle = 285;
            oStrokeArray[58].X = 0.342020143;
            oStrokeArray[58].Y = -0.939692621;
            oStrokeArray[58].angle = 290;
            oStrokeArray[59].X = 0.422618262;
            oStrokeArray[59].Y = -0.906307787;
            oStrokeArray[59].angle = 295;
            oStrokeArray[60].X = 0.5;
            oStrokeArray[60].Y = -0.866025404;
            oStrokeArray[60].angle = 300;
            oStrokeArray[61].X = 0.573576436;
            oStrokeArray[61].Y = -0.819152044;
            oStrokeArray[61].angle = 305;
            oStrokeArray[62].X = 0.64278761;
            oStrokeArray[62].Y = -0.766044443;
            oStrokeArray[62].angle = 310;
            oStrokeArray[63].X = 0.707106781;
            oStrokeArray[63].Y = -0.707106781;
            oStrokeArray[63].angle = 315;
            oStrokeArray[64].X = 0.766044443;
            oStrokeArray[64].Y = -0.64278761;
            oStrokeArray[64].angle = 320;
            oStrokeArray[65].X = 0.819152044;
            oStrokeArray[65].Y = -0.573576436;
            oStrokeArray[65].angle = 325;
            oStrokeArray[66].X = 0.866025404;
            oStrokeArray[66].Y = -0.5;
            oStrokeArray[66].angle = 330;
            oStrokeArray[67].X = 0.906307787;
            oStrokeArray[67].Y = -0.422618262;
            oStrokeArray[67].angle = 335;
            oStrokeArray[68].X = 0.939692621;
            oStrokeArray[68].Y = -0.342020143;
            oStrokeArray[68].angle = 340;
            oStrokeArray[69].X = 0.965925826;
            oStrokeArray[69].Y = -0.258819045;
            oStrokeArray[69].angle = 345;
            oStrokeArray[70].X = 0.984807753;
            oStrokeArray[70].Y = -0.173648178;
            oStrokeArray[70].angle = 350;
            oStrokeArray[71].X = 0.996194698;
            oStrokeArray[71].Y = -0.087155743;
            oStrokeArray[71].angle = 355;
            // This is the same point as entry 0; the reset in getStrokedArc2d never reaches it.
            oStrokeArray[72].X = 1.0;
            oStrokeArray[72].Y = 0.0;
            oStrokeArray[72].angle = 360;
        }
        #endregion
    }
}
