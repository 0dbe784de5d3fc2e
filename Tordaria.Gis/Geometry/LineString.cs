using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
	/// <summary>
	/// Implements Curve base class.
	/// </summary>
	public class LineString : Curve
	{
        /// <summary>
        /// linestring requires more than one point
        /// </summary>
		private CoordinateList _CoordinateList;

		/// <summary>
		/// Specialized LineString constructor
		/// </summary>
		static LineString()
		{
		}

		/// <summary>
        /// Coordinate list that defines the path 
        /// </summary>
		public override CoordinateList coordList
		{
			get{return _CoordinateList;}
			set
			{
				// A single point cannot define a path, so lists of fewer than two coordinates are
				// rejected before being stored.
				if (value.Count<2)
				throw new System.ArgumentException("coordList for linestring must have at least 2 points");
				
				_CoordinateList = value;
			}
		}

		/// <summary>
		/// The envelope is recomputed from the current coordinates on every call and cached in the
		/// base field.
		/// </summary>
		internal override BoundingBox  getEnvelope()
		{
			_envelope = _CoordinateList.getEnvelope();
			return _envelope;
		}
	}
}
