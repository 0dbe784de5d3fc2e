using System;
using System.IO;
using System.Text;
using System.Collections.Generic;


using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Path = Tordaria.Gis.Geometry.Path;


namespace Tordaria.Gis.DataServices.GDO
{
	/// <summary>
	/// Creates geometry objects from native datasource data. Encapsulates the
	/// native geometry representation of datasources into geometry objects.
	/// </summary>
	public partial class GeometryFactory : IGeometryFactory
	{
		private static Dictionary<GeometryType, Guid> getGuid;	// To store into de DataSource
		private static Dictionary<Guid, CreateGeometryFn> storageToGeometry;
		private static Dictionary<Type, SaveGeometryFn> geometryToStorage;
		/// <summary>
		/// arrayOffset is where this geometry's 16-byte type GUID starts in the blob; memberOf is
		/// the type of the enclosing geometry, or null at the top level.
		/// </summary>
		private delegate GeometryBase CreateGeometryFn(byte[] geomBlob, int arrayOffset, Type memberOf);
		private delegate byte[] SaveGeometryFn(GeometryBase geometry);


		/// <summary>
		/// Reads from fixed positions counted from arrayOffset, so an arc decodes right both as a
		/// top-level blob and nested. The layout is a GUID (16), two 3D points
		/// (48), a normal vector (24) and a radius at byte 88.
		/// </summary>
		private unsafe static GeometryBase binaryToArc(byte[] vData, int arrayOffset, Type parentGeomType)
		{
			Geometry.Arc geom = new Geometry.Arc();

			// Checks the last field first, so one range check covers the whole 96-byte arc before
			// any read.
			checkBlobRange(vData, (long)arrayOffset + 88, sizeof(double));
			geom.coordList = new CoordinateList(vData, arrayOffset + 16, 2, Dimension.dim3D);
			geom.normalVector = new NormalVector(ref vData, arrayOffset + 64);
			fixed (byte* ptr = &(vData[arrayOffset + 88]))
			{
				geom.radius = *(double*)ptr;
			}
			return geom;
		}

		private static byte[] arcToBinary(GeometryBase geometry)
		{
			int buffSize;
			Guid geomTypeGuid;
			Geometry.Arc geom = (Geometry.Arc)geometry;

			// This sum is only an initial capacity for the stream; the real blob is 16 + 48 + 24 +
			// 8 = 96 bytes.
			buffSize = 8 + 24*2 + 8 + 8;
			geomTypeGuid = getGuid[GeometryType.Arc];

			MemoryStream buffer = new MemoryStream(buffSize);
			BinaryWriter writer = new BinaryWriter(buffer);

			buffer.Position = 0;
			//Write the metadata of the type here
			writer.Write(geomTypeGuid.ToByteArray());

			//write the data of the geometry, native geometry layout blob
			writer.Write(geom.coordList.ToArray(Dimension.dim3D));
			writer.Write(geom.normalVector.I);
			writer.Write(geom.normalVector.J);
			writer.Write(geom.normalVector.K);
			writer.Write(geom.radius);

			//array of bytes that represents the geometry in native geometry layout blob
			return buffer.ToArray();
		}

		private unsafe static GeometryBase binaryToLineRing(byte[] vData, int arrayOffset, Type parentGeomType)
		{
			// A ring met at the top level or straight inside a collection comes back as a one-ring
			// Polygon; the recursive call passes typeof(Polygon) so it returns the bare ring.
			if (parentGeomType == null || parentGeomType == typeof(GeometryCollection))
			{
				//A standalone linering is wrapped into a polygon
				Polygon polygon = new Polygon();
				LineRing lr = (LineRing)binaryToLineRing(vData, arrayOffset, typeof(Polygon));
				polygon.Add(lr);
				return polygon;
			}

			LineRing geom = new LineRing();
			// Layout: GUID (16), an int point count at +16, then count * 24 bytes of XYZ doubles
			// from +20. For 5 points the blob is 20 + 120 = 140 bytes.
			checkBlobRange(vData, (long)arrayOffset + 16, sizeof(int));
			fixed (byte* ptr = &(vData[arrayOffset + 16]))
			{
				int* intVal = (int*)ptr;
				// The count is widened to long before multiplying, so a huge or negative count
				// fails the range check instead of wrapping.
				checkBlobRange(vData, (long)arrayOffset + 20, (long)*intVal * 24);
				geom.coordList = new CoordinateList(vData, arrayOffset + 20, *intVal, Dimension.dim3D);
			}
			return geom;
		}

		private static byte[] LineRingToBinary(GeometryBase geometry)
		{
			int buffSize;
			Guid geomTypeGuid;
			LineRing geom = (LineRing)geometry;

			buffSize = 20 + ( geom.coordList.Count * 24 );
			MemoryStream buffer = new MemoryStream(buffSize);
			BinaryWriter writer = new BinaryWriter(buffer);
			
			buffer.Position = 0;
			//Write the metadata of the type here
			geomTypeGuid = getGuid[GeometryType.Polygon];
			writer.Write(geomTypeGuid.ToByteArray());

			//write the data of the geometry, native geometry layout blob
			writer.Write(geom.coordList.Count);
			writer.Write(geom.coordList.ToArray(Dimension.dim3D));

			//array of bytes that represents the geometry in native geometry layout blob
			return buffer.ToArray();
		}

		/// <summary>
		/// Layout: GUID, an int item count, then for each item an int length followed by that many
		/// bytes of a nested blob. Each item is decoded with typeof(PathRing) as its parent.
		/// </summary>
		private unsafe static GeometryBase binaryToPathRing(byte[] vData, int arrayOffset, Type parentGeomType)
		{
			PathRing geom = new PathRing();

			int offset;
			fixed (byte* addr = &(vData[arrayOffset]))
				{
					offset = sizeof(Guid);									// Stream Offset
					int* geomCount = (int*)(addr + offset);					// Nbr of items
					offset += sizeof(int);									// increment offset

					int* geomSize;
					GeometryBase oGeom;

					// The count is read through the pointer only after this check, and each length
					// is checked before the item it covers is read.
					checkBlobRange(vData, (long)arrayOffset + sizeof(Guid), sizeof(int));
					for (int i = 0; i < *geomCount; i++)
					{
						checkBlobRange(vData, (long)arrayOffset + offset, sizeof(int));
						geomSize = (int*)(addr + offset);					// Pointer on the item length
						checkBlobRange(vData, (long)arrayOffset + offset + sizeof(int), *geomSize);
						oGeom = createGeometry(vData, arrayOffset + offset + sizeof(int), typeof(PathRing));
						geom.Add(oGeom);
						// Steps by the stored length, not by what the item decoder used, so the
						// stored length must match the item's real size.
						offset += sizeof(int) + *geomSize;
					}	// for every entity
				}

			return geom;
		}

		private static byte[] pathRingToBinary(GeometryBase geometry)
		{
			PathRing geom = (PathRing)geometry;

			int buffSize = 0;
			Guid geomTypeGuid;

			MemoryStream buffer = new MemoryStream(buffSize);
			BinaryWriter writer = new BinaryWriter(buffer);

			buffer.Position = 0;
			//Write the metadata of the type here

			geomTypeGuid = getGuid[GeometryType.CompositePolygon];
			writer.Write(geomTypeGuid.ToByteArray());

			//write the data of the geometry, native geometry layout blob
			writer.Write(collectionItemsToBinary(geom, 0));

			//array of bytes that represents the geometry in native geometry layout blob
			return buffer.ToArray();
		}

		private unsafe static GeometryBase binaryToLinestring(byte[] vData, int arrayOffset, Type parentGeomType)
		{

			LineString geom = new LineString();
			CoordinateList coord;
			Guid geometryGuid;

			fixed (byte* addr = &(vData[arrayOffset]))
				{
                    geometryGuid = *(Guid*)addr;

					// A Line blob holds exactly two points with no count; a Polyline blob has an
					// int count at +16 and its points from +20.
					if (geometryGuid == getGuid[GeometryType.Line])
					{
						checkBlobRange(vData, (long)arrayOffset + 16, 2 * 24);
						coord = new CoordinateList(vData, arrayOffset + 16, 2, Dimension.dim3D);
					}
					else
					{
						checkBlobRange(vData, (long)arrayOffset + 16, sizeof(int));
						fixed (byte* ptr = &(vData[arrayOffset + 16]))
						{
							int* intVal = (int*)ptr;
							// The count is widened to long so that count * 24 cannot overflow
							// before the bounds check.
							checkBlobRange(vData, (long)arrayOffset + 20, (long)*intVal * 24);
							coord = new CoordinateList(vData, arrayOffset + 20, *intVal, Dimension.dim3D);
						}
					}

					geom.coordList = coord;
				}
			
			return geom;
		}

		private static byte[] linestringToBinary(GeometryBase geometry)
		{
			int buffSize;
			Guid geomTypeGuid;
			LineString geom = (LineString)geometry;

			buffSize = 20 + (geom.coordList.Count * 24);
			geomTypeGuid = getGuid[GeometryType.Polyline];
			MemoryStream buffer = new MemoryStream(buffSize);
			BinaryWriter writer = new BinaryWriter(buffer);

			buffer.Position = 0;
			//Write the metadata of the type here
			writer.Write(geomTypeGuid.ToByteArray());

			//write the data of the geometry in native geometry blob layout
			writer.Write(geom.coordList.Count);
			writer.Write(geom.coordList.ToArray(Dimension.dim3D));

			//array of bytes that represents the geometry in native geometry layout blob
			return buffer.ToArray();
		}

		private unsafe static GeometryBase binaryToGeometryCollection(byte[] vData, int arrayOffset, Type parentGeomType)
		{
			GeometryCollection geom = new GeometryCollection();

			fixed (byte* addr = &(vData[arrayOffset]))
				{
					int offset;		// bytes from the start, for striding through geometry blob
					offset = sizeof(Guid);									// Stream Offset
					int* geomCount = (int*)(addr + offset);					// Nbr of items
					offset += sizeof(int);									// increment offset

					int* geomSize;
					GeometryBase oGeom;

					// The same length-prefixed item layout as path rings. Children are told their
					// parent is a collection, so a bare ring among them turns into a Polygon.
					checkBlobRange(vData, (long)arrayOffset + sizeof(Guid), sizeof(int));
					for (int i = 0; i < *geomCount; i++)
					{
						checkBlobRange(vData, (long)arrayOffset + offset, sizeof(int));
						geomSize = (int*)(addr + offset);					// Pointer on the item length
						checkBlobRange(vData, (long)arrayOffset + offset + sizeof(int), *geomSize);
						oGeom = createGeometry(vData, arrayOffset + offset + sizeof(int),typeof(GeometryCollection));
						geom.Add(oGeom);
						offset += sizeof(int) + *geomSize;
					}	// for every entity
				}

			// After decoding, a collection whose items are all one kind is returned as MultiPoint,
			// MultiLabel, MultiLine or MultiArea. A mixed collection stays a GeometryCollection.
			// An empty one sets no flag and also stays a GeometryCollection.
			bool hasPoint = false;
			bool hasLabel = false;
            bool hasLineString = false;
			bool hasPolygon = false;

			foreach (GeometryBase geometryItem in geom)
			{
				Type childType;

				childType = geometryItem.GetType();
				if (childType == typeof(Point))
					hasPoint = true;
				if (childType == typeof(Label))
					hasLabel = true;
				// Only these exact types count. A Polygon child counts as an area, because a bare
				// ring has already been wrapped by binaryToLineRing.
				if (childType == typeof(Arc) || childType == typeof(LineString) || childType == typeof(Path))
					hasLineString = true;
				if (childType == typeof(LineRing) || childType == typeof(Polygon) || childType == typeof(PathRing))
					hasPolygon = true;
			}
			if (hasPoint && (!hasLabel && !hasLineString && !hasPolygon))
			{
				MultiPoint multi = new MultiPoint();

				foreach (GeometryBase point in geom)
				{
					multi.Add(point);
				}
				return multi;
			}

			if (hasLabel && (!hasPoint && !hasLineString && !hasPolygon))
			{
				MultiLabel multi = new MultiLabel();

				foreach (GeometryBase lbl in geom)
				{
					multi.Add(lbl);
				}
				return multi;
			}

			if (hasLineString && (!hasLabel && !hasPoint && !hasPolygon))
			{
				MultiLine multi = new MultiLine();

				foreach (GeometryBase oneLine in geom)
				{
					multi.Add(oneLine);
				}
				return multi;
			}

			if (hasPolygon && (!hasLabel && !hasLineString && !hasPoint))
			{
				MultiArea multi = new MultiArea();

				foreach (GeometryBase oneArea in geom)
				{
					multi.Add(oneArea);
				}
				return multi;
			}
			return geom;
		}

		private static byte[] geometryCollectionToBinary(GeometryBase geometry)
		{
			GeometryCollection geom = (GeometryCollection)geometry;
			int buffSize = 0;
			Guid geomTypeGuid;

			MemoryStream buffer = new MemoryStream(buffSize);
			BinaryWriter writer = new BinaryWriter(buffer);

			buffer.Position = 0;
			//write the Metadata of the type here
			geomTypeGuid = getGuid[GeometryType.Collection];
			writer.Write(geomTypeGuid.ToByteArray());

			//write the data of the geometry in native geometry layout blob
			writer.Write(collectionItemsToBinary(geom, 0));
			//array of bytes that represents the geometry in native geometry layout blob
			return buffer.ToArray();
		}

		/// <summary>
		/// Gets the native geometry layout blob from a given geometry collection, starting
		/// at a given item index
		/// </summary>
		/// <param name="items">the collection of geometries</param>
		/// <param name="startIndex">index of the first item to be included in the blob</param>
		/// <returns>the native geometry layout blob</returns>
		private static byte[] collectionItemsToBinary(GeometryCollection items, int startIndex)
		{
			MemoryStream geoStream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(geoStream);
			// The count written is the number of items from startIndex onward. For 5 items and
			// startIndex 2 it is 3, followed by each item as an int length and its bytes.
			writer.Write((int)(items.Count - startIndex));	//write the num items left

			byte[] blob;
			for (int j = startIndex; j < items.Count; j++)
			{
				blob = saveGeometryBlob(items[j]);
				writer.Write(blob.Length);				//write item length
				writer.Write(blob);						//write item data

			}
			return geoStream.ToArray();
		}

		private unsafe static GeometryBase binaryToPoint(byte[] vData, int arrayOffset, Type parentGeomType)
		{
			Point geom = new Point();

			// Layout: GUID, then one XYZ point at +16. An oriented point adds an i, j, k direction
			// vector at +40.
			checkBlobRange(vData, (long)arrayOffset + 16, 24);
			CoordinateList coord = new CoordinateList(vData, arrayOffset + 16, 1, Dimension.dim3D);
			geom.Origin = coord;

				Guid geometryGuid;

			unsafe {
                    fixed (byte* ptr = &(vData[arrayOffset]))
                    {
                        geometryGuid = *(Guid*)ptr;
                    }
				}

				if (geometryGuid == getGuid[GeometryType.OrientedPoint])
				{
				unsafe {
						checkBlobRange(vData, (long)arrayOffset + 40, 2 * sizeof(double));
						fixed (byte* ptr = &(vData[arrayOffset + 40]))
						{
							double* dblVal = (double*)ptr;
							// Rotation in degrees is taken from i and j. For i = 0, j > 0 it
							// gives 90; a zero vector gives 0. Otherwise atan(j/i) is used and 180
							// is added when i < 0, so i = -1, j = 1 gives -45 + 180 = 135. Note
							// that i = 0, j < 0 gives 270.
							if (*dblVal == 0.0)
							{
								geom.Rotation = 90.0;
								dblVal++;
								if (*dblVal == 0.0)
									geom.Rotation = 0.0;
								else if (*dblVal < 0.0)
									geom.Rotation = 270.0;
							}
							else
							{
								geom.Rotation = Math.Atan(*(dblVal + 1) / *dblVal);
								geom.Rotation = geom.Rotation * 180 / Math.PI;
								if (*dblVal < 0)
									geom.Rotation += 180;
							}
						}
					}
				}

			return geom;
		}

		private static byte[] pointToBinary(GeometryBase geometry)
		{
			int buffSize;
			Guid geomTypeGuid;
			Point geom = (Point)geometry;

			// A point with no rotation is saved as a plain Point, without the direction vector, so
			// it decodes back with a rotation of 0.
			if (geom.Rotation == 0.0f)
			{
				buffSize = 16 + 24;
				geomTypeGuid = getGuid[GeometryType.Point];
			}
			else
			{
				buffSize = 16 + 24 + 24;
				geomTypeGuid = getGuid[GeometryType.OrientedPoint];
			}
			MemoryStream geoStream = new MemoryStream(buffSize);
			BinaryWriter writer = new BinaryWriter(geoStream);

			geoStream.Position = 0;
			//Write the metadata of the type here
			writer.Write(geomTypeGuid.ToByteArray());

			//write the data of the geometry, native geometry layout blob
			writer.Write(geom.Origin.ToArray(Dimension.dim3D));

			if (geom.Rotation != 0.0f)
			{
				writer.Write(Math.Cos(geom.Rotation * (Math.PI / 180)));	//i
				writer.Write(Math.Sin(geom.Rotation * (Math.PI / 180)));	//j
				// The vector is written as (cos, sin, 0) of the rotation in degrees, which is what
				// binaryToPoint turns back into an angle.
				writer.Write(0.0);										//k (Z = 0)
			}

			//array of bytes that represents the geometry in native geometry layout blob
			return geoStream.ToArray();
		}

		private unsafe static GeometryBase binaryToPolygon(byte[] vData, int arrayOffset, Type parentGeomType)
		{
			Polygon geom = new Polygon();

				int stripeLen;
				int offset;

				// Boundary layout: GUID, an int exterior length at +16, the exterior blob at +20,
				// then at 20 + length a nested blob for the holes. Its GUID takes 16 bytes and its
				// item count sits at 40 + length.
				GeometryBase geomPart = createGeometry(vData, arrayOffset + 20, typeof(Polygon));		// exterior
				geom.Add(geomPart);

            fixed (byte* addr = &(vData[arrayOffset]))
					{
						// This length is read before any range check on it. The exterior, though,
						// was already decoded by createGeometry, which checks its own reads.
						stripeLen = *(int*)(addr + 16);					//offset that helps striding to the second part of the blob
						offset = stripeLen + 40;						// next offset where the total number of holes is

						int* holesCount = (int*)(addr + offset);		// num holes		
						offset += sizeof(int);							// increases offset by 4

						int* holeSize;
						checkBlobRange(vData, (long)arrayOffset + 20, stripeLen);
						// Checks the holes count before the loop reads it, and each hole length
						// before that hole is decoded.
						checkBlobRange(vData, (long)arrayOffset + offset - sizeof(int), sizeof(int));
						for (int i = 0; i < *holesCount; i++)
						{
							checkBlobRange(vData, (long)arrayOffset + offset, sizeof(int));
							holeSize = (int*)(addr + offset);			// Pointer on the cHole length
							checkBlobRange(vData, (long)arrayOffset + offset + sizeof(int), *holeSize);
							geomPart = createGeometry(vData, arrayOffset + offset + 4, typeof(Polygon));
							geom.Add(geomPart);
							offset += sizeof(int) + *holeSize;
						}	// for every hole
					}

			return geom;
		}

		private static byte[] polygonToBinary(GeometryBase geometry)
		{
			Polygon geom = (Polygon)geometry;
			// A polygon with a single ring is saved as that ring alone, so it round-trips through
			// binaryToLineRing back to a one-ring Polygon.
			if (geom.Count == 1)
				return saveGeometryBlob(geom[0]);

			Guid geomTypeGuid;
			MemoryStream blob = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(blob);

			//Write the metadata of the type here
			geomTypeGuid = getGuid[GeometryType.Boundary];
			writer.Write(geomTypeGuid.ToByteArray());

			byte[] ringBlob = saveGeometryBlob(geom.Exterior);

			writer.Write((int)ringBlob.Length);
			writer.Write(ringBlob);

			// The holes are saved as one nested blob. Its type is taken from the runtime type of
			// geom.Holes, which must be registered in geometryToStorage.
			ringBlob = saveGeometryBlob(geom.Holes);

			writer.Write((int)ringBlob.Length);
			writer.Write(ringBlob);			//write the data of the geometry in native geometry blob

			//array of bytes that represents the geometry in native geometry layout blob
			return blob.ToArray();
		}

		/// <summary>
		/// Builds three tables: the geometry type to blob GUID, the GUID to its decoder, and the
		/// runtime type to its encoder. Adding a new format needs entries in all of them.
		/// </summary>
		static GeometryFactory()
		{
			//Metadata of native datasource blob types
			getGuid = new Dictionary<GeometryType, System.Guid>();
			getGuid.Add(GeometryType.Point, new Guid("0FD2FFC0-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.Line, new Guid("0FD2FFC1-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.Polyline, new Guid("0FD2FFC2-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.Polygon, new Guid("0FD2FFC3-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.Boundary, new Guid("0FD2FFC5-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.Collection, new Guid("0FD2FFC6-8CBC-11CF-ABDE-08003601B769"));
			// Rectangle has a GUID but no decoder, so a Rectangle blob throws KeyNotFoundException
			// in createGeometry.
			getGuid.Add(GeometryType.Rectangle, new Guid("0FD2FFC7-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.OrientedPoint, new Guid("0FD2FFC8-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.Text, new Guid("0FD2FFC9-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.Arc, new Guid("0FD2FFCA-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.CompositePolyline, new Guid("0FD2FFCB-8CBC-11CF-ABDE-08003601B769"));
			getGuid.Add(GeometryType.CompositePolygon, new Guid("0FD2FFCC-8CBC-11CF-ABDE-08003601B769"));

			//Metadata of native datasource blob type - geometry type mapping
			storageToGeometry = new Dictionary<System.Guid, CreateGeometryFn>();
			storageToGeometry.Add(getGuid[GeometryType.Point], new CreateGeometryFn(binaryToPoint));
			storageToGeometry.Add(getGuid[GeometryType.Line], new CreateGeometryFn(binaryToLinestring));
			storageToGeometry.Add(getGuid[GeometryType.Polyline], new CreateGeometryFn(binaryToLinestring));
			storageToGeometry.Add(getGuid[GeometryType.Polygon], new CreateGeometryFn(binaryToLineRing));
			storageToGeometry.Add(getGuid[GeometryType.Boundary], new CreateGeometryFn(binaryToPolygon));
			storageToGeometry.Add(getGuid[GeometryType.Collection], new CreateGeometryFn(binaryToGeometryCollection));

			storageToGeometry.Add(getGuid[GeometryType.Arc], new CreateGeometryFn(binaryToArc));
			storageToGeometry.Add(getGuid[GeometryType.CompositePolyline], new CreateGeometryFn(binaryToPath));
			storageToGeometry.Add(getGuid[GeometryType.CompositePolygon], new CreateGeometryFn(binaryToPathRing));
			storageToGeometry.Add(getGuid[GeometryType.OrientedPoint], new CreateGeometryFn(binaryToPoint));
			storageToGeometry.Add(getGuid[GeometryType.Text], new CreateGeometryFn(binaryToLabel));

			//Geometry Type - Native type mapping for saving data
			geometryToStorage = new Dictionary<Type, SaveGeometryFn>();
			geometryToStorage.Add(typeof(Point), new SaveGeometryFn(pointToBinary));
			geometryToStorage.Add(typeof(LineString), new SaveGeometryFn(linestringToBinary));
			geometryToStorage.Add(typeof(Polygon), new SaveGeometryFn(polygonToBinary));
			geometryToStorage.Add(typeof(Arc), new SaveGeometryFn(arcToBinary));
			geometryToStorage.Add(typeof(LineRing), new SaveGeometryFn(LineRingToBinary));
			geometryToStorage.Add(typeof(GeometryCollection), new SaveGeometryFn(geometryCollectionToBinary));

			// The Multi* types all save as a plain Collection; on reading, the collection is
			// narrowed again by the kinds of its items.
			geometryToStorage.Add(typeof(MultiPoint), new SaveGeometryFn(geometryCollectionToBinary));
			geometryToStorage.Add(typeof(MultiLabel), new SaveGeometryFn(geometryCollectionToBinary));
			geometryToStorage.Add(typeof(MultiLine), new SaveGeometryFn(geometryCollectionToBinary));
			geometryToStorage.Add(typeof(MultiArea), new SaveGeometryFn(geometryCollectionToBinary));

			geometryToStorage.Add(typeof(Path), new SaveGeometryFn(pathToBinary));
			geometryToStorage.Add(typeof(PathRing), new SaveGeometryFn(pathRingToBinary));
			geometryToStorage.Add(typeof(Label), new SaveGeometryFn(labelToBinary));
		}

		/// <summary>
		/// Converts native geometry data to geometry objects.
		/// </summary>
		/// <param name="vData">native geometry layout data</param>
		/// <returns>A geometry object that represents the native geometry blob</returns>
		public GeometryBase CreateGeometry(object vData)
		{
			// Throws InvalidCastException if vData is not a byte array.
			byte[] data = (byte[])vData;
			return createGeometry(data, 0, null);
		}

		/// <summary>
		/// Saves a geometry to the native geometry layout blob, based on its type
		/// </summary>
		/// <param name="oGeom">the geometry object to be encoded</param>
		/// <returns>An object representing the native geometry data of the geometry object</returns>
		public object SaveGeometry(GeometryBase oGeom)
		{
            return saveGeometryBlob(oGeom);
		}

		/// <summary>
		/// Checks if a geometry is a valid type and can be saved against this geometry factory.
		/// </summary>
		/// <param name="geometry">the geometry object to be checked</param>
		/// <returns>True if this geometry is supported by this factory.</returns>
		public bool CanSave(GeometryBase geometry)
		{			
			// A type is savable only if its exact runtime type is registered; subclasses of
			// registered types are not found.
			try 
			{
				SaveGeometryFn convert = geometryToStorage[geometry.GetType()];
			}catch {
				return false;
			}
			return true;
		}
        
		/// <summary>
		/// Creates a geometry based on the native data for the datasource. Encapsulate
		/// all the geometry objects beginning in a given array offset
		/// </summary>
		/// <param name="vData">the native geometry data for the datasource</param>
		/// <param name="arrayOffset">array offset to encapsulate on</param>
		/// <param name="parentGeomType">Type of the parent geometry. It will be null if no parent geometry</param>
		/// <returns></returns>
		private unsafe static GeometryBase createGeometry(byte[] vData, int arrayOffset, Type parentGeomType)
		{
			GeometryBase geometry;
			Guid geomTypeGuid;			//GUID of the geometry

			// Checks the GUID read. A GUID with no registered decoder throws KeyNotFoundException
			// from the lookup below.
			checkBlobRange(vData, arrayOffset, sizeof(Guid));
			fixed (byte* addr = &vData[arrayOffset])
			{
				geomTypeGuid = *(Guid*)addr;
            }

			// Use CreateGeometryFn registered for this type of geometry
			geometry = storageToGeometry[geomTypeGuid](vData, arrayOffset, parentGeomType);
           
            return geometry;
		}

		//helper function
		private static byte[] saveGeometryBlob(GeometryBase geometry)
		{
			// Use SaveGeometryFn registered for this type of geometry
			return geometryToStorage[geometry.GetType()](geometry);
		}

		//helper function: ensures that length bytes starting at offset lie within the blob
		private static void checkBlobRange(byte[] vData, long offset, long length)
		{
			// offset and length are long, so the sum cannot overflow when given int values. A
			// negative length also fails.
			if (offset < 0 || length < 0 || offset + length > vData.Length)
				throw new IndexOutOfRangeException();
		}

		#region nou 24/04/08
		private unsafe static GeometryBase binaryToPath(byte[] vData, int arrayOffset, Type parentGeomType)
		{
			Path geom = new Path();

			fixed (byte* addr = &(vData[arrayOffset]))
			{
				int offset = sizeof(Guid);								// Stream Offset
				int* geomCount = (int*)(addr + offset);					// Nbr of items
				offset += sizeof(int);									// increment offset

				int* geomSize;
				GeometryBase oGeom;
				checkBlobRange(vData, (long)arrayOffset + sizeof(Guid), sizeof(int));
				for (int i = 0; i < *geomCount; i++)
				{
					checkBlobRange(vData, (long)arrayOffset + offset, sizeof(int));
					geomSize = (int*)(addr + offset);					// Pointer on the item length
					checkBlobRange(vData, (long)arrayOffset + offset + sizeof(int), *geomSize);
					oGeom = createGeometry(vData, arrayOffset + offset + sizeof(int), typeof(Path));
					geom.Add(oGeom);
					offset += sizeof(int) + *geomSize;
				}	// for every entity
			}
			return geom;
		}

		private static byte[] pathToBinary(GeometryBase geometry)
		{
			Path geom = (Path)geometry;

			int buffSize = 0;
			Guid geomTypeGuid;

			MemoryStream buffer = new MemoryStream(buffSize);
			BinaryWriter writer = new BinaryWriter(buffer);

			buffer.Position = 0;
			//Write the metadata of the type here

			geomTypeGuid = getGuid[GeometryType.CompositePolyline];
			writer.Write(geomTypeGuid.ToByteArray());

			//write the data of the geometry, native geometry layout blob
			writer.Write(collectionItemsToBinary(geom, 0));

			//array of bytes that represents the geometry in native geometry layout blob
			return buffer.ToArray();
		}

		#endregion

		private static byte[] labelToBinary(GeometryBase geometry)
		{
			int buffSize;
			Guid geomTypeGuid;
			Label geom = (Label)geometry;

			// Only an initial capacity for the stream. The text byte count depends on the
			// encoding, so the final size may differ.
			buffSize = 16 + 24 + 8 + 24 + 4 + 4 + geom.Text.Length;
			geomTypeGuid = getGuid[GeometryType.Text];
			MemoryStream buffer = new MemoryStream(buffSize);
			BinaryWriter writer = new BinaryWriter(buffer);

			buffer.Position = 0;
			//Write the metadata of the type here
			writer.Write(geomTypeGuid.ToByteArray());

			//write the data of the geometry in native geometry blob layout
			writer.Write(geom.Origin.ToArray(Dimension.dim3D));
			writer.Write(geom.Rotation);

			writer.Write(geom.NormalVector.I);
			writer.Write(geom.NormalVector.J);
			writer.Write(geom.NormalVector.K);
			// Two zero bytes, then the encoding and alignment as one byte each, followed by an int
			// byte count and the text bytes.
			writer.Write((byte)0);
			writer.Write((byte)0);
			writer.Write((byte)geom.TextEncoding);
			writer.Write((byte)geom.TextAlignment);

			Encoding enc;

			// WindowAnsi uses the system default code page; any other encoding uses UTF-16
			// little-endian.
			if (geom.TextEncoding == Label.TextEncodingType.WindowAnsi)
				enc = Encoding.Default;	// Non real ISO encoding
			else
				enc = Encoding.Unicode;	// Unicode

			byte[] data = enc.GetBytes(geom.Text);

			writer.Write(data.Length);
			writer.Write(data);
			
			//array of bytes that represents the geometry in native geometry layout blob
			return buffer.ToArray();
		}
	}
}
