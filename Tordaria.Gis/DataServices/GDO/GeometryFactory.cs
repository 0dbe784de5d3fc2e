using System;
using System.Collections.Generic;
using System.Text;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using System.IO;
using Path = Tordaria.Gis.Geometry.Path;

namespace Tordaria.Gis.DataServices.GDO
{
    public partial class GeometryFactory : IGeometryFactory
    {
        private static Dictionary<GeometryType, Guid> getGuid;

        private delegate GeometryBase CreateGeometryFn(byte[] geomBlob, int arrayOffset, Type memberOf);
        private static Dictionary<Guid, CreateGeometryFn> storageToGeometry;

        private delegate byte[] SaveGeometryFn(GeometryBase geometry);
        private static Dictionary<Type, SaveGeometryFn> geometryToStorage;

        static GeometryFactory()
        {
            getGuid = new Dictionary<GeometryType, Guid>();
            getGuid.Add(GeometryType.Point, new Guid("0FD2FFC0-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.Line, new Guid("0FD2FFC1-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.Polyline, new Guid("0FD2FFC2-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.Polygon, new Guid("0FD2FFC3-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.Boundary, new Guid("0FD2FFC5-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.Collection, new Guid("0FD2FFC6-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.Rectangle, new Guid("0FD2FFC7-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.OrientedPoint, new Guid("0FD2FFC8-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.Text, new Guid("0FD2FFC9-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.Arc, new Guid("0FD2FFCA-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.CompositePolyline, new Guid("0FD2FFCB-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.CompositePolygon, new Guid("0FD2FFCC-8CBC-11CF-ABDE-08003601B769"));
            getGuid.Add(GeometryType.SpatialReferencedImage, new Guid("C653947E-DA9A-11CF-825A-080036FE2802"));

            storageToGeometry = new Dictionary<Guid, CreateGeometryFn>();
            storageToGeometry.Add(getGuid[GeometryType.Point], new CreateGeometryFn(binaryToPoint));
            storageToGeometry.Add(getGuid[GeometryType.OrientedPoint], new CreateGeometryFn(binaryToPoint));
            storageToGeometry.Add(getGuid[GeometryType.Text], new CreateGeometryFn(binaryToLabel));
            storageToGeometry.Add(getGuid[GeometryType.Line], new CreateGeometryFn(binaryToLinestring));
            storageToGeometry.Add(getGuid[GeometryType.Polyline], new CreateGeometryFn(binaryToLinestring));
            storageToGeometry.Add(getGuid[GeometryType.Polygon], new CreateGeometryFn(binaryToLineRing));
            storageToGeometry.Add(getGuid[GeometryType.Boundary], new CreateGeometryFn(binaryToPolygon));
            storageToGeometry.Add(getGuid[GeometryType.Collection], new CreateGeometryFn(binaryToGeometryCollection));
            storageToGeometry.Add(getGuid[GeometryType.Arc], new CreateGeometryFn(binaryToArc));
            storageToGeometry.Add(getGuid[GeometryType.CompositePolyline], new CreateGeometryFn(binaryToPath));
            storageToGeometry.Add(getGuid[GeometryType.CompositePolygon], new CreateGeometryFn(binaryToPathRing));
            storageToGeometry.Add(getGuid[GeometryType.SpatialReferencedImage], new CreateGeometryFn(binaryToGrid)); 

            geometryToStorage = new Dictionary<Type, SaveGeometryFn>();
            geometryToStorage.Add(typeof(Point), new SaveGeometryFn(pointToBinary));
            geometryToStorage.Add(typeof(Label), new SaveGeometryFn(labelToBinary));
            geometryToStorage.Add(typeof(LineString), new SaveGeometryFn(linestringToBinary));
            geometryToStorage.Add(typeof(Polygon), new SaveGeometryFn(polygonToBinary));
            geometryToStorage.Add(typeof(Arc), new SaveGeometryFn(arcToBinary));
            geometryToStorage.Add(typeof(LineRing), new SaveGeometryFn(LineRingToBinary));
            geometryToStorage.Add(typeof(GeometryCollection), new SaveGeometryFn(geometryCollectionToBinary));
            geometryToStorage.Add(typeof(MultiPoint), new SaveGeometryFn(geometryCollectionToBinary));
            geometryToStorage.Add(typeof(MultiLabel), new SaveGeometryFn(geometryCollectionToBinary));
            geometryToStorage.Add(typeof(MultiLine), new SaveGeometryFn(geometryCollectionToBinary));
            geometryToStorage.Add(typeof(MultiArea), new SaveGeometryFn(geometryCollectionToBinary));
            geometryToStorage.Add(typeof(Path), new SaveGeometryFn(pathToBinary));
            geometryToStorage.Add(typeof(PathRing), new SaveGeometryFn(pathRingToBinary));
            geometryToStorage.Add(typeof(Grid), new SaveGeometryFn(gridToBinary));
        }

        // IGeometryFactory methods

        public GeometryBase createGeometry(object vData)
        {
            byte[] geomBlob = (byte[])vData;
            return createGeometry(geomBlob, 0, null);
        }
        public object saveGeometry(GeometryBase oGeom)
        {
            return saveGeometryBlob(oGeom);
        }

        public bool canSave(GeometryBase geometry)
        {
            try
            {
                SaveGeometryFn saveFn = geometryToStorage[geometry.GetType()];
            }
            catch
            {
                return false;
            }
            return true;
        }
        // Private methods

        private static void checkBounds(byte[] vData, long offset, long length)
        {
            if (offset < 0 || length < 0 || offset + length > vData.Length)
                throw new ArgumentException("Geometry blob is too short for the data it describes.", "vData");
        }

        unsafe private static GeometryBase createGeometry(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            Guid geomType;
            checkBounds(vData, arrayOffset, 16);
            fixed (byte* pBuff = &vData[arrayOffset]) geomType = *((Guid*)pBuff);
            return storageToGeometry[geomType](vData, arrayOffset, parentGeomType);
        }

        private static byte[] saveGeometryBlob(GeometryBase geometry)
        {
            return geometryToStorage[geometry.GetType()](geometry);
        }

        unsafe private static GeometryBase binaryToLabel(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            Label gLabel = new Label();

            checkBounds(vData, arrayOffset, 80);
            gLabel.Origin = new CoordinateList(ref vData, arrayOffset + 16, 1, Dimension.dim3D);

            fixed (byte* pBuff = &vData[arrayOffset + 40])
                gLabel.Rotation = *((Double*)pBuff);

            gLabel.NormalVector = new NormalVector(ref vData, arrayOffset + 48);

            // Skip IsAnno and HasLocalOrigin
            gLabel.TextEncoding = (Label.TextEncodingType)vData[arrayOffset + 74];
            gLabel.TextAlignment = (Label.TextAlignmentType)vData[arrayOffset + 75];

            Int32 nTextBytes;
            fixed (byte* pBuff = &vData[arrayOffset + 76])
                nTextBytes = *((Int32*)pBuff);
            checkBounds(vData, arrayOffset + 80L, nTextBytes);

            System.Text.Encoding encoderSel;
            if (gLabel.TextEncoding == Label.TextEncodingType.WindowAnsi)
                encoderSel = System.Text.Encoding.Default;
            else
                encoderSel = System.Text.Encoding.Unicode;

            gLabel.Text = encoderSel.GetString(vData, arrayOffset + 80, nTextBytes);

            return gLabel;
        }

        private static byte[] labelToBinary(GeometryBase geometry)
        {
            Int32 nBytes;
            Guid geomType;

            Label gLabel = (Label)geometry;

            nBytes = 16 + 24 + 8 + 24 + 4 + 8 + 1 + 1 + 1 + 1 + 2 + 2 + 2 + 2 + 1 + 1 + 4 + gLabel.Text.Length;

            geomType = getGuid[GeometryType.Text];

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(nBytes);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type

            bwGeometry.Write(gLabel.Origin.ToArray(Dimension.dim3D));

            bwGeometry.Write(gLabel.Rotation);

            bwGeometry.Write((Double)gLabel.NormalVector.I);
            bwGeometry.Write((Double)gLabel.NormalVector.J);
            bwGeometry.Write((Double)gLabel.NormalVector.K);

            bwGeometry.Write((Byte)0); // IsAnno
            bwGeometry.Write((Byte)0); // HasLocalOrigin

            bwGeometry.Write((Byte)gLabel.TextEncoding);

            bwGeometry.Write((Byte)gLabel.TextAlignment);

            System.Text.Encoding encoderSel;
            if (gLabel.TextEncoding == Label.TextEncodingType.WindowAnsi)
                encoderSel = System.Text.Encoding.Default;
            else
                encoderSel = System.Text.Encoding.Unicode;

            Byte[] vText = encoderSel.GetBytes(gLabel.Text);

            bwGeometry.Write(vText.Length);
            bwGeometry.Write(vText);

            return bwMemStream.ToArray();
        }

        unsafe private static GeometryBase binaryToLinestring(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            CoordinateList coordList;

            LineString lineString = new LineString();

            Guid geomType;
            checkBounds(vData, arrayOffset, 16);
            fixed (byte* pBuff = &vData[arrayOffset]) geomType = *((Guid*)pBuff);

            if (geomType == getGuid[GeometryType.Line])
            {
                checkBounds(vData, arrayOffset + 16L, 2 * 24);
                coordList = new CoordinateList(ref vData, arrayOffset + 16, 2, Dimension.dim3D);
            }
            else
            {
                checkBounds(vData, arrayOffset + 16L, 4);
                fixed (byte* pBuff = &vData[arrayOffset + 16])
                {
                    Int32 nPoints = *((Int32*)pBuff);
                    checkBounds(vData, arrayOffset + 20L, (long)nPoints * 24);
                    coordList = new CoordinateList(ref vData, arrayOffset + 16 + 4, nPoints, Dimension.dim3D);
                }
            }

            lineString.coordList = coordList;

            return lineString;
        }

        private static byte[] linestringToBinary(GeometryBase geometry)
        {
            Int32 nBytes;
            Guid geomType;

            LineString thisLineString = (LineString)geometry;

            nBytes = 16 + 4 + thisLineString.coordList.Count * 24;

            geomType = getGuid[GeometryType.Polyline];

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(nBytes);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type
            bwGeometry.Write(thisLineString.coordList.Count);
            bwGeometry.Write(thisLineString.coordList.ToArray(Dimension.dim3D));
            return bwMemStream.ToArray();
        }

        unsafe private static GeometryBase binaryToPath(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            Path path = new Path();

            int offset;
            checkBounds(vData, arrayOffset, 20);
            fixed (byte* pb = &vData[arrayOffset])
            {
                // Skip GUID and nSubParts
                offset = 16;

                // Get nSubParts
                int* pint = (int*)(pb + offset);
                offset += 4;

                for (int iPart = 0; iPart < *pint; iPart++)
                {
                    checkBounds(vData, (long)arrayOffset + offset, 4);
                    int* pPartBytes = (int*)(pb + offset);
                    checkBounds(vData, (long)arrayOffset + offset + 4, *pPartBytes);
                    GeometryBase geometry = createGeometry(vData, arrayOffset + offset + 4, typeof(Path));
                    path.Add(geometry);
                    offset = offset + 4 + *pPartBytes;
                }
            }

            return path;
        }

        private static byte[] pathToBinary(GeometryBase geometry)
        {
            Path path = (Path)geometry;

            int byteCount = 0;
            Guid geomType;

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(byteCount);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            geomType = getGuid[GeometryType.CompositePolyline];
            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type


            bwGeometry.Write(collectionItemsToBinary(path, 0));

            return bwMemStream.ToArray();
        }

        unsafe private static GeometryBase binaryToArc(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            Arc arc = new Arc();

            checkBounds(vData, arrayOffset, 96);
            arc.coordList = new CoordinateList(ref vData, arrayOffset + 16, 2, Dimension.dim3D);
            arc.normalVector = new NormalVector(ref vData, arrayOffset + 64);

            fixed (byte* pBuff = &vData[arrayOffset + 88])
                arc.radius = *((Double*)pBuff);

            return arc;
        }

        private static byte[] arcToBinary(GeometryBase geometry)
        {
            Int32 nBytes;
            Guid geomType;

            Arc thisArc = (Arc)geometry;

            nBytes = 96;

            geomType = getGuid[GeometryType.Arc];

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(nBytes);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type
            bwGeometry.Write(thisArc.coordList.ToArray(Dimension.dim3D));
            bwGeometry.Write((Double)thisArc.normalVector.I);
            bwGeometry.Write((Double)thisArc.normalVector.J);
            bwGeometry.Write((Double)thisArc.normalVector.K);
            bwGeometry.Write(thisArc.radius);
            return bwMemStream.ToArray();
        }

        // This subroutine downloads LineRing as Polygon
        unsafe private static GeometryBase binaryToLineRing(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            CoordinateList coordList;

            // If there is no parent geometry or the parent is a GeometryCollection
            // then return a Polygon.
            // Otherwise return LineRing.
            if ((parentGeomType == null) || (parentGeomType == typeof(GeometryCollection)))
            {
                Polygon tempPolygon = new Polygon();
                LineRing lrTemp = (LineRing)binaryToLineRing(vData, arrayOffset, typeof(Polygon));
                tempPolygon.Add(lrTemp);
                return tempPolygon;
            }

            LineRing lineRing = new LineRing();
            checkBounds(vData, arrayOffset + 16L, 4);
            fixed (byte* pBuff = &vData[arrayOffset + 16])
            {
                Int32 nPoints = *((Int32*)pBuff);
                checkBounds(vData, arrayOffset + 20L, (long)nPoints * 24);
                coordList = new CoordinateList(ref vData, arrayOffset + 20, nPoints, Dimension.dim3D);
            }

            lineRing.coordList = coordList;
            return lineRing;
        }

        private static byte[] LineRingToBinary(GeometryBase geometry)
        {
            Int32 nBytes;
            Guid geomType;

            LineRing thisLineRing = (LineRing)geometry;

            nBytes = 16 + 4 + thisLineRing.coordList.Count * 24;

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(nBytes);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            geomType = getGuid[GeometryType.Polygon];
            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type
            bwGeometry.Write(thisLineRing.coordList.Count);
            bwGeometry.Write(thisLineRing.coordList.ToArray(Dimension.dim3D));
            return bwMemStream.ToArray();
        }

        private static GeometryBase binaryToGrid(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            MemoryStream bwMemStream = new MemoryStream(vData);
            BinaryReader bwGeometry = new BinaryReader(bwMemStream);
            bwGeometry.BaseStream.Seek(arrayOffset + 16, SeekOrigin.Begin);

            double[] validBBox = new double[16];
            for (int i = 0; i < 16; i++)
                validBBox[i] = bwGeometry.ReadDouble();

            double[] validSourcePoints = new double[12];
            for (int i = 0; i < 12; i++)
                validSourcePoints[i] = bwGeometry.ReadDouble();

            int imgNameLength = bwGeometry.ReadInt32();
            string filePath = System.Text.Encoding.Unicode.GetString(bwGeometry.ReadBytes(imgNameLength * 2));

            Grid oGrid = new Grid(GridDataFactory.Create(filePath, new BoundingBox(validSourcePoints[6], validSourcePoints[7], validSourcePoints[0], validSourcePoints[1])));
            return oGrid;
        }

        private static byte[] gridToBinary(GeometryBase geometry)
        {
            int nBytes;
            Guid geomType;

            Grid oGrid = (Grid)geometry;
            geomType = getGuid[GeometryType.SpatialReferencedImage];

            nBytes = 16 + 16 * 8 + 12 * 8 + 4 + (oGrid.DataLocation.Length * 2);

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(nBytes);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type

            double[] nativeBBox = new double[16];
            nativeBBox[1] = oGrid.BoundingBox.Left;
            nativeBBox[2] = oGrid.BoundingBox.Top;
            nativeBBox[0] = oGrid.BoundingBox.Width - oGrid.Data.Frames[0].Width;
            nativeBBox[5] = oGrid.BoundingBox.Height - oGrid.Data.Frames[0].Height;

            foreach (double a in nativeBBox) bwGeometry.Write(a);

            double[] sourcePoints = new double[12];
            sourcePoints[0] = oGrid.BoundingBox.Left;
            sourcePoints[1] = oGrid.BoundingBox.Top;
            sourcePoints[3] = oGrid.BoundingBox.Right;
            sourcePoints[4] = oGrid.BoundingBox.Top;
            sourcePoints[6] = oGrid.BoundingBox.Right;
            sourcePoints[7] = oGrid.BoundingBox.Bottom;
            sourcePoints[9] = oGrid.BoundingBox.Left;
            sourcePoints[10] = oGrid.BoundingBox.Bottom;

            foreach (double a in sourcePoints) bwGeometry.Write(a);

            bwGeometry.Write(oGrid.DataLocation.Length);
            bwGeometry.Write(System.Text.Encoding.Unicode.GetBytes(oGrid.DataLocation));

            return bwMemStream.ToArray();
        }

        unsafe private static GeometryBase binaryToPathRing(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            PathRing pathRing = new PathRing();

            int offset;
            checkBounds(vData, arrayOffset, 20);
            fixed (byte* pb = &vData[arrayOffset])
            {
                // Skip GUID and nSubParts
                offset = 16;

                // Get nSubParts
                int* pint = (int*)(pb + offset);
                offset += 4;
                for (int iPart = 0; iPart < *pint; iPart++)
                {
                    checkBounds(vData, (long)arrayOffset + offset, 4);
                    int* pPartBytes = (int*)(pb + offset);
                    checkBounds(vData, (long)arrayOffset + offset + 4, *pPartBytes);
                    // Skip the Guid and 4 bytes for nBytesPart 
                    GeometryBase geometry = createGeometry(vData, arrayOffset + offset + 4, typeof(PathRing));
                    pathRing.Add(geometry);
                    offset = offset + 4 + *pPartBytes;
                }
            }
            return pathRing;
        }

        private static byte[] pathRingToBinary(GeometryBase geometry)
        {
            PathRing pathRing = (PathRing)geometry;

            int byteCount = 0;
            Guid geomType;

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(byteCount);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            geomType = getGuid[GeometryType.CompositePolygon];
            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type

            bwGeometry.Write(collectionItemsToBinary(pathRing, 0));

            return bwMemStream.ToArray();
        }

        unsafe private static GeometryBase binaryToPoint(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            Point point = new Point();

            checkBounds(vData, arrayOffset, 40);
            CoordinateList coordList = new CoordinateList(ref vData, arrayOffset + 16, 1, Dimension.dim3D);
            point.Origin = coordList;

            Guid geomType;
            fixed (byte* pBuff = &vData[arrayOffset]) geomType = *((Guid*)pBuff);

            double* pNormI, pNormJ;
            if (geomType == getGuid[GeometryType.OrientedPoint])
            {
                checkBounds(vData, arrayOffset + 40L, 16);
                fixed (byte* pBuff = &vData[arrayOffset + 40])
                {
                    pNormI = (double*)(pBuff);
                    pNormJ = pNormI + 1;
                    if (*pNormI == 0)
                    {
                        point.Rotation = 90;
                        if (*pNormJ == 0) point.Rotation = 0;
                        else if (*pNormJ < 0) point.Rotation = 270;
                    }
                    else
                    {
                        point.Rotation = Math.Atan(*(pNormJ) / *(pNormI));
                        point.Rotation = point.Rotation * 180 / Math.PI;
                        if (*(pNormI) < 0) point.Rotation = point.Rotation + 180;
                    }
                }
            }
            return point;
        }
        
        private static byte[] pointToBinary(GeometryBase geometry)
        {
            int byteCount;
            Guid geomType;

            Point point = (Point)geometry;

            if (point.Rotation == 0)
            {
                byteCount = 40;    // 16 + 24
                geomType = getGuid[GeometryType.Point];
            }
            else
            {
                byteCount = 64;    // 16 + 24 + 24
                geomType = getGuid[GeometryType.OrientedPoint];
            }

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(byteCount);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type
            bwGeometry.Write(point.Origin.ToArray(Dimension.dim3D));

            if (point.Rotation != 0)
            {
                bwGeometry.Write(Math.Cos(point.Rotation * (Math.PI / 180)));
                bwGeometry.Write(Math.Sin(point.Rotation * (Math.PI / 180)));
                bwGeometry.Write(0.0);
            }

            return bwMemStream.ToArray();
        }

        unsafe private static GeometryBase binaryToGeometryCollection(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            GeometryCollection gc = new GeometryCollection();

            int offset;
            int i;
            checkBounds(vData, arrayOffset, 20);
            fixed (byte* pb = &vData[arrayOffset])
            {
                // Skip GUID and nSubParts
                offset = 16;

                // Get nSubParts
                int* pint = (int*)(pb + offset);
                offset += 4;

                for (i = 0; i < *pint; i++)
                {
                    checkBounds(vData, (long)arrayOffset + offset, 4);
                    int* pPartBytes = (int*)(pb + offset);
                    checkBounds(vData, (long)arrayOffset + offset + 4, *pPartBytes);
                    GeometryBase geometry = createGeometry(vData, arrayOffset + offset + 4, typeof(GeometryCollection));
                    gc.Add(geometry);
                    offset = offset + 4 + *pPartBytes;
                }
            }

            // convert a vanilla collection into 
            // a multi-type
            Type gt;
            bool isMultiPoint = false;
            bool isMultiLabel = false;
            bool isMultiLine = false;
            bool isMultiArea = false;
            foreach (GeometryBase g in gc)
            {
                gt = g.GetType();
                if (gt == typeof(Point)) isMultiPoint = true;
                if (gt == typeof(Label)) isMultiLabel = true;
                if ((gt == typeof(Arc)) || (gt == typeof(LineString)) || (gt == typeof(Path)))
                    isMultiLine = true;
                if ((gt == typeof(LineRing)) || (gt == typeof(Polygon)) || (gt == typeof(PathRing)))
                    isMultiArea = true;
            }

            if (isMultiPoint && !(isMultiLabel || isMultiLine || isMultiArea))
            {
                MultiPoint tmp = new MultiPoint();
                foreach (GeometryBase g in gc)
                    tmp.Add(g);
                return tmp;
            }

            if (isMultiLabel && !(isMultiPoint || isMultiLine || isMultiArea))
            {
                MultiLabel tmp = new MultiLabel();
                foreach (GeometryBase g in gc)
                    tmp.Add(g);
                return tmp;
            }

            if (isMultiLine && !(isMultiPoint || isMultiLabel || isMultiArea))
            {
                MultiLine tmp = new MultiLine();
                foreach (GeometryBase g in gc)
                    tmp.Add(g);
                return tmp;
            }

            if (isMultiArea && !(isMultiPoint || isMultiLabel || isMultiLine))
            {
                MultiArea tmp = new MultiArea();
                foreach (GeometryBase g in gc)
                    tmp.Add(g);
                return tmp;
            }

            // At this point, just return the vanilla collection
            return gc;
        }

        private static byte[] geometryCollectionToBinary(GeometryBase geometry)
        {
            GeometryCollection gc = (GeometryCollection)geometry;

            int byteCount = 0;
            Guid geomType;

            // Stream is used since it expands gracefully
            MemoryStream bwMemStream = new MemoryStream(byteCount);
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);
            bwMemStream.Position = 0;

            geomType = getGuid[GeometryType.Collection];
            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type

            bwGeometry.Write(collectionItemsToBinary(gc, 0));
            return bwMemStream.ToArray();
        }

        private static byte[] collectionItemsToBinary(GeometryCollection items, int startIndex)
        {
            MemoryStream bwMemStream = new MemoryStream();
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);

            bwGeometry.Write(items.Count - startIndex);

            byte[] geometryBlob;

            for (int i = startIndex; i < items.Count; i++)
            {
                geometryBlob = saveGeometryBlob(items[i]);
                bwGeometry.Write(geometryBlob.Length);
                bwGeometry.Write(geometryBlob);
            }

            return bwMemStream.ToArray();
        }

        unsafe private static GeometryBase binaryToPolygon(byte[] vData, int arrayOffset, Type parentGeomType)
        {
            Polygon polygon = new Polygon();

            checkBounds(vData, arrayOffset, 20);
            GeometryBase geometry = createGeometry(vData, arrayOffset + 16 + 4, typeof(Polygon));
            polygon.Add(geometry);

            int offset;
            fixed (byte* pb = &vData[arrayOffset])
            {
                int ringBytes = *((int*)(pb + 16));
                checkBounds(vData, arrayOffset + 20L, ringBytes);
                checkBounds(vData, arrayOffset + 40L + ringBytes, 4);

                // Skip GUID and next 16 bytes
                offset = 16 + 16 + ringBytes + 8;


                // Get nSubParts
                int* pint = (int*)(pb + offset);
                offset += 4;

                for (int iPart = 0; iPart < *pint; iPart++)
                {
                    checkBounds(vData, (long)arrayOffset + offset, 4);
                    int* pPartBytes = (int*)(pb + offset);
                    checkBounds(vData, (long)arrayOffset + offset + 4, *pPartBytes);
                    //Skip the Guid and 4 bytes for nBytesPart 
                    geometry = createGeometry(vData, arrayOffset + offset + 4, typeof(Polygon));
                    polygon.Add(geometry);
                    offset = offset + 4 + *pPartBytes;
                }
            }

            return polygon;
        }

        private static byte[] polygonToBinary(GeometryBase geometry)
        {
            Polygon polygon = (Polygon)geometry;

            if (polygon.Count == 1) return saveGeometryBlob(polygon[0]);

            Guid geomType;

            MemoryStream bwMemStream = new MemoryStream();
            BinaryWriter bwGeometry = new BinaryWriter(bwMemStream);

            geomType = getGuid[GeometryType.Boundary];
            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type
            byte[] linering = saveGeometryBlob(polygon[0]);

            bwGeometry.Write(linering.Length);
            bwGeometry.Write(linering);

            int byteCount = linering.Length;

            linering = collectionItemsToBinary(polygon, 1);

            bwGeometry.Write(linering.Length);
            geomType = getGuid[GeometryType.Collection];

            bwGeometry.Write(geomType.ToByteArray()); // Geometry Type
            bwGeometry.Write(linering);

            return bwMemStream.ToArray();
        }
    }
}
