namespace Tordaria.Gis.DataServices
{
   /// <summary>
   /// These values must match the case labels in SpatialDbConnection.GetSpatialSchema exactly;
   /// FEATURES and FEATURES_INFO reach the same handler.
   /// </summary>
   public static class SpatialSchemaTables
    {
       /// <summary>
       /// ORDBMS - spatialData dictionary  "Features" metadata table alias
       /// </summary>
        public const string Features = "FEATURES";
       /// <summary>
       /// ORDBMS - spatialData dictionary  "FeaturesInfo" metadata table alias - the same as invoking "Features"
       /// </summary>
        public const string FeaturesInfo = "FEATURES_INFO";
       /// <summary>
       /// ORDBMS - spatialData dictionary  "CoordinateSystemsInfo" metadata table alias
       /// </summary>
        public const string CoordinateSystemsInfo = "COORDINATE_SYSTEMS";
       /// <summary>
       /// ORDBMS - spatialData dictionary  "Fields" metadata table alias
       /// </summary>
        public const string Fields = "FIELDS";
       /// <summary>
       /// ORDBMS - spatialData dictionary  "SpatialIndexes" metadata table alias
       /// </summary>
        public const string SpatialIndexes = "SPATIAL_INDEXES";
       /// <summary>
       /// ORDBMS - spatialData dictionary  "SpatialTileIndexesInfo" metadata table alias
       /// </summary>
        public const string SpatialTileIndexesInfo = "SPATIAL_TILE_INDEXES_INFO";
       /// <summary>
       /// ORDBMS - spatialData dictionary  "SpatialQTreeIndexesInfo" metadata table alias
       /// </summary>
        public const string SpatialQTreeIndexesInfo = "SPATIAL_QTREE_INDEXES_INFO";

  
   }
}
