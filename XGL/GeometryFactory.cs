/*
 * Builds geometry objects from native blobs by reading the type code in a blob's first byte and
 * handing the whole array to the byte-array import of the matching class. It keeps its own private
 * copies of the type codes and names.
 */
using System;

namespace XGL
{
	public class GeometryFactory
	{
		private const short INGR_POINT_GEOMETRY_SHORT = 192;
		private const short INGR_ORIENTED_POINT_GEOMETRY_SHORT = 200;
		private const short INGR_LINE_GEOMETRY_SHORT = 193;
		private const short INGR_POLYLINE_GEOMETRY_SHORT = 194;
		private const short INGR_POLYGON_GEOMETRY_SHORT = 195;
		private const short INGR_BOUNDARY_GEOMETRY_SHORT = 197;
		private const short INGR_COLLECTION_GEOMETRY_SHORT = 198;
		private const short INGR_TEXT_POINT_GEOMETRY_SHORT = 201;
		private const short INGR_ARC_GEOMETRY_SHORT = 202;
		private const short INGR_COMPOSITE_POLYLINE_GEOMETRY_SHORT = 203;
		private const short INGR_COMPOSITE_POLYGON_GEOMETRY_SHORT = 204;

		private const string OGIS_POINT_GEOMETRY_TEXT 				= "POINT";
		private const string OGIS_MULTIPOINT_GEOMETRY_TEXT 				= "MULTIPOINT";
		private const string OGIS_LINESTRING_GEOMETRY_TEXT 					= "LINESTRING";
		private const string OGIS_MULTILINESTRING_GEOMETRY_TEXT 			= "MULTILINESTRING";
		private const string OGIS_POLYGON_GEOMETRY_TEXT 					= "POLYGON";
		private const string OGIS_MULTIPOLYGON_GEOMETRY_TEXT 				= "MULTIPOLYGON";
		private const string OGIS_GEOMETRYCOLLECTION_GEOMETRY_TEXT 			= "GEOMETRYCOLLECTION";

		private const short OGIS_POINT_GEOMETRY_NUM 						= 1;
		private const short OGIS_MULTIPOINT_GEOMETRY_NUM					= 4;
		private const short OGIS_LINESTRING_GEOMETRY_NUM 					= 2;
		private const short OGIS_MULTILINESTRING_GEOMETRY_NUM 				= 5;
		private const short OGIS_POLYGON_GEOMETRY_NUM 						= 3;
		private const short OGIS_MULTIPOLYGON_GEOMETRY_NUM 					= 6;
		private const short OGIS_GEOMETRYCOLLECTION_GEOMETRY_NUM 			= 7;

		/// <summary>
		/// These hold the most recent results; each matched dispatch replaces its field with a new
		/// object, so an instance returned earlier is not reused.
		/// </summary>
		private Point mvarPoint;
		private Polygon mvarPolygon;

		public GeometryFactory()
		{
			mvarPoint = new Point();
			mvarPolygon = new Polygon();
		}

		public System.Object CreateFromWKB(byte[] vData)
		{
			return null;
		}
		/// <summary>
		/// Returns a new Point or Polygon imported from the blob.
		/// </summary>
		public System.Object CreateFromINGRB(byte[] vData)
		{
			System.Object objGeometry;
			// An empty array throws IndexOutOfRangeException here. Only the point code 192 and the
			// polygon code 195 are matched, and any other code returns null; Polygon's import also
			// accepts composite and boundary codes, but those blobs never reach it through this
			// switch.
			switch((short)vData[0])
			{
				case INGR_POINT_GEOMETRY_SHORT:
					mvarPoint = new Point();
					mvarPoint.ImportFromINGRB(vData);
					objGeometry = mvarPoint;
					break;
				case INGR_POLYGON_GEOMETRY_SHORT:
					mvarPolygon = new Polygon();
					mvarPolygon.ImportFromINGRB(vData);
					objGeometry = mvarPolygon;
					break;
				default:
					objGeometry = null;
					break;
			}
			return objGeometry;
		}
	}
}
