/*
 * Holds a 3x3 affine matrix as a flat row-major array of nine doubles, with X and Y scale in cells
 * 0 and 4, the cross terms in cells 1 and 3, and the translation in cells 6 and 7 of the bottom
 * row. The scale and offset properties, Translate and Scale all write those same cells.
 * MapToProjection and TransformScalarByX read only the diagonal and offset cells.
 */
namespace Tordaria.Gis.RenderingServices.PlanarBase {
   using System;
   using Tordaria.Gis.Geometry.Support;

   public abstract class RenderTransformMatrix {
      protected double[] _matrixArray;
      protected bool _flipAxes = false;

      protected RenderTransformMatrix() {
         // Starts as the identity matrix, so an unset matrix keeps coordinates as they are.
         _matrixArray = new double[9];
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

      /// <summary>
      /// Writes the two-by-two linear part into cells 0, 1, 3 and 4 and the offset into 6 and 7,
      /// leaving the last column as 0, 0, 1.
      /// </summary>
      protected RenderTransformMatrix(float m11, float m12, float m21, float m22,float dx, float dy)
         : this() {
            _matrixArray[0] = m11;
            _matrixArray[1] = m12;
            _matrixArray[3] = m21;
            _matrixArray[4] = m22;
            _matrixArray[6] = dx;
            _matrixArray[7] = dy;
        }

      public double OffsetX { 
         get {
            return _matrixArray[6];
         }
         set{
            _matrixArray[6] = value;
         }
      }

      public double OffsetY {
         get {
            return _matrixArray[7];
         }
         set {
            _matrixArray[7] = value;
         }
      }
      public double ScaleX {
         get {
            return _matrixArray[0];
         }
         set {
            _matrixArray[0] = value;
         }
      }

      public double ScaleY {
         get {
            return _matrixArray[4];
         }
         set {
            _matrixArray[4] = value;
         }
      }

      public double Rotation {
         get {
            return 0;
         }
      }
      /// <summary>
      /// Overwrites the offset instead of adding to it, so calling it again does not build up
      /// earlier translations.
      /// </summary>
      public void Translate(double offsetX, double offsetY) {
         _matrixArray[6] = offsetX;
         _matrixArray[7] = offsetY;
      }

      public void Scale(float scaleX, float scaleY) {
         _matrixArray[0] = scaleX;
         _matrixArray[4] = scaleY;
      }

      /// <summary>
      /// Replaces only the diagonal cells, the same as the float overload, and leaves the cross
      /// terms as they are.
      /// </summary>
      public void Scale(double scaleX, double scaleY) {
         _matrixArray[0] = scaleX;
         _matrixArray[4] = scaleY;
      }

      public void Rotate(float angle) {
      }

      /// <summary>
      /// Uses the X scale cell and truncates toward zero, so 2.9 becomes 2 and
      /// -2.9 becomes -2.
      /// </summary>
      public virtual int TransformScalarByX(double scalarValue) {
         scalarValue *= _matrixArray[0];
         return (int)scalarValue;
      }

       /// <summary>
       /// Divides by scale and then adds the offset: with scale 2 and offset 100, display X 10
       /// gives 10 / 2 + 100 = 105. A zero scale cell gives an infinite or NaN result.
       /// </summary>
       public virtual Coordinate MapToProjection(float X, float Y) {
           Coordinate crd = new Coordinate(0, 0,0);
           crd.X = X / _matrixArray[0];
           crd.Y = Y / _matrixArray[4];
           crd.X += _matrixArray[6];
           crd.Y += _matrixArray[7];
           return crd;
       }
      /// <summary>
      /// Gets the value at a specific row and column of the matrix.
      /// </summary>
       /// <param name="row">
      /// Row of the value.
      /// </param>
      /// <param name="column">
      /// Column of the value.
      /// </param>
      /// <returns>
      /// Value of the Matrix at the given row and column.
      /// </returns>
      public double this[int row, int column] { 
         get {
            if (row < 0 || row > 2 || column < 0 || column > 2)
               throw new IndexOutOfRangeException();
            // Row-major index: row 2, column 0 reads cell 6, the same value as OffsetX.
            return _matrixArray[row*3+column];
         }
      }

      public bool FlipAxes {
            get { return _flipAxes; }
            set { _flipAxes = value; }
        }
   }
}
