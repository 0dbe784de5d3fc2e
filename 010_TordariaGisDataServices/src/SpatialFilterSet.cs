using System.Collections.Generic;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices
{
    //This file contains the filter sets required for certain operations could be expanded over time
    public class SpatialFilterSet : Dictionary<string, BoundingBox>
    {
        /// <summary>
        /// Keys are filter names; duplicate names throw on Add, while the indexer replaces the box.
        /// </summary>
        public SpatialFilterSet() : base() { }
    }
}
