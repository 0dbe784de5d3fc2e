/*
 * Internal list of geometry kinds used by the GDO data services, from points and text to arcs,
 * rectangles and referenced images.
 */
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices.GDO
{
    internal enum GeometryType
    {
        Point, OrientedPoint, Text, Line, Polyline, CompositePolyline, Polygon, Boundary,
        CompositePolygon, Collection, Arc, Rectangle, SpatialReferencedImage
    }
}
