/*
 * Turns a bitmap block's pixels into a new pixel buffer in a destination format, and only Rgb24 is
 * accepted as that format. The buffer holds one stride per row for the block's full height, with
 * the stride computed from the block width and the destination bits per pixel. For a
 * PlanarYCbCr24bpp source, the buffer is filled by PCDYCbCrConversion. For other source formats,
 * the buffer is returned as allocated.
 */
using System;
using System.Windows.Media;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public static class TiffColorSpaceConverter
    {
        private static bool isColorSpaceConverterNeeded(TiffMetadata metadata, PixelFormat destPixelFormat)
        {
            return true;
        }

        private delegate byte[] GetPixel(BlockBitmapFrame image);

        /// <summary>
        /// Convert pixels to another color space
        /// </summary>
        /// <param name="destPixelFormat">dest color space (only RGB24 currently supported)</param>
        /// <returns>array of pixels in destination color space, without alpha channel</returns>
        public static byte[] Convert(BitmapBlock block, TiffPixelFormat tiffSrcPixelFormat, PixelFormat destPixelFormat)
        {
            // Any format other than Rgb24 is rejected, so the bit-size tests after it always pass
            // for the 24 bits Rgb24 carries.
            if (destPixelFormat != PixelFormats.Rgb24 ||
                destPixelFormat.BitsPerPixel < 8      ||
                destPixelFormat.BitsPerPixel % 8 != 0)
                throw new ArgumentException("unsupported bitsPerPixel, must be >= 8 and modulo 8");

            byte[] destPixels;
            var currClipRect = new System.Windows.Int32Rect(0,0, block.Bounds.Width, block.Bounds.Height);

            // For example, a block 10 pixels wide yields 10 × 24 = 240 bits, or 30 bytes of pixel
            // data per row, before any padding from GetStrideLenght.
            destPixels = new byte[BitmapBlock.GetStrideLenght(currClipRect.Width, destPixelFormat.BitsPerPixel) * block.Bounds.Height];
            if (tiffSrcPixelFormat == TiffPixelFormats.PlanarYCbCr24bpp)
            {
                // The cast requires the block to be a SeparatedBitmapBlock, so other block types
                // fail here.
                PCDYCbCrConversion.convertYccToRgb((SeparatedBitmapBlock)block, destPixels);
            }

            return destPixels;
        }
    }
}
