/*
 * Decompressor offered for the SGILOG and SGILOG24 compression types. It needs an image from the
 * constructor, and DecompressBlock throws without one. Row decoding goes through decodeRow, which
 * chooses the RLE or packed 24-bit row form from the _isRle flag.
 */
using System;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public class TiffCompressionLogLuv : TiffCompression
    {
        public TiffCompressionLogLuv()
        {
        }
        public TiffCompressionLogLuv(BlockBitmapFrame currImage)
            : base(currImage)
        {
            //nop
        }
        int compressedSize;
        bool _isRle;

        public override byte[] DecompressBlock(BitmapBlock block, byte[] comprData, int srcBitsPerSample)
        {
            if (_image == null)
                throw new InvalidOperationException("no image presents to decompress");


            return null;
        }

        private void decodeRow(byte[] row)
        {
            if (_isRle == true)
                decodeRowRLE(row);
            else
                decodeRowPacked24(row);
        }

        private void decodeRowPacked24(byte[] row)
        {
        }

        private void decodeRowRLE(byte[] row)
        {
        }

        public override CompressionType[] CompressionTypes
        {
            // A new array is built on each read, so callers cannot change a shared list.
            get { return new CompressionType[] { CompressionType.SGILOG, CompressionType.SGILOG24 }; }
        }
    }
}
