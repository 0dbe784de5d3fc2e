namespace Tordaria.Gis.Data.WKB
{
    /// <summary>
    /// Wkb类型的枚举定义
    /// </summary>
    public enum WKBGeometryTypes
    {
        //简单对象
        /// <summary>
        /// 点
        /// </summary>
        Point = 1,
        /// <summary>
        /// 线
        /// </summary>
        LineString = 2,
        /// <summary>
        /// 面
        /// </summary>
        Polygon = 3,

        //复合体
        /// <summary>
        /// 点的集合体
        /// </summary>
        MultiPoint = 4,
        /// <summary>
        /// 线的集合体
        /// </summary>
        MultiLineString = 5,
        /// <summary>
        /// 面的集合体
        /// </summary>
        MultiPolygon = 6,
        /// <summary>
        /// 所有元素的集合体
        /// </summary>
        GeometryCollection = 7
    }
}
