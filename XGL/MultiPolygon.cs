using System;
using System.IO;


namespace XGL
{
    /// <summary>
    /// Multi-polygon geometry. The constructor is private, so instances can only be created from
    /// code inside this class.
    /// </summary>
    public class MultiPolygon : Geometry
    {
        #region 构造
        private MultiPolygon()
        {
            sGeometryType = XGL_MULTIPOLYGON_GEOMETRY_TEXT;
        }
        #endregion
        #region Import functions
        public override void ImportFromWKB(byte[] vdata)
        {

        }

        public override void ImportFromWKB(BinaryReader vdata)
        {

        }

        public override void ImportFromINGRB(byte[] vdata)
        {

        }

        public override void ImportFromINGRB(BinaryReader vdata)
        {

        }
        #endregion
        #region Export functions

        /// <summary>
        /// Convert a Geometry to WKB buffer
        /// </summary>
        /// <returns>a pointer to the result WKB buffer</returns>
        public override byte[] ExportToWKB()
        {
            // GetBuffer hands back the stream's own array, not a copy, and it can be longer than
            // the bytes written. Trailing unused capacity comes along with it.
            return oIMStream.GetBuffer();
        }

        /// <summary>
        /// Convert a Geometry to INGRB buffer
        /// </summary>
        /// <returns>a pointer to the result INGRB buffer</returns>
        public override byte[] ExportToINGRB()
        {
            // Same stored buffer as the WKB export, including any unused capacity.
            return oIMStream.GetBuffer();
        }

        #endregion
        #region Geometry Query

        /// <summary>
        /// Get Geometry's Mbr
        /// </summary>
        /// <returns>Mbr</returns>
        public override double[] Envelope()
        {
            // Returns the stored array itself, so changes a caller makes alter this geometry's
            // bounds.
            return this.dEnvelope;
        }
        #endregion
    };
}
