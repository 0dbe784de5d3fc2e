using System;
using OGC.SFS.Plus;
using System.Runtime.InteropServices;
using System.IO;

namespace GeometryFactory.Ingr
{
	/// <summary>
	/// This class handles conversion between ingrxyz binary format
	///   and supported geometry types. Throws non-fatal Exceptions.
	/// </summary>
	public class ingrGeometryFactory
	{
		// Ingr Feature Guids in Little Endian
		private const string INGR_POINTGEOMETRY_GUID = "0FD2FFC0-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_ORIENTEDPOINTGEOMETRY_GUID = "0FD2FFC8-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_TEXTPOINTGEOMETRY_GUID = "0FD2FFC9-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_LINEGEOMETRY_GUID = "0FD2FFC1-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_POLYLINEGEOMETRY_GUID = "0FD2FFC2-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_POLYGONGEOMETRY_GUID = "0FD2FFC3-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_RECTANGLEGEOMETRY_GUID = "0FD2FFC7-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_BOUNDARYGEOMETRY_GUID = "0FD2FFC5-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_GEOMETRYCOLLECTION_GUID = "0FD2FFC6-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_ARCGEOMETRY_GUID = "0FD2FFCA-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_COMPOSITEPOLYLINEGEOMETRY_GUID = "0FD2FFCB-8CBC-11CF-ABDE-08003601B769";
		private const string INGR_COMPOSITEPOLYGONGEOMETRY_GUID = "0FD2FFCC-8CBC-11CF-ABDE-08003601B769";

		// object shorts
		private const short INGR_POINTGEOMETRY_SHORT = 192;
		/// <summary>
		/// Each short equals the first byte Guid.ToByteArray writes for the matching GUID, because
		/// the first group is stored little-endian. For example, 0FD2FFC0 is written first as 0xC0,
		/// which is 192.
		/// </summary>
		private const short INGR_ORIENTEDPOINTGEOMETRY_SHORT = 200;
		private const short INGR_LINEGEOMETRY_SHORT = 193;
		private const short INGR_POLYLINEGEOMETRY_SHORT = 194;
		private const short INGR_POLYGONGEOMETRY_SHORT = 195;
		private const short INGR_BOUNDARYGEOMETRY_SHORT = 197;
		private const short INGR_COLLECTIONGEOMETRY_SHORT = 198;
		private const short INGR_TEXTPOINTGEOMETRY_SHORT = 201;
		private const short INGR_ARCGEOMETRY_SHORT = 202;
		private const short INGR_COMPOSITEPOLYLINEGEOMETRY_SHORT = 203;
		private const short INGR_COMPOSITEPOLYGONGEOMETRY_SHORT = 204;
		

		/// <summary>
		/// Converts an object of type geometryBase to  a byte[] with IngrXYZ binary representation.
		/// </summary>
		/// <param name="oGeom">A valid geometryBase type.</param>
		/// <returns>IngrXYZ binary or nothing in the case of unsupported geometry type.</returns>
		public byte[] geometryToBinary(geometryBase oGeom)
		{
			// Invalid geometry throws, but a valid geometry of an unhandled type returns null, so
			// callers must check for null.
			if(!oGeom.valid)
				throw(new System.ArgumentException("cannot process invalid geometry"));

			switch(oGeom.type) 
			{
				case(GeometryTypes.Point):
					return pointToBinary((pointGeometry)oGeom);
				case(GeometryTypes.Arc):
					return arcToBinary((arcGeometry)oGeom);
				case(GeometryTypes.LineString):
					return linestringToBinary((lineStringGeometry)oGeom);
				case(GeometryTypes.Path):
					return linestringToBinary((lineStringGeometry)oGeom);
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns linestring as geometry type given ingr binary.
		/// </summary>
		/// <param name="vData">Ingr binary.</param>
		/// <returns>A lineStringGeometry.</returns>
		private geometryBase binaryToLinestring(ref byte[] vData)
		{
			coordList aList;
			lineStringGeometry oGeom = new lineStringGeometry();

			// if Linestring, load coord list
			if (vData[0] == INGR_LINEGEOMETRY_SHORT)
			{
				// A simple line has no vertex count: it always holds exactly two XYZ vertices
				// right after the 16-byte GUID.
				checkCoordCount(vData, 16, 2);
				aList = new coordList(ref vData, 16, 2, Dimensions.XYZ);
			}
			else
			{
				// A polyline needs 20 bytes (16 GUID plus a 4-byte vertex count) before the count
				// at offset 16 can be read.
				checkLength(vData, 20);
				unsafe
				{
					fixed(byte* pointer = &vData[16]) // if polyline, retrieve number of vertices first
					{
						int* intPtr = (int*)pointer;
						// The count comes from the record itself, so it is checked against the
						// buffer before coordList reads that many 24-byte vertices.
						checkCoordCount(vData, 20, *intPtr);
						aList = new coordList(ref vData, 20, *intPtr, Dimensions.XYZ);
					}
				}
			}

			oGeom.coordList = aList;
			return oGeom;
		}

		/// <summary>
		/// Converts a linestring or path to ingrxyz binary.
		/// </summary>
		/// <param name="Linestring"></param>
		/// <returns>ingrxyz representation of linestring</returns>
		private byte[] linestringToBinary(lineStringGeometry Linestring)
		{
			// size of storage is 20 bytes + 24 bytes/coords

			int iSize = 20 + (Linestring.coordList.numCoords * 24);

			// Write guid to beginning of byte array
			System.Guid iGuid = new System.Guid(INGR_POLYLINEGEOMETRY_GUID);

			MemoryStream oMemoryStream = new MemoryStream(iSize);
			BinaryWriter oBinaryWriter = new BinaryWriter(oMemoryStream);

			oMemoryStream.Position = 0;
			oBinaryWriter.Write(iGuid.ToByteArray());
			// The count is written as a 4-byte int, so the vertices start at offset 20, where
			// binaryToLinestring and binaryToPolygon expect them.
			oBinaryWriter.Write(Linestring.coordList.numCoords);
			oBinaryWriter.Write(Linestring.coordList.coords2storage(Dimensions.XYZ));

			return oMemoryStream.GetBuffer();
		}

		/// <summary>
		/// Gets an arc geometry from ingrxyz binary.
		/// </summary>
		/// <param name="vData">ingrxyz binary</param>
		/// <returns>An arcGeometry object</returns>
		private geometryBase binaryToArc(ref byte[] vData)
		{
			// 96 bytes = 16 GUID + 48 for two XYZ points + 24 normal vector + 8 radius. The normal
			// starts at 64 and the radius at 88.
			checkLength(vData, 96);
			arcGeometry oGeom = new arcGeometry();
			oGeom.coordList = new coordList(ref vData, 16, 2, Dimensions.XYZ);
			oGeom.normalVector = new normVector(ref vData, 64);
			unsafe
			{
				fixed(byte* pointer = &vData[88])
				{
					oGeom.radius = *((double*)pointer);
				}
			}
			return oGeom;
		}

		/// <summary>
		/// Converts an arcGeometry to ingrxyz binary.
		/// </summary>
		/// <param name="Arc">Arc geometry</param>
		/// <returns>ingrxyz binary</returns>
		private byte[] arcToBinary(arcGeometry Arc)
		{
			// size is 16 (guid) + 48 (coords) + 24 (normal vec) + 8 (radius)
			int iSize = 16 + 48 + 24 + 8;

			// write guid to start of binary
			System.Guid iGuid = new System.Guid(INGR_ARCGEOMETRY_GUID);

			MemoryStream oMemoryStream = new MemoryStream(iSize);
			BinaryWriter oBinaryWriter = new BinaryWriter(oMemoryStream);

			oMemoryStream.Position = 0;
			oBinaryWriter.Write(iGuid.ToByteArray());
			oBinaryWriter.Write(Arc.coordList.coords2storage(Dimensions.XYZ));
			oBinaryWriter.Write((double)Arc.normalVector.I);
			oBinaryWriter.Write((double)Arc.normalVector.J);
			oBinaryWriter.Write((double)Arc.normalVector.K);
			oBinaryWriter.Write(Arc.radius);

			return oMemoryStream.GetBuffer();
		}

		private geometryBase binaryToText(ref byte[] vData)
		{
			// The fixed text header covers origin 16-39, rotation 40-47, normal 48-71, encoding
			// flag 74, alignment 75 and text length 76-79. The label bytes start at 81.
			checkLength(vData, 80);
			textGeometry oGeom = new textGeometry();
			coordList origin = new coordList(ref vData, 16, 1, Dimensions.XYZ); // pull point out of first part of buffer
			oGeom.origin = origin;

			unsafe
			{
				fixed(byte* pointer = &vData[40])
				{
					double *doublePtr = (double*)pointer;
					oGeom.rotation = *doublePtr;
				}
			}

			int iTextLength;
			
			unsafe
			{
				fixed(byte* pointer = &vData[76])
				{
					int *intPtr = (int *)pointer;
					iTextLength = *intPtr;
				}
			}

			oGeom.normalVector = new normVector(ref vData, 48);
			oGeom.textAlignment = (textGeometry.textAlignments)vData[75];


			System.Text.Encoding oEnc;

			// A flag of 1 selects the system default code page. Any other value is read as UTF-16.
			if(vData[74] == 1)
				oEnc = System.Text.Encoding.Default;
			else
				oEnc = System.Text.Encoding.Unicode;

			// The stored length is checked before GetString so that a bad record raises this
			// class's ArgumentException rather than an out-of-range error.
			if(iTextLength < 0 || iTextLength > vData.Length - 81)
				throw(new System.ArgumentException("text length exceeds geometry binary"));
		
			oGeom.label = oEnc.GetString(vData, 81, iTextLength);

			return oGeom;	
		}

		private byte[] textToBinary(textGeometry Text)
		{
			// 80 bytes of fixed data + # bytes of string
			int iSize = 80 + Text.label.Length;

			// write guid to start of binary
			System.Guid iGuid = new System.Guid(INGR_TEXTPOINTGEOMETRY_GUID);

			MemoryStream oMemoryStream = new MemoryStream(iSize);
			BinaryWriter oBinaryWriter = new BinaryWriter(oMemoryStream);

			oMemoryStream.Position = 0;
			oBinaryWriter.Write(iGuid.ToByteArray());
			oBinaryWriter.Write(Text.origin.coords2storage(Dimensions.XYZ));
			oBinaryWriter.Write(Text.rotation);
			oBinaryWriter.Write((double)Text.normalVector.I);
			oBinaryWriter.Write((double)Text.normalVector.J);
			oBinaryWriter.Write((double)Text.normalVector.K);

			return oMemoryStream.GetBuffer();
		}

		/// <summary>
		/// Converts ingrxyz binary into a polygon.
		/// </summary>
		/// <param name="vData">ingrxyz binary</param>
		/// <returns>lineRingGeometry object</returns>
		private geometryBase binaryToPolygon(ref byte[] vData)
		{
			coordList aList;
			lineRingGeometry oGeom = new lineRingGeometry();

			// retrieve number of vertices first
			checkLength(vData, 20);
			unsafe
			{
				fixed(byte* pointer = &vData[16])
				{
					int* intPtr = (int*)pointer;
					checkCoordCount(vData, 20, *intPtr);
					aList = new coordList(ref vData, 20, *intPtr, Dimensions.XYZ);
				}
			}

			oGeom.coordList = aList;
			return oGeom;
		}

		/// <summary>
		/// Converts a lineRingGeometry to IngrXYZ binary.
		/// </summary>
		/// <param name="Polygon">A lineRingGeometry object</param>
		/// <returns>IngrXYZ binary</returns>
		private byte[] polygonToBinary(lineRingGeometry Polygon)
		{
			// size of storage is 20 bytes + 24 bytes/coords
			int iSize = 20 + (Polygon.coordList.numCoords * 24);

			// Write guid to beginning of byte array
			System.Guid iGuid = new System.Guid(INGR_POLYGONGEOMETRY_GUID);

			MemoryStream oMemoryStream = new MemoryStream(iSize);
			BinaryWriter oBinaryWriter = new BinaryWriter(oMemoryStream);

			oMemoryStream.Position = 0;
			oBinaryWriter.Write(iGuid.ToByteArray());
			oBinaryWriter.Write(Polygon.coordList.numCoords);
			oBinaryWriter.Write(Polygon.coordList.coords2storage(Dimensions.XYZ));
            
			return oMemoryStream.GetBuffer();
		}

		/// <summary>
		/// Converts ingrxyz binary into a point if recognized.
		/// </summary>
		/// <param name="vData">ingrxyz binary</param>
		/// <returns>new pointGeometry object</returns>
		private geometryBase binaryToPoint(ref byte[] vData)
		{
			// At least 40 bytes are required: a 16-byte GUID plus one 24-byte XYZ vertex.
			checkCoordCount(vData, 16, 1);
			pointGeometry oGeom = new pointGeometry();
			coordList ingrList = new coordList(ref vData, 16, 1, Dimensions.XYZ); // pull point out of first part of buffer
			oGeom.origin = ingrList;

			if(vData[0] == INGR_ORIENTEDPOINTGEOMETRY_SHORT)
			{
				// An oriented point adds the frame vector after the vertex, and the two doubles at
				// 40 and 48 must be present.
				checkLength(vData, 56);
				unsafe
				{
					fixed(byte* pointer = &vData[40])
					{
						double* doublePtr = (double*)pointer;

						// determine angle
						if(*doublePtr == 0)
						{
							oGeom.rotation = 90; 

							if(*(doublePtr + 1) == 0) // 90 if starting angle or 0 if no angle
								oGeom.rotation = 0;
							else if(*(doublePtr + 1) < 0)
								oGeom.rotation = 270;
						}
						else
						{
							// atan(opposite/adjacent) for rotation
							oGeom.rotation = Math.Atan(*(doublePtr + 1) / *doublePtr) * 180 / Math.PI; 

							// pi radians or 180 degrees counter clockwise if opposite (x cordinate) is -
							if(*doublePtr-- < 0)
								oGeom.rotation += 180;
						}
					}
				}
			}

			return oGeom;
		}

		/// <summary>
		/// Converts a pointGeometry object into IngrXYZ binary.
		/// </summary>
		/// <param name="Point">A pointGeometry object.</param>
		/// <returns>A byte[] containing IngrXYZ binary, not including _Cell_ layer info.</returns>
		private byte[] pointToBinary(pointGeometry Point)
		{
			// size is 16 (guid) + 24 (vertex), plus 24 (frame unit vector) if rotated
			int iSize;

			// default guid to regular point
			System.Guid iGuid = new System.Guid(INGR_POINTGEOMETRY_GUID);

			// check point for rotation
			if(Point.rotation == 0)	// no rotation & use regular point guid 
				iSize = 40;
			else // rotated & use oriented point guid
			{
				// 64 bytes = 16 GUID + 24 vertex + 24 frame vector (cos, sin, 0).
				iSize = 64;
				iGuid = new System.Guid(INGR_ORIENTEDPOINTGEOMETRY_GUID);
			}

			MemoryStream oMemoryStream = new MemoryStream(iSize);
			BinaryWriter oBinaryWriter = new BinaryWriter(oMemoryStream);

			oMemoryStream.Position = 0;
			oBinaryWriter.Write(iGuid.ToByteArray());
			oBinaryWriter.Write(Point.origin.coords2storage(Dimensions.XYZ));

			if(Point.rotation != 0) // rotated point has a rotation matrix associated with the origin
			{
				// The constant is pi/180, which converts degrees to radians. For example, a
				// rotation of 90 writes the vector (0, 1, 0).
				oBinaryWriter.Write((double)Math.Cos(Point.rotation * 0.017453292519943295)); // using cos & sin calculated from degrees
				oBinaryWriter.Write((double)Math.Sin(Point.rotation * 0.017453292519943295));
				oBinaryWriter.Write((double)0);
			}

			return oMemoryStream.GetBuffer();
		}

		private static void checkLength(byte[] vData, int iLength)
		{
			if(vData == null || vData.Length < iLength)
				throw(new System.ArgumentException("geometry binary is too short"));
		}

		private static void checkCoordCount(byte[] vData, int iOffset, int iCount)
		{
			// The sizes are computed in long so that a huge count read from the buffer cannot
			// overflow int and slip past the check.
			if(iCount < 0 || (long)iOffset + (long)iCount * 24 > vData.Length)
				throw(new System.ArgumentException("vertex count exceeds geometry binary"));
		}
	}
}
