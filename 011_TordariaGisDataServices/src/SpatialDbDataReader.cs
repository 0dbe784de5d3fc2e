using System.Data.Common;


namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// abstract base class for spatialData data readers
    /// </summary>
    public abstract class SpatialDbDataReader : DbDataReader
    {
        /// <summary>
        /// Null until a concrete reader assigns it; the base class only holds it.
        /// </summary>
        protected IGeometryFactory _geometryConverter = null;

        protected SpatialDbDataReader()
        {
             
        }


    }
}
