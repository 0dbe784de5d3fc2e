using Tordaria.Gis.Geometry.Support;
using System.Drawing;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    /// <summary>
    /// Implementation of Display Transform as Matrix
    /// no 3d transformation, no Matrix operations 
    /// </summary>
    public class DisplayTransformMatrix
    {
        /// <summary>
        /// Display Matrix of Transform
        /// </summary>
        protected double[] _matrixArray = new double[9];
        

        /// <summary>
        /// Default Constructor 
        /// </summary>
        public DisplayTransformMatrix()
        {
            // Starts as the 3x3 identity, so an unconfigured transform maps a ground point to the
            // same pixel, truncated toward zero.
            _matrixArray[0]=1.0f;
            _matrixArray[1]=0.0f;
            _matrixArray[2]=0.0f;

            _matrixArray[3]=0.0f;
            _matrixArray[4]=1.0f; 
            _matrixArray[5]=0.0f;

            _matrixArray[6]=0.0f;
            _matrixArray[7]=0.0f;
            _matrixArray[8]=1.0f;
        }


        /// <summary>
        /// Constructor to create display transform matrix using only the most
        /// </summary>
        /// <param name="m11">X-component of projection of unit horizontal vector</param>
        /// <param name="m12">X-component of projection of unit vertical vector</param>
        /// <param name="m21">Y-component of projection of unit horizontal vector</param>
        /// <param name="m22">Y-component of projection of unit vertical vector</param>
        /// <param name="dx">Translation distance of point map origin to screen(0,0)-origin along x-axis</param>
        /// <param name="dy">Translation distance of point map origin to screen(0,0)-origin along y-axis</param>
        public DisplayTransformMatrix(float m11, float m12, 
        float m21, float m22, float dx, float dy) : this()
        {
            // Only the 2x2 linear part and the translation are replaced; slots 2, 5 and 8 keep
            // their identity values from the default constructor.
            _matrixArray[0]=m11;
            _matrixArray[1]=m12;

            _matrixArray[3]=m21;
            _matrixArray[4]=m22; 
            
            // The translation sits in slots 6 and 7, so it is a row-vector layout, but
            // TransformPoint only reads slots 0, 4, 6 and 7 and ignores m12 and m21.
            _matrixArray[6]=dx;
            _matrixArray[7]=dy;
        }


        /// <summary>
        /// Returns or sets the X-axis position of map's origin on the
        /// output like screen.
        /// </summary>
        public double OffsetX
        {
            get
            {
                return _matrixArray[6];
            }
            set
            {
                _matrixArray[6] = value;
            }
        }


        public double OffsetY
        {
            get
            {
                return _matrixArray[7];
            }
            set
            {
                _matrixArray[7] = value;
            }
        }


        public double ScaleX
        {
            get
            {
                return _matrixArray[0];
            }
            set
            {
                _matrixArray[0] = value;
            }
        }

        public double ScaleY
        {
            get
            {
                return _matrixArray[4];
            }
            set
            {
                _matrixArray[4] = value;
            }
        }


        public double Rotation
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Applies translation to double coordinates 
        /// </summary>
        /// <param name="offsetX">offset in horizontal direction</param>
        /// <param name="offsetY">offset in vertical direction</param>
        public void Translate(double offsetX, double offsetY)
        {
            // Replaces the stored offset instead of adding to it, so a second call cancels the
            // first.
            _matrixArray[6] = offsetX;
            _matrixArray[7] = offsetY;

        }

        /// <summary>
        /// Applies scaling to double coordinates
        /// </summary>
        /// <param name="scaleX">scaling in horizontal direction</param>
        /// <param name="scaleY">scaling in vertical direction</param>
        public void Scale(float scaleX, float scaleY)
        {
            // Replaces the diagonal instead of multiplying it, so repeated calls do not compound.
            _matrixArray[0] = scaleX;
            _matrixArray[4] = scaleY;
        }


        public void Scale(double scaleX, double scaleY)
        {
            _matrixArray[0] = scaleX;
            _matrixArray[4] = scaleY;
        }

        public void Rotate(float angle)
        {
        
        }


        /// <summary>
        /// Scales by the X factor in slot 0 and truncates toward zero, so 2.7 becomes
        /// 2 and -2.7 becomes -2.
        /// </summary>
        public int TransformScalarX(double scalarValue)
        {
            scalarValue *= _matrixArray[0];
            return (int)(scalarValue);
        }

        /// <summary>
        /// Applies transformation to double
        /// </summary>
        /// <param name="inputPoint"> input point double predision</param>
        /// <returns>transformed point as .NET Point type</returns>
        public System.Drawing.Point TransformPoint(PointD inputPoint)
        {
            // Subtracts the origin first and then scales: with offset (100, 50) and scale (2, -2),
            // ground (110, 60) gives (20, -20).
            System.Drawing.Point p = new System.Drawing.Point();
            //translation first
            //translation
            inputPoint.X -= _matrixArray[6];
            inputPoint.Y -= _matrixArray[7];
            //scale
            inputPoint.X *= _matrixArray[0];
            inputPoint.Y *= _matrixArray[4];
            //truncate to integer
            p.X = (int)(inputPoint.X);
            p.Y = (int)(inputPoint.Y);

            return p;
        }

        public Point transformPoint(PointF point)
        {
            // Widening the float to double adds no precision that the float did not already hold.
            PointD inputPoint = new PointD((double)point.X, (double)point.Y);
            return TransformPoint(inputPoint);
        }

        /// <summary>
        /// Applies Transformation to Coordinate type
        /// </summary>
        public System.Drawing.Point TransformPoint(Coordinate coord)
        {
            PointD inputPoint = new PointD(coord.X,coord.Y);
            return TransformPoint(inputPoint);
        }



        /// <summary>
        /// Applies transformation to a point of horizontal and vertical double
        /// values
        /// </summary>
        public System.Drawing.Point TransformPoint(double horizontal, double vertical)
        {
            PointD inputPoint = new PointD(horizontal, vertical);
            return TransformPoint(inputPoint);
        }
    }
}
