/*
 * Mutable value-type coordinate holding X, Y and Z doubles, with lon and lat as aliases for X and
 * Y. Equality comes in separate forms: the == and != operators compare only X and Y, Equals with a
 * Dimension adds Z unless dim2D is given, and Equals(object) falls back to value-type field
 * comparison. Parse delegates to Coordinate.Parse and copies its three components.
 */
using System;

namespace Tordaria.Gis.Geometry.Support
{
    /// <summary>
    /// Coordinate used in buisness objects
    /// </summary>
    public struct CoordStruct : ICoordinate
    {
        private double dX;
        private double dY;
        private double dZ;

        public CoordStruct(double x, double y, double z)
        {
            dX = x;
            dY = y;
            dZ = z;
        }

        public CoordStruct(double x, double y)
            : this(x, y, 0d)
        { }

        #region ICoordinate Members

        /// <summary>
        /// Coordinate's X component.
        /// </summary>
        public double X
        {
            get { return dX; }
            set { dX = value; }
        }
        /// <summary>
        /// Coordinate's Y component.
        /// </summary>
        public double Y
        {
            get { return dY; }
            set { dY = value; }
        }

        /// <summary>
        /// Coordinate's Z component.
        /// </summary>
        public double Z
        {
            get { return dZ; }
            set { dZ = value; }
        }
        #endregion

        #region IGeographicCoordinate Members

        /// <summary>
        /// Longitude
        /// </summary>
        public double lon
        {
            get { return dX; }
            set { dX = value; }
        }

        /// <summary>
        /// Latitude
        /// </summary>
        public double lat
        {
            get { return dY; }
            set { dY = value; }
        }

        #endregion

        /// <summary>
        /// Z is ignored here, so (1,2,3) == (1,2,9) is true.
        /// </summary>
        public static bool operator ==(CoordStruct left, CoordStruct right)
        {
            return left.X == right.X && left.Y == right.Y;
        }

        public static bool operator !=(CoordStruct left, CoordStruct right)
        {
            return left.X != right.X || left.Y != right.Y;
        }

        public bool Equals(ICoordinate other, Dimension dimension)
        {
            // Any Dimension value other than dim2D also compares Z.
            if (dimension == Dimension.dim2D)
                return other.X == X && other.Y == Y;
            return other.X == X && other.Y == Y && other.Z == Z;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Value-type equality compares every field, Z included, so this can return false where
            // == returns true.
            return base.Equals(obj);
        }

        public override string ToString()
        {
            // Z is not printed; the prefix is the type's full name from ValueType.ToString.
            return base.ToString() + "{" + X + ";" + Y + "}";
        }

        public static CoordStruct Parse(string value)
        {
            Coordinate coord = Coordinate.Parse(value);
            // The parsed Z is kept here.
            return new CoordStruct(coord.X, coord.Y, coord.Z);
        }
    }
}
