using Tordaria.Gis.Geometry.Support;
using System.Collections.Generic;


namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// named collection of bounding box spatial filters
    /// </summary>
    public class SpatialFilterSet : Dictionary<string, BoundingBox>
    {
    }

}
