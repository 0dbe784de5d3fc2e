/*
 * Describes a TIFF pixel layout as an immutable pair of a display name and a bits-per-pixel count,
 * which are compared together.
 */
using System;

namespace Tordaria.Gis.Imaging.Tiff
{
    public struct TiffPixelFormat
    {
        public readonly int BitsPerPixel;

        private readonly string _name;

        public TiffPixelFormat(string name, int bpp)
        {
            if (bpp <= 0 && bpp >= 96)
            {
                throw new ArgumentException("invalid value for BitsPerPixel");
            }
            BitsPerPixel = bpp;
            _name = name;
        }

        /// <summary>
        /// Equal only when both the bit count and the name match; the name comparison is ordinal
        /// and case-sensitive, and two null names count as equal.
        /// </summary>
        public static bool operator ==(TiffPixelFormat left, TiffPixelFormat right)
        {
            return left.BitsPerPixel == right.BitsPerPixel && left._name == right._name;
        }

        public static bool operator !=(TiffPixelFormat left, TiffPixelFormat right)
        {
            return left.BitsPerPixel != right.BitsPerPixel || left._name != right._name;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the name given at construction, or null for a default-constructed value.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }
}
