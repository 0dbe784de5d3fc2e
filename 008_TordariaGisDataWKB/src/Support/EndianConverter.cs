using System;
using System.Text;

namespace Tordaria.Gis.Data.WKB.Support
{
    /// <summary>
    /// 数字的二进制存储方式的转换 
    /// </summary>
    internal static class EndianConverter 
    {
        /// <summary>
        /// 返回当前电脑(数据库)的字节存储方式
        /// </summary>
        /// <returns></returns>
        internal static ByteOrder GetCurrentPlatformEndian()
        {
            // Yields 1 for little-endian and 0 for big-endian, the same values as the WKB order
            // byte.
            if (BitConverter.IsLittleEndian)
            {
                return ByteOrder.LittleIndian;
            }
            else
            {
                return ByteOrder.BigIndian;
            }
        }

        /// <summary>
        /// 检测当前电脑(数据库)的字节存储方式和指定数据的存储方式是否一致，如果不一致则需要进行字节顺序的转换。
        /// </summary>
        /// <param name="dataEndian">数据的字节存储方式</param>
        /// <returns>是否要进行字节顺序的转换</returns>
        internal static bool NeedEndianConversion(ByteOrder dataEndian)
        {
            //we have two conditions:
            //little-endian wkb, run on big-endian platfrom
            //big-endian wkb, run on little-endian platfrom
            if (dataEndian == ByteOrder.BigIndian && BitConverter.IsLittleEndian)
            {
                return true;
            }
            else if (dataEndian == ByteOrder.LittleIndian && !BitConverter.IsLittleEndian)
            {
                return true;
            }

            // Any order byte other than 0 or 1 reaches here and is treated as native order,
            // without an error.
            return false;
        }

        /// <summary>
        /// 把Int值从指定的存储方式转换为当前电脑(数据库)的存储方式（如果需要的话）
        /// </summary>
        /// <param name="val">要被转换的值</param>
        /// <param name="dataEndian">被转换值的存储方式</param>
        /// <returns>转换后的值</returns>
        internal static int ToInt32(int val, ByteOrder dataEndian)
        {
            if (NeedEndianConversion(dataEndian))
            {
                // Reversing the four bytes swaps the order, so 0x03000000 becomes 3.
                Byte[] buff = BitConverter.GetBytes(val);
                Array.Reverse(buff);
                return BitConverter.ToInt32(buff, 0);
            }

            return val;
        }

        /// <summary>
        /// 把Double值从指定的存储方式转换为当前电脑(数据库)的存储方式（如果需要的话）
        /// </summary>
        /// <param name="val">要被转换的值</param>
        /// <param name="dataEndian">被转换值的存储方式</param>
        /// <returns>转换后的值</returns>
        internal static double ToDouble(double val, ByteOrder dataEndian)
        {
            //we have two conditions:
            //little-endian wkb, run on big-endian platfrom
            //big-endian wkb, run on little-endian platfrom
            if (dataEndian == ByteOrder.BigIndian && BitConverter.IsLittleEndian)
            {
                // Uses the same rule as NeedEndianConversion. The bit pattern is reversed, not the
                // numeric value.
                Byte[] buff = BitConverter.GetBytes(val);
                Array.Reverse(buff);
                return BitConverter.ToDouble(buff, 0);
            }
            else if (dataEndian == ByteOrder.LittleIndian && !BitConverter.IsLittleEndian)
            {
                Byte[] buff = BitConverter.GetBytes(val);
                Array.Reverse(buff);
                return BitConverter.ToDouble(buff, 0);
            }

            return val;
        }
    }
}
