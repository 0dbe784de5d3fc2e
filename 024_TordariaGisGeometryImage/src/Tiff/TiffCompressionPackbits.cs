using System;

using System.Windows;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public class TiffCompressionPackbits : TiffCompression
    {
        public TiffCompressionPackbits() { }
        public TiffCompressionPackbits(BlockBitmapFrame currImage) : base(currImage)
        { }
        public override byte[] DecompressBlock(BitmapBlock block, byte[] comprData, int srcBitsPerSample)
        {
            if (_image == null)
                throw new InvalidOperationException("no image presents to decompress");

            // The sample bit size is passed on; output rows are sized from it in bits.
            return decodePackbits(block.Bounds, comprData, srcBitsPerSample);
        }

        /// <summary>
        /// Decodes input packbit buffer into output unpacked buffer
        /// </summary>
        /// <param name="bounds">bounds of decoded block</param>
        /// <param name="compData">input packed bit buffer</param>
        /// <param name="dstBmpPixelBitSize">pixel size of decoded data in bits</param>
        /// <returns>decoded data</returns>
        private byte[] decodePackbits(Int32Rect bounds, byte[] compData, int dstBmpPixelBitSize)
        {
            // Null input or a pixel size below one gives null rather than an empty buffer.
            if (compData == null || dstBmpPixelBitSize < 1)
                return null;

            int inOffset = 0;
            int outOffset = 0;
            int activeLength = 0;

            var outStride = BitmapBlock.GetStrideLenght(bounds.Width, dstBmpPixelBitSize);
            var decompData = new byte[outStride * bounds.Height];
            var activeWidhtInByte = (bounds.Width * dstBmpPixelBitSize + 7) / 8;
            // Padding bytes at the end of each output row, skipped rather than written when a row
            // fills.
            var offsetInBuffer = outStride - activeWidhtInByte;

            byte readedByte;
            sbyte auxByte;

            try
            {
                while (inOffset < compData.Length)
                {
                    //Next byte tell us what to do
                    auxByte = (sbyte)compData[inOffset++];
                    // A control byte of 0 to 127 means a literal run of that value plus one bytes,
                    // e.g. 2 copies the next 3 bytes.
                    if (auxByte >= 0 && auxByte <= 127)
                    {
                        //Next auxByte+1 bytes are real data
                        if (compData.Length - inOffset < auxByte + 1 ||
                            decompData.Length - outOffset < auxByte + 1)
                            throw new ApplicationException("invalid input data");
                        Array.Copy(compData, inOffset, decompData, outOffset, auxByte + 1);
                        inOffset += auxByte + 1;
                        outOffset += auxByte + 1;
                        activeLength += auxByte + 1;
                    }
                    else if (auxByte <= -1 && auxByte >= -127)
                    {
                        //Next byte is repeated -auxByte+1 times
                        readedByte = compData[inOffset++];
                        for (int i = 0; i < -auxByte + 1; i++)
                        {
                            decompData[outOffset++] = readedByte;
                            activeLength++;
                        }
                    }

                    // The count is reset after each row, so the padding skip happens at the end of
                    // every row.
                    if (activeLength == activeWidhtInByte)
                    {
                        outOffset += offsetInBuffer;
                        activeLength = 0;
                    }

                }
            }
            catch (IndexOutOfRangeException)
            {
                throw new ApplicationException("invalid input data");
            }
            return decompData;
        }

        public override CompressionType[] CompressionTypes
        {
            get { return new CompressionType[] { CompressionType.PACKBITS }; }
        }
    }
}
