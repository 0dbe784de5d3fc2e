using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
namespace Tordaria.Gis.DataServices
{
      /// <summary>
    /// converts from specialized storage formats of persistent datasources to OpenGIS 1.1
    /// compliant geometries and  viseversa  converts object implementing OpenGIS spec 1.1
    /// to specialized internal storage formats depended on dialect of  manufacturer/providers
    /// </summary>
    public interface IGeometryFactory
    {
        /// <summary>
        /// attempts to parse spatialData field value and create appropriate geometry object
        /// </summary>
        /// <param name="vdata"></param>
        /// <returns></returns>
        GeometryBase CreateGeometry(object vdata);

        
            /// <summary>
        /// converts given geometry into Database specialized format
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        object SaveGeometry(GeometryBase geometry);
        

        /// <summary>
        /// evaluates if given geometry can be saved back 
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
       bool CanSave(GeometryBase geometry);

    }
    /// <summary>
    /// Reads the geometry stored in one field of a whole data item, picked by field id, whereas
    /// IGeometryFactory works on a single raw field value.
    /// </summary>
    public interface IGeometryConverter
    {
        GeometryBase getGeometry(object dataItem, string idOfGeometryField);
    }
}
