using System;
namespace Tordaria.Gis.Geometry
{
    /// <summary>
    /// Summary description for MultiPoint.
    /// </summary>
    public class MultiPoint : GeometryCollection
    {
        public MultiPoint()
        {
            // Only Point members pass this collection's type limits.
            typeLimits = new Type[] { typeof(Point) };
        }
    }
}
