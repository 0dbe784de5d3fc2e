/*
 * A point geometry that holds its position as a one-coordinate CoordinateList, plus a rotation
 * value.
 */
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
    public class Point : GeometryBase
    {
        protected CoordinateList _coordList;

        /// <summary>
        /// Stored and returned only; nothing here applies it to the coordinates.
        /// </summary>
        protected double _rotation = 0;

        /// <summary>
        /// Leaves _coordList null and _valid false.
        /// </summary>
        public Point()
        {
            _valid = false;
        }
        public Point(double X, double Y, double Z)
        {
            _coordList = new CoordinateList(Dimension.dim3D, X, Y, Z);
            _valid = true;
        }
        public virtual CoordinateList Origin
        {
            get { return _coordList; }
            // Exactly one coordinate is accepted; an empty or multi-point list throws.
            set
            {
                if (value.Count != 1)
                    throw
                        new System.ArgumentException(
                        "Point coordlist must contain only one point");
                _coordList = value;
            }
        }
        internal override BoundingBox getEnvelope()
        {
            // The envelope is delegated to the list, so Origin must be set first.
            return _coordList.getEnvelope();
        }
        public virtual double Rotation
        {
            set
            {
                _rotation = value;
            }
            get
            {
                return _rotation;
            }
        }
    }
}
