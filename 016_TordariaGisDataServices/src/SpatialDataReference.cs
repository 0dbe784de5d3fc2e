/*
 * Defines a string-keyed bounding-box map and named spatial index-type strings.
 */
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices
{
    public class SpatialFilterSet : System.Collections.Generic.Dictionary<string, BoundingBox>
    {
    }
    /// <summary>
    /// These are static readonly fields, not const, so they can't be used as switch case labels;
    /// each value matches its field name.
    /// </summary>
    public static class SpatialIndexType
    {
        public static readonly string None = "None";
        public static readonly string BoundingBoxIndex = "BoundingBoxIndex";
        public static readonly string QuadTreeIndex = "QuadTreeIndex";
        public static readonly string RangeTreeIndex = "RangeTreeIndex";
        public static readonly string TileIndex = "TileIndex";
        public static readonly string TileAndBoundsIndex = "TileAndBoundsIndex";
    }

}
