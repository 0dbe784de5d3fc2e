/*
 * Table alias names accepted by SpatialDbConnection.GetSpatialSchema, which runs the matching
 * schema query for each alias; any other string there throws ArgumentException.
 */
namespace Tordaria.Gis.DataServices
{
    public static class SpatialSchemaTables
    {
        public const string Features = "FEATURES";
        public const string FeaturesInfo = "FEATURES_INFO";
        public const string CoordinateSystemsInfo = "COORDINATE_SYSTEMS";
        public const string Fields = "FIELDS";
        public const string SpatialIndexes = "SPATIAL_INDEXES";
        public const string SpatialTileIndexesInfo = "SPATIAL_TILE_INDEXES_INFO";
        public const string SpatialQTreeIndexesInfo = "SPATIAL_QTREE_INDEXES_INFO";
    }
}
