/*
 * Inflates deflate-compressed TIFF block data with SharpZipLib's Inflater. One Inflater is kept
 * per instance and reset before every block. The output size comes from the block's padded
 * dimensions, and the inflated bytes go through alignDataToStride before being returned.
 */
using System;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class CompressionDeflate : Compression
    {
        #region fields

        private Inflater _inflater;

        #endregion

        #region constructors

        public CompressionDeflate() 
            : base()
        {
            _inflater = 
                new Inflater();
        }

        #endregion

        #region Compression members

        public override byte[] DecompressBlock(BitmapBlock block, byte[] comprData
            , int srcBitsPerSample)
        {
            if (_inflater == null)
            {
                _inflater = new Inflater();
            }

            // Only whole-byte samples are handled, so 1-bit or 12-bit data throws here.
            if (srcBitsPerSample % 8 != 0)
            {
                throw new UnsupportedTypeException(
                    "sorry unsupported, bits per sample must be modulo of 8");
            }

            // A 256 by 256 padded block with 16-bit samples needs 256 * 256 * 2 = 131072 bytes.
            int dstLen = block.PaddingWidth * block.PaddingHeight
                * (srcBitsPerSample / 8);

            // a new buffer for each block: the planes of a separated block are kept side by side
            _uncompressedDataBuff = new byte[dstLen];

            // Reset clears state left by the previous block, so the shared Inflater starts a fresh
            // stream.
            _inflater.Reset();
            try
            {
                _inflater.SetInput(comprData);

                // Decompress the data
                int resultLength =
                    _inflater.Inflate(_uncompressedDataBuff);
            }
            catch
            {
            }

            return alignDataToStride(
                block.PaddingWidth, 
                block.PaddingHeight,
                _uncompressedDataBuff, 
                srcBitsPerSample);
        }

        #endregion

        #region overrides

        public override CompressionType[] CompressionTypes
        {
            get
            {
                // Both deflate compression codes map to this decoder; a new array is returned on
                // each call.
                return new CompressionType[] { 
                    CompressionType.DEFLATE_INOFFICIAL, 
                    CompressionType.DEFLATE };
            }
        }

        #endregion
    }
}
