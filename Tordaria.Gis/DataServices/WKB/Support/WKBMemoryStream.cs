using System;
using System.IO;

namespace Tordaria.Gis.DataServices.WKB.Support
{
    /// <summary>
    /// Memory stream that gives access to the original
    /// buffer instance it was created from
    /// </summary>
    internal class WKBMemoryStream : MemoryStream
    {
        /// <summary>
        /// Keeps the caller's array so GetBuffer returns it exactly, with no copy.
        /// </summary>
        byte[] _buffer;
        public WKBMemoryStream(byte[] buffer)
            : base(buffer)
        {
            this._buffer = buffer;
        }

        /// <summary>
        /// The base class would refuse to expose a buffer passed to its constructor; this override
        /// returns it.
        /// </summary>
        public override byte[] GetBuffer()
        {
            return _buffer;
        }

    }
}
