/*
 * Declares the contract for extracting a geometry from a data item.
 */
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.DataServices
{
    public interface IGeometryConverter
    {
        GeometryBase GetGeometry(object dataItem, string idOfGeometryField);
    }
}
