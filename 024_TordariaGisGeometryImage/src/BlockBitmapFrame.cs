/*
 * Represents one decoded TIFF image as a frame that keeps its decoder, that decoder's compression
 * handler and the image metadata, so pixels can be read block by block. The constructor asks the
 * decoder for the compression that matches this frame. The Freezable overrides rebuild a frame
 * from the same decoder and metadata, then pass the source frame to CopyCore, where derived
 * classes can copy extra state. prepareBlockDiagram cuts the image into a grid of rectangles and
 * creates one contiguous or separated block per cell, each holding its grid index.
 */
using System; 
using System.Windows; 
using System.Dynamic;
using System.Reflection;
using System.Windows.Media;
using Tordaria.Gis.Geometry.Image.Tiff;

namespace Tordaria.Gis.Geometry.Image
{
    public class BlockBitmapFrame : BlockBitmapSource
    {
        TiffCompression _fileDataCompression;
        TiffReader _tiffReader;
        TiffBitmapDecoder _decoder;

        internal BlockBitmapFrame(TiffBitmapDecoder decoder, TiffMetadata metadata)
                : base(metadata)
        {
            _decoder = decoder;
            // Blocks later decompress through the Compression property, so the decoder is asked
            // for the compression only once per frame.
            _fileDataCompression = decoder.GetCompression(this);
        }

        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning needs a fresh instance of the runtime type. The NonPublic flag is
            // needed because the constructor is internal. The same decoder and metadata references
            // are passed in, so a clone does not read the file again.
            return (Freezable)Activator.CreateInstance(GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { _decoder, _metadata }, null);
        }
        protected sealed override void CloneCore(Freezable source)
        {
            base.CloneCore(source);
            var wb = (BlockBitmapFrame)source;
            CopyCore(wb, false, false);
        }

        protected sealed override void CloneCurrentValueCore(Freezable source)
        {
            base.CloneCurrentValueCore(source);
            var wb = (BlockBitmapFrame)source;
            CopyCore(wb, true, false);
        }

        protected sealed override void GetAsFrozenCore(Freezable source)
        {
            base.GetAsFrozenCore(source);
            var wb = (BlockBitmapFrame)source;
            CopyCore(wb, false, true);
        }

        protected sealed override void GetCurrentValueAsFrozenCore(Freezable source)
        {
            base.GetCurrentValueAsFrozenCore(source);
            var wb = (BlockBitmapFrame)source;
            CopyCore(wb, true, true);
        }

        /// <summary>
        /// Hook for subclasses, called after the base copy. useCurrentValue is true for the
        /// current-value overrides and willBeFrozen is true for the frozen ones. The default copies
        /// nothing, since decoder and metadata already went through the constructor.
        /// </summary>
        protected virtual void CopyCore(BlockBitmapFrame original, bool useCurrentValue, bool willBeFrozen)
        {
        }

        public TiffCompression Compression
        {
            get
            {
                return _fileDataCompression;
            }
        }

        public TiffBitmapDecoder Decoder
        {
            get
            {
                return _decoder;
            }
        }


        private void prepareBlockDiagram()
        {
            // In separate planar layout each sample plane has its own set of blocks, so the offset
            // count must divide evenly. For example, 12 offsets with 3 samples per pixel give 4
            // blocks, while 10 offsets throw.
            if (_metadata.PlanarConfiguration == PlanarConfigurationType.Separate && _metadata.BlockOffsets.Length % _metadata.SamplesPerPixel != 0)
                throw new ArgumentException("number of blocks must be modulo of SamplesPerPixel when planar type separate");

            int blocksNo;

            if (_metadata.PlanarConfiguration == PlanarConfigurationType.Separate)
                blocksNo = _metadata.BlockOffsets.Length / _metadata.SamplesPerPixel;
            else
                blocksNo = _metadata.BlockOffsets.Length;

            _blocks = new BitmapBlock[blocksNo];
            Int32Rect area;
            int idx;
            // Ceiling division: Width 1000 and BlockWidth 256 give (1000 + 255) / 256 = 4 columns.
            int horizontalBlocks = (_metadata.Width + _metadata.BlockWidth - 1) / _metadata.BlockWidth;
            for (int r = 0; r < _metadata.NumOfVerticalBlocks; r++)
            {
                for (int c = 0; c < horizontalBlocks; c++)
                {
                    // Row-major index: row 1, column 2 with 4 columns gives 6. The same index is
                    // handed to the block as its position in BlockOffsets, so it must stay below
                    // blocksNo.
                    idx = r * horizontalBlocks + c;
                    area = new Int32Rect();
                    area.X = c * _metadata.BlockWidth;
                    area.Y = r * _metadata.BlockHeight;
                    // Edge cells are clipped. With the numbers above, the last column starts at X
                    // 768 and is 1000 - 768 = 232 wide instead of 256; Height is clipped the same
                    // way on the last row.
                    area.Width = (area.X + _metadata.BlockWidth) > _metadata.Width ? (_metadata.Width - area.X) : _metadata.BlockWidth;
                    area.Height = (area.Y + _metadata.BlockHeight) > _metadata.Height ? (_metadata.Height - area.Y) : _metadata.BlockHeight;

                    if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
                        _blocks[idx] = new ContigousBitmapBlock(this, area, _tiffReader, _metadata, idx);
                    else
                        _blocks[idx] = new SeparatedBitmapBlock(this, area, _tiffReader, _metadata, idx);
                }
            }
        }
    }
}
