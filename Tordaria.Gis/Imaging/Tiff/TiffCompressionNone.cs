using System;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// Decoder for uncompressed blocks. The data is only padded to the row stride, never decoded.
    /// </summary>
    public class CompressionNone : Compression
    {
        public CompressionNone() : base()
        {
        }


        /// <summary>
        /// A concrete implementation of the method DecompressBlock in order to decompress 
        /// the given block, here it does not decompress the givven block but only aligns 
        /// the data in respect to the given stride. 
        /// </summary>
        /// <param name="block">The block which needs decompression. </param>
        /// <param name="comprData">Compressed data. </param>
        /// <param name="srcBitsPerSample">Number of Bits per sample as presented in the data. 
        /// and should be used for correct alignment. </param>
        override public byte[] DecompressBlock(BitmapBlock block, byte[] comprData, int srcBitsPerSample)
        {

            if (BitmapBlock.GetStrideLenght(block.PaddingWidth, srcBitsPerSample) !=
                (block.PaddingWidth * srcBitsPerSample + 7) / 8) // out row width in bytes = pixelwidth times numof bytes in pixel. 
            {
                // rows stored: the block's full width, as many rows as lie in the image
                return alignDataToStride(block.PaddingWidth, block.Bounds.Height, comprData, srcBitsPerSample);
            }
            else
            {
                // Returns the caller's array itself, not a copy.
                return comprData;
            }
        }
        override public CompressionType[] CompressionTypes
        {
            get
            {
                // A new array is built on each call.
                return new[] { CompressionType.NONE }; // only one type allowed. 
            }
        }
    }
}
