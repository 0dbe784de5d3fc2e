namespace Tordaria.Gis.Drawing.GDIPlus
{
    using System.Drawing;

    using Tordaria.Gis.Geometry.Support;
    using Tordaria.Gis.RenderingServices.PlanarBase;

    /// <summary>
    /// Implements an affine transform (matrix). Implements a simple 2D transformation.
    /// </summary>
    public class DisplayTransformMatrix : RenderTransformMatrix
    {
        /// <summary>
        /// Initializes a new instance of the DisplayTransformMatrix class.
        /// </summary>
        public DisplayTransformMatrix()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DisplayTransformMatrix class with the specified values.
        /// </summary>
        /// <param name="m11">The value in the first row and first column of the new DisplayTransformMatrix</param>
        /// <param name="m12">The value in the first row and second column of the new DisplayTransformMatrix</param>
        /// <param name="m21">The value in the second row and first column of the new DisplayTransformMatrix.</param>
        /// <param name="m22">The value in the second row and second column of the new DisplayTransformMatrix.</param>
        /// <param name="dx">The value in the third row and first column of the new DisplayTransformMatrix.</param>
        /// <param name="dy">The value in the third row and second column of the new DisplayTransformMatrix.</param>
        public DisplayTransformMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
            : base(m11, m12, m21, m22, dx, dy)
        {
        }

        /// <summary>
        /// World to screen: subtract the offset held at slots 6 and 7, then scale by slots 0 and 4.
        /// Only scale and offset are applied; the other matrix slots are ignored.
        /// </summary>
        public Point ProjectionToMap(Coordinate inputPoint)
        {
            Point outputPoint = new Point();
            // These writes change the caller's Coordinate as well if it is a reference type.
            inputPoint.X -= this._matrixArray[6];
            inputPoint.Y -= this._matrixArray[7];
            inputPoint.X *= this._matrixArray[0];
            inputPoint.Y *= this._matrixArray[4];
            // The cast truncates toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
            outputPoint.X = (int)inputPoint.X;
            outputPoint.Y = (int)inputPoint.Y;

            return outputPoint;
        }

        /// <summary>
        /// Same mapping on raw doubles. Example: offset (100, 200) and scale (2, -2) turn (110,
        /// 190) into (20, 20).
        /// </summary>
        public Point ProjectionToMap(double X, double Y)
        {
            Point outputPoint = new Point();
            X -= this._matrixArray[6];
            Y -= this._matrixArray[7];
            X *= this._matrixArray[0];
            Y *= this._matrixArray[4];
            outputPoint.X = (int)X;
            outputPoint.Y = (int)Y;

            return outputPoint;
        }

        //Aqui tienes la transformación contraria. El recibe la X e Y en el mapa y te devuelve el punto en el mundo
        public Coordinate MapToProjection(Point inputPoint)
        {
            // Inverse of ProjectionToMap: divide by the scale first, then add the offset. A zero
            // scale gives infinity or NaN.
            Coordinate outputPoint=new Coordinate(0,0,0);
            outputPoint.X = inputPoint.X / this._matrixArray[0];
            outputPoint.Y = inputPoint.Y / this._matrixArray[4];
            outputPoint.X += this._matrixArray[6];
            outputPoint.Y += this._matrixArray[7];

            return outputPoint;
        }
    }
}
