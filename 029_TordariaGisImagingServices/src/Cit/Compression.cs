using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Tordaria.Gis.ImagingServices.Cit
{
    /// <summary>
    /// Predecompressor and packer of CCITT fax data
    /// </summary>
    public abstract class Compression
    {
        #region Member data
        protected byte _bitsPerPixel;
        protected PixelFormat _blockPixelFormat;
        protected PixelFormat _outPixelFormat;
        #endregion

        public Compression() { }

        /// <summary>
        /// Rounds the row up to a multiple of 32 bits. Example: width 10 gives 4 bytes at 1 bpp and
        /// (80+31)/32*4 = 12 bytes at 8 bpp. width * bpp must fit in an int.
        /// </summary>
        internal static int getStrideLenght(int imageWidth, int imageBpp)
        {
            int stride = (((imageWidth * imageBpp) + 31) / 32) * 4;
            return stride;
        }
        #region Useful methods for decompression plugins
        /// <summary>
        /// In general, CIT rasters can be of any width and height,
        /// bot the decoded rasters must align the output rows to
        /// 4 byte boundary. This method will align raw decompressed
        /// data which is in source format (comming from CCITT decompression) 
        /// to the desired DWORD aligned memory space - compatibile with .Net Imaging
        /// </summary>
        /// <param name="bounds">Rectangle defining size of block to decode</param>
        /// <param name="rawDecompressedData">Source raw data for reorganization</param>
        /// <param name="dataBitsPerSample"></param>
        /// <returns></returns>
        protected byte[] alignDataToStride(Int32Rect bounds, Byte[] rawDecompressedData,  int dataBitsPerSample)
        {
            // Source rows are packed with no padding. Destination rows start every dstStride
            // bytes.
            int srcIndex = 0;
            int dstIndex = 0;
            int dstStride = getStrideLenght(bounds.Width, dataBitsPerSample);
            // Integer division, so only whole-byte samples give a non-zero row width.
            int dataBytesPerSample = dataBitsPerSample / 8; 
            int widthInBytes = bounds.Width * (dataBytesPerSample);
            // Pad bytes are never written and stay zero. Example: width 10 at 8 bpp copies 10
            // bytes into each 12-byte row.
            byte[] outBuff = new byte[dstStride * bounds.Height];
            for (int i = 0; i < bounds.Height; i++)
            {
                //extract blockDataLine with pads discarded
                //copy data to outBuffer
                //for 8bpp only
                Array.Copy(rawDecompressedData, srcIndex, outBuff, dstIndex, widthInBytes);
                srcIndex += widthInBytes;
                dstIndex += dstStride;
                //ok, now the pad for 4byte dword memory should be included in outBuff memory space
            }
            return outBuff;
           
        }
        #endregion

    }   
}
