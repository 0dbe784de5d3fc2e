/*
 * Converts between geometry objects and binary blobs. Each blob starts with a byte-order byte and
 * a four-byte geometry type code, followed by a body. Two static tables, filled once by the static
 * constructor, drive the work: reading dispatches on the type code, and writing dispatches on the
 * geometry's exact runtime type. createGeometry wraps the bytes in a reader and calls
 * _createGeometry, which peeks at the header, rewinds and hands the reader to the matching reader
 * method; the collection reader calls _createGeometry again for each item. saveGeometry and the
 * collection writers go through _saveGeometryBlob, so nested items are encoded by the same table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.DataServices.WKB.Support;

namespace Tordaria.Gis.DataServices.WKB
{
    public class GeometryFactory : IGeometryFactory
    {
        #region privateMembers

        /// <summary>
        /// Keyed by the type code found in the blob. GeometryCollection and the three multi codes
        /// share one reader, which picks the result class from the items actually read.
        /// </summary>
        private static Dictionary<WKBGeometryTypes, CreateGeometryFn> storageToGeometry;
        /// <summary>
        /// Keyed by exact runtime type, so a derived class with no entry of its own, such as
        /// MultiLabel, has no writer even though its base class has one.
        /// </summary>
        private static Dictionary<Type, SaveGeometryFn> geometryToStorage;
        /// <summary>
        /// A reader receives the stream positioned at its geometry's byte-order byte, plus the
        /// parent type, which is null at the top level.
        /// </summary>
        delegate GeometryBase CreateGeometryFn(BinaryReader mBReader, Type memberOf);
        /// <summary>
        /// Returns the full encoding of one geometry; for every entry except LineRing this includes
        /// the byte-order and type header.
        /// </summary>
        delegate byte[] SaveGeometryFn(GeometryBase geometry);

        #endregion //privateMembers

        /// <summary>
        /// Runs once before first use; after it the tables are only read, and every instance shares
        /// them.
        /// </summary>
        static GeometryFactory()
        {
            storageToGeometry = new Dictionary<WKBGeometryTypes, CreateGeometryFn>();
            storageToGeometry.Add(WKBGeometryTypes.Point, new CreateGeometryFn(binaryToPoint));
            storageToGeometry.Add(WKBGeometryTypes.LineString, new CreateGeometryFn(binaryToLinestring));
            storageToGeometry.Add(WKBGeometryTypes.Polygon, new CreateGeometryFn(binaryToPolygon));
            storageToGeometry.Add(WKBGeometryTypes.GeometryCollection, new CreateGeometryFn(binaryToGeometryCollection));
            storageToGeometry.Add(WKBGeometryTypes.MultiPoint, new CreateGeometryFn(binaryToGeometryCollection));
            storageToGeometry.Add(WKBGeometryTypes.MultiLineString, new CreateGeometryFn(binaryToGeometryCollection));
            storageToGeometry.Add(WKBGeometryTypes.MultiPolygon, new CreateGeometryFn(binaryToGeometryCollection));

            geometryToStorage = new Dictionary<Type, SaveGeometryFn>();
            geometryToStorage.Add(typeof(Point), new SaveGeometryFn(pointToBinary));
            geometryToStorage.Add(typeof(LineString), new SaveGeometryFn(lineStringToBinary));
            geometryToStorage.Add(typeof(Polygon), new SaveGeometryFn(polygonToBinary));
            // LineRing has a writer but no reader entry: rings carry no header and are read only
            // inside binaryToPolygon.
            geometryToStorage.Add(typeof(LineRing), new SaveGeometryFn(lineRingToBinary));
            geometryToStorage.Add(typeof(GeometryCollection), new SaveGeometryFn(geometryCollectionToBinary));
            geometryToStorage.Add(typeof(MultiPoint), new SaveGeometryFn(multiPointToBinary));
            geometryToStorage.Add(typeof(MultiLine), new SaveGeometryFn(multiLineToBinary));
            geometryToStorage.Add(typeof(MultiArea), new SaveGeometryFn(multiAreaToBinary)); ;
        }

        #region method binaryToLineRing

        /// <summary>
        /// Reads one polygon ring, a point count followed by 2D coordinates with no header, using
        /// the enclosing polygon's byte order because the ring has none of its own.
        /// </summary>
        private static GeometryBase binaryToLineRing(BinaryReader mBReader, Type parentGeomType, ByteOrder dataEndian)
        {
            CoordinateList crdList = CoordinateListConverter.ToCoordinateList(mBReader, Dimension.dim2D, dataEndian);

            LineRing lineRing = new LineRing();
            lineRing.coordList = crdList;

            return lineRing;
        }

        #endregion //binaryToLineRing

        #region method lineRingToBinary
        private static byte[] lineRingToBinary(GeometryBase geometry)
        {
            int pGeomStreamSize;

            LineRing lineRing = (LineRing)geometry;

            // For example, 5 points give 4 + 5*16 = 84 bytes; this is only the stream's initial
            // capacity.
            pGeomStreamSize = 4 + lineRing.coordList.Count * 16;  //4 (point count) + 16 (X+Y as double) * pointCount
            MemoryStream pMS = new MemoryStream(pGeomStreamSize);
            BinaryWriter pBW = new BinaryWriter(pMS);

            pMS.Position = 0;

            pBW.Write(lineRing.coordList.Count);
            pBW.Write(lineRing.coordList.ToArray(Dimension.dim2D));

            return pMS.ToArray();
        }

        #endregion //lineRingToBinary

        #region method binaryToPolygon

        /// <summary>
        /// Reads the byte order, skips the type code already checked by _createGeometry, then reads
        /// the ring count and that many headerless rings.
        /// </summary>
        private static GeometryBase binaryToPolygon(BinaryReader mBReader, Type parentGeomType)
        {
            int lineCount;
            ByteOrder dataEndian = (ByteOrder)mBReader.ReadByte();
            mBReader.BaseStream.Position += 4;
            lineCount = EndianConverter.ToInt32(mBReader.ReadInt32(), dataEndian);
            // Each ring needs at least its 4-byte point count, so a count above remaining bytes /
            // 4 cannot fit; with 40 bytes left, at most 10 rings are accepted.
            if (lineCount > (mBReader.BaseStream.Length - mBReader.BaseStream.Position) / 4)
                throw new InvalidDataException("ring count exceeds the available data");

            Polygon polyGeom = new Polygon();
            for (int i = 0; i < lineCount; i++)
            {
                LineRing lineRing = (LineRing)binaryToLineRing(mBReader, typeof(Polygon), dataEndian);
                polyGeom.Add(lineRing);
            }
            return polyGeom;
        }

        #endregion //binaryToPolygon

        #region method polygonToBinary
        /// <summary>
        /// The rings go through collectionItemsToBinary, which writes the count and then each ring
        /// via lineRingToBinary, giving the headerless layout binaryToPolygon reads back.
        /// </summary>
        private static byte[] polygonToBinary(GeometryBase geometry)
        {
            Polygon polyGeom = (Polygon)geometry;

            MemoryStream pMS = new MemoryStream();
            BinaryWriter pBW = new BinaryWriter(pMS);

            // The byte-order byte written is the host's, from EndianConverter; readers compare it
            // with the host to decide whether to swap bytes.
            pBW.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            pBW.Write((int)WKBGeometryTypes.Polygon);

            byte[] polygonItemsBlob = collectionItemsToBinary(polyGeom, 0);
            pBW.Write(polygonItemsBlob);

            return pMS.ToArray();
        }

        #endregion //polygonToBinary

        #region method multiPointToBinary
        /// <summary>
        /// Same layout as geometryCollectionToBinary but tagged MultiPoint; every item is written
        /// with its own full header.
        /// </summary>
        private static byte[] multiPointToBinary(GeometryBase geometry)
        {
            MultiPoint collection = (MultiPoint)geometry;

            MemoryStream pMS = new MemoryStream();
            BinaryWriter pBW = new BinaryWriter(pMS);
            pMS.Position = 0;
            pBW.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            pBW.Write((int)WKBGeometryTypes.MultiPoint);

            //items
            pBW.Write(collectionItemsToBinary(collection, 0));

            return pMS.ToArray();
        }

        #endregion //multiPointToBinary

        #region method multiLineToBinary
        /// <summary>
        /// Same layout as geometryCollectionToBinary, tagged MultiLineString.
        /// </summary>
        private static byte[] multiLineToBinary(GeometryBase geometry)
        {
            MultiLine collection = (MultiLine)geometry;

            MemoryStream pMS = new MemoryStream();
            BinaryWriter pBW = new BinaryWriter(pMS);
            pMS.Position = 0;
            pBW.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            pBW.Write((int)WKBGeometryTypes.MultiLineString);

            //items
            pBW.Write(collectionItemsToBinary(collection, 0));

            return pMS.ToArray();
        }

        #endregion //multiLineToBinary

        #region method multiAreaToBinary
        /// <summary>
        /// Same layout as geometryCollectionToBinary, tagged MultiPolygon.
        /// </summary>
        private static byte[] multiAreaToBinary(GeometryBase geometry)
        {
            MultiArea collection = (MultiArea)geometry;

            MemoryStream pMS = new MemoryStream();
            BinaryWriter pBW = new BinaryWriter(pMS);
            pMS.Position = 0;
            pBW.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            pBW.Write((int)WKBGeometryTypes.MultiPolygon);

            //items
            pBW.Write(collectionItemsToBinary(collection, 0));

            return pMS.ToArray();
        }

        #endregion //multiAreaToBinary

        #region method binaryToLinestring

        /// <summary>
        /// Uses the same coordinate read as binaryToLineRing, matching lineStringToBinary, which
        /// writes a point count before the coordinates.
        /// </summary>
        private static GeometryBase binaryToLinestring(BinaryReader mBReader, Type parentGeomType)
        {
            ByteOrder dataEndian = (ByteOrder)mBReader.ReadByte();
            mBReader.BaseStream.Position += 4;
            CoordinateList crdList = CoordinateListConverter.ToCoordinateList(mBReader, Dimension.dim2D, dataEndian);

            LineString linestring = new LineString();
            linestring.coordList = crdList;

            return linestring;

        }

        #endregion //binaryToLinestring

        #region method lineStringToBinary
        private static byte[] lineStringToBinary(GeometryBase geometry)
        {
            int pGeomStreamSize;

            LineString lString = (LineString)geometry;

            // For example, 3 points give 9 + 3*16 = 57 bytes; this is only the initial capacity.
            pGeomStreamSize = 9 + lString.coordList.Count * 16;  //9 (header) + 16 (X+Y as double) * pointCount
            MemoryStream pMS = new MemoryStream(pGeomStreamSize);
            BinaryWriter pBW = new BinaryWriter(pMS);

            pMS.Position = 0;

            //WKB Header
            pBW.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            pBW.Write((int)WKBGeometryTypes.LineString);

            //coordinates
            pBW.Write(lString.coordList.Count);
            pBW.Write(lString.coordList.ToArray(Dimension.dim2D));

            return pMS.ToArray();
        }

        #endregion //lineStringToBinary

        #region method binaryToPoint

        /// <summary>
        /// Reads exactly one coordinate, and that one-entry coordinate list becomes the point's
        /// Origin.
        /// </summary>
        private  static GeometryBase binaryToPoint(BinaryReader mBReader, Type parentGeomType)
        {
            ByteOrder dataEndian = (ByteOrder)mBReader.ReadByte();
            // A point has no count field: its one coordinate follows the type code.
            mBReader.BaseStream.Position += 4;
            CoordinateList crdList = CoordinateListConverter.ToCoordinateList(mBReader, 1, Dimension.dim2D, dataEndian);

            Point point = new Point();
            point.Origin = crdList;

            return point;

        }

        #endregion //binaryToPoint

        #region method pointToBinary
        private static byte[] pointToBinary(GeometryBase geometry)
        {
            int pGeomStreamSize;

            Point point = (Point)geometry;

            pGeomStreamSize = 21;  //1 (byte order) + 4 (type) + 16 (X+Y as double)
            MemoryStream pMS = new MemoryStream(pGeomStreamSize);
            BinaryWriter pBW = new BinaryWriter(pMS);

            pMS.Position = 0;

            //WKB Header
            pBW.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            pBW.Write((int)WKBGeometryTypes.Point);

            //coordinates
            pBW.Write(point.Origin.ToArray(Dimension.dim2D));

            return pMS.ToArray();
        }

        #endregion //pointToBinary

        #region method binaryToGeometryCollection

        /// <summary>
        /// The declared type code is never consulted; the result class depends only on the items
        /// read.
        /// </summary>
        private static GeometryBase binaryToGeometryCollection(BinaryReader mBReader, Type parentGeomType)
        {
            GeometryCollection collection = new GeometryCollection();
            int itemCount;
            GeometryBase geometry;

            ByteOrder dataEndian = (ByteOrder)mBReader.ReadByte();

            mBReader.BaseStream.Position += 4;
            // The item count is converted to host order; each item then declares its own byte
            // order.
            itemCount = EndianConverter.ToInt32(mBReader.ReadInt32(), dataEndian);
            // Each item needs at least a 1-byte order and a 4-byte type code, so with 90 bytes
            // left at most 10 items are accepted.
            if (itemCount > (mBReader.BaseStream.Length - mBReader.BaseStream.Position) / 9)
                throw new InvalidDataException("item count exceeds the available data");
            for (int i = 0; i < itemCount; i++)
            {
                // Passing a non-null parent makes _createGeometry reject an item that is itself a
                // collection.
                geometry = _createGeometry(mBReader, typeof(GeometryCollection));
                collection.Add(geometry);
            }

            //check elements types
            Type currentType;
            // Only exact types set a flag; a collection with no items sets none and is returned as
            // a plain GeometryCollection.
            bool hasPoints = false;
            bool hasLines = false;
            bool hasPolygons = false;
            foreach (GeometryBase item in collection)
            {
                currentType = item.GetType();
                if (currentType == typeof(Point))
                    hasPoints = true;
                if (currentType == typeof(LineString))
                    hasLines = true;
                if (currentType == typeof(Polygon))
                    hasPolygons = true;
            }

            // if collection has only one type of items, then create optimized type of geometry
            if (hasPoints && !(hasLines || hasPolygons))
            {
                // For example, a GeometryCollection blob holding only points comes back as
                // MultiPoint, while a MultiPoint blob with zero items comes back as
                // GeometryCollection.
                MultiPoint multiPoint = new MultiPoint();
                foreach (GeometryBase item in collection)
                {
                    multiPoint.Add(item);
                }
                return multiPoint;
            }

            if (hasLines && !(hasPoints || hasPolygons))
            {
                MultiLine multiLine = new MultiLine();
                foreach (GeometryBase item in collection)
                {
                    multiLine.Add(item);
                }
                return multiLine;
            }

            if (hasPolygons && !(hasPoints || hasLines))
            {
                MultiArea multiArea = new MultiArea();
                foreach (GeometryBase item in collection)
                {
                    multiArea.Add(item);
                }
                return multiArea;
            }

            // Reached for mixed items or for an empty collection.
            return collection;
        }

        #endregion //binaryToGeometryCollection

        #region method geometryCollectionToBinary
        private static byte[] geometryCollectionToBinary(GeometryBase geometry)
        {
            GeometryCollection collection = (GeometryCollection)geometry;

            MemoryStream pMS = new MemoryStream();
            BinaryWriter pBW = new BinaryWriter(pMS);
            pMS.Position = 0;
            pBW.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            pBW.Write((int)WKBGeometryTypes.GeometryCollection);

            //collection Items
            pBW.Write(collectionItemsToBinary(collection, 0));

            return pMS.ToArray();
        }

        #endregion //geometryCollectionToBinary

        #region methode collectionItemsToBinary
        /// <summary>
        /// Writes the item count, then each item's blob back to back with no padding; nested items
        /// are encoded by whatever writer the type table holds for them.
        /// </summary>
        private static byte[] collectionItemsToBinary(GeometryCollection items, int startIndex)
        {
            MemoryStream pMS = new MemoryStream();
            BinaryWriter pBw = new BinaryWriter(pMS);

            pBw.Write(items.Count);

            //Collection Items
            byte[] itemAsBlob;
            for (int i = startIndex; i < items.Count; i++)
            {
                // Throws KeyNotFoundException for an item type with no writer, so one unsupported
                // item fails the whole save.
                itemAsBlob = _saveGeometryBlob(items[i]);
                pBw.Write(itemAsBlob);
            }

            return pMS.ToArray();
        }

        #endregion //collectionItemsToBinary

        #region IGeometryFactory Members

        /// <summary>
        /// vData must be a byte[]; any other type throws InvalidCastException at the cast.
        /// </summary>
        public GeometryBase createGeometry(object vData)
        {
            //cast to byte[]
            byte[] blob = (byte[])vData;

            WKBMemoryStream pMS = new WKBMemoryStream(blob);
            BinaryReader pBR = new BinaryReader(pMS);
            pBR.BaseStream.Position = 0;
            return _createGeometry(pBR, null);
        }

        #endregion //IGeometryFactory Members

        #region IGeometryFactory Members

        /// <summary>
        /// Throws KeyNotFoundException when the runtime type has no writer; canSave answers the
        /// same lookup without throwing.
        /// </summary>
        public object saveGeometry(GeometryBase oGeom)
        {
            byte[] saveBlob = _saveGeometryBlob(oGeom);
            return saveBlob;
        }

        #endregion

        #region IGeometryFactory Members

        /// <summary>
        /// Any exception from the lookup, including one from a null geometry, gives false.
        /// </summary>
        public bool canSave(GeometryBase geometry)
        {
            try
            {
                SaveGeometryFn savefn = geometryToStorage[geometry.GetType()];
            }
            catch
            {
                return false;
            }
            return true;

        }

        #endregion

        #region privateMethods

        private static GeometryBase _createGeometry(BinaryReader mBReader, Type parentGeomType)
        {

            GeometryBase geometry = null;

            ByteOrder dataEndian = (ByteOrder)mBReader.ReadByte();
            // Reads the four-byte type code in the data's byte order. Position then steps back 5
            // bytes so the chosen reader starts at the byte-order byte.
            WKBGeometryTypes geomType = (WKBGeometryTypes)EndianConverter.ToInt32(mBReader.ReadInt32(), dataEndian);
            mBReader.BaseStream.Position -= 5;

            // parentGeomType is non-null only for items read inside a collection, so a collection
            // nested in a collection fails with ArgumentException.
            if (parentGeomType != null && isCollectionType(geomType))
                throw new ArgumentException("cannot Add " + geomType.ToString() + " into " + parentGeomType.ToString());

            // A type code with no reader entry throws KeyNotFoundException.
            geometry = storageToGeometry[geomType].Invoke(mBReader, parentGeomType);

            return geometry;
        }

        private static bool isCollectionType(WKBGeometryTypes geomType)
        {
            return geomType == WKBGeometryTypes.GeometryCollection
                || geomType == WKBGeometryTypes.MultiPoint
                || geomType == WKBGeometryTypes.MultiLineString
                || geomType == WKBGeometryTypes.MultiPolygon;
        }

        /// <summary>
        /// The lookup uses the exact type; a derived class never falls back to its base class's
        /// entry.
        /// </summary>
        private static byte[] _saveGeometryBlob(GeometryBase geometry)
        {
            return geometryToStorage[geometry.GetType()].Invoke(geometry);

        }
        #endregion //privateMethods
    }

}
