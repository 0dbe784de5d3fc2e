/*
 * Abstract DbDataReader base holding an IGeometryFactory for derived readers' geometry conversion.
 */
using System.Data.Common;

namespace Tordaria.Gis.DataServices
{
    public abstract class SpatialDbDataReader : DbDataReader
    {
        protected IGeometryFactory _geometryConverter;

        protected SpatialDbDataReader() : base()
        {
        }

    }
}
