using System;
using System.Windows;
using System.Windows.Media;

namespace Tordaria.Gis.Imaging.Tiff
{
	public static class ColorSpaceConverter
    {
        static ColorSpaceConverter()
        { //static ctor
        }

        private static bool isColorSpaceConverterNeeded(Metadata metadata, System.Windows.Media.PixelFormat destPixelFormat)
        {
            return true;
        }

        public static byte[] Convert(BitmapBlock block, TiffPixelFormat tiffSrcPixelFormat ,System.Windows.Media.PixelFormat destPixelFormat)
        {
            //simple check
            if(destPixelFormat != PixelFormats.Rgb24 ||
                destPixelFormat.BitsPerPixel < 8 ||
                destPixelFormat.BitsPerPixel % 8 != 0) throw new ArgumentException("unsupported bitsPerPixel, must be >= 8 and modulo 8");

            byte[] dstData;

            Int32Rect bounds = block.Bounds;
            dstData = new byte[BitmapBlock.GetStrideLenght(bounds.Width, destPixelFormat.BitsPerPixel) * block.Bounds.Height];

            if(tiffSrcPixelFormat == TiffPixelFormats.PlanarYCbCr24bpp)
            {
                PCDYCbCrConversion.convertYccToRgb((SeparatedBitmapBlock) block, dstData);
            }

            return dstData;
        }
	}
}
