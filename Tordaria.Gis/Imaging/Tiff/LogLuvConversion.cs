/*
 * Decodes LogLuv pixels, a log-luminance plus chromaticity encoding, into 8-bit values. Luminance
 * is rebuilt from its log code as a power of two. Chromaticity comes from a table-indexed 14-bit
 * code for 24-bit pixels or from two plain bytes for 32-bit pixels, and is turned into CIE x, y
 * and then X, Y, Z. A fixed matrix maps these to linear RGB, and convertDoubleToByte clamps and
 * square-roots them into bytes, written to three planar arrays.
 */
using System;
using System.Linq;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// Helper class to convert from/to 8bit photometric values.
    /// </summary>
    public class LogLuvConversion
    {
        private LogLuvConversion()
        {
        }

        /// <summary>
        /// Natural log of 2; the luminance formulas use it with Math.Exp to compute powers of two.
        /// </summary>
        private static double M_LN2 = 0.6931471805599453;
        private static double UVSCALE = 410.0;

        private static float UV_SQSIZ = 0.003500f;
        /// <summary>
        /// Number of valid 14-bit chromaticity codes; higher codes fall back to U_NEU and V_NEU.
        /// </summary>
        private static int UV_NDIVS = 16289;

        private static float UV_VSTART = 0.016940f;
        private static int UV_NVS = 163;

        private static double U_NEU = 0.210526316;
        private static double V_NEU = 0.473684211;

        /// <summary>
        /// Returns 2 to the power ((p10 + 0.5) / 64 - 12), with code 0 meaning black; for example,
        /// p10 = 767 gives 2^(-0.0078), about 0.995.
        /// </summary>
        public static double convertLogL10toY(int p10)
        {
            if (p10 == 0)
            {
                return (0);
            }
            else
            {
                return (Math.Exp(M_LN2 / 64.0 * (p10 + .5) - M_LN2 * 12.0));
            }
        }

        public static double convertLogL16toY(int p16)
        {
            // Bits 0-14 hold the log luminance and bit 15 the sign, with Y = 2^((Le + 0.5) / 256 -
            // 64): Le = 16383 gives about 0.9986, and Le = 0 returns 0 whatever the sign.
            int Le = p16 & 0x7fff;
            if (Le == 0)
            {
                return (0);
            }
            else
            {
                double Y = Math.Exp(M_LN2 / 256.0 * (Le + .5) - M_LN2 * 64.0);

                if ((p16 & 0x8000) == 0)
                {
                    return Y;
                }
                else
                {
                    return -Y;
                }
            }
        }

        /// <summary>
        /// Clamps to 0..255 after a square root, which lifts dark values: 0.25 becomes 255 * 0.5 =
        /// 127.5, truncated to 127.
        /// </summary>
        private static byte convertDoubleToByte(double d)
        {
            if (d <= 0)
            {
                return 0;
            }
            else if (d >= 1)
            {
                return 255;
            }
            else
            {
                double f = 255 * Math.Sqrt(d);
                return (byte)f;
            }
        }

        /// <summary>
        /// Reads num 3-byte pixels from logluv and writes num bytes into each of red, green and
        /// blue, so every array must be at least that long.
        /// </summary>
        public static void convertLogLuv24InterleavedtoRGB24Planar(byte[] logluv
            , byte[] red, byte[] green, byte[] blue, int num)
        {
            short p10;
            double Y, u, v, s, x, y;
            int di, ui;

            int indexIn = 0;
            int indexOut = 0;
            while (num-- != 0)
            {
                float ___R = 0;
                float ___G = 0;
                float ___B = 0;

                // The 10-bit luminance code is the whole first byte followed by the top two bits
                // of the second.
                p10 = (short)(logluv[indexIn] << 2
                    | ((logluv[indexIn + 1] >> 6) & 0x03));

                Y = convertLogL10toY(p10);

                if (Y > 0)
                {
                    // The 14-bit chromaticity code is the low six bits of the second byte followed
                    // by the third byte, so it can reach 16383.
                    di = (logluv[indexIn + 1] & 0x3F) << 8 | logluv[indexIn + 2];

                    u = U_NEU;
                    v = V_NEU;

                    int upper = UV_NVS;
                    int lower = 0;
                    int middle = 0;
                    if (di >= 0 && di < UV_NDIVS)
                    {
                        lower = 0;
                        upper = UV_NVS;
                        // Binary search for the last NCUM row start not above di: for di = 5,
                        // NCUM[1] = 4 and NCUM[2] = 10, so the loop ends with lower = 1.
                        while ((upper - lower) > 1)
                        {
                            middle = (lower + upper) >> 1;
                            ui = di - NCUM[middle];

                            if (ui > 0)
                            {
                                lower = middle;
                            }
                            else if (ui < 0)
                            {
                                upper = middle;
                            }
                            else
                            {
                                lower = middle;
                                break;
                            }
                        }
                        middle = lower;
                        ui = di - NCUM[middle];
                        // ui is the cell within the row: for di = 5, ui = 1, so u = USTART[1] +
                        // 1.5 * UV_SQSIZ and v = UV_VSTART + 1.5 * UV_SQSIZ.
                        u = USTART[middle] + (ui + 0.5) * UV_SQSIZ;
                        v = UV_VSTART + (middle + 0.5) * UV_SQSIZ;
                    }

                    // Standard conversion from u', v' to CIE x, y; ___R, ___G and ___B then hold
                    // X, Y and Z rather than RGB.
                    s = 1.0 / (6.0 * u - 16.0 * v + 12.0);
                    x = 9.0 * u * s;
                    y = 4.0 * v * s;

                    ___R = (float)(x / y * Y);
                    ___G = (float)Y;
                    ___B = (float)(((1.0 - x - y) / y) * Y);
                }

                // A pixel with zero luminance skips the chromaticity decode and keeps X, Y, Z at
                // zero, which gives black.
                indexIn += 3;

                // Fixed matrix from X, Y, Z to linear RGB; any negative result clamps to 0 in
                // convertDoubleToByte.
                double r = 2.69 * ___R - 1.276 * ___G - 0.414 * ___B;
                double g = -1.022 * ___R + 1.978 * ___G + 0.044 * ___B;
                double b = 0.061 * ___R - 0.224 * ___G + 1.163 * ___B;

                red[indexOut] = convertDoubleToByte(r);
                green[indexOut] = convertDoubleToByte(g);
                blue[indexOut] = convertDoubleToByte(b);

                ++indexOut;
            }
        }

        public static void convertLogLuv32InterleavedtoRGB24Planar(byte[] logluv, byte[] red, byte[] green, byte[] blue, int num)
        {
            short p16;
            double Y, u;
            double _v; // v prime
            double s, x, y;

            int indexIn = 0;
            int indexOut = 0;

            while (num-- != 0)
            {
                float ___R = 0;
                float ___G = 0;
                float ___B = 0;

                // The first two bytes form the signed 16-bit log luminance, high byte first.
                p16 = (short)((logluv[indexIn] << 8) | logluv[indexIn + 1]);

                Y = convertLogL16toY(p16);

                // Negative luminance, with bit 15 set, fails this test and leaves the pixel black.
                if (Y > 0)
                {
                    // Each chromaticity byte maps linearly onto u or v with a half-step offset: a
                    // byte of 86 gives 86.5 / 410, about 0.211.
                    u = 1.0 / UVSCALE * (logluv[indexIn + 2] + 0.5);
                    _v = 1.0 / UVSCALE * (logluv[indexIn + 3] + 0.5);

                    s = 1.0 / (6.0 * u - 16.0 * _v + 12.0);
                    x = 9.0 * u * s;
                    y = 4.0 * _v * s;

                    ___R = (float)((x / y) * Y);
                    ___G = (float)Y;
                    ___B = (float)(((1.0 - x - y) / y) * Y);
                }

                indexIn += 4;

                double r = 2.69 * ___R - 1.276 * ___G - 0.414 * ___B;
                double g = -1.022 * ___R + 1.978 * ___G + 0.044 * ___B;
                double b = 0.061 * ___R - 0.224 * ___G + 1.163 * ___B;

                red[indexOut] = convertDoubleToByte(r);
                green[indexOut] = convertDoubleToByte(g);
                blue[indexOut] = convertDoubleToByte(b);

                ++indexOut;
            }
        }

        public static void convertLogL16toGray8(byte[] logl, byte[] gray, int num)
        {
            int p16;

            int indexIn = 0;
            int indexOut = 0;
            while (num-- != 0)
            {
                // Two bytes per pixel, high byte first; C# evaluates the two increments left to
                // right.
                p16 = (logl[indexIn++] << 8) | logl[indexIn++];

                double Y = convertLogL16toY(p16);

                gray[indexOut++] = convertDoubleToByte(Y);
            }
        }

        #region constants

        private static double[] USTART = {0.247663, 0.243779, 0.241684, 0.237874, 0.235906, 0.232153,
        0.228352, 0.226259, 0.222371, 0.220410, 0.214710, 0.212714, 0.210721, 0.204976, 0.202986, 0.199245,
        0.195525, 0.193560, 0.189878, 0.186216, 0.186216, 0.182592, 0.179003, 0.175466, 0.172001, 0.172001,
        0.168612, 0.168612, 0.163575, 0.158642, 0.158642, 0.158642, 0.153815, 0.153815, 0.149097, 0.149097,
        0.142746, 0.142746, 0.142746, 0.138270, 0.138270, 0.138270, 0.132166, 0.132166, 0.126204, 0.126204,
        0.126204, 0.120381, 0.120381, 0.120381, 0.120381, 0.112962, 0.112962, 0.112962, 0.107450, 0.107450,
        0.107450, 0.107450, 0.100343, 0.100343, 0.100343, 0.095126, 0.095126, 0.095126, 0.095126, 0.088276,
        0.088276, 0.088276, 0.088276, 0.081523, 0.081523, 0.081523, 0.081523, 0.074861, 0.074861, 0.074861,
        0.074861, 0.068290, 0.068290, 0.068290, 0.068290, 0.063573, 0.063573, 0.063573, 0.063573, 0.057219,
        0.057219, 0.057219, 0.057219, 0.050985, 0.050985, 0.050985, 0.050985, 0.050985, 0.044859, 0.044859,
        0.044859, 0.044859, 0.040571, 0.040571, 0.040571, 0.040571, 0.036339, 0.036339, 0.036339, 0.036339,
        0.032139, 0.032139, 0.032139, 0.032139, 0.027947, 0.027947, 0.027947, 0.023739, 0.023739, 0.023739,
        0.023739, 0.019504, 0.019504, 0.019504, 0.016976, 0.016976, 0.016976, 0.016976, 0.012639, 0.012639,
        0.012639, 0.009991, 0.009991, 0.009991, 0.009016, 0.009016, 0.009016, 0.006217, 0.006217, 0.005097,
        0.005097, 0.005097, 0.003909, 0.003909, 0.002340, 0.002389, 0.001068, 0.001653, 0.000717, 0.001614,
        0.000270, 0.000484, 0.001103, 0.001242, 0.001188, 0.001011, 0.000709, 0.000301, 0.002416, 0.003251,
        0.003246, 0.004141, 0.005963, 0.008839, 0.010490, 0.016994, 0.023659
        };

        private static Int16[] NCUM = {
        0, 4, 10, 17, 26, 36, 48, 62, 77, 94, 112, 133, 155, 178, 204, 231, 260, 291, 323, 357, 393, 429,
        467, 507, 549, 593, 637, 683, 729, 778, 830, 882, 934, 989, 1044, 1102, 1160, 1222, 1284, 1346,
        1411, 1476, 1541, 1610, 1679, 1752, 1825, 1898, 1975, 2052, 2129, 2206, 2288, 2370, 2452, 2538,
        2624, 2710, 2796, 2887, 2978, 3069, 3164, 3259, 3354, 3449, 3549, 3649, 3749, 3849, 3954, 4059,
        4164, 4269, 4379, 4489, 4599, 4709, 4824, 4939, 5054, 5169, 5288, 5407, 5526, 5645, 5769, 5893,
        6017, 6141, 6270, 6399, 6528, 6657, 6786, 6920, 7054, 7188, 7322, 7460, 7598, 7736, 7874, 8016,
        8158, 8300, 8442, 8588, 8734, 8880, 9026, 9176, 9326, 9476, 9630, 9784, 9938, 10092, 10250, 10408,
        10566, 10727, 10888, 11049, 11210, 11375, 11540, 11705, 11873, 12041, 12209, 12379, 12549, 12719,
        12892, 13065, 13240, 13415, 13590, 13767, 13944, 14121, 14291, 14455, 14612, 14762, 14905, 15041,
        15170, 15293, 15408, 15517, 15620, 15717, 15806, 15888, 15964, 16033, 16095, 16150, 16197, 16237,
        16268
        };

        #endregion
    }
}
