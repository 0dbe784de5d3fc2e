/*
 * Converts numeric values between the host's byte order and the byte order a TIFF file declares.
 * Each To* method asks NeedEndianConversion whether the file order differs from
 * BitConverter.IsLittleEndian, and only then reverses the value's bytes; otherwise the value comes
 * back unchanged. TiffReader passes its multi-byte integer and floating-point reads through these
 * methods.
 */
using System;
using System.Linq;
using System.Text;

namespace Tordaria.Gis.Imaging.Tiff
{
    static class EndianConverter
    {
        internal static TiffDataEndian GetCurrentPlatformEndian()
        {
            // Reports the host's order as one of the two TiffDataEndian values.
            return BitConverter.IsLittleEndian 
                ? TiffDataEndian.LittleIndian : TiffDataEndian.BigIndian;
        }

        internal static
            bool NeedEndianConversion(TiffDataEndian dataEndian)
        {
            // True only when file order and host order differ; any TiffDataEndian value other than
            // the two named here gives false.
            if ((dataEndian == TiffDataEndian.BigIndian
                && BitConverter.IsLittleEndian) 
                || (dataEndian == TiffDataEndian.LittleIndian
                    && !BitConverter.IsLittleEndian))
            {
                return true;
            }
            return false;
        }

        internal static Int16 ToInt16(Int16 val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                // On a little-endian host, the big-endian file bytes 12 34 read as 0x3412, and
                // reversing them gives 0x1234.
                byte[] data = BitConverter.GetBytes(val);
                Array.Reverse(data);
                return BitConverter.ToInt16(data, 0);
            }
            return val;
        }

        internal static UInt16 ToUInt16(UInt16 val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                byte[] data = BitConverter.GetBytes(val);
                Array.Reverse(data);
                return BitConverter.ToUInt16(data, 0);
            }
            return val;
        }

        internal static Int32 ToInt32(Int32 val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                byte[] data = BitConverter.GetBytes(val);
                Array.Reverse(data);
                return BitConverter.ToInt32(data, 0);
            }
            return val;
        }

        internal static UInt32 ToUInt32(UInt32 val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                byte[] data = BitConverter.GetBytes(val);
                Array.Reverse(data);
                return BitConverter.ToUInt32(data, 0);
            }
            return val;
        }

        internal static double ToDouble(double val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                // Floating-point values are swapped as raw bytes, so the bit pattern is reordered
                // before it is read as a number.
                byte[] data = BitConverter.GetBytes(val);
                Array.Reverse(data);
                return BitConverter.ToDouble(data, 0);
            }
            return val;
        }

        internal static float ToFloat(float val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                byte[] data = BitConverter.GetBytes(val);
                Array.Reverse(data);
                return BitConverter.ToSingle(data, 0);
            }
            return val;
        }
    }
}
