/*
 * Geometry type codes for well-known binary, with Point at 1 counting up to GeometryCollection at
 * 7, and the two byte order flag values 0 and 1.
 */
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.DataServices;

namespace Tordaria.Gis.DataServices.WKB
{
    public enum WKBGeometryTypes
    {
        Point = 1,
        LineString  ,
        Polygon     ,
        MultiPoint  ,
        MultiLineString,
        MultiPolygon,
        GeometryCollection
    }
    public enum ByteOrder
    {
        BigIndian = 0,
        LittleIndian = 1
    }
}
