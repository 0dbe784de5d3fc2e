/***********************************************************************/
/*
      Define two class:  Matrix and PointD
      
      matrix class works on a ordinary coordinates
 *      system on the basis of “ordinary Cartesian system Q”.
      
      That is, axis x of Q level coordinate is to the right, 
 *      the positive direction, axis Y vertical upward for the positive direction;
      
      Clockwise rotation angle along the forward.
      
      in PointD, define normal pint in ordinary coordinates system
      
      The following assumptions in all operations matrix, 
      all points are represented on the PointD single column. 
      For example, point (x, y) up can be expressed as:
      
      point = | x |
      
              | y |
      
      matrix operation is premultiplied far from point, 
      i.e:
      result = matrix * i.e. point.
      Thus, transform is written premultiplied on a point,

      transform matrix is defined as:
      
      transform = ( m11 m12 0 )
      
                    (m21 m22 0)
      
                    (  dx  dy 1)    
* *                */
using System;
using System.Drawing;
using System.Linq;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;


namespace Tordaria.Gis.Drawing
{
    /*
     * Point
     */
    public struct PointD
    {
        /// <summary>
        /// A point in the ordinary Cartesian system with x to the right and y upward.
        /// </summary>
        public double X;
        public double Y;
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Exact floating-point comparison; a NaN coordinate makes a point unequal even to itself.
        /// </summary>
        public static bool operator !=(PointD left, PointD right)
        {
            return left.X != right.X || left.Y != right.Y;
          
        }
        public static bool operator ==(PointD left, PointD right)
        {
            return left.X == right.X && left.Y == right.Y;

        }
    }
    public class Matrix
    {
        /// <summary>
        /// Row-major 3x3 matrix: [0]=m11, [1]=m12, [3]=m21, [4]=m22, [6]=dx, [7]=dy, [8]=1.
        /// </summary>
        private double[] _matrixArray = new Double[9];
        public Matrix()
        {
            //no scale
            _matrixArray[0] = 1;
            _matrixArray[1] = 0;
            _matrixArray[2] = 0;
            _matrixArray[3] = 0;
            _matrixArray[4] = 1;
            _matrixArray[5] = 0;
            _matrixArray[6] = 0;
            _matrixArray[7] = 0;
            _matrixArray[8] = 1;
        }

        public Matrix(float m11, float m12, float m21, float m22, float dx, float dy) : this()
        {
            _matrixArray[0] = m11;
            _matrixArray[1] = m12;
            _matrixArray[3] = m21;
            _matrixArray[4] = m22;
            _matrixArray[6] = dx;
            _matrixArray[7] = dy;

        }

        public double offsetX
        {
            get
            {
                return _matrixArray[6];
            }
        }
        public double offsetY
        {
            get
            {
                return _matrixArray[7];
            }
        }

        /// <summary>
        /// Replaces the offset rather than adding to it, so calling it twice keeps only the last
        /// pair.
        /// </summary>
        public void translate(double offsetX, double offsetY)
        {
            _matrixArray[6] = offsetX;
            _matrixArray[7] = offsetY;
        }

        /// <summary>
        /// Replaces the scale factors rather than multiplying into them; m12 and m21 stay
        /// unchanged.
        /// </summary>
        public void scale(float scaleX, float scaleY)
        {
            _matrixArray[0] = scaleX;
            _matrixArray[4] = scaleY;
            
        }

        public void scale(double scaleX, double scaleY)
        {
            _matrixArray[0] = scaleX;
            _matrixArray[4] = scaleY;

        }
        /// <summary>
        /// Has no effect; the angle is ignored.
        /// </summary>
        public void rotate(float angle)
        {
        }


        /// <summary>
        /// Returns the 2D point obtained by subtracting the offset
        /// from the input point and then applying the scale.
        /// </summary>
        /// <param name="inputPoint">Point to be translated</param>
        /// <returns>2D translated point</returns>
        public Point transformPoint(PointD inputPoint)
        {
            Point result = new Point();
            // The offset is subtracted before scaling, so screen = (world - offset) * scale; m12
            // and m21 are not applied. Example: offset (100, 50), scale (2, -2), world (110, 40)
            // gives (20, 20).
            inputPoint.X =  inputPoint.X - _matrixArray[6];
            inputPoint.Y =  inputPoint.Y - _matrixArray[7];

            inputPoint.X =  inputPoint.X * _matrixArray[0];
            inputPoint.Y =  inputPoint.Y * _matrixArray[4];

            
            // The cast truncates toward zero, so 3.9 becomes 3 and -3.9 becomes -3; values outside
            // the int range do not map to a usable pixel.
            result.X = (int) inputPoint.X;
            result.Y = (int) inputPoint.Y;

            return result;
        }

        public Point transformPoint(PointF point)
        {
            PointD pointD = new PointD(point.X, point.Y);
            return transformPoint(pointD);
        }

        public Point transformPoint(Coordinate coord)
        {
            PointD pointD = new PointD(coord.X, coord.Y);
            return transformPoint(pointD);
        }
        public Point transformPoint(double horizontal, double vertical)
        {
            PointD pointD = new PointD(horizontal, vertical);
            return transformPoint(pointD);
        }

        /// <summary>
        /// Uses only the vertical scale m22, so lengths come out right only when both axes share
        /// one scale, and a negative m22 gives a negative length.
        /// </summary>
        public int transformScalar(double scalarValue)
        {
            scalarValue = scalarValue * _matrixArray[4];
            return (int)scalarValue;
        }
    }
  

    
}
