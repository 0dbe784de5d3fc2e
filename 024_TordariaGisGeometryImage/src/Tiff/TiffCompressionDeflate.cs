/*
 * Decompresses Deflate-coded TIFF blocks with a SharpZipLib Inflater held per instance and reused
 * for each block. DecompressBlock sizes the output from the block bounds, inflates into it, and
 * re-lays the rows when the stride differs from the packed row length. CompressionTypes lists the
 * two compression codes it handles.
 */
using System; 
using System.Windows;
using System.Windows.Media;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public class TiffCompressionDeflate : TiffCompression
    {
        #region private fields

        ICSharpCode.SharpZipLib.Zip.Compression.Inflater _inflater;
        #endregion
        #region constructors

        public TiffCompressionDeflate() { _inflater = new ICSharpCode.SharpZipLib.Zip.Compression.Inflater(); }
        public TiffCompressionDeflate(BlockBitmapFrame currImage)
            : base(currImage)
        {
            _inflater = new ICSharpCode.SharpZipLib.Zip.Compression.Inflater();
        }
        #endregion

        #region public methods

        public override byte[] DecompressBlock(BitmapBlock block, byte[] comprData, int srcBitsPerSample)
        {
            if (_image == null)
                throw new InvalidOperationException("no image presents to decompress");

            if (srcBitsPerSample % 8 != 0)
                throw new UnsupportedTypeException("sorry unsupported, bits per sample must be modulo of 8");

            // checked makes huge blocks throw OverflowException instead of wrapping. For example,
            // a 256 x 256 block at 16 bits per sample needs 256 * 256 * 2 = 131072 bytes.
            int totalBytes = checked(block.Bounds.Height * block.Bounds.Width * (srcBitsPerSample / 8));
            var fileData = new byte[totalBytes];
            // Reset clears state left by the previous block, since the same inflater is reused. If
            // the stream yields fewer bytes than expected, the rest of fileData stays zero.
            _inflater.Reset();
            _inflater.SetInput(comprData);
            _inflater.Inflate(fileData);

            if (BitmapBlock.GetStrideLenght(block.Bounds.Width, srcBitsPerSample) != block.Bounds.Width * srcBitsPerSample)
                return alignDataToStride(block.Bounds, fileData, srcBitsPerSample);
            else
                return fileData;
        }
        #endregion


        #region public properties

        public override CompressionType[] CompressionTypes
        {
            get
            {
                // A new array is built on each call, so callers may modify it without affecting
                // other callers.
                return new CompressionType[] { CompressionType.DEFLATE_INOFFICIAL, CompressionType.DEFLATE };
            }
        }
        #endregion
    }
}
