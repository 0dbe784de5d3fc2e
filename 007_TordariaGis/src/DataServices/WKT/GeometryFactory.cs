using System;
using System.Data.SqlTypes;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices.WKT
{
    public interface IGeometryFactory
    {
        /// <summary>
        /// The ref overload lets the implementation replace the caller's input value.
        /// </summary>
        GeometryBase CreateGeometry(ref object vdata);
        GeometryBase CreateGeometry(object vdata);
        Object SaveGeometry(GeometryBase geometry);
        bool CanSave(GeometryBase geometry);
    }
    /// <summary>
    /// Numbered like the binary type codes, 1 to 7, so the same value maps to the same kind in both
    /// formats.
    /// </summary>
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
