/*
 * Turns a run of WKB coordinates into a CoordinateList, either reading a four-byte count first or
 * taking the count from the caller. Both paths check that the bytes lie inside the array before
 * reading them. When the data's byte order matches the platform, the list is built over the
 * caller's array at the given offset. Otherwise every double is byte-swapped into a new array, and
 * the list is built over that array from index 0.
 */
using System;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Data.WKB.Support
{
    /// <summary>
    /// 坐标列表的二进制存储与对象之间的转换
    /// </summary>
    internal static class CoordinateListConverter
    {
        /// <summary>
        /// 从WKB的二进制数据到CoordinateList的转换 
        /// </summary>
        /// <param name="vData">二进制数据</param>
        /// <param name="arrayOffset">坐标列表开始的位置</param>
        /// <param name="dim">维数</param>
        /// <param name="dataEndian">数据的字节存储方式</param>
        /// <returns>坐标列表对象</returns>
        internal unsafe static CoordinateList ToCoordinateList(byte[] vData, int arrayOffset, Dimension dim, ByteOrder dataEndian)
        {
            int numOfCoords = 0;
            // The four-byte count must lie inside the array before it is read through a pointer.
            CheckRange(vData, arrayOffset, sizeof(int));
            fixed (byte* ptr = &vData[arrayOffset])
            {
                int* intPtr = (int*)ptr;

                // Example: a big-endian count of 00 00 00 03 reads as 0x03000000 on a
                // little-endian machine and is swapped back to 3.
                numOfCoords = EndianConverter.ToInt32(*intPtr, dataEndian);
            }
            

            // The coordinates start right after the four-byte count.
            return ToCoordinateList(vData, arrayOffset + 4, numOfCoords, dim, dataEndian);
        }
        

        /// <summary>
        /// 从WKB的二进制数据到CoordinateList的转换 
        /// </summary>
        /// <param name="vData">二进制数据</param>
        /// <param name="arrayOffset">坐标列表开始的位置</param>
        /// <param name="numOfCoords">坐标列表中的坐标数量</param>
        /// <param name="dim">维数</param>
        /// <param name="dataEndian">数据的字节存储方式</param>
        /// <returns>CoordinateList对象</returns>
        internal static CoordinateList ToCoordinateList(byte[] vData, int arrayOffset, int numOfCoords, Dimension dim, ByteOrder dataEndian)
        {
            CoordinateList coordList;
            // A negative count from malformed data is rejected before its byte size is computed.
            if (numOfCoords < 0)
            {
                throw new ArgumentOutOfRangeException("numOfCoords");
            }
            // The span is numOfCoords times (int)dim doubles of 8 bytes each, computed in long so
            // that a large count cannot wrap. With two doubles per coordinate, 3 coordinates need
            // 48 bytes.
            CheckRange(vData, arrayOffset, (long)numOfCoords * (int)dim * sizeof(double));
            if (EndianConverter.NeedEndianConversion(dataEndian))
            {
                Byte[] coordsArray = ConvertCoordArrayEndian(vData, arrayOffset, numOfCoords, dim, dataEndian);
                coordList = new CoordinateList(ref coordsArray, 0, numOfCoords, dim);
            }
            else
            {
                coordList = new CoordinateList(ref vData, arrayOffset, numOfCoords, dim);
            }

            return coordList;
        }

        #region private methods
        /// <summary>
        /// 检查数组中从指定位置开始的指定长度的数据是否都在数组范围内
        /// </summary>
        private static void CheckRange(byte[] vData, int arrayOffset, long length)
        {
            // arrayOffset + length is evaluated in long because length is long, so this end check
            // cannot overflow.
            if (arrayOffset < 0 || length < 0 || arrayOffset + length > vData.Length)
            {
                throw new ArgumentOutOfRangeException("arrayOffset");
            }
        }

        /// <summary>
        /// 转换（可能需要）数组中的数据的字节的顺序
        /// </summary>
        /// <param name="coords"></param>
        /// <param name="beginOfCoords"></param>
        /// <param name="numOfCoords"></param>
        /// <param name="dim"></param>
        /// <param name="dataEndian"></param>
        /// <returns></returns>
        private unsafe static Byte[] ConvertCoordArrayEndian(byte[] coords, int beginOfCoords, int numOfCoords, Dimension dim, ByteOrder dataEndian)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.IO.BinaryWriter binwritter = new System.IO.BinaryWriter(stream);
            // Doubles are read in order, coordinate by coordinate and axis by axis, and each is
            // swapped and written to the stream. The new array keeps the same layout, but in
            // platform byte order.
            fixed (byte* ptrdouble = &coords[beginOfCoords])
            {
                double* ptr = (double*)ptrdouble;
                for (int cnt = 0; cnt < numOfCoords; cnt++)
                {
                    for (int dimcnt = 0; dimcnt < (int)dim; dimcnt++)
                    {
                        binwritter.Write(EndianConverter.ToDouble(*ptr, dataEndian));
                        ptr++;
                    }
                }
            }
            // GetBuffer may return unused capacity at the end of the array; the list built from it
            // is given only numOfCoords coordinates.
            return stream.GetBuffer();
        }

        #endregion
    }
}
