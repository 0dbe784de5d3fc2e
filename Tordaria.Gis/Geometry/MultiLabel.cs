/*
 * A geometry collection whose typeLimits name only Label as an allowed item type.
 */
using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
    public class  MultiLabel : GeometryCollection
    {

        public  MultiLabel()
        {
            typeLimits = new Type[] {typeof(Label)};
        }

    }
}
