  
/*
 * Defines thirteen internal named constants, numbered implicitly from zero in declaration order.
 */
namespace Tordaria.Gis.DataServices.GDO
{
  internal enum GeometryType
  {
     /// <summary>
     /// Point is zero, so it is the default; reordering members renumbers them.
     /// </summary>
     Point,
     OrientedPoint,
     Text,
     Line,
     Polyline,
     CompositePolyline,
     Polygon,
     Boundary,
     CompositePolygon,
     Collection,
     Arc,
     Rectangle,
     SpatialReferencedImage
  }
}
