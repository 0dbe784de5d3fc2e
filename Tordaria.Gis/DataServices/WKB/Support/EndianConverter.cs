/*
 * Handles byte order for the WKB code: it reports the host's order and reverses the bytes of an
 * int or double that was read in host order when the data's declared order differs. Values whose
 * order already matches pass through unchanged.
 */
using System;
using System.Text;

namespace Tordaria.Gis.DataServices.WKB.Support
{
    internal static class EndianConverter
    {

        internal static ByteOrder GetCurrentPlatformEndian()
        {
            if (BitConverter.IsLittleEndian) return ByteOrder.LittleIndian;
            return ByteOrder.BigIndian;
        }

        /// <summary>
        /// True only when data and host orders differ; any other ByteOrder value gives false, so
        /// the value is returned as read.
        /// </summary>
        internal static bool NeedEndianConversion(ByteOrder dataEndian)
        {
            if ( ( dataEndian == ByteOrder.BigIndian   && BitConverter.IsLittleEndian )
                  ||( dataEndian == ByteOrder.LittleIndian && !BitConverter.IsLittleEndian ) ) return true;
            return false;
        }
        /// <summary>
        /// For example, big-endian data holding 1 is read on a little-endian host as 0x01000000,
        /// and reversing its four bytes gives 1.
        /// </summary>
        internal static int ToInt32(int val, ByteOrder dataEndian)
        {
            if ( NeedEndianConversion(dataEndian) )
            {
                //Convert Endian
                Byte[] shuffleArray = BitConverter.GetBytes(val);
                Array.Reverse(shuffleArray);
                return BitConverter.ToInt32(shuffleArray, 0);
            }
            else
            {
                return val;
            }
        }

        internal static double ToDouble(double val, ByteOrder dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                //Convert Endian
                Byte[] shuffleArray = BitConverter.GetBytes(val);
                Array.Reverse(shuffleArray);
                return BitConverter.ToDouble(shuffleArray, 0);
            }
            else
            {
                return val;
            }
        }
    }
}
