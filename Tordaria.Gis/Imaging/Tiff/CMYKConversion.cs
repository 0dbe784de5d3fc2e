/*
 * Converts CMYK samples into 8-bit RGB, either one pixel or whole buffers at a time. Both buffer
 * methods read each pixel's four samples, pass them through one reused three-slot array to the
 * single-pixel method, and write the results into three separate output planes.
 */
namespace Tordaria.Gis.Imaging.Tiff {
    public class CMYKConversion {
        private CMYKConversion() {
        }

        /// <summary>
        /// Clamps a channel to 0..255, so negative results from subtracting black become 0.
        /// </summary>
        private static int convertToByte(int value) {
            if (value <= 0) {
                return 0;
            }
            if (value >= 255) {
                return 255;
            }
            return value;
        }

        /// <summary>
        /// Each channel is 255 minus its ink minus black, then clamped; e.g. cyan 100, magenta 0,
        /// yellow 255, black 50 gives red 105, green 205, blue -50 clamped to 0.
        /// </summary>
        public static void convertCMYK32ToRGB24(int cyan, int magenta, int yellow, int black, int[] rgb) {
            int red = 255 - cyan;
            int green = 255 - magenta;
            int blue = 255 - yellow;
            red   -= black;
            green -= black;
            blue  -= black;
            rgb[0] = convertToByte(red);
            rgb[1] = convertToByte(green);
            rgb[2] = convertToByte(blue);
        }

        /// <summary>
        /// Reads four consecutive bytes per pixel in C, M, Y, K order, so cmyk needs 4 × numPixels
        /// bytes from cmykOffset; a numPixels of zero writes nothing.
        /// </summary>
        public static void convertCMYK32InterleavedToRGB24Planar(byte[] cmyk, int cmykOffset, byte[] red, int redOffset, byte[] green, int greenOffset, byte[] blue, int blueOffset, int numPixels) {
            int[] rgb = new int[3];
            while(numPixels-- != 0) {
                convertCMYK32ToRGB24(cmyk[cmykOffset] & 0xff, cmyk[cmykOffset + 1] & 0xff, cmyk[cmykOffset + 2] & 0xff, cmyk[cmykOffset + 3] & 0xff, rgb);
                cmykOffset += 4;
                red[redOffset++] = (byte) rgb[0];
                green[greenOffset++] = (byte) rgb[1];
                blue[blueOffset++] = (byte) rgb[2];
            }
        }

        public static void convertCMYK32PlanarToRGB24Planar(byte[] cyan, int cyanOffset, byte[] magenta, int magentaOffset, byte[] yellow, int yellowOffset, byte[] black, int blackOffset, byte[] red, int redOffset, byte[] green, int greenOffset, byte[] blue, int blueOffset, int numPixels) {
            int[] rgb = new int[3];
            while(numPixels-- != 0) {
                convertCMYK32ToRGB24(cyan[cyanOffset++] & 0xff, magenta[magentaOffset++] & 0xff, yellow[yellowOffset++] & 0xff, black[blackOffset++] & 0xff, rgb);
                red[redOffset++] = (byte) rgb[0];
                green[greenOffset++] = (byte) rgb[1];
                blue[blueOffset++] = (byte) rgb[2];
            }
        }
    }
}
