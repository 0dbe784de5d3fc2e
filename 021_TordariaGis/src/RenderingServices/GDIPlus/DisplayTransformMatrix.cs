/*
 * Converts between projection coordinates and integer pixel points using only four entries of the
 * inherited matrix array. Entries 6 and 7 act as the X and Y origin and entries 0 and 4 as the X
 * and Y scale. ProjectionToMap subtracts the origin and then scales, and MapToProjection divides
 * and then adds the origin back, so the two undo each other apart from the truncation to Int32.
 */
using System;
using System.Drawing;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class DisplayTransformMatrix : RenderTransformMatrix
    {
        public DisplayTransformMatrix()
            : base() { }

        public DisplayTransformMatrix(Single m11, Single m12, Single m21, Single m22, Single dx, Single dy)
            : base(m11, m12, m21, m22, dx, dy) { }


        public Point ProjectionToMap(Coordinate inputPoint)
        {
            Point GeodeticPt = new Point();
            // This overload writes the shifted and scaled values back into inputPoint's X and Y
            // before truncating them.
            inputPoint.X = inputPoint.X - _matrixArray[6];
            inputPoint.Y = inputPoint.Y - _matrixArray[7];
            inputPoint.X = inputPoint.X * _matrixArray[0];
            inputPoint.Y = inputPoint.Y * _matrixArray[4];
            GeodeticPt.X = (Int32)inputPoint.X;
            GeodeticPt.Y = (Int32)inputPoint.Y;
            return GeodeticPt;
        }


        public Point ProjectionToMap(Double X, Double Y)
        {
            Point GeodeticPt = new Point();
            X = X - _matrixArray[6];
            Y = Y - _matrixArray[7];
            // Example with origin 100 and scale 2: X = 150.7 gives (150.7 - 100) * 2 = 101.4,
            // which truncates to 101; the cast rounds toward zero, so -0.5 becomes 0.
            X = X * _matrixArray[0];
            Y =Y * _matrixArray[4];
            GeodeticPt.X = (Int32)X;
            GeodeticPt.Y = (Int32)Y;
            return GeodeticPt;
        }



        public Coordinate MapToProjection(Point inputPoint)
        {
            Coordinate rc = new Coordinate(0, 0, 0);
            // The reverse of ProjectionToMap: pixel 101 with scale 2 and origin 100 gives 101 / 2
            // + 100 = 150.5, so the truncated fraction is not recovered.
            rc.X = inputPoint.X / (_matrixArray[0]);
            rc.Y = inputPoint.Y / (_matrixArray[4]);
            rc.X += _matrixArray[6];
            rc.Y += _matrixArray[7];
            return rc;
        }


    }
}
