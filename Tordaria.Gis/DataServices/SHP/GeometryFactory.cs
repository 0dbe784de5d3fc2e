/*
 * Converts between ESRI shapefile record blobs and the library's geometry objects in both
 * directions. Reading goes through createGeometry, which looks up a decoder by the shape type held
 * in CurrentGeomType, so a caller must set that property before passing a blob. Each decoder
 * checks the type stored in the blob's first four bytes before it parses anything. Polygon and
 * line records share one layout (bounding box, part count, point count, part indexes, then X/Y
 * pairs), and readPartIndexes bounds-checks that layout. Writing dispatches on the geometry's
 * runtime type, and only Point has a writer.
 */
namespace Tordaria.Gis.DataServices.SHP
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Tordaria.Gis.Geometry;
    using Tordaria.Gis.Geometry.Support;

    using System.Diagnostics;
    using Tordaria.Gis.Geometry.Utils;
    
    /// <summary>
    /// Both lookup tables are static and shared by all instances, while the shape type used for
    /// reading is kept per instance.
    /// </summary>
    public class GeometryFactory : IGeometryFactory
    {
        /// <summary>
        /// delegate for the conversion functions to take blob and return geometry.
        /// </summary>
        private delegate GeometryBase CreateGeometryFn(Byte[] geomBlob);
        /// <summary>
        /// Signature for the writers, which turn a geometry into a record blob; geometryToStorage
        /// maps a runtime type to one of these.
        /// </summary>
        private delegate Byte[] SaveGeometryFn(GeometryBase geometry);
        /// <summary>
        /// Filled once in the static constructor and only read afterwards; a shape type without an
        /// entry (MultiPatch, MultiPointZ/M) makes createGeometry throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<ShapeGeometryTypes, CreateGeometryFn> storageToGeometry;
        /// <summary>
        /// Keyed by the exact runtime type from GetType, so a subclass of Point finds no entry
        /// here.
        /// </summary>
        private static Dictionary<Type, SaveGeometryFn> geometryToStorage;
        /// <summary>
        /// Starts as NullShape (value 0), so createGeometry returns null for any blob until
        /// CurrentGeomType is set.
        /// </summary>
        protected ShapeGeometryTypes _currGeomType;
        
        /// <summary>
        /// Runs once before first use; Dictionary.Add would throw if a shape type were registered
        /// twice.
        /// </summary>
        static GeometryFactory()
        {
            storageToGeometry = new Dictionary<ShapeGeometryTypes, CreateGeometryFn>();
            storageToGeometry.Add(ShapeGeometryTypes.Point, new CreateGeometryFn(GeometryFactory.binaryToPoint));
            storageToGeometry.Add(ShapeGeometryTypes.PointM, new CreateGeometryFn(GeometryFactory.binaryToPoint)); // M and Z are
            storageToGeometry.Add(ShapeGeometryTypes.PointZ, new CreateGeometryFn(GeometryFactory.binaryToPoint)); // not currently handled

            storageToGeometry.Add(ShapeGeometryTypes.LineString, new CreateGeometryFn(GeometryFactory.binaryToLineString));
            storageToGeometry.Add(ShapeGeometryTypes.LineStringM, new CreateGeometryFn(GeometryFactory.binaryToLineString)); // M and Z are
            storageToGeometry.Add(ShapeGeometryTypes.LineStringZ, new CreateGeometryFn(GeometryFactory.binaryToLineString)); // not currently handled

            storageToGeometry.Add(ShapeGeometryTypes.Polygon, new CreateGeometryFn(GeometryFactory.binaryToPolygon));
            storageToGeometry.Add(ShapeGeometryTypes.PolygonM, new CreateGeometryFn(GeometryFactory.binaryToPolygon)); // M and Z are
            storageToGeometry.Add(ShapeGeometryTypes.PolygonZ, new CreateGeometryFn(GeometryFactory.binaryToPolygon)); // not currently handled

            storageToGeometry.Add(ShapeGeometryTypes.Multipoint, new CreateGeometryFn(GeometryFactory.binaryToMultiPoint));
            storageToGeometry.Add(ShapeGeometryTypes.NullShape, new CreateGeometryFn(GeometryFactory.binaryToNullShape));

            geometryToStorage = new Dictionary<Type, SaveGeometryFn>();
            geometryToStorage.Add(typeof(Point), new SaveGeometryFn(GeometryFactory.pointToBinary));
        }

        #region Implementation of IGeometryFactory

        public GeometryBase createGeometry(object vData)
        {
            // Throws InvalidCastException if the data is not a byte array.
            byte[] data = (byte[])vData;
            // The decoder is chosen by the stored type, not by the blob's header, so a blob whose
            // header disagrees with CurrentGeomType fails inside the decoder's own type check.
            return createGeometry(data, _currGeomType);
        }

        public object saveGeometry(GeometryBase oGeom)
        {
            // Throws KeyNotFoundException for any type without a writer; canSave reports this in
            // advance.
            return saveGeometryBlob(oGeom);
        }

        public bool canSave(GeometryBase geometry)
        {
            try
            {
                // The lookup only probes for the key: a missing key throws, the catch turns that
                // into false, and the delegate itself is never called.
                SaveGeometryFn fn = geometryToStorage[geometry.GetType()];
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        private static GeometryBase createGeometry(Byte[] vData, ShapeGeometryTypes type)
        {
            return storageToGeometry[type](vData);
        }

        private static Byte[] saveGeometryBlob(GeometryBase geometry)
        {
            return geometryToStorage[geometry.GetType()](geometry);
        }


        public ShapeGeometryTypes CurrentGeomType 
        { 
            get { return _currGeomType; }
            set { _currGeomType = value; }
        }


#region Point functions. -----------------

        /// <summary>
        /// Function to get a point from a byte array according to ESRI shape file docs.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static GeometryBase binaryToPoint(byte[] data)
        {
            BinaryReader file = new BinaryReader(new MemoryStream(data));
            ShapeGeometryTypes eType = (ShapeGeometryTypes)file.ReadInt32();
            if (eType != ShapeGeometryTypes.Point && eType != ShapeGeometryTypes.PointM && eType != ShapeGeometryTypes.PointZ)
                throw new ApplicationException("Attempting to load a point as point.");

            // C# evaluates arguments left to right, so the first double read is X and the second
            // is Y; any Z or M values that follow in the blob are not read, and Z is set to 0.
            return new Point(file.ReadDouble(), file.ReadDouble(), 0);
        }

        public static Byte[] pointToBinary(GeometryBase geometry)
        {
            Point oPnt = (Point)geometry;
            // 4 bytes for the type plus 8 bytes for each double.
            Byte[] result = new Byte[20];

            // The writer writes straight into the fixed 20-byte array, so the returned array
            // already holds the little-endian type code followed by X and Y.
            BinaryWriter file = new BinaryWriter(new MemoryStream(result));

            // The Point code is written even when the source shape was PointM or PointZ.
            file.Write((Int32)ShapeGeometryTypes.Point);
            file.Write(oPnt.Origin[0].X);
            file.Write(oPnt.Origin[0].Y);

            file.Close();

            return result;
        }
        #endregion

        #region - Polygon functions. -----------------

        /// <summary>
        /// Function to get a polygon from a byte array according to ESRI shape file docs.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static GeometryBase binaryToPolygon(byte[] data)
        {
            BinaryReader file = new BinaryReader(new MemoryStream(data));
            ShapeGeometryTypes eType = (ShapeGeometryTypes)file.ReadInt32();
            if (eType != ShapeGeometryTypes.Polygon && eType != ShapeGeometryTypes.PolygonM && eType != ShapeGeometryTypes.PolygonZ)
                throw new ApplicationException("Attempting to load a non-polygon as polygon.");

            // Bounding box
            for (int i = 0; i < 4; i++) 
                file.ReadDouble();  // Eat the stuff we don't use

            // With the 4-byte type and the 32-byte bounding box skipped, these counts sit at
            // offsets 36 and 40 and the part indexes begin at offset 44.
            Int32 iPartCount = file.ReadInt32();
            Int32 iPointCount = file.ReadInt32();

            int[] parts = readPartIndexes(file, iPartCount, iPointCount);
            // Equals 44 + 4 * partCount; for 2 parts the points begin at byte 52, and a part
            // starting at point 3 begins at byte 52 + 3 * 16 = 100.
            int pointsStart = (int)file.BaseStream.Position;

            // Common variables
            Polygon poly = null;
            MultiArea mtlr = new MultiArea();

            // Loop over parts
            int partLength = 0;
            for (int i = 0; i < iPartCount; i++)
            {
                // With one part the whole point count belongs to it.
                if (iPartCount == 1)
                {
                    partLength = iPointCount;
                }
                else if (i + 1 < iPartCount)
                {
                    // Each part runs up to the next part's start; with parts [0, 4, 9] and 12
                    // points the lengths are 4, 5 and 3.
                    partLength = parts[i+1] - parts[i];
                }
                else
                {
                    partLength = iPointCount - parts[i];
                }

                // The coordinate list is built over the blob at the part's first point (16 bytes a
                // point after the part indexes).
                CoordinateList coords = new CoordinateList(ref data, pointsStart + parts[i] * 16, partLength, Dimension.dim2D);
                LineRing ring = new LineRing();
                ring.coordList = coords;
                // Process the LineRing.

                if (!SurfaceMath.IsCCW(ring))
                {
                    // A clockwise ring initiates a new polygon
                    poly = new Polygon();
                    mtlr.Add(poly);
                    poly.Add(ring);
                }
                else
                {
                    // The ring is an hole, and belongs to the current polygon
                    if (poly == null)
                        throw new InvalidDataException("hole before polygon");

                    poly.Add(ring);
                }
            }

            // Several outer rings are returned as a MultiArea, and a single outer ring as its bare
            // Polygon.
            if (mtlr.Count > 1)
                return mtlr;

            return mtlr[0];
        }

        public static Byte[] polygonToBinary(GeometryBase geometry)
        {
            return new Byte[0];
        }

        private static int[] readPartIndexes(BinaryReader file, int partCount, int pointCount)
        {
            // Counts are checked as longs so that a large count cannot overflow the product. For
            // example, 2 parts and 5 points need 8 + 80 = 88 bytes, which must not exceed the
            // bytes left after the counts.
            long remaining = file.BaseStream.Length - file.BaseStream.Position;
            if (partCount < 0 || pointCount < 0 || (long)partCount * 4 + (long)pointCount * 16 > remaining)
                throw new InvalidDataException("Part or point count exceeds the record size.");

            int[] parts = new int[partCount];
            for (int i = 0; i < partCount; i++)
            {
                parts[i] = file.ReadInt32();
                // Every index must lie between 0 and pointCount and must not be smaller than the
                // index before it, so no part length worked out from these indexes can be
                // negative.
                if (parts[i] < 0 || parts[i] > pointCount || (i > 0 && parts[i] < parts[i - 1]))
                    throw new InvalidDataException("Invalid part index.");
            }
            return parts;
        }


        /// <summary>
        /// Writes each coordinate as X then Y, 16 bytes per point, which matches the point layout
        /// that the readers expect.
        /// </summary>
        private void WriteCoords(CoordinateList points, BinaryWriter file)
        {
            foreach (Coordinate oPoint in points)
            {
                file.Write(oPoint.X);
                file.Write(oPoint.Y);
            }
        }


        private int GetNumParts(GeometryBase geometry)
        {
            int numParts = 0;
            if (geometry is MultiArea)
            {
                MultiArea mtlr = geometry as MultiArea;
                // Each polygon adds its outer ring plus its holes; polygons with 2 holes and with
                // 0 holes give 3 + 1 = 4 parts.
                foreach (Polygon poly in mtlr)
                {
                    numParts += poly.Holes.Count + 1;
                }
            }
            else if (geometry is Polygon)
            {
                numParts = ((Polygon)geometry).Holes.Count + 1;
            }
            else
                throw new InvalidOperationException("Should not get here.");

            return numParts;
        }

        private bool PointInList(Coordinate testPoint, CoordinateList pointList)
        {
            foreach (Coordinate point in pointList)
            {
                // Compares X and Y only, stopping at the first match; a Z difference does not make
                // points unequal.
                if (point.Equals(testPoint, Dimension.dim2D))
                    return true;
            }
            return false;
        }

#endregion Polygon functions

#region LineString functions. ----------------------

        public static GeometryBase binaryToLineString(byte[] data)
        {
            BinaryReader file = new BinaryReader(new MemoryStream(data));
            ShapeGeometryTypes eType = (ShapeGeometryTypes)file.ReadInt32();
            if (eType != ShapeGeometryTypes.LineString && eType != ShapeGeometryTypes.LineStringM && eType != ShapeGeometryTypes.LineStringZ)
                throw new ApplicationException("Attempting to load a non-linestring as LineString.");

            // Bounding box
            for (int i = 0; i < 4; i++) 
                file.ReadDouble();  // Eat the stuff we don't use

            Int32 iPartCount = file.ReadInt32();
            Int32 iPointCount = file.ReadInt32();

            int[] parts = readPartIndexes(file, iPartCount, iPointCount);
            int pointsStart = (int)file.BaseStream.Position;

            // Common variables
            MultiLine mtlr = new MultiLine();

            // Loop over parts
            int partLength = 0;
            for (int i = 0; i < iPartCount; i++)
            {
                // Parts are sized and laid out the same way as in binaryToPolygon, with each part
                // becoming one LineString.
                if (iPartCount == 1)
                {
                    partLength = iPointCount;
                }
                else if (i + 1 < iPartCount)
                {
                    partLength = parts[i+1] - parts[i];
                }
                else
                {
                    partLength = iPointCount - parts[i];
                }

                LineString line = new LineString();
                line.coordList = new CoordinateList(ref data, pointsStart + parts[i] * 16, partLength, Dimension.dim2D);
                mtlr.Add(line);
            }

            // Several parts are returned as a MultiLine, and a single part as its bare LineString.
            if (mtlr.Count > 1)
                return mtlr;

            return mtlr[0];
        }

        public static Byte[] lineStringToBinary(GeometryBase geometry)
        {
            return new Byte[0];
        }

#endregion LineString functions --------------

#region MultiPoint and NullShape functions. ----------------------

        public static GeometryBase binaryToMultiPoint(byte[] data)
        {
            BinaryReader file = new BinaryReader(new MemoryStream(data));
            ShapeGeometryTypes eType = (ShapeGeometryTypes)file.ReadInt32();
            // Only the plain Multipoint code is accepted; MultiPointZ and MultiPointM records are
            // rejected here even when passed in directly.
            if (eType != ShapeGeometryTypes.Multipoint)
                throw new ApplicationException("Attempting to load a non-multipoint as MultiPoint.");

            // Bounding box
            for (int i = 0; i < 4; i++)
                file.ReadDouble();  // Eat the stuff we don't use

            Int32 iPointCount = file.ReadInt32();
            // no parts; checks the point count against the record size
            readPartIndexes(file, 0, iPointCount);

            MultiPoint mtpt = new MultiPoint();
            // Points follow directly after the count, each read as an X and Y pair, with Z set to
            // 0.
            for (int i = 0; i < iPointCount; i++)
                mtpt.Add(new Point(file.ReadDouble(), file.ReadDouble(), 0));

            return mtpt;
        }

        public static GeometryBase binaryToNullShape(byte[] data)
        {
            // A null-shape record carries no geometry, so the caller receives null whatever the
            // blob holds.
            return null;
        }

#endregion MultiPoint and NullShape functions --------------
    }
}
