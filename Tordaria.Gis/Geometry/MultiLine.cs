using System;

namespace Tordaria.Gis.Geometry
{
    /// <summary>
    /// Summary description for MultiLine.
    /// </summary>
    public class MultiLine : GeometryCollection
    {
        public MultiLine()
        {
            // Arcs, line strings and paths may be members; areas may not.
            typeLimits = new Type[] { typeof(Arc), typeof(LineString), typeof(Path)};
        }
    }
}
