using System;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;

namespace Tordaria.Gis.Geometry {
	/// <summary>
	/// LineRing  is a single enclosed ring of coordinates defining the outline
	/// of a 2-D floating-space polygon.
	/// </summary>
	/// <remarks>
	/// The enclosure is defined by <c>coordList.startPoint</c> 
	/// being equal to <c>coordList.endPoint</c>
	/// coordinate points.
	/// </remarks>
	public class LineRing : Surface {
		
		/// <summary>
		/// Set only through coordList, which guarantees at least 4 points and a matching first and
		/// last point.
		/// </summary>
		private CoordinateList _CoordinateList ;

		static LineRing() {
		}
				
		public CoordinateList coordList {
			get { return _CoordinateList ;}
			set {
				// make sure there are enough elements for a polygon
				if (value.Count < 4)
									throw new ArgumentException("coordList for "+this.GetType().ToString()+" must have at least 4 points") ;
				
				// make sure it's a closed ring
				if (!value.startPoint.Equals(value.endPoint, value.dimension))
					throw new ArgumentException("coordList for "+this.GetType().ToString()+" endPoint != startPoint") ;
				
				// Reached only after both checks pass. A rejected list throws and leaves the
				// previously stored list in place.
				_CoordinateList = value ;
			}
		}

		internal override BoundingBox getEnvelope() {
			// Stores the box in _envelope as well as returning it, so the cached box follows the
			// current list.
			_envelope = _CoordinateList.getEnvelope() ;			
			return _envelope ;
		}
	}
}
