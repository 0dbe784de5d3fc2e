/*
 * Decompresses PackBits-coded block data into a byte buffer whose rows are padded to 32-bit
 * boundaries. Each block is decoded at its full padded size, so the row layout matches the strides
 * that the bitmap builders and the colour converter expect.
 */
using System;
using System.Windows;

namespace Tordaria.Gis.Imaging.Tiff
{
	public class TiffCompressionPackbits : Compression
    {
        public TiffCompressionPackbits()
		{
		}

		public override byte[] DecompressBlock(BitmapBlock block,
                                                                                   byte[] comprData,
                                                                                   int srcBitsPerSample)
        {
            // blocks are stored at their full width and height (tiles past the image edge too)
            return decodePackbits(new Int32Rect(0, 0, block.PaddingWidth, block.PaddingHeight),comprData,srcBitsPerSample);
        }

        /// <summary>
        /// Returns null for null data or a non-positive bit size. Control bytes 0 to 127 copy n+1
        /// literal bytes, -1 to -127 repeat the next byte -n+1 times (n = -3 gives 4 copies), and
        /// -128 is skipped. Reads or writes past either buffer become an ApplicationException.
        /// </summary>
        private byte[] decodePackbits( Int32Rect bounds, byte[] compData, int dstBmpPixelBitSize)
        {
            if (compData == null || dstBmpPixelBitSize < 1) return null;

            int iByte = 0;
            int current = 0;
            int realBytesInRow = 0;

            byte val;
            sbyte key;
            int stride = BitmapBlock.GetStrideLenght(bounds.Width, dstBmpPixelBitSize);
            int bufferSize = stride * bounds.Height; //blockSize * blockCount
            // a new buffer for each block: the planes of a separated block are kept side by side
            _uncompressedDataBuff = new Byte[bufferSize];

            int bytesInRow = (bounds.Width * dstBmpPixelBitSize + 7) / 8; //each row has decompressed byte count equal or less
            // For a 10-pixel 8-bit row the stride is 12, so 10 data bytes are followed by 2
            // padding bytes that stay zero.
            int padding = stride - bytesInRow; // padding will be added at end of each row

            try
            {
                while(iByte < compData.Length)
                {
                    key = (sbyte)compData[iByte++];

                    if(key >= 0 && key <= 127)
                    {
                        if (iByte + key + 1 > compData.Length ||
                            current < 0 ||
                            current + key + 1 > _uncompressedDataBuff.Length)
                            throw new ApplicationException("invalid input data");

                        Array.Copy(compData, iByte, _uncompressedDataBuff, current, key + 1);
                        iByte += key + 1;
                        current += key + 1;
                        realBytesInRow += key + 1;
                    }
                    else if(key <= -1 && key >= -127)
                    {
                        val = compData[iByte++];

                        if (current < 0 || current + (-key + 1) > _uncompressedDataBuff.Length)
                            throw new ApplicationException("invalid input data");

                        for(int i = 0; i < -key + 1; i++)
                        {
                            _uncompressedDataBuff[current++] = val;
                            realBytesInRow++;
                        }
                    }
                    //output buffer addition, to produce unsigned coordinate system
                    if (realBytesInRow == bytesInRow)
                    {
                        // Once a row's data bytes are complete, the write position jumps over the
                        // padding to the start of the next row.
                        current += padding;
                        realBytesInRow = 0;
                    }
                }//while
            }
            catch(IndexOutOfRangeException) { throw new ApplicationException("invalid input data"); }

            return _uncompressedDataBuff;
        }

        public override CompressionType[] CompressionTypes
        {
            get { return new CompressionType[]{CompressionType.PACKBITS }; }
        }
	}
}
