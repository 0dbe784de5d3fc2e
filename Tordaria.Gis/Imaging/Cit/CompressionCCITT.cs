using System;
using System.IO;
using LibTiff = BitMiracle.LibTiff.Classic;

namespace Tordaria.Gis.Imaging.Cit
{
    /// <summary>
    /// CCITT fax decompression (modified Huffman, Group 3, Group 4), handed on to LibTiff.NET:
    /// the data is put into a one-strip TIFF in memory and read back row by row. Rows come out at
    /// the decoders' stride (32-bit aligned); expanded to 8 bits a pixel is 0 for background and
    /// 255 for ink.
    /// </summary>
    public class CompressionCCITT : Compression
    {
        /// <summary>
        /// Decompresses a CIT raster: Group 4, least significant bit first (fill order 2).
        /// </summary>
        public byte[] DecompressBlock(int width, int height, byte[] data, bool as8bpp)
        {
            return DecompressBlock(width, height, data, as8bpp, 4, 2, 0);
        }

        /// <summary>
        /// Compression (2, 3 or 4), fill order and Group 3 options are the values of the TIFF
        /// tags.
        /// </summary>
        public byte[] DecompressBlock(int width, int height, byte[] data, bool as8bpp, int compression, int fillOrder, int t4Options)
        {
            MemoryStream tiff = new MemoryStream();
            using (LibTiff.Tiff writer = LibTiff.Tiff.ClientOpen("ccitt", "w", tiff, new LibTiff.TiffStream()))
            {
                writer.SetField(LibTiff.TiffTag.IMAGEWIDTH, width);
                writer.SetField(LibTiff.TiffTag.IMAGELENGTH, height);
                writer.SetField(LibTiff.TiffTag.BITSPERSAMPLE, 1);
                writer.SetField(LibTiff.TiffTag.SAMPLESPERPIXEL, 1);
                writer.SetField(LibTiff.TiffTag.ROWSPERSTRIP, height);
                writer.SetField(LibTiff.TiffTag.PHOTOMETRIC, LibTiff.Photometric.MINISWHITE);
                writer.SetField(LibTiff.TiffTag.FILLORDER, (LibTiff.FillOrder)fillOrder);
                writer.SetField(LibTiff.TiffTag.COMPRESSION, (LibTiff.Compression)compression);
                if (compression == 3)
                    writer.SetField(LibTiff.TiffTag.GROUP3OPTIONS, (LibTiff.Group3Opt)t4Options);
                writer.WriteRawStrip(0, data, data.Length);
            }

            int stride = getStrideLenght(width, as8bpp ? 8 : 1);
            byte[] output = new byte[stride * height];
            using (LibTiff.Tiff reader = LibTiff.Tiff.ClientOpen("ccitt", "r", new MemoryStream(tiff.ToArray()), new LibTiff.TiffStream()))
            {
                byte[] row = new byte[reader.ScanlineSize()];
                for (int y = 0; y < height; y++)
                {
                    if (!reader.ReadScanline(row, y))
                        throw new InvalidOperationException("CCITT data could not be decoded at row " + y);
                    if (!as8bpp)
                    {
                        Array.Copy(row, 0, output, y * stride, (width + 7) / 8);
                        continue;
                    }
                    for (int x = 0; x < width; x++)
                    {
                        if ((row[x >> 3] & (0x80 >> (x & 7))) != 0)
                            output[y * stride + x] = 255;
                    }
                }
            }
            return output;
        }
    }
}
