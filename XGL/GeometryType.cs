/*
 * Numbers the geometry kinds that geometry.type reports; the arc and text kinds are marked
 * proprietary.
 */
namespace XGL
{
	public enum GeometryType
	{
		POINT_GEOMETRY = 1,
		MULTIPOINT_GEOMETRY = 50,
		POLYLINE_GEOMETRY = 2,
		LINESTRING_GEOMETRY = 21,
		PATH_GEOMETRY = 22,
		MULTIPOLYLINE_GEOMETRY = 51,
		POLYGON_GEOMETRY = 3,
		LINEARRING_GEOMETRY = 31,
		PATHRING_GEOMETRY = 32,
		MULTIPOLYGON_GEOMETRY = 52,
		GEOMETRYCOLLECTION_GEOMETRY = 5,

		// proprietary
		ARC_GEOMETRY = 20,
		TEXT_GEOMETRY = 4
	}
}
