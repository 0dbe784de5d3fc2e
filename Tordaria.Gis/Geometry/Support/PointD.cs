/*
 * Holds a double-based coordinate with X, Y and Z, where Z is 0 unless set, and lon and lat as
 * other names for X and Y. The == and != operators compare only X and Y, while the
 * Dimension-taking Equals compares Z as well for any dimension other than dim2D.
 */
using System;
using Tordaria.Gis.Geometry.Support;
namespace Tordaria.Gis.Geometry.Support
{
    /// <summary>
    /// simple coordinate type struct, double based for ST_Geometry.
    /// </summary>
    public struct PointD : ICoordinate
    {
        private double dX, dY, dZ;
        public PointD(double x, double y)
        {
            dX = x;
            dY = y;
            dZ = 0.0d;
        }
        public double X { get { return dX; } set { dX = value; } }
        public double Y { get { return dY; } set { dY = value; } }
        public double Z { get { return dZ; } set { dZ = value; } }

        public double lon { get { return dX; } set { dX = value; } }
        public double lat { get { return dY; } set { dY = value; } }

        /// <summary>
        /// Z is ignored here: (1,2) with Z 0 and (1,2) with Z 5 count as equal.
        /// </summary>
        public static bool operator !=(PointD left, PointD right)
        {
            return ((left.X != right.X) || (left.Y != right.Y));
        }

        public static bool operator ==(PointD left, PointD right)
        {
            return ((left.X == right.X) && (left.Y == right.Y));
        }

        public bool Equals(ICoordinate other, Dimension dimension)
        {
            if (dimension == Dimension.dim2D)
                return (((other.X == this.X) && (other.Y == this.Y)));
            else
                return (((other.X == this.X) && (other.Y == this.Y)) && (other.Z == this.Z));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Uses ValueType's field-by-field comparison, which includes Z, so this can disagree with
        /// == when only Z differs.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override string ToString()
        {
            // base.ToString() gives the full type name, so the result reads like
            // Tordaria.Gis.Geometry.Support.PointD{1;2}, with numbers in the current culture.
            return base.ToString() + "{" + this.X.ToString() + ";" + this.Y.ToString() + "}";
        }
    }
}
