/*
 * Compression handler registered for the SGILOG and SGILOG24 compression types. DecompressBlock
 * returns null for any input, so a block using these types receives no pixel data from this class.
 */
namespace Tordaria.Gis.Imaging.Tiff
{
	public class TiffCompressionLogLuv : Compression
    {
        private int compressedSize;
        /// <summary>
        /// decodeRow uses this flag to choose between the RLE and packed 24-bit row decoders.
        /// </summary>
        private bool _isRle; // false if packed24, true if RLE
        public TiffCompressionLogLuv()
		{
		}

        public override byte[] DecompressBlock(BitmapBlock block,
                                                                                    byte[] comprData,
                                                                                   int srcBitsPerSample)
        {
            //sorry not implemented for now
            return null;
        }

        private void decodeRow(byte[] row)
        {
            if (_isRle) decodeRowRLE(row);
            else decodeRowPacked24(row);
        }

        private void decodeRowPacked24(byte[] row)
        {
        }

        private void decodeRowRLE(byte[] row)
        {
        }

        public override CompressionType[] CompressionTypes
        {
            get
            {
                return new CompressionType[] {CompressionType.SGILOG,
                                                                    CompressionType.SGILOG24};
            }
        }
	}
}
