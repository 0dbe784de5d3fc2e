/*
 * Converts CMYK samples to RGB. Cyan, magenta and yellow are each inverted, black is subtracted
 * from every result, and each value is clamped to 0..255. The two array routines differ only in
 * input layout. One reads four interleaved bytes per pixel, and the other reads four separate
 * planes. Both write three separate output planes and advance every offset once per pixel. The
 * private constructor keeps the class from being instantiated, so callers use only the static
 * methods.
 */
using System;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// This class offers several color space conversion routines.
    /// </summary>
    public class CMYKConversion
    {
        private CMYKConversion()
        {
        }

        /// <summary>
        /// Clamps to the byte range: negative differences become 0 and anything above 255 becomes
        /// 255.
        /// </summary>
        private static int convertToByte( int value )
        {
	        if( value <= 0 )
	        {
		        return 0;
	        }
	        if( value >= Byte.MaxValue )
	        {
		        return Byte.MaxValue;
	        }
	        return value;
        }

        /// <summary>
        /// Results are written into the caller's rgb array, which needs at least 3 elements.
        /// Example: with C=0, M=128, Y=255 and K=50, red is 255-0-50=205, green is 127-50=77 and
        /// blue is 0-50=-50, which clamps to 0. The result is (205, 77, 0).
        /// </summary>
        public static void convertCMYK32ToRGB24( int cyan, int magenta, int yellow, int black, int[] rgb )
        {
	        int	 c = Byte.MaxValue - cyan;
	        int m = Byte.MaxValue - magenta;
	        int y = Byte.MaxValue - yellow;

	        c -= black;
	        m -= black;
	        y -= black;

	        rgb[0] = convertToByte( c );
	        rgb[1] = convertToByte( m );
	        rgb[2] = convertToByte( y );
        }

        public static void convertCMYK32InterleavedToRGB24Planar( byte[] cmyk, int cmykOffset, 
                                                                   byte[] red,   int redOffset, 
                                                                   byte[] green, int greenOffset, 
                                                                   byte[] blue,  int blueOffset, int numPixels )
        {
            // One scratch triple is reused for every pixel instead of being allocated per pixel.
            int[] rgb = new int[3];
            // The post-decrement makes the body run exactly numPixels times, and a count of 0
            // writes nothing. The caller must make sure every array holds numPixels values past
            // its offset.
            while( numPixels-- != 0 )
            {
                convertCMYK32ToRGB24( (int)cmyk[cmykOffset  ] & 0xFF, 
                                      (int)cmyk[cmykOffset+1] & 0xFF, 
                                      (int)cmyk[cmykOffset+2] & 0xFF, 
                                      (int)cmyk[cmykOffset+3] & 0xFF, rgb );

                // Interleaved input uses four bytes per pixel, in C, M, Y, K order.
                cmykOffset += 4;

                red[redOffset++] = (byte)rgb[0];
                green[greenOffset++] = (byte)rgb[1];
                blue[blueOffset++] = (byte)rgb[2];
            }
        }

        public static void convertCMYK32PlanarToRGB24Planar( byte[] cyan,    int cyanOffset, 
                                                               byte[] magenta, int magentaOffset,
                                                               byte[] yellow,  int yellowOffset, 
                                                               byte[] black,   int blackOffset,
                                                               byte[] red,     int redOffset, 
                                                               byte[] green,   int greenOffset, 
                                                               byte[] blue,    int blueOffset, int numPixels )
        {
            int[] rgb = new int[3];
            // Each plane supplies one byte per pixel, so all four input offsets advance together
            // with the three output offsets.
            while( numPixels-- != 0 )
            {
                convertCMYK32ToRGB24( (int)cyan[cyanOffset++]    & 0xFF,
                                      (int)magenta[magentaOffset++] & 0xFF, 
                                      (int)yellow[yellowOffset++] & 0xFF, 
                                      (int)black[blackOffset++]  & 0xFF, 
                                      rgb );

                red[redOffset++] = (byte)rgb[0];
                green[greenOffset++] = (byte)rgb[1];
                blue[blueOffset++] = (byte)rgb[2];
            }
        }

    }
}
