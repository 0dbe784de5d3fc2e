using Tordaria.Gis.Geometry;
namespace Tordaria.Gis.Data.WKB
{
    /// <summary>
    /// 可以把Geometry和OGC的Wkb之间的数据进行双向的转换
    /// </summary>
    public interface IGeometryFactory
    {
        /// <summary>
        /// 从WKB(二进制)数据转换到Geometry 
        /// </summary>
        /// <param name="vdata">WKB二进制数据</param>
        /// <returns></returns>
        GeometryBase createGeometry(object vdata);
        /// <summary>
        /// 把Geometry对象转换为Wkb二进制数据
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        object saveGeometry(GeometryBase geometry);
        /// <summary>
        /// Tells whether saveGeometry can encode the given geometry without failing on its type.
        /// </summary>
        bool canSave(GeometryBase geometry);

    }
}
