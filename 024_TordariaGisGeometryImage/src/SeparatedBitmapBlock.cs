using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Tordaria.Gis.Geometry.Image.Tiff;

namespace Tordaria.Gis.Geometry.Image
{
    /// <summary>
    /// This class represents block frames of tiff images containing more than one plane
    /// and using separate color model (RGBPalette, YCbCr ...)
    /// </summary>
    public class SeparatedBitmapBlock : BitmapBlock
    {
        private List<byte[]> _samples; 

        private int _numOfPlanes;

        /// <summary>
        /// (0 = Separate, with SamplesPerPixel <= 4)
        /// identifier of the first sampleBlock within the blocks it is part of.
        /// 
        /// should be 0, 1, 2 ... for R, G, B in RGB images. for Y, Cb, Cr for YCbCr images and so on.
        /// the first sample of image block corresponds with this value.
        /// </summary>
        private int _firstSampleBlockId;
        private TiffReader _sourceData;
        private int _bps;

        /// <summary>
        /// implementation for bitmap block reader (creates not attached reader by to some LineImageFormat notation)
        /// </summary>
        /// <param name="parentImage"></param>
        /// <param name="tileNumber"></param>
        public SeparatedBitmapBlock(BlockBitmapSource parentBitmap, Int32Rect bounds, TiffMetadata metadata) :
            base(parentBitmap, bounds, metadata)
        {
            if (metadata.PlanarConfiguration != PlanarConfigurationType.Separate)
            {
                throw new ArgumentException("invalid TiffMetadata for " + this.GetType().ToString() + " must be " + PlanarConfigurationType.Separate.ToString());
            }
            else
            {
                _numOfPlanes = metadata.SamplesPerPixel;
            }
        }

        /// <summary>
        /// implementation for bitmap block writer (use crop operation of some precreated bitmap)
        /// </summary>
        /// <param name="parentImage"></param>
        /// <param name="bitmap"></param>
        /// <param name="tileNumber"></param>
        /// <param name="areaOfInterest"></param>
        /// <param name="metadata"></param>
        public SeparatedBitmapBlock(
                BlockBitmapSource parentBitmap,
                BitmapSource sourceBmp,
                Int32Rect areaOfInterest,
                TiffMetadata metadata,
                BitmapOperationType oType) :
            base(parentBitmap, sourceBmp, areaOfInterest, metadata, oType)
        {
            if (metadata.PlanarConfiguration != PlanarConfigurationType.Separate)
            {
                throw new ArgumentException("invalid TiffMetadata for " + this.GetType().ToString() + " must be " + PlanarConfigurationType.Separate.ToString());
            }
            else
            {
                _numOfPlanes = metadata.SamplesPerPixel;
            }
        }

        /// <summary>
        /// create new freame for
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="bounds"></param>
        /// <param name="sourceData"></param>
        /// <param name="metadata"></param>
        /// <param name="sampleNum"></param>
        /// <param name="firstSampleBlockId"></param>
        internal SeparatedBitmapBlock(
                BlockBitmapFrame parentBitmap,
                Int32Rect bounds,
                TiffReader sourceData,
                TiffMetadata metadata,
                int firstSampleBlockId)
            : base(parentBitmap, bounds, metadata)
        {
            if (metadata.PlanarConfiguration != PlanarConfigurationType.Separate)
            {
                throw new ArgumentException("invalid input image or metadata, must correspond");
            }
            if (metadata.SamplesPerPixel < 1)
            {
                throw new ArgumentException("invalid input image or metadata, must correspond");
            }

            int b = _metadata.BitsPerSamples[0];
            for (int i = 0; i < _metadata.BitsPerSamples.Length; i++)
            {
                if (_metadata.BitsPerSamples[i] != b)
                {
                    throw new ArgumentException(" sorry, images with different bitsPerSample unsupported");
                }
            }
            
            _bps = b;
            _numOfPlanes = metadata.SamplesPerPixel;
            _firstSampleBlockId = firstSampleBlockId;
            _sourceData = sourceData;
        }

        /// <summary>
        /// create block for reading attached to the parent BitmapBlock.Parent 
        /// at location / coordinates located by metadata.Ifd.BlockOffsets[firstSampleblockId]
        /// metadata.Ifd.BlockLengths[firstSampleBlockId] 
        /// 
        /// </summary>
        /// <remarks>
        /// the offsets hold all blocks of the first plane, then all of the second, and so on.
        /// firstSampleBlockId is the block's index in the first plane; plane p is found at
        /// firstSampleBlockId + p * (number of offsets / number of planes).
        /// </remarks>
        /// <param name="parent"></param>
        /// <param name="bounds"></param>
        /// <param name="metadata"></param>
        /// <param name="firstSampleBlockId"></param>
        public SeparatedBitmapBlock(BlockBitmapSource parent, Int32Rect bounds, TiffMetadata metadata, int firstSampleBlockId)
                : base(parent, bounds, metadata)
        {
            if (metadata.PlanarConfiguration != PlanarConfigurationType.Separate)
            {
                throw new ArgumentException("invalid input image or metadata, must correspond");
            }
            if (metadata.SamplesPerPixel < 1)
            {
                throw new ArgumentException("invalid input image or metadata, must correspond");
            }
            _numOfPlanes = metadata.SamplesPerPixel;
            _firstSampleBlockId = firstSampleBlockId;
        }
        /// <summary>
        /// property to blocks of pixel data corresponding to each plane is structured
        /// input data array.
        /// 
        /// 
        /// </summary>
        /// <remarks>
        /// null may returned
        /// </remarks>
        public List<byte[]> Samples
        {
            get 
            {
                return _samples; 
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sample"></param>
        /// <returns></returns>
        /// <remarks>
        /// This function must be implemented to be ableable to work with 
        /// </remarks>
        private BitmapSource loadData()
        {
            _samples = new List<byte[]>();
            // Only the frame's own constructor hands a reader in; a block made otherwise reads
            // through its frame's decoder, as ContigousBitmapBlock does.
            if (_sourceData == null)
                _sourceData = ((BlockBitmapFrame)_parent).Decoder.TiffReader;

            long[] blockOffsets = _metadata.BlockOffsets;
            int[] blockLengths = _metadata.BlockLengths;
            long streamLength = _sourceData.BaseStream.Length;

            for (int sample = 0; sample < _numOfPlanes; sample++)
            {
                int blockId = _firstSampleBlockId + sample * (blockOffsets.Length / _numOfPlanes);
                if (blockId < 0 || blockId >= blockOffsets.Length || blockId >= blockLengths.Length)
                {
                    throw new InvalidFileStructureException("block index out of range in tiff");
                }

                long blockOffset = blockOffsets[blockId];
                int blockLength = blockLengths[blockId];
                if (blockOffset < 0 || blockLength < 0 || blockOffset > streamLength - blockLength)
                {
                    throw new InvalidFileStructureException("block offset or length out of range in tiff");
                }

                //we must seek at the begining beacuse otherwise compression methods could use some caching to lead us to some more resources.
                //then we should not which should be overwritten and which not.
                
                //seek uer data start (if valid)
                _sourceData.BaseStream.Seek(
                    blockOffset,   
                    System.IO.SeekOrigin.Begin);

                //decompress source to this._samples (save result as the sample reult)
                this._samples.Add(
                    ((BlockBitmapFrame)_parent).Compression.DecompressBlock(           //perform decompress operation of the TiffBitmapDecoders's compression object
                        this,                                                           //using this bitblocks as a recepient to write into
                        _sourceData.ReadBytes(blockLength), //pass data in the [firstSampleBlockId + plane[0..numOfPlanes)]
                        _metadata.BitsPerSamples[0])                                    //pass bitdepth of the data plane
                    );                                                                  //to get decompressed data
            }

            byte[] resultedPixelData = TiffColorSpaceConverter.Convert(this,
                        _metadata.PixelFormat, PixelFormats.Rgb24);

            BitmapSource newData = BitmapSource.Create(
                        _bounds.Width,
                        _bounds.Height,
                        600,
                        600,
                        PixelFormats.Rgb24,
                        null,
                        resultedPixelData,
                        GetStrideLenght(_bounds.Width, PixelFormats.Rgb24.BitsPerPixel));
            //return source data (still not well converted to prepared)
            return newData;
        }
    }
}
