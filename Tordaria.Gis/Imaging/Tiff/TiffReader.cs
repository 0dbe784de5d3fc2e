using System.IO;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// TiffReader wraps <see cref="System.IO.BinaryReader">BinaryReader</see>, adding big/little-endian support.
    /// </summary>
    public class TiffReader: BinaryReader
    {
        #region Fields

        private TiffDataEndian _dataEndian;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new TiffReader.
        /// </summary>
        public TiffReader(Stream tiffDataStream, TiffDataEndian endian) : base(tiffDataStream)
        {
            this._dataEndian = endian;
        }

        #endregion

        /// <summary>
        /// Returns the data endian.
        /// </summary>
        public TiffDataEndian Endian
        {
            get
            {
                return this._dataEndian;
            }
        }

        /// <summary>
        /// Reads an 8-byte floating point value (Endian-aware).
        /// </summary>
        public override double ReadDouble()
        {
            return EndianConverter.ToDouble(base.ReadDouble(), _dataEndian);
        }

        /// <summary>
        /// Reads a 4-byte floating point value (Endian-aware).
        /// </summary>
        public override float ReadSingle()
        {
            return EndianConverter.ToFloat(base.ReadSingle(), _dataEndian);
        }

        /// <summary>
        /// Reads a 2-byte signed integer from the current stream (Endian-aware).
        /// </summary>
        public override short ReadInt16()
        {
            return EndianConverter.ToInt16(base.ReadInt16(), _dataEndian);
        }

        /// <summary>
        /// Reads a 2-byte unsigned integer from the current stream (Endian-aware).
        /// </summary>
        public override ushort ReadUInt16()
        {
            return EndianConverter.ToUInt16(base.ReadUInt16(), _dataEndian);
        }

        /// <summary>
        /// Reads a 4-byte signed integer from the current stream (Endian-aware).
        /// </summary>
        public override int ReadInt32()
        {
            return EndianConverter.ToInt32(base.ReadInt32(), _dataEndian);
        }

        /// <summary>
        /// Reads a 4-byte unsigned integer from the current stream (Endian-aware).
        /// </summary>
        public override uint ReadUInt32()
        {
            return EndianConverter.ToUInt32(base.ReadUInt32(), _dataEndian);
        }
    }
}
