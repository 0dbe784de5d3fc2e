namespace Tordaria.Gis.Data.WKB
{
    /// <summary>
    /// 字节存储的方式
    /// </summary>
    public enum ByteOrder
    {
        /// <summary>
        /// 占据内存空间比较小的字节位于后面的字节order
        /// </summary>
         BigIndian = 0x00,

        /// <summary>
        /// 占据内存空间比较小的字节位于前面的字节order
        /// </summary>
         LittleIndian = 0x01
    }
}
