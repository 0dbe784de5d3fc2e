using System;
using System.IO;

namespace XGL
{
	public class ingrGeometryFactory
	{
		/* Geometries IDs */
		private const short INGR_POINTGEOMETRY_SHORT            = 192;  // Known as ingrPointGeometry
		private const short INGR_ORIENTEDPOINTGEOMETRY_SHORT    = 200;  // Known as ingrOrientedPointGeometry
		private const short INGR_LINEGEOMETRY_SHORT             = 193;  // Known as ingrLineGeometry
		private const short INGR_POLYLINEGEOMETRY_SHORT         = 194;  // Known as ingrPolylineGeometry
		private const short INGR_POLYGONGEOMETRY_SHORT          = 195;  // Known as ingrPolygonGeometry
		private const short INGR_BOUNDARYGEOMETRY_SHORT         = 197;  // Known as ingrBoundaryGeometry
		private const short INGR_COLLECTIONGEOMETRY_SHORT       = 198;  // Known as ingrGeometryCollection (Not used by GSX)
		private const short INGR_TEXTPOINTGEOMETRY_SHORT        = 201;  // Known as ingrTextPointGeometry
		private const short INGR_ARCGEOMETRY_SHORT              = 202;  // Known as ingrArcGeometry
		private const short INGR_COMPOSITEPOLYLINEGEOMETRY_SHORT= 203;  // Known as ingrCompositePolylineGeometry
		private const short INGR_COMPOSITEPOLYGONGEOMETRY_SHORT = 204;  // Known as ingrCompositePolygonGeometry
		/* Geometries GUIDs */
		private const System.String INGR_POINTGEOMETRY_GUID = "0FD2FFC0-8CBC-11CF-ABDE-08003601B769";                //ingrPointGeometry's GUID
		private const System.String INGR_ORIENTEDPOINTGEOMETRY_GUID = "0FD2FFC8-8CBC-11CF-ABDE-08003601B769";        //ingrOrientedPointGeometry's GUID
		private const System.String INGR_TEXTPOINTGEOMETRY_GUID = "0FD2FFC9-8CBC-11CF-ABDE-08003601B769";             //ingrTextPointGeometry's GUID
		private const System.String INGR_LINEGEOMETRY_GUID = "0FD2FFC1-8CBC-11CF-ABDE-08003601B769";                 //ingrLineGeometry's GUID
		private const System.String INGR_POLYLINEGEOMETRY_GUID = "0FD2FFC2-8CBC-11CF-ABDE-08003601B769";             //ingrPolylineGeometry's GUID
		private const System.String INGR_POLYGONGEOMETRY_GUID = "0FD2FFC3-8CBC-11CF-ABDE-08003601B769";              //ingrPolygonGeometry's GUID
		private const System.String INGR_RECTANGLEGEOMETRY_GUID = "0FD2FFC7-8CBC-11CF-ABDE-08003601B769";            //ingrRectangleGeometry's GUID
		private const System.String INGR_BOUNDARYGEOMETRY_GUID = "0FD2FFC5-8CBC-11CF-ABDE-08003601B769";             //ingrBoundaryGeometry's GUID
		private const System.String INGR_GEOMETRYCOLLECTION_GUID = "0FD2FFC6-8CBC-11CF-ABDE-08003601B769";           //ingrGeometryCollection's GUID
		private const System.String INGR_ARCGEOMETRY_GUID = "0FD2FFCA-8CBC-11CF-ABDE-08003601B769";                  //ingrArcGeometry's GUID
		private const System.String INGR_COMPOSITEPOLYLINEGEOMETRY_GUID = "0FD2FFCB-8CBC-11CF-ABDE-08003601B769";    //ingrCompositePolylineGeometry's GUID
		private const System.String INGR_COMPOSITEPOLYGONGEOMETRY_GUID = "0FD2FFCC-8CBC-11CF-ABDE-08003601B769";     //ingrCompositePolygonGeometry's GUID

		// transform a geometry into an array of bytes compatible with the Ingr format
		public byte[] geometryToBinary(geometry oGeom)
		{
			switch (oGeom.type)
			{
				case GeometryType.POINT_GEOMETRY:
					return PointToBinary((pointGeometry)oGeom);
				default:
					return null;
			}
		}

		// Transform an array of bytes into a geometry
		internal unsafe geometry binaryToPoint(ref byte[] vData)
		{
			pointGeometry gPoint = new pointGeometry();
			// The 3D coordinates start at byte 16, straight after the 16-byte GUID, and are read
			// in place from vData rather than copied.
			coordList coords = new coordList(ref vData, 16, 1, coordList.dimensions.dim3D);
			gPoint.origin = coords;

			double* dOffset;
			// Only the first GUID byte is compared, so the oriented form is told apart from the
			// plain point by that single byte.
			if (vData[0] == INGR_ORIENTEDPOINTGEOMETRY_SHORT)
			{
				// The cosine/sine pair follows the GUID (16 bytes) and the three coordinates (24
				// bytes), so it starts at byte 40.
				fixed (byte* sSeq2D = &vData[40])
				{
					dOffset = (double*)sSeq2D;
					// With a zero cosine the angle is 90 degrees, or 270 with a negative sine; if
					// the sine is also zero there is no orientation and rotation stays 0.
					if (*dOffset == 0)
					{
						gPoint.rotation = 90;
						    dOffset = dOffset + 1;
						if (*dOffset == 0) gPoint.rotation = 0;
						else if (*dOffset < 0) gPoint.rotation = 270;
					}
					else
					{
						// Atan only covers -90..90, so a negative cosine adds 180 to reach the
						// other half-plane, e.g. cos=-1, sin=0 gives 180.
						gPoint.rotation = System.Math.Atan((*(dOffset + 1)) / (*dOffset));
						gPoint.rotation = gPoint.rotation * 180 / System.Math.PI;
						if (*dOffset < 0) gPoint.rotation = gPoint.rotation + 180;
					}
				}
			}

			return gPoint;
		}

		// Transfomr a point into a byte array
		private byte[] PointToBinary(pointGeometry Point)
		{
			int lSize; System.Guid geomGUID;

			// A zero rotation writes the plain point layout of 40 bytes; any other value adds
			// three doubles for 64 bytes.
			if (Point.rotation == 0)
			{
				lSize = 40;
				geomGUID = new Guid(INGR_POINTGEOMETRY_GUID);
			}
			else
			{
				lSize = 64;
				geomGUID = new Guid(INGR_ORIENTEDPOINTGEOMETRY_GUID);
			}

			System.IO.MemoryStream sBinaryStream = new System.IO.MemoryStream(lSize);
			System.IO.BinaryWriter sBinaryWriter = new System.IO.BinaryWriter(sBinaryStream);
			sBinaryStream.Position = 0;
			sBinaryWriter.Write(geomGUID.ToByteArray());
			// Storage is always 3D, so a 2D origin is padded with a zero Z before writing.
			sBinaryWriter.Write(Point.origin.coords2storage(coordList.dimensions.dim3D));

			if (Point.rotation != 0)
			{
				sBinaryWriter.Write((double)System.Math.Cos(Point.rotation * (System.Math.PI / 180)));
				sBinaryWriter.Write((double)System.Math.Sin(Point.rotation * (System.Math.PI / 180)));
				sBinaryWriter.Write((double)0);
			}
			// GetBuffer returns the stream's whole backing array, whose length is the capacity
			// given above rather than the bytes written.
			return sBinaryStream.GetBuffer();
		}
	}
}
