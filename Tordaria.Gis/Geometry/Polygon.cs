using System;

namespace Tordaria.Gis.Geometry
{
	/// <summary>
	/// Summary description for Polygon.
	/// </summary>
	public class Polygon : GeometryCollection
	{
		/// <summary>
		/// The first member added is the exterior ring and every later member is a hole.
		/// </summary>
		public Polygon()
            : base()
		{
            typeLimits = new Type[] { typeof(LineRing) , 
                                         typeof(PathRing) };
		}

        /// <summary>
        /// Exterior throws if the polygon is empty, because it indexes member 0 directly.
        /// </summary>
        public GeometryBase Exterior { get { return this[0]; } }
        /// <summary>
        /// A new MultiArea is built on each access, so adding to the returned object does not
        /// change this polygon.
        /// </summary>
        public MultiArea Holes { get 
        { MultiArea ma = new MultiArea();
        for (int i = 1; i < base.Count; i++)
            ma.Add(this[i]);
        return ma;
        } }



        internal override Support.BoundingBox getEnvelope()
        {
            // Holes lie inside the exterior, so the exterior ring alone determines the polygon's
            // envelope. Without any ring it is the collection's empty box.
            if (Count == 0)
                return base.getEnvelope();
            return this[0].getEnvelope();
        }
    }
}
