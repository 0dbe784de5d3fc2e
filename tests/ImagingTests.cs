/*
 * Builds small TIFF files byte by byte in either byte order and reads their directories back
 * through TiffReader and ImageFileDirectory, then decompresses a CCITT Group 4 strip made by
 * LibTiff.NET with the CIT decoder. BuildTiff lays out the header, each directory and the values
 * that do not fit in an entry. ReadIfd expects the stream to be already positioned at a
 * directory's offset. The tests check typed tag values, the rejection of malformed tags, and the
 * pixel layout the decompressor returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tordaria.Gis.Imaging.Tiff;
using Xunit;
using LibTiff = BitMiracle.LibTiff.Classic;

namespace Tordaria.Gis.Tests
{
    /// <summary>
    /// The parts of the TIFF and CIT decoders that load under Mono (no WPF): the TIFF reader,
    /// IFDs and tags, and the CCITT decompression. Files are built here byte by byte.
    /// </summary>
    public class ImagingTests
    {
        /// <summary>
        /// TIFF field type codes written into each entry; BuildTiff writes SHORT values in 2 bytes
        /// and every other int type in 4, so a RATIONAL is two 4-byte ints.
        /// </summary>
        const ushort SHORT = 3, LONG = 4, ASCII = 2, RATIONAL = 5;

        /// <summary>
        /// Writes the low size bytes of v, most significant first when be is set: 42 in 2 bytes
        /// becomes 00 2A big-endian and 2A 00 little-endian.
        /// </summary>
        static void Put(Stream s, long v, int size, bool be)
        {
            for (int i = 0; i < size; i++)
                s.WriteByte((byte)(v >> (8 * (be ? size - 1 - i : i))));
        }

        /// <summary>A TIFF of IFDs only: each entry is (tag, type, int[] values or string).</summary>
        static byte[] BuildTiff(bool be, params (ushort tag, ushort type, object value)[][] pages)
        {
            var s = new MemoryStream();
            // A byte-order mark, the magic 42 and a first directory at offset 8, so tests may seek
            // straight to 8.
            s.WriteByte(be ? (byte)'M' : (byte)'I');
            s.WriteByte(be ? (byte)'M' : (byte)'I');
            Put(s, 42, 2, be);
            Put(s, 8, 4, be);
            for (int p = 0; p < pages.Length; p++)
            {
                var entries = pages[p];
                // Values that do not fit in an entry start right after this directory: a 2-byte
                // count, 12 bytes per entry and a 4-byte next offset. For the first page of the
                // multi-page test, 8 + 2 + 11 × 12 + 4 = 146.
                long data = s.Position + 2 + 12 * entries.Length + 4;
                var values = new MemoryStream();
                Put(s, entries.Length, 2, be);
                foreach (var e in entries)
                {
                    var v = new MemoryStream();
                    int count;
                    if (e.value is string str)
                    {
                        // The count includes the terminating zero, so a reader sees the string
                        // with a trailing '\0'.
                        count = str.Length + 1;
                        foreach (char c in str + "\0") v.WriteByte((byte)c);
                    }
                    else
                    {
                        int[] ints = (int[])e.value;
                        // A RATIONAL count is the number of numerator/denominator pairs, so { 300,
                        // 1 } gives count 1 and 8 bytes of values.
                        count = e.type == RATIONAL ? ints.Length / 2 : ints.Length;
                        foreach (int i in ints) Put(v, i, e.type == SHORT ? 2 : 4, be);
                    }
                    Put(s, e.tag, 2, be);
                    Put(s, e.type, 2, be);
                    Put(s, count, 4, be);
                    // Values of up to 4 bytes sit in the entry, zero-padded by SetLength; longer
                    // ones get an offset into the value area. On the first page below,
                    // BITSPERSAMPLE (6 bytes) lands at 146, STRIPOFFSETS at 152, XRESOLUTION at
                    // 160 and the 9-byte ARTIST string at 168.
                    if (v.Length <= 4)
                    {
                        v.SetLength(4);
                        s.Write(v.ToArray(), 0, 4);
                    }
                    else
                    {
                        Put(s, data + values.Length, 4, be);
                        values.Write(v.ToArray(), 0, (int)v.Length);
                    }
                }
                // The next directory starts where this page's values end, at 177 after that first
                // page; the last page writes 0 to end the chain.
                Put(s, p == pages.Length - 1 ? 0 : data + values.Length, 4, be);
                values.WriteTo(s);
            }
            return s.ToArray();
        }

        /// <summary>
        /// Builds a directory at the reader's position through a non-public constructor, unwrapping
        /// the reflection exception so Assert.Throws sees the constructor's own exception type.
        /// </summary>
        static ImageFileDirectory ReadIfd(TiffReader reader)
        {
            try
            {
                return (ImageFileDirectory)Activator.CreateInstance(typeof(ImageFileDirectory),
                    BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { reader }, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MultiPageIfdChainTagsAndMetadataInBothByteOrders(bool bigEndian)
        {
            byte[] file = BuildTiff(bigEndian,
                new[] {
                    ((ushort)256, SHORT, new[] { 100 }),
                    ((ushort)257, LONG, new[] { 70000 }),
                    ((ushort)258, SHORT, new[] { 8, 8, 8 }),
                    ((ushort)259, SHORT, new[] { 32773 }),
                    ((ushort)273, LONG, new[] { 1000, 70000 }),
                    ((ushort)278, SHORT, new[] { 40 }),
                    ((ushort)279, SHORT, new[] { 10, 20 }),
                    ((ushort)282, RATIONAL, new[] { 300, 1 }),
                    ((ushort)284, SHORT, new[] { 1 }),
                    ((ushort)315, ASCII, "Tordaria"),
                    ((ushort)321, SHORT, (object)new[] { 10, 200 }) },
                new[] {
                    ((ushort)256, SHORT, new[] { 16 }),
                    ((ushort)257, SHORT, new[] { 16 }),
                    ((ushort)320, SHORT, new[] { 0, 65535, 0, 65535, 0, 65535 }),
                    ((ushort)322, SHORT, new[] { 16 }),
                    ((ushort)323, SHORT, new[] { 16 }),
                    ((ushort)324, LONG, new[] { 4096 }),
                    ((ushort)325, SHORT, (object)new[] { 256 }) });

            var stream = new MemoryStream(file);
            // ReadInt32 decodes in the given byte order, so the offset at byte 4 reads as 8 either
            // way.
            var reader = new TiffReader(stream, bigEndian ? TiffDataEndian.BigIndian : TiffDataEndian.LittleIndian);
            stream.Seek(4, SeekOrigin.Begin);
            stream.Seek(reader.ReadInt32(), SeekOrigin.Begin);
            ImageFileDirectory first = ReadIfd(reader);

            // values unboxed as Metadata unboxes them
            Assert.Equal(100, (int)first.GetTag(TagType.IMAGEWIDTH).TagData[0]);
            Assert.Equal(70000, (int)first.GetTag(TagType.IMAGELENGTH).TagData[0]);
            Assert.Equal(CompressionType.PACKBITS, (CompressionType)first.GetTag(TagType.COMPRESSION).TagData[0]);
            Assert.Equal(PlanarConfigurationType.Contignous, (PlanarConfigurationType)first.GetTag(TagType.PLANARCONFIG).TagData[0]);
            // Convert.ToInt32 keeps this check independent of the integer type the SHORT values
            // are boxed as.
            Assert.Equal(new[] { 8, 8, 8 }, new[] { Convert.ToInt32(first.GetTag(TagType.BITSPERSAMPLE).TagData[0]),
                Convert.ToInt32(first.GetTag(TagType.BITSPERSAMPLE).TagData[1]), Convert.ToInt32(first.GetTag(TagType.BITSPERSAMPLE).TagData[2]) });
            Assert.Equal(new object[] { 10, 200 }, first.GetTag(TagType.HALFTONEHINTS).TagData);
            Assert.Equal(new uint[] { 1000, 70000 }, ((UIntArrayTag)first.GetTag(TagType.STRIPOFFSETS)).TagData);
            // STRIPBYTECOUNTS was written as SHORT yet comes back as a uint array, like the LONG
            // STRIPOFFSETS.
            Assert.Equal(new uint[] { 10, 20 }, ((UIntArrayTag)first.GetTag(TagType.STRIPBYTECOUNTS)).TagData);
            Assert.Equal(300.0, ((Rational)first.GetTag(TagType.XRESOLUTION).TagData[0]).getAsDouble());
            Assert.Equal("Tordaria", ((string)first.GetTag(TagType.ARTIST).TagData[0]).TrimEnd('\0'));
            // An absent tag throws instead of returning null.
            Assert.Throws<KeyNotFoundException>(() => first.GetTag(TagType.TILEWIDTH));

            Assert.True(first.NextTableOffset > 0);
            stream.Seek(first.NextTableOffset, SeekOrigin.Begin);
            ImageFileDirectory second = ReadIfd(reader);
            Assert.Equal(0, second.NextTableOffset);
            // a tiled page: tile offsets and byte counts are read as such, the palette apart
            Assert.Equal(new uint[] { 4096 }, ((UIntArrayTag)second.GetTag(TagType.TILEOFFSETS)).TagData);
            Assert.Equal(new uint[] { 256 }, ((UIntArrayTag)second.GetTag(TagType.TILEBYTECOUNTS)).TagData);
            Assert.Equal(new ushort[] { 0, 65535, 0, 65535, 0, 65535 }, ((UShortArrayTag)second.GetTag(TagType.COLORMAP)).TagData);
            Assert.Equal(16, (int)second.GetTag(TagType.TILELENGTH).TagData[0]);
        }

        [Fact]
        public void StripOffsetsOfAnotherTypeAndBadPaletteAreReported()
        {
            // STRIPOFFSETS stored as ASCII instead of an integer type must make the directory
            // constructor throw.
            byte[] file = BuildTiff(false, new[] {
                ((ushort)256, SHORT, new[] { 4 }),
                ((ushort)273, ASCII, (object)"ab") });
            var reader = new TiffReader(new MemoryStream(file), TiffDataEndian.LittleIndian);
            reader.BaseStream.Seek(8, SeekOrigin.Begin);
            Assert.Throws<InvalidFileStructureException>(() => ReadIfd(reader));

            // A four-value colormap must be rejected, while the six-value one on the tiled page
            // above is accepted.
            file = BuildTiff(false, new[] { ((ushort)320, SHORT, (object)new[] { 0, 1, 2, 3 }) });
            reader = new TiffReader(new MemoryStream(file), TiffDataEndian.LittleIndian);
            reader.BaseStream.Seek(8, SeekOrigin.Begin);
            Assert.Throws<InvalidFileStructureException>(() => ReadIfd(reader));
        }

        [Fact]
        public void CcittGroup4BlockIsDecompressedToRowsAtTheStride()
        {
            // 40 x 6 pixels, row y inked at x = 5y .. 5y+9; encoded by LibTiff.NET
            const int width = 40, height = 6;
            Func<int, int, bool> ink = (x, y) => x >= 5 * y && x < 5 * y + 10;
            var tiff = new MemoryStream();
            using (var w = LibTiff.Tiff.ClientOpen("g4", "w", tiff, new LibTiff.TiffStream()))
            {
                w.SetField(LibTiff.TiffTag.IMAGEWIDTH, width);
                w.SetField(LibTiff.TiffTag.IMAGELENGTH, height);
                w.SetField(LibTiff.TiffTag.BITSPERSAMPLE, 1);
                w.SetField(LibTiff.TiffTag.SAMPLESPERPIXEL, 1);
                w.SetField(LibTiff.TiffTag.ROWSPERSTRIP, height);
                w.SetField(LibTiff.TiffTag.PHOTOMETRIC, LibTiff.Photometric.MINISWHITE);
                w.SetField(LibTiff.TiffTag.COMPRESSION, LibTiff.Compression.CCITTFAX4);
                for (int y = 0; y < height; y++)
                {
                    // One bit per pixel, most significant bit first, so 40 pixels fill 5 bytes.
                    var row = new byte[width / 8];
                    for (int x = 0; x < width; x++)
                        if (ink(x, y)) row[x / 8] |= (byte)(0x80 >> (x % 8));
                    w.WriteScanline(row, y);
                }
            }
            byte[] g4;
            using (var r = LibTiff.Tiff.ClientOpen("g4", "r", new MemoryStream(tiff.ToArray()), new LibTiff.TiffStream()))
            {
                // Only the raw compressed strip is kept, without the TIFF around it, for
                // DecompressBlock.
                g4 = new byte[(int)r.RawStripSize(0)];
                r.ReadRawStrip(0, g4, 0, g4.Length);
            }
            // a CIT file stores each byte's bits in reverse order
            for (int i = 0; i < g4.Length; i++)
                g4[i] = (byte)Enumerable.Range(0, 8).Sum(bit => ((g4[i] >> bit) & 1) << (7 - bit));

            // With true, each pixel becomes one byte, 255 for ink and 0 otherwise, in rows of
            // exactly width bytes.
            byte[] as8bpp = new Tordaria.Gis.Imaging.Cit.CompressionCCITT().DecompressBlock(width, height, g4, true);
            Assert.Equal(40 * height, as8bpp.Length);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    Assert.Equal(ink(x, y) ? 255 : 0, as8bpp[y * 40 + x]);

            // With false, rows stay at one bit per pixel but are padded to a stride of 8 bytes,
            // though 40 pixels need only 5.
            byte[] bits = new Tordaria.Gis.Imaging.Cit.CompressionCCITT().DecompressBlock(width, height, g4, false);
            Assert.Equal(8 * height, bits.Length);
            // Row 3 covers x = 15..24. Byte 1 holds only x = 15, in its lowest bit (0x01). Byte 2
            // is x = 16..23 (0xFF). Byte 3 holds only x = 24, in its top bit (0x80). Bytes 5..7
            // are stride padding.
            Assert.Equal(new byte[] { 0x00, 0x01, 0xFF, 0x80, 0, 0, 0, 0 }, new ArraySegment<byte>(bits, 8 * 3, 8));
        }
    }
}
