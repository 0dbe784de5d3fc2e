using System;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// TIFF endian conversion. This class simply provides methods for converting between
    /// little and big endian byte orders, any conversions happened here are independent of the platform.
    /// </summary>
    static class EndianConverter
    {
        ///<summary>
        /// <see cref="TiffDataEndian.LittleIndian">LittleEndian</see> if the data file is
        /// in little-endian format, <see cref="TiffDataEndian.BigIndian">BigEndian</see> if 
        /// in big-endian format, The "platform" is the architechure to witch the application executes.
        ///</summary>
        ///<returns>current platform endian</returns>
        internal static TiffDataEndian GetCurrentPlatformEndian()
        {
            // Reports the byte order of the running process as BitConverter sees it.
            if (BitConverter.IsLittleEndian)
                return TiffDataEndian.LittleIndian;
            else
                return TiffDataEndian.BigIndian;
        }

        /// <summary>
        /// Indicate whether need an endian conversion
        /// </summary>
        /// <param name="dataEndian">endian in which the data in the tiff file is</param>
        internal static bool NeedEndianConversion(TiffDataEndian dataEndian)
        {
            // Conversion is needed only when the file order and the platform order differ.
            if (dataEndian == TiffDataEndian.BigIndian && BitConverter.IsLittleEndian ||
                dataEndian == TiffDataEndian.LittleIndian && !BitConverter.IsLittleEndian)
                return true;
            return false;
        }

        #region ToArray

        //
        // There is many well known methon to convert data between little and big endian
        // here use a simple method, may be is not the most efficient.
        //

        /// <summary>
        /// Endian conversion of type <see cref="System.Int16"/>
        /// </summary>
        internal static Int16 ToInt16(Int16 val, TiffDataEndian dataEndian)
        {
            // GetBytes writes the value in platform order, and reversing the bytes swaps it. For
            // example, 0x0102 read from a big-endian file on a little-endian machine becomes
            // 0x0201. Swapping twice returns the original value.
            if (NeedEndianConversion(dataEndian))
            {
                Byte[] arraytonvert = BitConverter.GetBytes(val);
                Array.Reverse(arraytonvert);
                return BitConverter.ToInt16(arraytonvert, 0);
            }
            return val;
        }
        /// <summary>
        /// Same byte reversal for unsigned 16-bit values.
        /// </summary>
        internal static UInt16 ToUInt16(UInt16 val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                Byte[] arraytonvert = BitConverter.GetBytes(val);
                Array.Reverse(arraytonvert);
                return BitConverter.ToUInt16(arraytonvert, 0);
            }
            return val;
        }

        /// <summary>
        /// Same reversal over 4 bytes: 0x01020304 becomes 0x04030201.
        /// </summary>
        internal static Int32 ToInt32(Int32 val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                Byte[] arraytonvert = BitConverter.GetBytes(val);
                Array.Reverse(arraytonvert);
                return BitConverter.ToInt32(arraytonvert, 0);
            }
            return val;
        }
        internal static UInt32 ToUInt32(UInt32 val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                Byte[] arraytonvert = BitConverter.GetBytes(val);
                Array.Reverse(arraytonvert);
                return BitConverter.ToUInt32(arraytonvert, 0);
            }
            return val;
        }

        internal static Double ToDouble(Double val, TiffDataEndian dataEndian)
        {
            // The 8 raw bytes are swapped. The input is the bit pattern as it was read, and it
            // only becomes a meaningful number after the swap.
            if (NeedEndianConversion(dataEndian))
            {
                Byte[] arraytonvert = BitConverter.GetBytes(val);
                Array.Reverse(arraytonvert);
                return BitConverter.ToDouble(arraytonvert, 0);
            }
            return val;
        }
        /// <summary>
        /// Same raw reversal over the 4 bytes of a single-precision value.
        /// </summary>
        internal static Single ToFloat(Single val, TiffDataEndian dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                Byte[] arraytonvert = BitConverter.GetBytes(val);
                Array.Reverse(arraytonvert);
                return BitConverter.ToSingle(arraytonvert, 0);
            }
            return val;
        }
        #endregion

    } // end class EndianConverter
}
