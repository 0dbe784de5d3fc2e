namespace Tordaria.Gis.DataServices.SHP
{
    /// <summary>
    /// ESRI Shape Types
    /// </summary>
    public enum ShapeGeometryTypes
    {
        NullShape = 0,
        /// <summary>
        /// Z codes end in 1x and M codes in 2x; the readers check these exact values.
        /// </summary>
        Point = 1, PointZ = 11, PointM = 21,
        LineString = 3, LineStringZ = 13, LineStringM = 23,
        Polygon = 5, PolygonZ = 15, PolygonM = 25,  // Surface
        Multipoint = 8, MultiPointZ = 18, MultiPointM = 28,
        MultiPatch = 31,                            // Not yet supported
    }
}
