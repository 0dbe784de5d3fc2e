/*
 * Bundles the coordinate system library and the transform library under one object.
 */
using Tordaria.Gis.Support;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis
{
   public class GisLibraries
   {
      /// <summary>
      /// Both libraries start empty, so neither property is null after construction.
      /// </summary>
      public GisLibraries()
      {
         SRSLibrary = new CoordinateSystemLibrary();
         SRSTransformLibrary = new SRSTransformLibrary();
      }

      public CoordinateSystemLibrary SRSLibrary{ get; set; }
      public SRSTransformLibrary SRSTransformLibrary { get; set; }
   }
}
