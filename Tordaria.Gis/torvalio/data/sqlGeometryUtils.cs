using System;
using System.Data.SqlTypes;
using Microsoft.SqlServer.Server;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace torvalio.data
{
    public class sqlGeometryUtils
    {
        /// <summary>
        /// These factories are shared statics used by every call in the session, hence the
        /// thread-safety remark below.
        /// </summary>
        private static Tordaria.Gis.DataServices.GDO.GeometryFactory _ingrF;
        private static Tordaria.Gis.DataServices.WKB.GeometryFactory _ogcFB;
        private static Tordaria.Gis.DataServices.WKT.GeometryFactory _ogcFT;

        static sqlGeometryUtils()
        {
            _ingrF = new Tordaria.Gis.DataServices.GDO.GeometryFactory();
            _ogcFB = new Tordaria.Gis.DataServices.WKB.GeometryFactory();
            _ogcFT = new Tordaria.Gis.DataServices.WKT.GeometryFactory();
        }

        #region method GetGeomType

        /// <summary>
        /// return a string representing the 
        /// type of gcbm geometry that the
        /// gdoBlob is holding.
        /// Obs: This function IS NOT thread safe.
        /// Try to wrap a access control SQL
        /// object to it.
        /// </summary>
        /// <param name="gdoBlob">the blob with geometry data</param>
        /// <returns>Instance of Tordaria.Gis.Geometry.#,
        /// where # could be one of: Point, Arc, Line, Polygon, Ellipse, Text</returns>
        [SqlFunction(DataAccess=DataAccessKind.Read, IsDeterministic=true, IsPrecise=true)]
        public static string GetGeomType(SqlBytes gdoBlob)
        {
            if (gdoBlob.IsNull) 
                return null;
            byte[] dataBuffer = gdoBlob.Value;
            GeometryBase geom = _ingrF.createGeometry(dataBuffer);
            string typeName = geom.GetType().ToString();
            // The result is the bare type name, e.g. "Point".
            return typeName.Substring(typeName.LastIndexOf(".") + 1);
        }

        #endregion //GetGeomType

        #region method GetGeomSize
        /// <summary>
        /// return the size in bytes of the
        /// data that the gdoBlob is holding.
        /// </summary>
        /// <param name="gdoBlob">the blob with geometry data</param>
        /// <returns>an integer of the size of the data member</returns>
        [SqlFunction(DataAccess = DataAccessKind.Read, IsDeterministic = true, IsPrecise = true)]
        public static int GetGeomSize(SqlBytes gdoBlob)
        {
            // -1 marks SQL NULL, so it stays apart from a zero-length blob.
            if (gdoBlob.IsNull)
                return -1;
            byte[] dataBuffer = gdoBlob.Value;
            return dataBuffer.Length;
        }

        #endregion

        #region method Wkt2GdoBlob
        /// <summary>
        /// This function convert from a WKT instance 
        /// of value of type VarChar or NVarChar
        /// to blob ( in fact, an SqlBytes ), that 
        /// could later be stored to a database
        /// </summary>
        /// <param name="wktGeometry">a string that holds the maximum definition of a WKT supported geometry</param>
        /// <returns>a blob that could be inserted/updated to a table. GdoBlob stands fo Gcbm SpatialSqlDataOject Blob</returns>
        [SqlFunction(DataAccess = DataAccessKind.Read, IsDeterministic = true, IsPrecise = true)]
        public static SqlBytes Wkt2GdoBlob(string wktGeometry)
        {
            GeometryBase ingrGeom = _ogcFT.createGeometry(wktGeometry);
            // A WKT geometry the blob factory cannot save makes this throw; unlike GdoBlob2Wkt,
            // CanSave is not checked first.
            SqlBytes gdoBlob = new SqlBytes( (byte[])_ingrF.saveGeometry( ingrGeom) );

            return gdoBlob;
        }

        #endregion //Wkt2GdoBlob
        #region method GdoBlob2Wkt
        /// <summary>
        /// This function convert from a blob of Gcbm
        /// geometry into a string instance.
        /// The output format of the string is the 
        /// format suported by WKT
        /// </summary>
        /// <param name="gdoBlob">a blob the holds a valid Gcbm geometry</param>
        /// <returns>null if unsuported Geometry type ( not supported by WKT )</returns>
        /// <returns>a string instance( varchar or nvarchar ) with a WKT represebtation of the geometry</returns>
        [SqlFunction(DataAccess = DataAccessKind.Read, IsDeterministic = true, IsPrecise = true)]        
        public static string GdoBlob2Wkt(SqlBytes gdoBlob)
        {
            // A NULL argument gives null.
            if (gdoBlob.IsNull)
                return null;
            byte[] dataBuffer = gdoBlob.Value;
            GeometryBase geom = _ingrF.createGeometry(dataBuffer);
            if (_ogcFT.canSave(geom))
                return (String)_ogcFT.saveGeometry(geom);

            return null;
        }

        #endregion //GdoBlob2Wkt
        #region method GetWktEnvelopeCoord
        /// <summary>
        /// This functions returns one envelope coordinate of 
        /// the geometry, selected by sCoordName:
        ///       xlo, ylo, xhi, yhi
        /// </summary>
        /// <param name="wktGeometry">a string in WKT form</param>
        /// <param name="sCoordName">name of the envelope coordinate</param>
        /// <returns>the coordinate value, 0 for an unknown name</returns>
        [SqlFunction(DataAccess = DataAccessKind.Read, IsDeterministic = true, IsPrecise = true)]
        public static double GetWktEnvelopeCoord(string wktGeometry, string sCoordName)
        {
            double result = 0.0;

            // A local factory is built here instead of the shared _ogcFT.
            Tordaria.Gis.DataServices.WKT.GeometryFactory factoryWKT = new Tordaria.Gis.DataServices.WKT.GeometryFactory();

            GeometryBase geom = factoryWKT.createGeometry(wktGeometry);
            // Name matching ignores case; an unknown name gives 0.0, which cannot be told apart
            // from a real zero coordinate.
            switch (sCoordName.ToLower())
            {
                case "xlo":
                    result = geom.BoundingBox.Left;
                    break;
                case "ylo":
                    result = geom.BoundingBox.Bottom;
                    break;
                case "xhi":
                    result = geom.BoundingBox.Right;
                    break;
                case "yhi":
                    result = geom.BoundingBox.Top;
                    break;
            }
            return result;
        }

        #endregion //GetWktEnvelopeCoord
        #region method GetGdoBlobEnvelopeCoord
        /// <summary>
        /// This functions returns one envelope coordinate of 
        /// the geometry, selected by sCoordName:
        ///       xlo, ylo, xhi, yhi
        /// </summary>
        /// <param name="gdoBlob">a blob the holds a valid Gcbm geometry</param>
        /// <param name="sCoordName">name of the envelope coordinate</param>
        /// <returns>the coordinate value, 0 for an unknown name</returns>
        [SqlFunction(DataAccess = DataAccessKind.Read, IsDeterministic = true, IsPrecise = true)]
        public static double GetGdoBlobEnvelopeCoord(SqlBytes gdoBlob, string sCoordName)
        {
            double result = 0.0;
            if (gdoBlob.IsNull)
                return result;
            byte[] _dataBuffer = gdoBlob.Value;
            GeometryBase geom = _ingrF.createGeometry(_dataBuffer);

            switch (sCoordName.ToLower())
            {
                case "xlo":
                    result = geom.BoundingBox.Left;
                    break;
                case "ylo":
                    result = geom.BoundingBox.Bottom;
                    break;
                case "xhi":
                    result = geom.BoundingBox.Right;
                    break;
                case "yhi":
                    result = geom.BoundingBox.Top;
                    break;
            }
            return result;

        }
        #endregion //GetGdoBlobEnvelopeCoord
        #region method GdoBlob2Wkb
        [SqlFunction(DataAccess = DataAccessKind.Read, IsDeterministic = true, IsPrecise = true)]
        public static SqlBytes GdoBlob2Wkb(SqlBytes gdoBlob)
        {
            if (gdoBlob.IsNull)
                return null;
            byte[] dataBuffer = gdoBlob.Value;
            GeometryBase geom = _ingrF.createGeometry(dataBuffer);
            // null is returned when the WKB writer has no entry for the geometry's runtime type.
            if (_ogcFB.canSave(geom))
                return new SqlBytes((byte[])_ogcFB.saveGeometry(geom));

            return null;
        }

        #endregion //GdoBlob2Wkb
        #region method Wkb2GdoBlob
        [SqlFunction(DataAccess = DataAccessKind.Read, IsDeterministic = true, IsPrecise = true)]
        public static SqlBytes Wkb2GdoBlob(SqlBytes wkbBlob)
        {
            if (wkbBlob.IsNull)
                return null;
            byte[] dataBuffer = wkbBlob.Value;
            // Throws InvalidDataException for counts that exceed the data, or ArgumentException
            // for nested collections.
            GeometryBase geom = _ogcFB.createGeometry(dataBuffer);
            if (_ingrF.canSave(geom))
                return new SqlBytes((byte[])_ingrF.saveGeometry(geom));

            return null;
        }

        #endregion //Wkb2GdoBlob
        #region method IsValid
        /// <summary>
        /// Check if the bytes in the blob is a valid geometry type
        /// </summary>
        /// <param name="gdoBlob">a blob with the gcbm geometry data</param>
        /// <returns>True when everything is OK</returns>
        [SqlFunction(DataAccess = DataAccessKind.Read, IsDeterministic = true, IsPrecise = true)]
        public static bool IsValid(SqlBytes gdoBlob)
        {
            // SQL NULL counts as valid, so nullable columns pass the check.
            if (gdoBlob.IsNull)
                return true;

            try
            {
                byte[] dataBuffer = gdoBlob.Value;
                // Valid means only that parsing succeeded; no geometry rules are checked.
                GeometryBase geom = _ingrF.createGeometry(dataBuffer);
                Type geomType = geom.GetType();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion //IsValid
    }
}
