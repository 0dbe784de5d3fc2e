/*
 * Converts PhotoCD YCbCr samples to RGB bytes. It applies a fixed 3x3 matrix to the luma value and
 * to the chroma values taken relative to 156 (Cb) and 137 (Cr), then clamps each result to 0..255.
 * One overload converts a run of pixels between separate planar arrays, each side with its own
 * offset. The other walks a separated bitmap block row by row and writes interleaved 24-bit RGB,
 * skipping the stride padding at the end of each row on both sides. Both overloads bounds-check
 * their source arrays through the shared helper before looping.
 */
using System;

namespace Tordaria.Gis.Imaging.Tiff
    {
      /** <summary>Conversion routines for PhotoCD YCbCr colour model.</summary> */
      public class PCDYCbCrConversion
          {
            /// <summary>
            /// The private constructor prevents instances, since every member is static.
            /// </summary>
            private PCDYCbCrConversion()
                {
                }




            /// <summary>
            /// Each row gives one output channel (R, G, B), and each column weights Y, the Cb delta
            /// and the Cr delta. For example, Y=100, Cb=156 and Cr=137 give zero deltas, so every
            /// channel is 140.7488, a grey of 140.
            /// </summary>
            private static float c11 = 1.407488f, c12 = 0, c13 = 1.3230336f,
                                c21 = 1.407488f, c22 = -0.3954176f, c23 = -0.67392f,
                                c31 = 1.407488f, c32 = 2.0360448f, c33 = 0;


            /// <summary>
            /// Clamps out-of-range values and truncates the rest toward zero, so 254.9 becomes 254
            /// and -3.2 becomes 0.
            /// </summary>
            private static byte floatToByte(float f)
                {
                if (f <= 0)
                    return 0;
                else if (f >= 255)
                    return 255;
                else
                    return (byte)f;
                }

            /// <summary>
            /// Requires num elements starting at offset to fit in the array. For example, a length
            /// of 10 with offset 8 and num 3 gives 11 &gt; 10, which throws.
            /// </summary>
            private static void checkArray(byte[] data, int offset, int num)
                {
                if (data == null)
                    throw new ArgumentException("Data array must be initialized.");
                if (offset < 0 || offset + num > data.Length)
                    throw new ArgumentException("Invalid combination of offset, number and " +
                                                  "array length: offset=" + offset + ", num=" + num +
                                                  ", data.length=" + data.Length);
                }


            /** <summary>Converts YCbCr encoded pixels to RGB encoding, one pixel at a time.
              *  Specified number of pixels is being converted.</summary> 
              * 
              * */
            public static void convertYccToRgb(byte[] y, byte[] cb, byte[] cr, int yccOffset,
                                               byte[] r, byte[] g, byte[] b, int rgbOffset, int num)
                {
                if (num < 0)
                    throw new ArgumentException("Negative number of pixels to be converted is invalid: "
                                                 + num);

                checkArray(y, yccOffset, num);
                checkArray(cb, yccOffset, num);
                checkArray(cr, yccOffset, num);
                checkArray(r, rgbOffset, num);
                checkArray(g, rgbOffset, num);
                checkArray(b, rgbOffset, num);

                // The post-decrement makes the loop run exactly num times, and a num of zero
                // writes nothing. The three source planes share one index and the three
                // destinations share another, and each index advances by one per pixel.
                while (num-- > 0)
                    {
                    int cc1 = y[yccOffset] & 0xFF;
                    int cc2 = cb[yccOffset] & 0xFF;
                    int cc3 = cr[yccOffset++] & 0xFF;

                    int delta = cc3 - 137;
                    int delta2 = cc2 - 156;
                    r[rgbOffset] = floatToByte((c11 * cc1) + (c12 * delta2) + (c13 * delta));
                    g[rgbOffset] = floatToByte((c21 * cc1) + (c22 * delta2) + (c23 * delta));
                    b[rgbOffset++] = floatToByte((c31 * cc1) + (c32 * delta2) + (c33 * delta));
                    }
                }

            /** <summary>Converts YCbCr encoded pixels to RGB encoding, one pixel at a time.
              *  Specified number of pixels is being converted.</summary> 
              * 
              * */
            public static void convertYccToRgb(SeparatedBitmapBlock block, byte[] InterleavedRGB24bppBuffer)
                {
                // Planes 0, 1 and 2 are read as Y, Cb and Cr.
                byte[] y = block.Samples[0];
                byte[] cb = block.Samples[1];
                byte[] cr = block.Samples[2];

                int strideYcc, strideRgb;
                strideYcc = BitmapBlock.GetStrideLenght(block.PaddingWidth, 8);
                strideRgb = BitmapBlock.GetStrideLenght(block.Bounds.Width, System.Windows.Media.PixelFormats.Rgb24.BitsPerPixel);

                int sampleCount = 0, rgbBufferCounter = 0, yccSampleCounter = 0;
                // These differences are the padding to skip at each row end. For example, a width
                // of 5 gives 15 RGB bytes, so an RGB stride of 16 leaves a difference of 1.
                int strideYccDiff = strideYcc - block.Bounds.Width;
                int strideRgbDiff = strideRgb - block.Bounds.Width * (System.Windows.Media.PixelFormats.Rgb24.BitsPerPixel / 8);
                int num = block.Bounds.Width * block.Bounds.Height;


                checkArray(y, yccSampleCounter, num);
                checkArray(cb, yccSampleCounter, num);
                checkArray(cr, yccSampleCounter, num);


                while (num-- > 0)
                    {
                    int cc1 = (y[yccSampleCounter] & 0xFF);
                    int cc2 = (cb[yccSampleCounter] & 0xFF);
                    int cc3 = cr[yccSampleCounter++] & 0xFF;
                    int delta = cc3 - 137;
                    int delta2 = cc2 - 156;
                    // Writes R, G and B in that order, three bytes per pixel.
                    InterleavedRGB24bppBuffer[rgbBufferCounter++] = floatToByte((c11 * cc1) + (c12 * delta2) + (c13 * delta));
                    InterleavedRGB24bppBuffer[rgbBufferCounter++] = floatToByte((c21 * cc1) + (c22 * delta2) + (c23 * delta));
                    InterleavedRGB24bppBuffer[rgbBufferCounter++] = floatToByte((c31 * cc1) + (c32 * delta2) + (c33 * delta));

                    // This counts pixels in the current row. At the row end, both counters jump
                    // past their padding and the count restarts.
                    sampleCount++;
                    if (sampleCount == block.Bounds.Width)
                        {
                        yccSampleCounter += strideYccDiff;
                        rgbBufferCounter += strideRgbDiff;
                        sampleCount = 0;
                        }
                    }
                }



        }
}
