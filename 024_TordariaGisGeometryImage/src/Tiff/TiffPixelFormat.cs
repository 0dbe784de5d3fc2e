/*
 * Defines value types that name TIFF sample and pixel layouts by bit width. TiffSampleFormat
 * records the bits of one sample, and TiffSampleFormats holds one per layout. TiffPixelFormat
 * pairs a name with bits per pixel, and its == and != operators compare both, so formats of equal
 * width stay distinct. TiffPixelFormats supplies the named instances that decoding code compares
 * against, as ContigousBitmapBlock does to choose a BitmapSource layout.
 */
using System; 

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public struct TiffSampleFormat
    {
        /// <summary>
        /// Width of one sample in bits, for example 8 for each plane of planar YCbCr or CMYK.
        /// </summary>
        public readonly int BitsPerSample;
        public TiffSampleFormat(int bps)
        {
            if (bps <= 0 && bps > 64)
                throw new ArgumentException("invalid value for BitsPerPixel");
            else
                BitsPerSample = bps;
        }
    }
    public static class TiffSampleFormats
    {
        /// <summary>
        /// Several entries share 8 bits and differ only by field name, since the struct stores
        /// nothing but the width.
        /// </summary>
        static TiffSampleFormat Bilevel1bpp = new TiffSampleFormat(1);
        static TiffSampleFormat Bilevel8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat Gray4bpp = new TiffSampleFormat(4);
        static TiffSampleFormat Gray8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat Gray16bpp = new TiffSampleFormat(16);
        static TiffSampleFormat Palette4bpp = new TiffSampleFormat(4);
        static TiffSampleFormat Palette8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat PlanarY8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat PlanarCb8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat PlanarCr8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat PlanarCyan8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat PlanarMagenta8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat PlanarYellow8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat PlanarKey8bpp = new TiffSampleFormat(8);
        static TiffSampleFormat InterleavedRgb24bpp = new TiffSampleFormat(24);
        static TiffSampleFormat InterleavedRgb48bpp = new TiffSampleFormat(48);
        static TiffSampleFormat InterleavedCMYK32bpp = new TiffSampleFormat(32);
        static TiffSampleFormat InterleavedLogLuv32bpp = new TiffSampleFormat(32);

    }

    public struct TiffPixelFormat
    {
        public readonly int BitsPerPixel;
        /// <summary>
        /// Part of identity in == and !=. The comparison is ordinal string equality, so names must
        /// match exactly, including case.
        /// </summary>
        private readonly string _name;
        public TiffPixelFormat(string name, int bpp)
        {
            if (bpp <= 0 && bpp >= 96)
                throw new ArgumentException("invalid value for BitsPerPixel");
            else
                BitsPerPixel = bpp;
            _name = name;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Delegates to ValueType.Equals, which compares every field, the same two fields that ==
        /// compares.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public static bool operator ==(TiffPixelFormat left, TiffPixelFormat right)
        {
            // Both fields must match. InterleavedRgb24bpp and PlanarYCbCr24bpp are both 24 bits
            // but compare unequal because their names differ.
            if (left.BitsPerPixel == right.BitsPerPixel && left._name == right._name)
                return true;
            else
                return false;
        }

        public static bool operator !=(TiffPixelFormat left, TiffPixelFormat right)
        {
            // Exact negation of ==, so for any pair exactly one of the two operators is true.
            if (left.BitsPerPixel != right.BitsPerPixel || left._name != right._name)
                return true;
            else
                return false;
        }
    }

    public static class TiffPixelFormats
    {
        /// <summary>
        /// These names are the strings that == compares. A new format therefore needs a unique name
        /// even when its width repeats, as with the 24-bit RGB and LogLuv entries.
        /// </summary>
        public static TiffPixelFormat Bilevel1bpp = new TiffPixelFormat("Bilevel1bpp", 1);
        public static TiffPixelFormat Gray4bpp = new TiffPixelFormat("Gray4bpp", 4);
        public static TiffPixelFormat Gray8bpp = new TiffPixelFormat("Gray8bpp", 8);
        public static TiffPixelFormat Gray16bpp = new TiffPixelFormat("Gray16bpp", 16);
        public static TiffPixelFormat Palette4bpp = new TiffPixelFormat("Palette4bpp", 4);
        public static TiffPixelFormat Palette8bpp = new TiffPixelFormat("Palette8bpp", 8);
        public static TiffPixelFormat InterleavedRgb24bpp = new TiffPixelFormat("InterleavedRgb24bpp", 24);
        public static TiffPixelFormat InterleavedRgb48bpp = new TiffPixelFormat("InterleavedRgb48bpp", 48);
        public static TiffPixelFormat InterleavedCMYK32bpp = new TiffPixelFormat("InterleavedCMYK32bpp", 32);
        public static TiffPixelFormat InterleavedLogLuv24bpp = new TiffPixelFormat("InterleavedLogLuv24bpp", 24);
        public static TiffPixelFormat InterleavedLogLuv32bpp = new TiffPixelFormat("InterleavedLogLuv32bpp", 32);
        public static TiffPixelFormat PlanarYCbCr24bpp = new TiffPixelFormat("PlanarYCbCr24bpp", 24);
        public static TiffPixelFormat PlanarCMYK32bpp = new TiffPixelFormat("PlanarCMYK32bpp", 32);
    }   
}
