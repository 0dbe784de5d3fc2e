/*
 * Turns decompressed TIFF block data into Rgb24 byte rows for WPF. The four-argument overload
 * handles interleaved RGB and CMYK itself and sends every other source format to the
 * three-argument overload, which fills data only for planar YCbCr.
 */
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

        /// <summary>
        /// Only Rgb24 passes the format check. The buffer uses a stride based on the bounds width.
        /// For planar YCbCr the block must be a SeparatedBitmapBlock, or the cast throws. Any other
        /// source format returns the buffer untouched, all zeros.
        /// </summary>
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

        /// <summary>
        /// Converts the interleaved data of a contiguous block (rows at the stride of its full
        /// width) to Rgb24 rows at the same stride.
        /// </summary>
        public static byte[] Convert(BitmapBlock block, byte[] blockData, TiffPixelFormat tiffSrcPixelFormat, System.Windows.Media.PixelFormat destPixelFormat)
        {
            if (tiffSrcPixelFormat != TiffPixelFormats.InterleavedRgb24bpp && tiffSrcPixelFormat != TiffPixelFormats.InterleavedCMYK32bpp)
                return Convert(block, tiffSrcPixelFormat, destPixelFormat);

            // Both strides use the padded block width, matching how the decompressors lay out
            // rows; at a PaddingWidth of 256, CMYK rows are 1024 bytes apart and RGB rows 768.
            int srcStride = BitmapBlock.GetStrideLenght(block.PaddingWidth, tiffSrcPixelFormat.BitsPerPixel);
            int dstStride = BitmapBlock.GetStrideLenght(block.PaddingWidth, destPixelFormat.BitsPerPixel);
            byte[] dstData = new byte[dstStride * block.Bounds.Height];
            int[] rgb = new int[3];
            for (int row = 0; row < block.Bounds.Height; row++)
            {
                if (tiffSrcPixelFormat == TiffPixelFormats.InterleavedRgb24bpp)
                {
                    // RGB24 already matches the target layout, so each row's visible pixels are
                    // copied as they are and the padding bytes stay zero.
                    Array.Copy(blockData, row * srcStride, dstData, row * dstStride, block.Bounds.Width * 3);
                    continue;
                }
                for (int x = 0; x < block.Bounds.Width; x++)
                {
                    // Four source bytes become three target bytes per pixel: row 2, x = 10 reads
                    // from 2*1024+40 = 2088 and writes at 2*768+30 = 1566.
                    int src = row * srcStride + x * 4;
                    CMYKConversion.convertCMYK32ToRGB24(blockData[src], blockData[src + 1], blockData[src + 2], blockData[src + 3], rgb);
                    dstData[row * dstStride + x * 3] = (byte)rgb[0];
                    dstData[row * dstStride + x * 3 + 1] = (byte)rgb[1];
                    dstData[row * dstStride + x * 3 + 2] = (byte)rgb[2];
                }
            }
            return dstData;
        }
	}
}
