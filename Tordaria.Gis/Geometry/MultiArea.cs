/*
 * A geometry collection whose typeLimits names LineRing, PathRing and Polygon as the accepted
 * member types.
 */
using System;

namespace Tordaria.Gis.Geometry
{
    /// <summary>
    /// Summary description for MultiArea. 
    /// </summary>
    public class MultiArea : GeometryCollection
    {
        public MultiArea()
        {
            typeLimits = new Type[] { typeof(LineRing) , 
                                         typeof(PathRing) , 
                                         typeof(Polygon) };

        }

    }
}
