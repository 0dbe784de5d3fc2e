/*
 * Converts between OGC well-known binary (WKB) and the in-memory geometry classes through two
 * lookup tables that the static constructor fills once. One table maps a WKB type tag to a
 * decoder. The other maps a geometry's exact runtime type to an encoder. Decoding starts at
 * createGeometry, which reads the byte-order byte and the type tag and dispatches; the polygon and
 * collection decoders then step through their members, advancing an offset by each member's byte
 * size. Encoding starts at saveGeometryBlob, and the collection encoders call it again for every
 * member, so every member type needs an entry in the encoder table. Ring records carry no header
 * of their own, so they are only read and written inside polygon data.
 */
using System;
using System.Collections.Generic;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Data.WKB;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Data.WKB.Support;

namespace Tordaria.Gis.Data.WKB
{
    /// <summary>
    /// 负责在OGC的WKB和在内存中的对象之间的进行转换 
    /// </summary>
    public class GeometryFactory : IGeometryFactory
    {
        /// <summary>
        /// 从OGC的WKB读取数据并创建GeometryObject
        /// </summary>
        /// <param name="geomBlob">Wkb二进制数据</param>
        /// <param name="arrayOffset">WKB数据开始的位置</param>
        /// <param name="memberOf">数据项所属的复合体的类型，如果不属于复合体，此参数应该为null</param>
        /// <returns></returns>
        private delegate GeometryBase CreateGeometryFn(byte[] geomBlob, int arrayOffset, Type memberOf);

        /// <summary>
        /// Store创建时，判断型的回调函数 
        /// </summary>
        private static Dictionary<WKBGeometryTypes, CreateGeometryFn> storageToGeometry;

        /// <summary>
        /// 实际将Geometry转化为Store的类型的数据项 
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private delegate byte[] SaveGeometryFn(GeometryBase geometry);
        
        /// <summary>
        /// Geometry存储数据库时，用于判断类型并生成数据的回调函数
        /// </summary>
        private static Dictionary<Type, SaveGeometryFn> geometryToStorage;
        

        /// <summary>
        /// 从OGC的WKB的二进制数据到点的点数据结构的转换
        /// </summary>
        /// <remarks>just do it as linestring</remarks>
        /// <param name="vData">包含WKB二进制信息的数组</param>
        /// <param name="arrayOffset">点的数据开始的位置</param>
        /// <returns>点对象</returns>
        private static GeometryBase binaryToPoint(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            #region procedure
            // The five bytes skipped are the byte-order byte and the four-byte type tag. A point
            // has no count field, so exactly one coordinate is requested directly, in the byte
            // order found at arrayOffset.
            CoordinateList coordList = CoordinateListConverter.ToCoordinateList(
                vData, arrayOffset + 5, 1, Dimension.Dimension2, (ByteOrder)vData[arrayOffset]);
                        Point vNOPoint = new Point();
            vNOPoint.origin = coordList;
            return vNOPoint;
            #endregion
        }

        /// <summary>
        /// 从点对象到OGC的WKB二进制格式的数据的转换
        /// </summary>
        /// <param name="geometry">点对象</param>
        /// <returns>包含WKB二进制数据的数组</returns>
        private static byte[] pointToBinary(GeometryBase geometry)
        {
            #region prepare buffer to store data
            // A point record is 21 bytes: 1 byte for the byte order, 4 bytes for the type tag and
            // two 8-byte doubles for X and Y.
            int iLength;
            Point vPoint = (Point)geometry;
            //store data named point, require a byteorder, 2 int and 2 double
            iLength = 21;
            #endregion
            #region put data to buffer
            // The stream is created with capacity iLength because GetBuffer below returns the
            // internal array. That array has exactly iLength bytes only while the bytes written
            // fill that capacity exactly.
            System.IO.MemoryStream vStream = new System.IO.MemoryStream(iLength);
            System.IO.BinaryWriter vBinaryWriter = new System.IO.BinaryWriter(vStream);
            vStream.Position = 0;
            // The header byte records this platform's byte order, which the decoders read back to
            // decide whether values must be byte-swapped.
            vBinaryWriter.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            vBinaryWriter.Write((int)WKBGeometryTypes.Point);
            vBinaryWriter.Write(vPoint.origin.coords2storage(Dimension.Dimension2));
            #endregion
            // GetBuffer returns the stream's internal array rather than a trimmed copy, so its
            // length is the buffer capacity, not necessarily the number of bytes written.
            return vStream.GetBuffer();
        }

        /// <summary>
        /// 从OGC的WKB的二进制数据到面数据结构的转换
        /// </summary>
        /// <param name="vData">包含WKB二进制信息的数组</param>
        /// <param name="arrayOffset">面的数据开始的位置</param>
        /// <returns>linestring对象</returns>
        private static GeometryBase binaryToLineRing(byte[] vData, int arrayOffset, Type parentGeomType, ByteOrder dataEndian)
        {
            #region get coords
            // Here arrayOffset already points at the four-byte coordinate count, because a ring
            // inside a polygon has no byte-order byte or type tag. The byte order is the one
            // passed down from the enclosing polygon.
            CoordinateList coordList = CoordinateListConverter.ToCoordinateList(
                vData, arrayOffset, Dimension.Dimension2, dataEndian);
            #endregion

            LineRing   vLineRing = new LineRing();
            vLineRing.coordList = coordList;
            return vLineRing;
        }

        /// <summary>
        /// 从Line对象到OGC的WKB二进制格式的数据的转换
        /// </summary>
        /// <param name="geometry">线对象</param>
        /// <returns>包含WKB二进制数据的数组</returns>
        private static byte[] lineRingToBinary(GeometryBase geometry)
        {
            #region prepare buffer to store data
            LineRing vLinearRing = (LineRing)geometry;
            // A ring record is a four-byte coordinate count followed by 16 bytes per 2D
            // coordinate, with no header; a closed ring of 5 points takes 4 + 5 * 16 = 84 bytes.
            // This layout must match the size that binaryToPolygon skips for each ring.
            int iLength = 4 + vLinearRing.coordList.numCoords * 16;
            #endregion
            #region put data to buffer
            System.IO.MemoryStream vStream = new System.IO.MemoryStream(iLength);
            System.IO.BinaryWriter vBinaryWriter = new System.IO.BinaryWriter(vStream);
            vStream.Position = 0;
            // The count is written as a four-byte Int32, which lines up with the four-byte count
            // the ring decoder reads first.
            vBinaryWriter.Write(vLinearRing.coordList.Count);
            vBinaryWriter.Write(vLinearRing.coordList.coords2storage(Dimension.Dimension2));
            #endregion
            return vStream.GetBuffer();
        }
        
        /// <summary>
        /// 从WKB对象到多边形对象的转换
        /// </summary>
        /// <param name="vData">包含WKB二进制信息的数组</param>
        /// <param name="arrayOffset">多边形的数据开始的位置</param>
        /// <returns>多边形对象</returns>
        private static unsafe GeometryBase binaryToPolygon(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            #region convertemt data to GisObject
            // This first byte gives the byte order for the ring count and for the coordinates of
            // every ring in the polygon.
            ByteOrder byteOrder = (ByteOrder)vData[arrayOffset];
            int numRings;//rings count,include man and holes
            Polygon vGeomPolygon = new Polygon();
            // At least 9 bytes must remain from arrayOffset: the byte order, the type tag and the
            // ring count.
            if (arrayOffset < 0 || (long)arrayOffset + 9 > vData.Length)
            {
                throw new ArgumentOutOfRangeException("arrayOffset");
            }
            // The pinned pointer sits 5 bytes in, on the ring count. The count is read as a raw
            // int and swapped only when the data's byte order differs from the platform's.
            fixed (byte* buffer = &(vData[arrayOffset + 5]))
            {
                //+5,skip the single byte order and int wkb type
                int* pInt = (int*)buffer;
                numRings = EndianConverter.ToInt32(*pInt, byteOrder);
            }
            // currentPos is relative to arrayOffset and moves ring by ring. Example: rings of 5
            // and 4 coordinates start at offsets 9 and 9 + (4 + 5 * 16) = 93, and the polygon data
            // ends at 93 + (4 + 4 * 16) = 161.
            int currentPos = 9; //+9,skip the single byte,first int wkb type,second int numRings
            //parser rings which defined what polygon is
            for (int cnt = 0; cnt < numRings; cnt++)
            {
                LineRing vGisLinearRing = (LineRing)binaryToLineRing(vData, arrayOffset + currentPos, typeof(Polygon), byteOrder);
                vGeomPolygon.Add(vGisLinearRing);
                // Each ring occupies its four-byte count plus 16 bytes per two-dimensional
                // coordinate, so the next ring's position comes from the decoded coordinate count.
                long coordinateSize =  4 + vGisLinearRing.coordList.Count * 16;
                currentPos += (int)coordinateSize;
            }
            #endregion
            return vGeomPolygon;
        }


        /// <summary>
        /// 从多边形对象到OGC的WKB二进制格式的数据的转换
        /// </summary>
        /// <param name="geometry">多边形对象</param>
        /// <returns>包含WKB二进制数据的数组</returns>
        private static byte[] polygonToBinary(GeometryBase geometry)
        {
            #region calculate the length of the memory steam
            // The polygon is passed to collectionItemsToBinary, so its rings are encoded as
            // members. Each ring goes through saveGeometryBlob to lineRingToBinary, which gives
            // the header-less count-and-coordinates record that binaryToPolygon reads back.
            Polygon vPolygon = (Polygon)geometry;
            #endregion
            
            #region convert data and prepare return
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.IO.BinaryWriter binwritter = new System.IO.BinaryWriter(stream);
            // Output layout: the byte order, type tag 3, the ring count, then each ring record in
            // order.
            binwritter.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            binwritter.Write((int)WKBGeometryTypes.Polygon);
            Byte[] itemsBytes = collectionItemsToBinary(vPolygon, 0);
            binwritter.Write(itemsBytes);
            // ToArray returns only the bytes written, so no trailing capacity ends up in the
            // result.
            return stream.ToArray();
            #endregion
        }

        /// <summary>
        /// 从WKB对象到组合体对象的转换
        /// </summary>
        /// <param name="vData">包含WKB二进制信息的数组</param>
        /// <param name="arrayOffset">组合体的数据开始的位置</param>
        /// <returns>组合体对象</returns>
        private static unsafe GeometryBase binaryToGeometryCollection(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            GeometryBase ngobject;
            GeometryCollection geometryCollection = new GeometryCollection();

            int currentPos;
            int numGeometries;
            ByteOrder byteOrder = (ByteOrder)vData[arrayOffset];
            // The byte order, the type tag and the member count (nine bytes) must fit inside the
            // array before the count is read.
            if ((long)arrayOffset + 9 > vData.Length)
            {
                throw new ArgumentOutOfRangeException("arrayOffset");
            }

            // The same routine serves tags 4 to 7, so the tag in the data is not consulted here.
            // The member count at offset 5 is read in the collection's byte order, while each
            // member carries its own byte-order byte and type tag and is decoded by
            // createGeometry.
            fixed (byte* ptrbyte = &vData[arrayOffset])
            {
                currentPos = 5;

                int* ptrint = (int*)(ptrbyte + currentPos);
                numGeometries = EndianConverter.ToInt32(*ptrint, byteOrder);

                currentPos += 4;
                for (int cnt = 0; cnt < numGeometries; cnt++)
                {
                    ngobject = createGeometry(vData, arrayOffset + currentPos, typeof(GeometryCollection));
                    // The decoder returns no length, so each member's size is found by re-encoding
                    // it and taking the byte count. The offset advances correctly only while each
                    // encoder produces exactly as many bytes as its decoder consumed; for example,
                    // a point member re-encodes to 21 bytes, so the next member starts 21 bytes
                    // later.
                    byte[] temp = saveGeometryBlob(ngobject);
                    geometryCollection.Add(ngobject);
                    currentPos += temp.Length;
                } 
            }

            // The result type comes from the members' exact runtime types, not from the tag in the
            // data. Points with no linestrings or polygons give a MultiPoint, and the same rule
            // gives MultiLine for linestrings and MultiArea for polygons. Mixed members, or an
            // empty collection, stay a plain GeometryCollection.
            bool pointFound = false;
            bool linestringFound = false;
            bool polygonFound = false;

            Type objectType;

            foreach (GeometryBase o in geometryCollection)
            {
                objectType = o.GetType();
                if (objectType == typeof(Point))
                    pointFound = true;

                if (objectType == typeof(LineString))
                    linestringFound = true;

                if (objectType == typeof(Polygon))
                    polygonFound = true;
            }

            if (pointFound && !linestringFound && !polygonFound)
            {
                MultiPoint multiPoint = new MultiPoint();
                foreach (GeometryBase o in geometryCollection)
                    multiPoint.Add(o);
                return multiPoint;
            }
            else if (linestringFound && !pointFound && !polygonFound)
            {
                MultiLine multiLineString = new MultiLine();
                foreach (GeometryBase o in geometryCollection)
                    multiLineString.Add(o);
                return multiLineString;
            }
            else if (polygonFound && !pointFound && !linestringFound)
            {
                MultiArea multiPoygon = new MultiArea();
                foreach (GeometryBase o in geometryCollection)
                    multiPoygon.Add(o);
                return multiPoygon;
            }
            else
                return geometryCollection;
        }
        /// <summary>
        /// 从组合体对象到OGC的WKB二进制格式的数据的转换
        /// </summary>
        /// <param name="geometry">组合体对象</param>
        /// <returns>包含WKB二进制数据的数组</returns>
        private static byte[] geometryCollectionToBinary(GeometryBase geometry)
        {
            GeometryCollection geometryCollection = (GeometryCollection)geometry;
            System.IO.MemoryStream steam = new System.IO.MemoryStream();
            System.IO.BinaryWriter binwritter = new System.IO.BinaryWriter(steam);

            steam.Position = 0;
            // Layout: the byte order, type tag 7, then the member count and each member's full WKB
            // from collectionItemsToBinary.
            binwritter.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            binwritter.Write((int)WKBGeometryTypes.GeometryCollection);
            binwritter.Write(collectionItemsToBinary(geometryCollection, 0));
            return steam.ToArray();
        }

        /// <summary>
        /// 从复合体对象到OGC的WKB二进制格式的数据元素字节数组的转换
        /// </summary>
        /// <param name="items">复合体对象</param>
        /// <param name="startIndex">从此位置后的数据被转换（包含此位置的数据）</param>
        /// <returns>包含数据元素数据的数组</returns>
        private static byte[] collectionItemsToBinary(GeometryCollection items, int startIndex)
        {
            // Writes a four-byte count of all items, then joins the encoding of each item from
            // startIndex onward. Every caller passes 0, so the count matches the number of items
            // written.
            System.IO.MemoryStream memStream = new System.IO.MemoryStream();
            System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter(memStream);
            binWriter.Write((int)items.Count);
                
            for (int cnt=startIndex; cnt<items.Count; cnt++)
            {
                // Each member is encoded by its exact runtime type. A point member therefore
                // becomes a full 21-byte record with its own header, while a polygon's rings
                // become header-less ring records.
                byte[] itemBytes = saveGeometryBlob(items[cnt]);
                binWriter.Write(itemBytes);
            }
            return memStream.ToArray();
        }


        /// <summary>
        /// Fills both tables once, before first use. The four collection tags all decode through
        /// binaryToGeometryCollection, while encoding is keyed on the concrete class, so a decoded
        /// MultiPoint is re-encoded with tag 4. LineRing has an encoder but no decoder entry,
        /// because rings are read only inside binaryToPolygon.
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
            geometryToStorage.Add(typeof(LineRing), new SaveGeometryFn(lineRingToBinary));
            geometryToStorage.Add(typeof(GeometryCollection), new SaveGeometryFn(geometryCollectionToBinary));
            geometryToStorage.Add(typeof(MultiPoint), new SaveGeometryFn(multiPointToBinary));
            geometryToStorage.Add(typeof(MultiLine), new SaveGeometryFn(multiLineToBinary));
            geometryToStorage.Add(typeof(MultiArea), new SaveGeometryFn(multiAreaToBinary));
        }

        #region IGeometryFactory 成员
        
        /// <summary>
        /// Public entry point that decodes a whole WKB value starting at index 0. vData must be a
        /// byte array, or the cast throws InvalidCastException.
        /// </summary>
        public GeometryBase createGeometry(object vData)
        {
            byte[] vDataBytes = (byte[])vData;
            return createGeometry(vDataBytes, 0, null);
        }


        /// <summary>
        /// 从OGC的WKB的二进制数据到对象
        /// </summary>
        /// <param name="vData">Wkb二进制数据</param>
        /// <param name="arrayOffset">WKB数据开始的位置</param>
        /// <param name="parentGeomType">数据项所属的复合体的类型，如果不属于复合体，voData和ioReadOffset指向的是完整的WKB，此参数应该为null</param>
        /// <returns></returns>
        private static GeometryBase createGeometry(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            CreateGeometryFn createFn;
            // The type tag at arrayOffset + 1 is read in platform order by BitConverter, then
            // swapped if the byte-order byte differs from the platform. Example: big-endian point
            // bytes 00 00 00 00 01 read as 0x01000000 on a little-endian machine and are swapped
            // back to 1. An unknown tag makes the dictionary lookup throw KeyNotFoundException.
            WKBGeometryTypes geomType = (WKBGeometryTypes)EndianConverter.ToInt32(
                BitConverter.ToInt32(vData, arrayOffset + 1), (ByteOrder)vData[arrayOffset]);
            createFn = storageToGeometry[geomType];
            GeometryBase vGeom = createFn(vData, arrayOffset, parentGeomType);
            return vGeom;
        }
        /// <summary>
        /// 从Geometry转化为Store格式的二进制数组 
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private static byte[] saveGeometryBlob(GeometryBase geometry)
        {
            SaveGeometryFn savefn;
            // The lookup uses the exact runtime type, so a subclass of a registered geometry has
            // no encoder, and the indexer throws KeyNotFoundException.
            savefn = geometryToStorage[geometry.GetType()];
            byte[] vData = savefn(geometry);
            return vData;
        }


        /// <summary>
        /// 从OGC的WKB的二进制数据到线数据结构的转换
        /// </summary>
        /// <param name="vData">包含WKB二进制信息的数组</param>
        /// <param name="arrayOffset">线的数据开始的位置</param>
        /// <returns>线对象</returns>
        private static GeometryBase binaryToLinestring(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            #region prepare startOrEnd
            // Skips the byte order and the type tag; the converter then reads the four-byte point
            // count and that many coordinates.
            CoordinateList coordList = CoordinateListConverter.ToCoordinateList
                (vData, arrayOffset + 5, Dimension.Dimension2, (ByteOrder)vData[arrayOffset]);

            #endregion
            LineString   vGeomLineString = new LineString();
            vGeomLineString.coordList = coordList;
            return vGeomLineString;
        }

        /// <summary>
        /// 从Line对象到OGC的WKB二进制格式的数据的转换
        /// </summary>
        /// <param name="geometry">线对象</param>
        /// <returns>包含WKB二进制数据的数组</returns>
        private static byte[] lineStringToBinary(GeometryBase geometry)
        {
            #region prepare buffer to store data
            int iLength;
            LineString vLine = (LineString)geometry;
            // A linestring record has 1 + 4 header bytes, a 4-byte count and 16 bytes per
            // coordinate, so 3 points give 9 + 4 + 48 = 61 bytes. The capacity matters because
            // GetBuffer below returns the internal array.
            iLength = 9 + vLine.coordList.numCoords * 16;
            #endregion
            #region put data to buffer
            System.IO.MemoryStream vStream = new System.IO.MemoryStream(iLength);
            System.IO.BinaryWriter vBinaryWriter = new System.IO.BinaryWriter(vStream);
            vStream.Position = 0;
            vBinaryWriter.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            vBinaryWriter.Write((int)WKBGeometryTypes.LineString);
            vBinaryWriter.Write(vLine.coordList.Count);
            vBinaryWriter.Write(vLine.coordList.coords2storage(Dimension.Dimension2));
            #endregion
            return vStream.GetBuffer();
        }
        
        /// <summary>
        /// 从Multipoint对象到OGC的WKB二进制格式的数据的转换
        /// </summary>
        /// <param name="geometry">复合体对象</param>
        /// <returns>包含WKB二进制数据的数组</returns>
        private static byte[] multiPointToBinary(GeometryBase geometry)
        {
            MultiPoint geometryCollection = (MultiPoint)geometry;
            System.IO.MemoryStream steam = new System.IO.MemoryStream();
            System.IO.BinaryWriter binwritter = new System.IO.BinaryWriter(steam);

            steam.Position = 0;
            // Same layout as geometryCollectionToBinary but with tag 4; each member is still
            // written as its own full WKB.
            binwritter.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            binwritter.Write((int)WKBGeometryTypes.MultiPoint);
            binwritter.Write(collectionItemsToBinary(geometryCollection, 0));
            return steam.ToArray();
        }
        
        /// <summary>
        /// 从Multi对象到OGC的WKB二进制格式的数据的转换
        /// </summary>
        /// <param name="geometry">复合体对象</param>
        /// <returns>包含WKB二进制数据的数组</returns>
        private static byte[] multiLineToBinary(GeometryBase geometry)
        {
            MultiLine geometryCollection = (MultiLine)geometry;
            System.IO.MemoryStream steam = new System.IO.MemoryStream();
            System.IO.BinaryWriter binwritter = new System.IO.BinaryWriter(steam);

            steam.Position = 0;
            // Same layout as geometryCollectionToBinary but with tag 5, followed by the count and
            // each member's full WKB.
            binwritter.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            binwritter.Write((int)WKBGeometryTypes.MultiLineString);
            binwritter.Write(collectionItemsToBinary(geometryCollection, 0));
            return steam.ToArray();
        }

        /// <summary>
        /// 从MultiArea对象到OGC的WKB二进制格式的数据的转换
        /// </summary>
        /// <param name="geometry">复合体对象</param>
        /// <returns>包含WKB二进制数据的数组</returns>
        private static byte[] multiAreaToBinary(GeometryBase geometry)
        {
            MultiArea geometryCollection = (MultiArea)geometry;
            System.IO.MemoryStream steam = new System.IO.MemoryStream();
            System.IO.BinaryWriter binwritter = new System.IO.BinaryWriter(steam);

            steam.Position = 0;
            // Same layout as geometryCollectionToBinary but with tag 6, followed by the count and
            // each member's full WKB.
            binwritter.Write((byte)EndianConverter.GetCurrentPlatformEndian());
            binwritter.Write((int)WKBGeometryTypes.MultiPolygon);
            binwritter.Write(collectionItemsToBinary(geometryCollection, 0));
            return steam.ToArray();
        }
        #endregion

        /// <summary>
        /// 从Geometry转化为OGC的二进制格式的数据
        /// </summary>
        /// <param name="oGeom">任何几何对象</param>
        /// <returns>二进制数组</returns>
        public object saveGeometry(GeometryBase oGeom)
        {
            // Returns the byte array from saveGeometryBlob, typed as object to match the
            // interface.
            return saveGeometryBlob(oGeom);
        }
        public bool canSave(GeometryBase geometry)
        {
            // Any failure of the lookup is reported as false, including a null geometry whose
            // GetType call throws. A true result means saveGeometry will find an encoder for this
            // exact type.
            try
            {
                SaveGeometryFn saveFn = geometryToStorage[geometry.GetType()];
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }
    }
}
