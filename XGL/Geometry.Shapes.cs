/*
 * Abstract base for the shapes: it holds the numeric type codes of the WKB standard and of the
 * native blobs, the type names, and the state the subclasses share. Subclasses that parse input
 * create oIMStream with its reader and writer, fill in the coordinates, and then set bIsEmpty and
 * lDimension. Envelope results come back in the shared ten-element dEnvelope array, so a later
 * call on the same object overwrites what an earlier call returned.
 */
using System;
using System.IO;

using XGL;

namespace XGL
{
	public abstract class Geometry
	{
		
		/// <summary>
		/// WKB geometry type numbers written after the byte-order byte, for example 1 for a point
		/// and 3 for a polygon.
		/// </summary>
		protected const int OGIS_POINT_GEOMETRY_NUM 						= 1;
		protected const int OGIS_MULTIPOINT_GEOMETRY_NUM					= 4;
		protected const int OGIS_LINESTRING_GEOMETRY_NUM 					= 2;
		protected const int OGIS_MULTILINESTRING_GEOMETRY_NUM 				= 5;
		protected const int OGIS_POLYGON_GEOMETRY_NUM 						= 3;
		protected const int OGIS_MULTIPOLYGON_GEOMETRY_NUM 					= 6;
		protected const int OGIS_GEOMETRYCOLLECTION_GEOMETRY_NUM 			= 7;


		/// <summary>
		/// Type codes found in the first byte of a native blob; GeometryFactory, Polygon and
		/// PathRing dispatch on them.
		/// </summary>
		protected const short INGR_POINT_GEOMETRY_SHORT 					= 192;
		protected const short INGR_ORIENTED_POINT_GEOMETRY_SHORT			= 200;
		protected const short INGR_LINE_GEOMETRY_SHORT					 	= 193;
        protected const short INGR_POLYLINE_GEOMETRY_SHORT					= 194;
        protected const short INGR_POLYGON_GEOMETRY_SHORT 					= 195;
        protected const short INGR_BOUNDARY_GEOMETRY_SHORT 					= 197;
        protected const short INGR_COLLECTION_GEOMETRY_SHORT 				= 198;
        protected const short INGR_TEXT_POINT_GEOMETRY_SHORT 				= 201;
		protected const short INGR_ARC_GEOMETRY_SHORT 						= 202;
		protected const short INGR_COMPOSITE_POLYLINE_GEOMETRY_SHORT 		= 203;
		protected const short INGR_COMPOSITE_POLYGON_GEOMETRY_SHORT 		= 204;

		/// <summary>
		/// GUIDs heading native blobs; the first byte each writes is the type code above.
		/// </summary>
		protected const string INGR_POINT_GEOMETRY_GUID 					= "0FD2FFC0-8CBC-11CF-ABDE-08003601B769";
		protected const string INGR_ORIENTED_POINT_GEOMETRY_GUID			= "0FD2FFC8-8CBC-11CF-ABDE-08003601B769";
		protected const string INGR_POLYGON_GEOMETRY_GUID 					= "0FD2FFC3-8CBC-11CF-ABDE-08003601B769";


		/// <summary>
		/// Names returned by GeometryType, each set by a subclass constructor.
		/// </summary>
		protected const string XGL_POINT_GEOMETRY_TEXT 						= "POINT";
		protected const string XGL_ORIENTEDPOINT_GEOMETRY_TEXT				= "ORIENTEDPOINT";
		protected const string XGL_MULTIPOINT_GEOMETRY_TEXT 				= "MULTIPOINT";
		protected const string XGL_LINESTRING_GEOMETRY_TEXT 				= "LINESTRING";
		protected const string XGL_PATH_GEOMETRY_TEXT 						= "PATH";
		protected const string XGL_MULTILINESTRING_GEOMETRY_TEXT 			= "MULTILINESTRING";
		protected const string XGL_POLYGON_GEOMETRY_TEXT 					= "POLYGON";
		protected const string XGL_LINEARRING_GEOMETRY_TEXT 				= "LINEARRING";
		protected const string XGL_PATHRING_GEOMETRY_TEXT 					= "PATHRING";
		protected const string XGL_MULTIPOLYGON_GEOMETRY_TEXT 				= "MULTIPOLYGON";
		protected const string XGL_GEOMETRYCOLLECTION_GEOMETRY_TEXT 		= "GEOMETRYCOLLECTION";
		protected const string XGL_ARC_GEOMETRY_TEXT 						= "ARC";
		protected const string XGL_TEXT_GEOMETRY_TEXT 						= "TEXTGEOMETRY";

		protected Guid 			gGeomGUID;

		protected MemoryStream 		oIMStream;
		protected BinaryReader		mBReader;
		protected BinaryWriter		mBWriter;

		public abstract double[] 	Envelope();
		public abstract byte[] 	ExportToWKB();
		public abstract byte[] 	ExportToINGRB();
		public abstract void 		ImportFromWKB(byte[] vdata);
		public abstract void 		ImportFromWKB(BinaryReader vdata);
		public abstract void 		ImportFromINGRB(byte[] vdata);
		public abstract void 		ImportFromINGRB(BinaryReader vdata);

		protected double  DEFAULT_Z			= 0;
		
		/// <summary>
		/// Stays true until an import completes; LinearRing.NumPoints reports 0 while it is set.
		/// </summary>
		protected bool	bIsEmpty			= true;
		/// <summary>
		/// Set to 2 by WKB imports and to 3 by native imports in the subclasses that read
		/// coordinates.
		/// </summary>
		protected short lDimension			= 2;
			
		protected string sGeometryType		= "";

        /// <summary>
        /// Five x,y pairs tracing a closed rectangle; the fifth corner repeats the first.
        /// </summary>
        protected double[] dEnvelope		= new double[10];

		public Geometry()
		{
		}
		public bool IsEmpty
		{
			get
			{
				return bIsEmpty;
			}
			
		}
		public short Dimension
		{
			get
			{
				return lDimension;
			}
			
		}
		public string GeometryType
		{
			get
			{
				return sGeometryType;
			}
			
		}
   }
}
