namespace Tordaria.Gis.RenderingServices.PlanarBase {
   using Tordaria.Gis.ReferenceSystemServices;
   using Tordaria.Gis.ReferenceSystemServices.Transformations;

   /// <summary>
   /// Provides transformations from data source coordinate systems to the map coordinate system
   /// </summary>
   public class SRSTransformCache {
      #region members
      /// <summary>
      /// reference map to transform to
      /// </summary>
      protected MapBase _map;
      /// <summary>
      /// Cache
      /// </summary>
      protected TransformList _cache;
      #endregion
      #region c'tor
      /// <summary>
      /// Only this constructor creates the list, and the public constructor chains to it, so _cache
      /// is never null.
      /// </summary>
      protected SRSTransformCache() {
         _cache = new TransformList();
      }
      /// <summary>
      /// Basic constructor
      /// </summary>
      /// <param name="map">map</param>
      public SRSTransformCache(MapBase map):this(){
         _map = map;
      }
      #endregion
        /// <summary>
        /// Retrieves a transformation from a srs to a map
        /// </summary>
        /// <param name="dataSourceCS">a srs</param>
        /// <param name="getInverseTransform">if true, the inverse transformation is requested</param>
        /// <returns>transform from data source cs to map cs</returns>
        public SRSTransform GetTransform(CoordinateSystem dataSourceCS, bool getInverseTransform)
        {
            return DocumentService.Document.Transforms.GetTransform(dataSourceCS, _map.ProjectedCoordinateSystem, getInverseTransform);
        }
   }
}
