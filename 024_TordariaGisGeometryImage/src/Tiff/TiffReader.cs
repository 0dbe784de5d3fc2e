using System;
using System.IO;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Endianess-safe reader (wrapper) over binary reader supporting boht LittleEndian and BigEndas.
    /// 
    /// requires that it is lying in the same class as the TiffBitmapDecoder, so when creating two images
    /// with different endian mode, wrong setting requires different little endian reader instance.
    /// 
    /// it changes some maps, but it trivial to be enhanced to be ableable change its mode from one endian to another.
    /// </summary>
    public class TiffReader : BinaryReader
    {
        /// <summary>
        /// The byte order is fixed at construction; this reader cannot switch it later.
        /// </summary>
        private Tordaria.Gis.Geometry.Image.Tiff.TiffDataEndian _dataEndian;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="tiffDataStream"></param>
        /// <param name="endian"></param>
        public TiffReader(System.IO.Stream tiffDataStream, TiffDataEndian endian)
                : base(tiffDataStream)
        {
            // Only the overridden numeric reads below apply the byte order. ReadByte and ReadBytes
            // return bytes exactly as stored, which is what compressed block data needs.
            this._dataEndian = endian;
        }
        /// <summary>
        /// 
        /// </summary>
        public TiffDataEndian Endian { get { return this._dataEndian; } }

        /// <summary>
        /// Reads a double value from the current stream and advances the current position of the stream by eight bytes in an endian-aware manner.
        /// </summary>
        /// <returns>
        /// A double value read from the current stream.
        /// </returns>
        /// <exception cref="T:System.IO.EndOfStreamException">
        /// The end of the stream is reached.
        /// </exception>
        /// <exception cref="T:System.ObjectDisposedException">
        /// The stream is closed.
        /// </exception>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        /// </exception>
        public override double ReadDouble()
        {
            // BinaryReader always decodes little-endian, and the result is then passed to
            // EndianConverter together with the file's byte order. Every override below follows
            // the same pattern.
            return EndianConverter.ToDouble(base.ReadDouble(), _dataEndian);
        }
        /// <summary>
        /// Reads a 4-byte floating point value from the current stream and advances the current position of the stream by four bytes in an endian-aware manner.
        /// </summary>
        /// <returns>
        /// A 4-byte floating point value read from the current stream.
        /// </returns>
        /// <exception cref="T:System.IO.EndOfStreamException">
        /// The end of the stream is reached.
        /// </exception>
        /// <exception cref="T:System.ObjectDisposedException">
        /// The stream is closed.
        /// </exception>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        /// </exception>
        public override float ReadSingle()
        {
            return EndianConverter.ToFloat(base.ReadSingle(), _dataEndian);
        }
        /// <summary>
        /// Reads a 2-byte signed integer from the current stream and advances the current position of the stream by two bytes in an endian-aware manner.
        /// </summary>
        /// <returns>
        /// A 2-byte signed integer read from the current stream.
        /// </returns>
        /// <exception cref="T:System.IO.EndOfStreamException">
        /// The end of the stream is reached.
        /// </exception>
        /// <exception cref="T:System.ObjectDisposedException">
        /// The stream is closed.
        /// </exception>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        /// </exception>
        public override short ReadInt16()
        {
            // The stream advances by two bytes whatever the byte order; only the value is
            // adjusted.
            return EndianConverter.ToInt16(base.ReadInt16(), _dataEndian);
        }
        /// <summary>
        /// Reads a 2-byte unsigned integer from the current stream and advances the position of the stream by two bytes in an endian-aware manner.
        /// </summary>
        /// <returns>
        /// A 2-byte unsigned integer read from this stream.
        /// </returns>
        /// <exception cref="T:System.IO.EndOfStreamException">
        /// The end of the stream is reached.
        /// </exception>
        /// <exception cref="T:System.ObjectDisposedException">
        /// The stream is closed.
        /// </exception>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        /// </exception>
        public override ushort ReadUInt16()
        {
            return EndianConverter.ToUInt16(base.ReadUInt16(), _dataEndian);
        }
        /// <summary>
        /// Reads a 4-byte signed integer from the current stream in an endian-aware manner and advances the position of the stream by four bytes.
        /// </summary>
        /// <returns>
        /// A 4-byte signed integer read from the current stream.
        /// </returns>
        /// <exception cref="T:System.IO.EndOfStreamException">
        /// The end of the stream is reached.
        /// </exception>
        /// <exception cref="T:System.ObjectDisposedException">
        /// The stream is closed.
        /// </exception>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        /// </exception>
        public override int ReadInt32()
        {
            // The four bytes are consumed first, so a conversion failure leaves the stream past
            // the field.
            return EndianConverter.ToInt32(base.ReadInt32(), _dataEndian);
        }
        /// <summary>
        /// Reads a 4-byte unsigned integer from the current stream in an endian-aware manner and advances the position of the stream by four bytes.
        /// </summary>
        /// <returns>
        /// A 4-byte unsigned integer read from this stream.
        /// </returns>
        /// <exception cref="T:System.IO.EndOfStreamException">
        /// The end of the stream is reached.
        /// </exception>
        /// <exception cref="T:System.ObjectDisposedException">
        /// The stream is closed.
        /// </exception>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        /// </exception>
        public override uint ReadUInt32()
        {
            return EndianConverter.ToUInt32(base.ReadUInt32(), _dataEndian);
        }
    }
   
}
