using System;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// Converts between untyped stored values and GeometryBase objects, both directions.
    /// </summary>
    public interface IGeometryFactory
    {
        GeometryBase createGeometry(object vdata);
        Object saveGeometry(GeometryBase geometry);
        bool canSave(GeometryBase geometry);
    }
}
