using System;
using Tordaria.Gis.Geometry.Utils;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry {
	/// <summary>
	/// Arc  is a single arc defined by a <c>CoordinateList</c> of 3-D or 2-D
	/// coordinate points and two other parameters.
	/// This object defines a view-space arc only.
	/// </summary>
	/// <remarks>
	/// The arc must be defined by two three-dimensional coordinate
	/// points and a radius.  This class is to be used for the sole purpose of
	/// drafting on the view space system, not for transferring or storing
	/// drawing data.  The coordinates in that list are the start and end points
	/// of the 2D arc.
	/// </remarks>
	public class Arc : Curve {
		
		protected CoordinateList	_coordinateList ;
		protected NormalVector		_normalVector ;
		protected double			_radius ;
		protected ReadonlyCoordinate _centerPoint ;
		
		/// <summary>
		/// Initializes a new <c>Arc</c> instance.
		/// </summary>
		public Arc () {}
		
		/// <summary>
		/// Initializes a new <c>Arc</c> instance given the coordinates and radius of the arc.
		/// </summary>
		/// <param name="X1">The X coordinate of the start point.</param>
		/// <param name="Y1">The Y coordinate of the start point.</param>
		/// <param name="Z1">The Z coordinate of the start point.</param>
		/// <param name="X2">The X coordinate of the end point.</param>
		/// <param name="Y2">The Y coordinate of the end point.</param>
		/// <param name="Z2">The Z coordinate of the end point.</param>
		/// <param name="I">The direction cosine in the X direction of the arc's normal vector.</param>
		/// <param name="J">The direction cosine in the Y direction of the arc's normal vector.</param>
		/// <param name="K">The direction cosine in the Z direction of the arc's normal vector.</param>
		/// <param name="Radius">The radius of the arc.</param>
		public Arc(double X1, double Y1, double Z1, 
				   double X2, double Y2, double Z2, 
				   double I,  double J,  double K,
				   double Radius) 
		{
			// Goes through the coordList setter, so the two-point rule is checked here too.
			coordList = new CoordinateList(Dimension.dim3D, 
					new double[] {X1, Y1, Z1, X2, Y2, Z2}) ;
			
			_normalVector = new NormalVector(I, J, K) ;
			_radius = Radius ;
			_valid = true ;
		}

		public ReadonlyCoordinate centerPoint {
			get {
				if (_centerPoint == null) {
					Coordinate localCenter = ArcMath.GetCircleCenter(coordList.startPoint, coordList.endPoint, _radius, normalVector) ;
					_centerPoint = new ReadonlyCoordinate(this) ;
					_centerPoint.dX = localCenter.X ;
					_centerPoint.dY = localCenter.Y ;
					_centerPoint.dZ = localCenter.Z ;
				}
				return _centerPoint ;
			}
		}
		
		/// <summary>
		/// The <c>CoordinateList</c> which stores the start and end points of the arc.
		/// </summary>
		public override CoordinateList coordList {
			get { return _coordinateList ;}
			set {
				// make sure there are exactly 2 points in coordList
				if (value.Count != 2) 
					throw new ArgumentException("coordList for arc must have exactly 2 points") ;
				
				_coordinateList = value ;
				_centerPoint = null ;
			}
		}
		
		/// <summary>
		/// Radius of the arc.
		/// </summary>
		public double radius {
			get { return _radius ;}
			set { _radius = value ; _centerPoint = null ;}
		}
		
		/// <summary>
		/// The perpendicular vector that defines the plane in which the arc lies.
		/// </summary>
		public NormalVector normalVector {
			get { return _normalVector ;}
			set { _normalVector = value ; _centerPoint = null ;}
		}

		/// <summary>
		/// Gets the bouding box for this Arc.
		/// </summary>
		/// <returns>The bounding box.</returns>
		internal override BoundingBox getEnvelope() {
			double x1, y1, x2, y2 ;
			
			// Begins with the box spanned by the two endpoints, ordered as min and max.
			if (this.coordList.startPoint.X > this.coordList.endPoint.X) {
				x2 = this.coordList.startPoint.X ;
				x1 = this.coordList.endPoint.X ;
			} else {
				x1 = this.coordList.startPoint.X ;
				x2 = this.coordList.endPoint.X ;
			}

			if (this.coordList.startPoint.Y > this.coordList.endPoint.Y) {
				y2 = this.coordList.startPoint.Y ;
				y1 = this.coordList.endPoint.Y ;
			} else {
				y1 = this.coordList.startPoint.Y ;
				y2 = this.coordList.endPoint.Y ;
			}
			
			// no need to test zs because this is a 2D arc
			double startVectX = (this.coordList.startPoint.X - this.centerPoint.X) / _radius ;
			double startVectY = (this.coordList.startPoint.Y - this.centerPoint.Y) / _radius ;
			double endVectX   = (this.coordList.endPoint.X   - this.centerPoint.X) / _radius ;
			double endVectY   = (this.coordList.endPoint.Y   - this.centerPoint.Y) / _radius ;

			// A negative K runs the arc clockwise, as in ArcMath.GetCircleCenter.
			bool clockwise = this.normalVector.K < 0 ;

			// When the ends lie on opposite sides of the horizontal line through the center, the
			// arc reaches its leftmost point if it starts above and runs counterclockwise, or
			// starts below and runs clockwise; else its rightmost. For example, with center (0,0),
			// radius 1, start (-0.6,0.8) and end (-0.6,-0.8) counterclockwise, x1 becomes -1.
			if ((startVectY > 0 && endVectY < 0) || (startVectY < 0 && endVectY > 0)) {
				if ((startVectY > 0) != clockwise) x1 = this.centerPoint.X - _radius ;
				else x2 = this.centerPoint.X + _radius ;
			}

			// Same test with the axes swapped. Ends on opposite sides of the vertical line through
			// the center widen the top (starting right, counterclockwise, or left, clockwise) or
			// the bottom to center Y ± radius.
			if ((startVectX > 0 && endVectX < 0) || (startVectX < 0 && endVectX > 0)) {
				if ((startVectX > 0) != clockwise) y2 = this.centerPoint.Y + _radius ;
				else y1 = this.centerPoint.Y - _radius ;
			}

			// The box is cached in _envelope as well as returned.
			_envelope = new BoundingBox(x1, y1, x2, y2) ;
			return _envelope ;
		}
	}
}
