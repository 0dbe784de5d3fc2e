using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;
namespace Tordaria.Gis.Geometry
{
    /// <summary>
    /// Implements a Curve base class.  An Arc represents a circular arc defined by
    /// its start and end points, its radius and its normal vector.
    /// </summary>
    public class Arc : Curve
    {

        protected CoordinateList _coordinateList;
        protected NormalVector _normalVector;
        protected double _radius;
        protected ReadonlyCoordinate _centerPoint;
      
		public Arc() { }

		public Arc(double X1, double Y1, double Z1,
					double X2, double Y2, double Z2,
					double I, double J, double K,
                    double Radius)
		{
			// The coordList setter enforces exactly two points, the start and the end of the arc.
			coordList = new CoordinateList(Dimension.dim3D,X1,Y1,Z1,X2,Y2,Z2);
			_normalVector	= new NormalVector(I,J,K);
			_radius			= Radius;

			_valid			= true;
		}
        public ReadonlyCoordinate centerPoint
        {
            get
            {
                // The center is computed lazily and cached. Setting the radius, normal or
                // coordinate list clears the cache so it is computed again.
                if (_centerPoint == null)
                {
                    Coordinate c = ArcMath.GetCircleCenter(coordList.startPoint, coordList.endPoint, _radius, normalVector);
                    _centerPoint = new ReadonlyCoordinate(this);
                    _centerPoint.dX = c.X;
                    _centerPoint.dY = c.Y;
                    _centerPoint.dZ = c.Z;
                }
                return _centerPoint;
            }
        }

    

        /// <summary>
        /// The collection of coordinates that define the form of the Arc.
        /// </summary>
        public override CoordinateList coordList
		{
			get{return _coordinateList;}
			set
			{
				if (value.Count!=2)
				throw new System.ArgumentException("coordList for arc must have exactly 2 points");
				
				_coordinateList = value;
				_centerPoint = null;
			}
		}

        public double radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
                _centerPoint = null;
            }
        }

        /// <summary>
        /// The normal of the arc (expressed in vector form, I=i-unit,J = j-unit, K=k-unit)
        /// </summary>
        public NormalVector normalVector
        {
            get
            {
                return _normalVector;
            }
            set
            {
                _normalVector = value;
                _centerPoint = null;
            }
        }


        internal override BoundingBox getEnvelope()
        {
            double minx, miny ;
            double maxx,maxy;
            
            
            // The box starts as the extent of the two endpoints, and the steps below widen it
            // where the arc crosses an axis extreme.
            if (coordList.startPoint.X>coordList.endPoint.X )
            {
                maxx = coordList.startPoint.X; 
                minx = coordList.endPoint.X;
            }
            else
            {
                minx = coordList.startPoint.X;
                maxx = coordList.endPoint.X;
            } 

             if (coordList.startPoint.Y>coordList.endPoint.Y )
            {
                maxy = coordList.startPoint.Y; 
                miny = coordList.endPoint.Y;
            }
            else
            {
                miny = coordList.startPoint.Y;
                maxy = coordList.endPoint.Y;
            } 

            // relative co-ords centered at arc
            double x1 = (coordList.startPoint.X - centerPoint.X) / _radius;
            // Dividing by the radius puts the endpoints on a unit circle around the center. A zero
            // radius produces infinities or NaN.
            double y1 = (coordList.startPoint.Y - centerPoint.Y) / _radius;
            double x2 = (coordList.endPoint.X - centerPoint.X) / _radius;
            double y2 = (coordList.endPoint.Y - centerPoint.Y) / _radius;
            // A negative K runs the arc clockwise (see ArcMath.GetCircleCenter).
            bool clockwise = normalVector.K < 0;


            /* ******************************************************
             *           O O O o o 
             *        O o           o O 
             *
             *      O o               o O   
             *      oX               Xo 
             *        O                    O
             *       O                   O
             *        O       <<<        O
             *          O              O   
             *           o             O
             *             O O O o o O 
             *
             */
            if ((y1 > 0 && y2 < 0) || (y1 < 0 && y2 > 0)) 
            {
                // The endpoints lie on opposite sides of the horizontal through the center, so the
                // arc passes the leftmost or rightmost point of the circle: the leftmost when it
                // starts above and runs counterclockwise, or starts below and runs clockwise.
                if ((y1 > 0) != clockwise) minx = centerPoint.X - _radius;
                else maxx = centerPoint.X + _radius;
            }


            /* ******************************************************
             *           o o o O O 
             *        o O           O o 
             *      o o               O o   
             *      oX               Xo 
             *        o                    o
             *       o                     o
             *        o       >>>>        o
             *          o              o 
             *           O            o 
             *             O O O O O 
             *
             */
            if ((x1 > 0 && x2 < 0) || (x1 < 0 && x2 > 0)) 
            {
                // The endpoints lie on opposite sides of the vertical through the center, so the
                // arc passes the top or bottom of the circle: the top when it starts right and
                // runs counterclockwise, or starts left and runs clockwise.
                if ((x1 > 0) != clockwise) maxy = centerPoint.Y + _radius;
                else miny = centerPoint.Y - _radius;
            }

           

            _envelope = new BoundingBox(minx, miny, maxx, maxy);
            return _envelope;
        }
	}
}
