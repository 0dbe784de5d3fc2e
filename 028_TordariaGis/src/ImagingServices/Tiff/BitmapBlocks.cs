/*
 * Splits a TIFF image into blocks and hands them out by index. Each BitmapBlock is built only on
 * first access and then cached in _blocks, whose size comes from the parent's metadata.
 * createBitmapBlock turns a row-major block number into a pixel rectangle, clipped at the right
 * and bottom image edges. It then picks a contiguous or a separated block from the planar
 * configuration. Enumeration goes through the indexer, so walking the whole collection creates
 * every block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class BitmapBlocks : IEnumerable<BitmapBlock>
    {
        #region fields

        /// <summary>
        /// Lazily filled cache; a null slot means that block has not been built yet.
        /// </summary>
        protected BitmapBlock[] _blocks;
        protected BlockBitmapSource _parent;
        protected BitmapSource _image;

        #endregion

        #region constructors

        /// <summary>
        /// Allocates empty slots only; _parent and _image stay null here.
        /// </summary>
        protected BitmapBlocks(int numItems)
        {
            _blocks = new BitmapBlock[numItems];
        }

        internal BitmapBlocks(BlockBitmapSource parent, BitmapSource image)
            : this (parent.TiffMetadata.NumBlocks)
        {
            _parent = parent;
            _image = image;
        }

        #endregion

        #region access methods

        /// <summary>
        /// An index outside 0..Length-1 fails on the array access before createBitmapBlock's own
        /// range check can run.
        /// </summary>
        public BitmapBlock this[int index]
        {
            get
            {
                if (_blocks[index] == null)
                {
                    _blocks[index] = createBitmapBlock(_parent.TiffMetadata, index);
                }
                return _blocks[index];
            }
        }

        public IEnumerator<BitmapBlock> GetEnumerator()
        {
            return Enumerable.Range(0, _blocks.Length)
                .Select(i => this[i]).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Length
        {
            get
            {
                return _blocks.Length;
            }
        }

        #endregion

        #region protected methods

        protected BitmapBlock createBitmapBlock(Metadata _metadata, int blockId)
        {
            if (blockId < 0 || blockId >= _metadata.NumBlocks)
            {
                throw new ArgumentOutOfRangeException("invalid index of block " + blockId);
            }

            int numBlockVert = _metadata.NumBlocksVertical;
            int numBlockHoriz = _metadata.NumBlocksHorizontal;

            int blockH = _metadata.BlockHeight;
            int blockW = _metadata.BlockWidth;

            int imgeH = _metadata.Height;
            int imageW = _metadata.Width;

            // Blocks are numbered row by row: with 4 blocks across, id 7 is row 1, column 3.
            int numBlockVertID = blockId / numBlockHoriz;

            int numBlockHorizID = blockId % numBlockHoriz;

            Int32Rect bounds = new Int32Rect();
            bounds.X = numBlockHorizID * blockW;
            bounds.Y = numBlockVertID * blockH;
            // Edge blocks are clipped: in a 1000-pixel-wide image with 256-pixel blocks, column 3
            // gets X = 768 and width 1000 - 768 = 232 instead of 256.
            bounds.Width = bounds.X + blockW > imageW ? imageW - bounds.X : blockW;
            bounds.Height = bounds.Y + blockH > imgeH ? imgeH - bounds.Y : blockH;


            if (_parent != null)
            {
                if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
                {
                    return new ContigousBitmapBlock(_parent, bounds, blockId);
                }
                else
                {
                    // Separated blocks receive blockId multiplied by SamplesPerPixel as their id,
                    // so block 2 of a three-sample image is passed as 6.
                    return new SeparatedBitmapBlock(_parent, bounds, blockId * _metadata.SamplesPerPixel);
                }
            }
            else if (_image != null)
            {
                throw new ApplicationException("sorry create separate block from image unsupported now");
            }
            else
            {
                if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
                {
                    return new ContigousBitmapBlock(_parent, bounds, blockId);
                }
                else
                {
                    return new SeparatedBitmapBlock(_parent, bounds, blockId * _metadata.SamplesPerPixel);
                }
            }
        }

        #endregion
    }
}
