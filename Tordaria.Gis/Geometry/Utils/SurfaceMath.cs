using System;
using System.Collections.Generic;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.Utils
{
	public static class SurfaceMath
	{
		#region CCW/CW test
		/// <summary> Test whether the given ring is counter clockwise (CCW)
		/// </summary>
		/// <param name="geom">LineRing to test, mustn't be null</param>
		/// <returns>true, if smaller polygon is in CCW orientation</returns>
		public static bool IsCCW(LineRing geom)
		{
			// A closed ring needs at least 4 points, the first repeated as the last; smaller rings
			// are reported as not CCW.
			if (geom.coordList.Count < 4) return false;

			int nLowest = 0;
			int i = 0;
			double lowest = geom.coordList[0].Y;

			foreach (ICoordinate c in geom.coordList)
			{
				// Despite the names, this finds the point with the largest Y; the first such point
				// wins a tie.
				if (c.Y > lowest)
				{
					lowest = c.Y;
					nLowest = i;
				}
				i++;
			}

			ICoordinate c0 = geom.coordList[nLowest];

			int ip = nLowest - 1;
			// Wraps to Count - 2, not Count - 1, because the last point duplicates the first.
			if (ip < 0) ip = geom.coordList.Count - 2;

			int _in = nLowest + 1;
			if (_in == geom.coordList.Count) _in = 1;

			ICoordinate prev = geom.coordList[ip];
			ICoordinate next = geom.coordList[_in];

			double cp1 = prev.X - c0.X;
			double cp2 = prev.Y - c0.Y;
			double cn1 = next.X - c0.X;
			double cn2 = next.Y - c0.Y;
			// This is the cross product of the edges to the next and previous points. Its sign
			// gives the orientation at the extreme vertex; when they are collinear (k == 0), the X
			// order of the neighbours decides.
			double k = cn1 * cp2 - cn2 * cp1;

			if (k == 0) return prev.X > next.X;

			return (k > 0);
		}
		#endregion

		#region Area
		/// <summary> Calculate the area of a closed ring. The orientation of the ring has no importance here.
		/// </summary>
		/// <param name="geom">LineRing to test, mustn't be null</param>
		/// <returns>Absolute area of the ring</returns>
		public static double GetArea(LineRing geom)
		{
			double area = 0;
			double x0 = 0;
			double y0 = 0;
			double x1 = 0;
			double y1 = 0;
			double x2 = 0;
			double y2 = 0;
			IEnumerator<ICoordinate> it = null;
			if (geom.coordList.Count < 3) return 0;
			x0 = geom.coordList.startPoint.X;
			y0 = geom.coordList.startPoint.Y;
			it = geom.coordList.GetEnumerator();
			it.MoveNext();
			// Fans triangles from the first point over consecutive pairs of points; the sum is
			// twice the signed area. For the square (0,0),(1,0),(1,1),(0,1),(0,0) it gives 2, so
			// the area is 1.
			for (int i = 1; i < geom.coordList.Count - 1; i++)
			{
				x1 = it.Current.X;
				y1 = it.Current.Y;
				it.MoveNext();
				x2 = it.Current.X;
				y2 = it.Current.Y;
				// area calculation
				area += x0 * y1 - y0 * x1 + y0 * x2 - x0 * y2 + x1 * y2 - x2 * y1;
			}
			return Math.Abs(-area / 2);
		}
		#endregion
       

		#region Point calculations

		/// <summary>
		/// Determines if a <paramref name="geom"/> contains a <paramref name="p"/> point, using the Even-Odd rule
		/// </summary>
		/// <param name="geom">The geometry</param>
		/// <param name="p">the point that may be inside the geometry</param>
		/// <returns></returns>
		public static bool IsPointWithin(LineRing geom, ICoordinate p)
		{
			bool c = false;
			// Each edge i to i+1 is tested. The half-open Y test counts a vertex on the ray once
			// and skips horizontal edges, which also avoids division by zero. The ring must be
			// closed for the last edge to be included.
			for (int i = 0, j = i + 1; i < geom.coordList.Count - 1; ++j, ++i)
			{
				if ((((geom.coordList[i].Y <= p.Y) && (p.Y < geom.coordList[j].Y)) ||
						((geom.coordList[j].Y <= p.Y) && (p.Y < geom.coordList[i].Y))) &&
					(p.X < (geom.coordList[j].X - geom.coordList[i].X) * (p.Y - geom.coordList[i].Y) / (geom.coordList[j].Y - geom.coordList[i].Y) + geom.coordList[i].X))
					c = !c;
			}
			return c;
		}
		#endregion
	}
}
