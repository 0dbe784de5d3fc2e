/*
 * Row-layout helpers for the CIT codec: a stride rule that pads each row to a multiple of four
 * bytes, which CitBitmap uses for its decoded bitmap, and a copy that spreads packed rows into
 * such padded rows.
 */
using System.Windows;

namespace Tordaria.Gis.Imaging.Cit
{
    public abstract class Compression
    {
        protected byte _bitsPerPixel;

        #region Private Methods

        internal static int getStrideLenght(int imageWidth, int imageBpp)
        {
            // A width of 100 gives (100 + 31) / 32 * 4 = 16 bytes at 1 bit per pixel and 100 bytes
            // at 8.
            int stride = ((imageWidth * imageBpp + 31) / 32) * 4;
            return stride;
        }

        /// <summary>
        /// Copies each packed row to the start of its padded row and leaves the padding bytes zero.
        /// At 8 bits and width 10, each 10-byte row lands on a 12-byte stride.
        /// </summary>
        protected byte[] alignDataToStride(Int32Rect bounds, byte[] rawDecompressedData, int dataBitsPerSample)
        {
            int sourceIndex = 0, targetIndex = 0;
            int sourceStride = Compression.getStrideLenght(bounds.Width, dataBitsPerSample);
            int dataBytesPerSample = dataBitsPerSample / 8;
            int sourceAmount = bounds.Width * dataBytesPerSample;
            int padSize = sourceStride - sourceAmount;
            byte[] processed = new byte[sourceStride * bounds.Height];

            for (int i = 0; i < bounds.Height; i++)
            {
                System.Array.Copy(rawDecompressedData, sourceIndex, processed, targetIndex, sourceAmount);
                sourceIndex += sourceAmount;
                targetIndex += sourceStride;
            }
            return processed;
        }
        #endregion
    }
}
