using System;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Decoder for uncompressed blocks. The data is only padded to the row stride, never decoded.
    /// </summary>
    public class TiffCompressionNone : TiffCompression
    {
        public TiffCompressionNone() : base()
        {
        }
        public TiffCompressionNone(BlockBitmapFrame currImage)
            : base(currImage)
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

            // The frame is required even though this decoder reads nothing from it.
            if (_image == null)
            {
                throw new InvalidOperationException("no image presents to decompress");
            }

            if (BitmapBlock.GetStrideLenght(block.Bounds.Width, srcBitsPerSample) !=
                (block.Bounds.Width * srcBitsPerSample)) // out row width in bytes = pixelwidth times numof bytes in pixel. 
            {
                return alignDataToStride(block.Bounds, comprData, srcBitsPerSample);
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
