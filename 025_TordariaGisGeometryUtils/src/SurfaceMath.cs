/*
 * Measures closed rings in the XY plane whose last coordinate repeats the first: orientation from
 * the turn at the topmost vertex, area by a triangle-fan shoelace sum, and containment by even-odd
 * ray casting. The methods only read the ring's coordList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.Utils
{
    public static class SurfaceMath
    {
        /// <summary>
        /// True for counter-clockwise order, judged at the first vertex with the greatest Y; rings
        /// with fewer than 4 coordinates give false. Example: (0,0),(1,0),(1,1),(0,1),(0,0) picks
        /// (1,1), with a = (0,-1) and b = (-1,0), so det = 1 and the result is true.
        /// </summary>
        public static bool IsCCW(LineRing geom)
        {
            if (geom.coordList.Count < 4) return false;

            int iMaxIndex;
            int i;
            double dMaxY;

            int n = geom.coordList.Count;

            iMaxIndex = 0;
            i = 0;
            dMaxY = geom.coordList[0].Y;
            foreach (ICoordinate c in geom.coordList)
            {
                if (c.Y > dMaxY)
                {
                    dMaxY = c.Y;
                    iMaxIndex = i;
                }

                i++;
            }

            ICoordinate oPointOnPolygon = geom.coordList[iMaxIndex];
            int iP0_Idx;
            int iP2_Idx;


            // The wraps skip the closing duplicate: index 0's predecessor is n - 2, and the
            // successor of the last index is 1.
            iP0_Idx = iMaxIndex - 1;
            if (iP0_Idx < 0) iP0_Idx = n - 2;
            iP2_Idx = iMaxIndex + 1;
            if (iP2_Idx >= n) iP2_Idx = 1;
            

            ICoordinate oP0 = geom.coordList[iP0_Idx];
            ICoordinate oP2 = geom.coordList[iP2_Idx];

            double a_x = oP0.X - oPointOnPolygon.X;
            double a_y = oP0.Y - oPointOnPolygon.Y;

            double b_x = oP2.X - oPointOnPolygon.X;
            double b_y = oP2.Y - oPointOnPolygon.Y;

            double det_y_x = b_x * a_y - b_y * a_x;

            // Collinear neighbours, as on a flat top edge, are settled by direction, since moving
            // right to left past the top means counter-clockwise.
            if (det_y_x == 0)
            {
                return (oP0.X > oP2.X);
            }
            else
            {
                return (det_y_x > 0);// > 0 -> ccw // < 0 -> cw
            }
        }

        /// <summary>
        /// Sums twice the signed area of each triangle (start, previous, current), stopping before
        /// the closing coordinate, and returns the magnitude. The square above gives 0 + 1 + 1 = 2,
        /// so an area of 1, in either orientation.
        /// </summary>
        public static double GetArea(LineRing geom)
        {
            if (geom.coordList.Count < 3) return 0.0;
            double dArea = 0.0;
            double x0 = ((Coordinate)geom.coordList.startPoint).X;
            double y0 = ((Coordinate)geom.coordList.startPoint).Y;
            double x1, y1, x2, y2;

            IEnumerator<ICoordinate> en = geom.coordList.GetEnumerator();
            en.MoveNext();

            for (int iSegment = 1; iSegment < geom.coordList.Count - 1; iSegment++)
            {
                x1 = en.Current.X;
                y1 = en.Current.Y;
                en.MoveNext();
                x2 = en.Current.X;
                y2 = en.Current.Y;
                dArea += x0 * y1 - y0 * x1 + y0 * x2 - x0 * y2 + x1 * y2 - x2 * y1;
            }
            return Math.Abs(-dArea / 2d);
        }

        /// <summary>
        /// A ray from p toward +X toggles isWithin at each edge it crosses. The half-open Y test
        /// counts a vertex on the ray once and skips horizontal edges, so the short-circuited
        /// division never sees a zero Y difference.
        /// </summary>
        public static bool IsPointWithin(LineRing geom, ICoordinate p)
        {
            bool isWithin = false;
            int next;
            for (int i = 0; i < geom.coordList.Count - 1; i++)
            {
                // Pairs every vertex only with its neighbour; the last edge ends on the closing
                // duplicate.
                for (next = i + 1; next <= i + 1; next++)
                {
                    if ((geom.coordList[i].Y <= p.Y && p.Y < geom.coordList[next].Y ||
                    geom.coordList[next].Y <= p.Y && p.Y < geom.coordList[i].Y) &&
                    p.X < (geom.coordList[next].X - geom.coordList[i].X) * (p.Y - geom.coordList[i].Y) / 
                        (geom.coordList[next].Y - geom.coordList[i].Y) + geom.coordList[i].X)
                        isWithin = !isWithin;
                }
            }
            return isWithin;            
        }
    }

    
}
