/*
 * Geometry type codes for well-known text, numbered like the binary ones from Point at 1 up to
 * GeometryCollection at 7.
 */
using System;
using System.Data.SqlTypes;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices.WKT
{
    public enum WKTGeometryType
    {
        Point = 1,
        LineString,
        Polygon,
        MultiPoint,
        MultiLineString,
        MultiPolygon,
        GeometryCollection
    }
}
