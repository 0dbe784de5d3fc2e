using System.Linq;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// An interface for geometry converters that are able to resolve geometries
    /// from data set record id based on external metadata
    /// </summary>
    public interface IGeometryConverter
    {
        /// <summary>
        /// Builds a geometry from one data record, reading the field named by idOfGeometryField.
        /// </summary>
        GeometryBase GetGeometry(object dataItem, string idOfGeometryField);
    }
}
