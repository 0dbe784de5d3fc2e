/*
 * Base for block decompressors: each subclass lists the compression types it handles and turns a
 * block's compressed bytes into pixel data. alignDataToStride lets subclasses pad tightly packed
 * rows out to the stride that BitmapBlock reports.
 */
namespace Tordaria.Gis.Imaging.Tiff {
    using System;
    using System.Windows.Media;

    /// <summary>
    /// Abstract Decompressor Class
    /// </summary>
    public abstract class Compression {
        protected byte _bitsPerPixel;
        protected PixelFormat _blockPixelFormat;
        protected PixelFormat _outPixelFormat;
        protected byte[] _uncompressedDataBuff;

        public abstract byte[] DecompressBlock(BitmapBlock block, byte[] comprData, int srcBitsPerSample);

        public abstract CompressionType[] CompressionTypes {
            get;
        }

        /// <summary>
        /// Each packed row of (width × bits + 7) / 8 bytes is copied to the start of a stride-long
        /// output row, leaving the tail bytes zero; e.g. width 3 at 1 bit gives 1-byte rows, so
        /// with a stride of 4, row 1 is read from offset 1 and written at offset 4.
        /// </summary>
        protected byte[] alignDataToStride(int paddingWidth, int paddingHeight, byte[] rawDecompressedData, int dataBitsPerSample) {
            // When rows already fill the stride exactly, the data is returned as it is.
            if (BitmapBlock.GetStrideLenght(paddingWidth, dataBitsPerSample) == (paddingWidth * dataBitsPerSample + 7) / 8)
                return rawDecompressedData;
            else {
                int srcFrom = 0, dstFrom = 0;
                int strideLenght = BitmapBlock.GetStrideLenght(paddingWidth, dataBitsPerSample);
                int lineLenght = (paddingWidth * dataBitsPerSample + 7) / 8;
                byte[] outputData = new byte[strideLenght * paddingHeight];
                for (int line = 0; line < paddingHeight; line++) {
                    Array.Copy(rawDecompressedData, srcFrom, outputData, dstFrom, lineLenght);
                    srcFrom += lineLenght;
                    dstFrom += strideLenght;
                }
                return outputData;
            }
        }
    }
}
