using System;
using Tordaria.Gis.Geometry.Support ;

namespace Tordaria.Gis.Geometry {
	/// <summary>
	/// Defines a collection of components that represents an outline.  
	/// </summary>
	/// <remarks>
	/// The components
	/// are any type of <c>Curve</c> - line, arc or bspline.  All segments of t
	/// his multi-component curve must be defined on the same plane.
	/// </remarks>
	public class PathRing : GeometryCollection {
		static PathRing() {
		}
		
		/// <summary>
		/// Adds the specified geometry to the current instance.
		/// </summary>
		/// <param name="oGeom">The <see cref="GeometryBase">geometry</see> to add.</param>
		/// <exception cref="ArgumentException">
		/// If you are adding a component with the same starting and ending point.
		/// If the component that you are adding doesn't start where the 
		/// previous one ended.  
		/// </exception>
		public override void Add(GeometryBase oGeom) {
			// Any geometry that is not a Curve throws InvalidCastException here.
			Curve Curve = (Curve)oGeom ;

			// make sure we aren't adding a component with the same starting and ending point
			if (Curve.coordList.startPoint.Equals(Curve.coordList.endPoint, Curve.coordList.dimension))
				throw new ArgumentException("can't add geometry which startPoint = endPoint (enclosed)") ;
			
			// The first curve only has to pass the closed-curve check, because it has no
			// predecessor to join.
			if (Count == 0) {
				base.Add(oGeom) ;
				return ;
			} else {
				// The variable now holds the last stored component, so the join test compares its
				// end with the new curve's start.
				Curve = (Curve)this[Count-1] ;
			}
			
			// make sure this geometry starts where the last one ended
			if (!Curve.coordList.endPoint.Equals(((Curve)oGeom).coordList.startPoint, Curve.coordList.dimension)) {
				// The match uses the last component's dimension. A rejected curve is not added and
				// the collection is unchanged.
				throw new ArgumentException("can't add geometry which startPoint don't match polylineGeometry last component.endPoint") ;
			}
			
			base.Add(oGeom) ;
		}
	}
}
