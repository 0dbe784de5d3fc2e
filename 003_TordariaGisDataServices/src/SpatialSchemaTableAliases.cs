/*
 * Gathers the upper-case names of five spatial schema tables as shared read-only strings.
 */
namespace Tordaria.Gis.DataServices
{
    public static class SpatialSchemaTableAliases
    {
        /// <summary>
        /// Readonly, not const, so callers read these values at run time.
        /// </summary>
        public static readonly string Features = "FEATURES";
        public static readonly string Features_Info = "FEATURES_INFO";
        public static readonly string Catalogs = "CATALOGS";
        public static readonly string CoordinateSystems = "COORDINATE_SYSTEMS";
        public static readonly string Fields = "FIELDS";
    }
}
