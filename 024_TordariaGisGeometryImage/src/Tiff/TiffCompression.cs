using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Base for block decoders. A subclass lists the compression types it handles and returns the
    /// decoded bytes of one block.
    /// </summary>
    public abstract class TiffCompression
    {
        protected BlockBitmapFrame _image;
        protected byte _bitsPerPixel;
        protected PixelFormat _blockPixelFormat;
        protected PixelFormat _outPixelFormat;

        /// <summary>
        /// Returns the Tiff Compression Type enumeration for the compression type implemented. 
        /// </summary>
        abstract public CompressionType[] CompressionTypes { get; }
        /// <summary>
        /// An abstract declaration which needs to be implemented for the decompress of the block. 
        /// </summary>
        /// <param name="block">The block which needs decompression. </param>
        /// <param name="comprData">Compressed data. </param>
        /// <param name="srcBitsPerSample">Number of Bits per sample as presented in the data 
        /// and should be used for correct alignment. </param>
        abstract public byte[] DecompressBlock(BitmapBlock block, byte[] comprData, int srcBitsPerSample);

        /// <summary>
        /// Leaves the frame null; BitmapFrame must be set before decoding.
        /// </summary>
        public TiffCompression()
        {
        }
        /// <summary>
        /// A contructor for the TiffCompression instance otherthan the default Parameterless constructor. 
        /// </summary>
        /// <param name="imageFrame">Eventually an instance of the BitmapBlockFrame implementation 
        /// has to be given for usage of the respective decoder. </param>  
        public TiffCompression(BlockBitmapFrame imageFrame)
        {
            //All Decoders inherit from this class and should have access to the 
            // reference to the TIFF image during decoding. 
            if (imageFrame == null)
            {
                throw new ArgumentException("No Image object was given to this decoder.");
            }
            _image = imageFrame;
        }
        // See comment above.
        public BlockBitmapFrame BitmapFrame { get { return _image; } set { _image = value; } }

        /// <summary>
        /// Copies tightly packed rows into rows of the target stride, and the padding bytes stay
        /// zero. The source must hold Height × srcStride bytes, or Array.Copy throws
        /// ArgumentException.
        /// </summary>
        protected byte[] alignDataToStride(Int32Rect bounds, byte[] rawDecompressedData, int dataBitsPerSample)
        {
            int srcOffset = 0;
            int dstOffset = 0;
            int targetStride = BitmapBlock.GetStrideLenght(bounds.Width, dataBitsPerSample);
            int numOfBytesToCopy = dataBitsPerSample / 8;
            int srcStride = (bounds.Width * dataBitsPerSample + 7) / 8;
            byte[] alignedData = new byte[targetStride * bounds.Height];


            for (int i = 0; i < bounds.Height; i++)
            {
                Array.Copy(rawDecompressedData, srcOffset, alignedData, dstOffset, srcStride);
                srcOffset += srcStride;
                dstOffset += targetStride;
            }

            return alignedData;
        }



    }
}
