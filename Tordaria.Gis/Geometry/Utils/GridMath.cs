/*
 * Works with raster grids: chooses the frame whose cell size fits a wanted ground resolution,
 * reprojects a frame's bounds, and derives scale and rotation from vectors.
 */
using System;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.GridSupport;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;


namespace Tordaria.Gis.Geometry.Utils
{
    public static class GridMath
    {
        /// <summary>
        /// Walks the frames in list order and keeps the last one whose cell size (grid width in
        /// meters over frame width) is at most metersPerCell. Example: a grid 1000 m wide with
        /// frames 1000, 500 and 100 wide gives cells of 1, 2 and 10 m, so for 3 m the frame 500
        /// wide is returned. If frame 0 is already coarser, it is still returned.
        /// </summary>
        public static GridFrame SelectGridFrameByPixelSize(Grid g, double metersPerCell, ProjectedCoordinateSystem dataSRS)
        {
            double dResolutionDistance;
            GridFrame oResult;

            if (dataSRS.Unit is AngularUnit)
            {
                dResolutionDistance =
                    System.Math.Sin(((AngularUnit)dataSRS.Unit).RadiansPerUnit) *
                    (dataSRS.GeographicCoordinateSystem.Datum.Ellipsoid.SemiMajorAxis *
                    dataSRS.GeographicCoordinateSystem.Datum.Ellipsoid.AxisUnit.MetersPerUnit);
            }
            else
                dResolutionDistance = ((DistanceUnit)dataSRS.Unit).MetersPerUnit;

            if (g.Data.Frames.Count == 1)
                return g.Data.Frames[0];

            oResult = g.Data.Frames[0];

            foreach (GridFrame fr in g.Data.Frames)
            {
                double dDistance = (g.BoundingBox.Width * dResolutionDistance) / fr.Width;
                if (dDistance > metersPerCell)
                    break;

                oResult = fr;
            }
            return oResult;
        }

        /// <summary>
        /// Swaps the frame's Bounds for the box mapped by activeTransform and returns the same
        /// frame.
        /// </summary>
        public static GridFrame TransformFrame(GridFrame frame, SRSTransform activeTransform)
        {
            frame.Bounds = activeTransform.TransformBox(frame.Bounds);
            return frame;
        }

        /// <summary>
        /// Length of (I, J) per unit of size: (3, 4) over 10 gives 0.5. Because the division is in
        /// double, a size of 0 gives infinity or NaN rather than an exception.
        /// </summary>
        public static float GetScaleByVectorAndSize(Vector v, int size)
        {
            double hypotenuse = Math.Sqrt(v.I * v.I + v.J * v.J);
            return (float)(hypotenuse / (size * 1.0));
        }

        /// <summary>
        /// Counter-clockwise angle of the vector (I, J) from the X axis, in degrees.
        /// </summary>
        /// <returns>0 &lt;= angle &lt; 360</returns>
        public static float GetVectorCcwAngle(Vector v)
        {
            // Atan2 returns -180 to 180, so negative results move up by 360: (0, -1) gives 270.
            double angle = Math.Atan2(v.J, v.I) * 180 / Math.PI;
            if (angle < 0)
                angle += 360;
            return (float)angle;
        }

        /// <returns>0 &lt;= angle &lt;= 360</returns>
        public static float GetRotationAngleFrom2Vectors(Vector horizontal, Vector vertical)
        {
            Vector v = new Vector(horizontal.I + vertical.I, horizontal.J + vertical.J, 0.0);

            if (v.I == 0 && v.J == 0)
                return 0;

            double angle;

            // The axes are settled here because getAngle divides J by I.
            if (v.I == 0)
            {
                if (v.J > 0)
                    angle = 270;
                else
                    angle = 90;
            }
            else if (v.J == 0)
            {
                if (v.I > 0)
                    angle = 0;
                else
                    angle = 180;
            }
            else
                angle = getAngle(v);

            return (float)angle;
        }

        /// <summary>
        /// Turns Atan's -90 to 90 into a clockwise angle by quadrant: (1, -1) gives 45, (-1, 1)
        /// gives 225 and (-1, -1) gives 135.
        /// </summary>
        private static double getAngle(Vector v)
        {
            double angle = Math.Atan(v.J / v.I) * 180 / Math.PI;

            if (v.I > 0)
            {
                if (v.J > 0)
                    angle = 360 - angle;
                else
                    return -angle;
            }
            else
                angle = 180 - angle;

            return angle;
        }
    }
}
