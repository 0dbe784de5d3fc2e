using System.Collections.Generic;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// CCITT fax blocks (modified Huffman, Group 3, Group 4), decompressed by the CIT
    /// decompressor with the page's compression, fill order and Group 3 options.
    /// </summary>
    public class CompressionCCITT : Compression
    {
        public override byte[] DecompressBlock(BitmapBlock block, byte[] comprData, int srcBitsPerSample)
        {
            Metadata metadata = block.Parent.TiffMetadata;
            int t4Options = 0;
            try
            {
                t4Options = metadata.T4Options;
            }
            catch (KeyNotFoundException)
            {
            }
            // the block holds its full width and the rows that lie in the image
            return new Tordaria.Gis.Imaging.Cit.CompressionCCITT().DecompressBlock(block.PaddingWidth, block.Bounds.Height,
                comprData, block.Parent.DecodeBilevelAs8bpp, (int)metadata.Compression, (int)metadata.FillOrder, t4Options);
        }

        public override CompressionType[] CompressionTypes
        {
            get
            {
                return new CompressionType[] {
                    CompressionType.CCITTRLE,
                    CompressionType.CCITTFAX3,
                    CompressionType.CCITTFAX4 };
            }
        }
    }
}
