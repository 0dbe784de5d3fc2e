using System; 

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public struct TiffSampleFormat
    {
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
        public TiffPixelFormat(int bpp)
        {
            if (bpp <= 0 && bpp >= 96)
                throw new ArgumentException("invalid value for BitsPerPixel");
            else
                BitsPerPixel = bpp;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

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
            if (left.GetType() == right.GetType())
                return true;
            else
                return false;
        }

        public static bool operator !=(TiffPixelFormat left, TiffPixelFormat right)
        {
            if (left.GetType() != right.GetType())
                return true;
            else
                return false;
        }
    }

    public static class TiffPixelFormats
    {
        public static TiffPixelFormat Bilevel1bpp = new TiffPixelFormat(1);
        public static TiffPixelFormat Gray4bpp = new TiffPixelFormat(4);
        public static TiffPixelFormat Gray8bpp = new TiffPixelFormat(8);
        public static TiffPixelFormat Gray16bpp = new TiffPixelFormat(16);
        public static TiffPixelFormat Palette4bpp = new TiffPixelFormat(4);
        public static TiffPixelFormat Palette8bpp = new TiffPixelFormat(8);
        public static TiffPixelFormat InterleavedRgb24bpp = new TiffPixelFormat(24);
        public static TiffPixelFormat InterleavedRgb48bpp = new TiffPixelFormat(48);
        public static TiffPixelFormat InterleavedCMYK32bpp = new TiffPixelFormat(32);
        public static TiffPixelFormat InterleavedLogLuv24bpp = new TiffPixelFormat(24);
        public static TiffPixelFormat InterleavedLogLuv32bpp = new TiffPixelFormat(32);
        public static TiffPixelFormat PlanarYCbCr24bpp = new TiffPixelFormat(24);
        public static TiffPixelFormat PlanarCMYK32bpp = new TiffPixelFormat(32);
    }   
}
