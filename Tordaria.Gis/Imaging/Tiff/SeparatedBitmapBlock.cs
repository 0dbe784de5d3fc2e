/*
 * Builds the pixels of one block of a TIFF whose samples are stored in separate planes. The
 * internal constructor checks the parent's metadata for a separate planar layout, at least one
 * sample and equal bits per sample, and takes the parent's DataReader. Every read of Source seeks
 * to each plane's data and decompresses it through the parent's Compression into Samples. It then
 * converts the planes to Rgb24 with ColorSpaceConverter and wraps them in a new BitmapSource.
 * CopyPixelsCore copies from that new bitmap, so each copy re-reads and re-decompresses the block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class SeparatedBitmapBlock : BitmapBlock
    {
        #region fields

        /// <summary>
        /// One decompressed byte array per plane, in plane order; null until Source is first read.
        /// </summary>
        List<byte[]> _samples;
        int _numOfPlanes;
        TiffReader _sourceData;
        int _bps;

        #endregion

        #region constructors

        /// <summary>
        /// Sets only the plane count; _bps and _sourceData stay unset.
        /// </summary>
        public SeparatedBitmapBlock(
            BlockBitmapSource parentBitmap, 
            Int32Rect bounds, 
            Metadata metadata, 
            int blockId) 
                : base(parentBitmap, bounds, blockId)
        {
            if (metadata.PlanarConfiguration != PlanarConfigurationType.Separate)
            {
                throw new ArgumentException("invalid TiffMetadata for "
                    + this.GetType().ToString()
                    + " must be " + PlanarConfigurationType.Separate.ToString());
            }
            _numOfPlanes = metadata.SamplesPerPixel;
        }

        internal SeparatedBitmapBlock(
            BlockBitmapSource parentBitmap, 
            Int32Rect bounds, 
            int blockId)
            : base(parentBitmap, bounds, blockId)
        {
            if (_parent.TiffMetadata.PlanarConfiguration != PlanarConfigurationType.Separate)
            {
                throw new ArgumentException(
                    "invalid input image or metadata, must correspond");
            }

            if (_parent.TiffMetadata.SamplesPerPixel < 1)
            {
                throw new ArgumentException(
                    "invalid input image or metadata, must correspond");
            }

            // Every plane must share the first plane's bit depth, because loadData decompresses
            // all planes with BitsPerSamples[0].
            int bitsPerSample = _parent.TiffMetadata.BitsPerSamples[0];
            for (int i = 0; i < _parent.TiffMetadata.BitsPerSamples.Length; i++)
            {
                if (_parent.TiffMetadata.BitsPerSamples[i] != bitsPerSample)
                {
                    throw new ArgumentException(
                        " sorry, images with different bitsPerSample unsupported");
                }
            }
            _bps = bitsPerSample;

            _numOfPlanes = _parent.TiffMetadata.SamplesPerPixel;

            // Planes are read from the file on demand, so a reader is required.
            if (_parent.DataReader == null)
            {
                throw new ArgumentException(
                    "cant create separate block withouth file");
            }

            _sourceData = _parent.DataReader;
        }

        #endregion

        #region overrides

        protected override void CopyPixelsCore(Int32Rect sourceRect, int stride, int bufferSize, IntPtr buffer)
        {
            this.Source.CopyPixels(sourceRect, buffer, bufferSize, stride);
        }

        /// <summary>
        /// Not cached: each get reloads the planes and rebuilds the bitmap.
        /// </summary>
        public BitmapSource Source
        {
            get
            {
                return loadData();
            }
        }

        public List<byte[]> Samples
        {
            get
            {
                return _samples;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Decompresses all planes of this block and converts them to an Rgb24 bitmap at 600 dpi.
        /// </summary>
        /// <returns></returns>
        private BitmapSource loadData()
        {
            // A new list on each load, so Samples reflects only the latest load.
            _samples = new List<byte[]>();

            for (int curPlane = 0; curPlane < _numOfPlanes; curPlane++)
            {
                // Planes follow one another in the offset table: with 12 blocks and 3 planes,
                // plane 2 of block 1 is entry 1 + 2 * 4 = 9.
                _sourceData.BaseStream.Seek(
                    _parent.TiffMetadata.BlockOffsets[_blockId + curPlane * (_parent.TiffMetadata.NumBlocks / _numOfPlanes)],
                    SeekOrigin.Begin);                

                _samples.Add(_parent.Compression.DecompressBlock(
                    this,
                    _sourceData.ReadBytes((int)_parent.TiffMetadata.BlockLengths[_blockId + curPlane * (_parent.TiffMetadata.NumBlocks / _numOfPlanes)])
                    , _parent.TiffMetadata.BitsPerSamples[0]));
            }

            // This must run only after every plane is in _samples, since the converter receives
            // this block.
            byte[] __pixels = ColorSpaceConverter.Convert(
                this, _parent.TiffMetadata.PixelFormat, System.Windows.Media.PixelFormats.Rgb24);

            // The row stride comes from the clipped width at 24 bits per pixel.
            BitmapSource toRet = BitmapSource
                .Create(_bounds.Width, _bounds.Height,
                        600, 600,
                        System.Windows.Media.PixelFormats.Rgb24,
                        null,
                        __pixels, BitmapBlock.GetStrideLenght(_bounds.Width,
                            System.Windows.Media.PixelFormats.Rgb24.BitsPerPixel));
            return toRet;
        }

        #endregion
    }
}
