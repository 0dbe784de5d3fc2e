/*
 * Implements a block whose samples are interleaved in one stored chunk, so a single offset and
 * length describe all its channels. loadData seeks the parent frame's TIFF stream to this block's
 * entry in BlockOffsets, reads BlockLengths bytes and decompresses them through the frame's
 * compression. It then wraps the result in a WPF BitmapSource: bilevel data becomes black and
 * white Indexed8 when the decoder asks for it, 8-bit palette data uses the file's color map, and
 * every other format is converted to Rgb24.
 */
using Tordaria.Gis.Geometry.Image.Tiff;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace Tordaria.Gis.Geometry.Image
{
    public class ContigousBitmapBlock : BitmapBlock
    {
        /// <summary>
        /// Index into the metadata's BlockOffsets and BlockLengths arrays; the frame passes the
        /// block's row-major grid index here. Constructors that don't take it leave 0, the first
        /// stored block.
        /// </summary>
        private long _sampleBlockOffset;

        public ContigousBitmapBlock(BlockBitmapSource parentBitmap, Int32Rect bounds, TiffMetadata metadata)
            : base(parentBitmap, bounds, metadata)
        {

        }

        public ContigousBitmapBlock(BlockBitmapSource parent, BitmapSource sourceBmp, Int32Rect areaOfInterest, TiffMetadata metadata, BitmapOperationType oType)
            : base(parent, sourceBmp, areaOfInterest, metadata, oType)
        {

        }
        internal ContigousBitmapBlock(BlockBitmapFrame parent, Int32Rect bounds, TiffReader sourceData, TiffMetadata metadata, long sampleBlockOffset)
            : base(parent, bounds, metadata)
        {
            _sampleBlockOffset = sampleBlockOffset;
        }

        public ContigousBitmapBlock(BlockBitmapSource parent, Int32Rect bounds, TiffMetadata metadata, long sampleBlockOffset)
            : base(parent, bounds, metadata)
        {
            _sampleBlockOffset = sampleBlockOffset;
        }

        private BitmapSource loadData()
        {
            ((BlockBitmapFrame)_parent).Decoder.TiffReader.BaseStream.Seek(_metadata.BlockOffsets[_sampleBlockOffset], SeekOrigin.Begin);
            // The reader belongs to the decoder and serves every block, so the seek and this read
            // must stay together. Only the first BitsPerSamples entry is passed, so every channel
            // is treated as having the first channel's width.
            byte[] data = ((BlockBitmapFrame)_parent).Compression.DecompressBlock(this, ((BlockBitmapFrame)_parent).Decoder.TiffReader.ReadBytes(_metadata.BlockLengths[_sampleBlockOffset]), _metadata.BitsPerSamples[0]);

            BitmapSource decodedSource;

            if (_metadata.PixelFormat == TiffPixelFormats.Bilevel1bpp && ((BlockBitmapFrame)_parent).Decoder.LoadBitonalAsPaletted8bpp)
            {
                // Palette index 0 is black and 1 is white. The decompressed data must therefore
                // hold one byte per pixel with those values to match the 8-bit Indexed8 stride.
                List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
                colors.Add(System.Windows.Media.Color.FromRgb(0, 0, 0));
                colors.Add(System.Windows.Media.Color.FromRgb(255, 255, 255));

                // The 600 dpi values are fixed for every block whatever the file's resolution.
                decodedSource = BitmapSource.Create(_bounds.Width, _bounds.Height, 600, 600, System.Windows.Media.PixelFormats.Indexed8, new BitmapPalette(colors),
    data, GetStrideLenght(_bounds.Width, 8));
            }
            else if (_metadata.PixelFormat == TiffPixelFormats.Palette8bpp)
            {
                decodedSource = BitmapSource.Create(_bounds.Width, _bounds.Height, 600, 600, System.Windows.Media.PixelFormats.Indexed8, new BitmapPalette(_metadata.ColorMap),
data, GetStrideLenght(_bounds.Width, 8));
            }
            else
            {
                // Any other TIFF format goes through the colour space converter to Rgb24, and the
                // stride is computed for 24 bits per pixel to match.
                byte[] converted = TiffColorSpaceConverter.Convert(this, _metadata.PixelFormat, System.Windows.Media.PixelFormats.Rgb24);

                decodedSource = BitmapSource.Create(_bounds.Width, _bounds.Height, 600, 600, System.Windows.Media.PixelFormats.Rgb24, null,
converted, GetStrideLenght(_bounds.Width, System.Windows.Media.PixelFormats.Rgb24.BitsPerPixel));
            }

            return decodedSource;
        }
    }
}
