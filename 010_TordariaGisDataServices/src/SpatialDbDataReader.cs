/*
 * Abstract DbDataReader base that keeps a protected geometry factory field for subclasses.
 */
using System.Data.Common;


using Tordaria.Gis.GeometryFactoryBase;


namespace Tordaria.Gis.DataServices
{
    public abstract class SpatialDbDataReader : DbDataReader
    {
        protected IGeometryFactory _geometryConverter;
        protected SpatialDbDataReader() { }
    }
}
