using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
	/// <summary>
	/// Minimum number of points differs depending on coordinate system.
	/// 
	/// Type    Rings   Minimum Points in each Ring
	/// plane    1     4 
	/// plane    1+    4+ + 1x(#interior rings) 
	/// geo      1     3 
	/// geo      1+    3+ + 1x(#interior rings)
	/// </summary>
	public class Polygon : GeometryCollection
	{

		public Polygon()
		{
			allowedTypes = new Type[] {typeof(LineRing),typeof(PathRing)};
		}

		/// <summary>
		/// Ring 0 is the exterior; every later ring is a hole.
		/// </summary>
		public GeometryBase Exterior
		{
			get
			{
				return this[0];
			}
		}

		public GeometryCollection Holes
		{
			get
			{
				// Built fresh on each call, so adding to the result does not change this polygon.
				GeometryCollection holes = new GeometryCollection();
				for (int i=1;i<this.Count;i++)
				{
					holes.Add(this[i]);
				}
				return holes;
			}
		}

		internal override Tordaria.Gis.Geometry.Support.BoundingBox getEnvelope()
		{
			// Only the exterior ring sets the envelope; holes never widen it.
			return this[0].getEnvelope();
		}
	}
}
