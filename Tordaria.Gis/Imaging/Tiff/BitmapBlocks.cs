/*
 * Keeps a fixed-size array of image blocks for a block-based bitmap source and builds each block
 * from the parent's TIFF metadata the first time it is read through the indexer. For separate
 * planar layout, the constructor sizes the array to one entry per block position in the first
 * plane, not one per stored block. The choice between the contiguous and separate block types
 * follows the metadata's planar configuration. Enumerating goes through the indexer, so it creates
 * every block not yet built.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Collections;
using System.Collections.Generic;

namespace Tordaria.Gis.Imaging.Tiff
{
	public class BitmapBlocks : IEnumerable<BitmapBlock>
	{
		protected BitmapBlock[]  _blocks;
		protected BlockBitmapSource _parent;
		protected BitmapSource _image;

		protected BitmapBlocks(int numItems)
		{
			_blocks = new BitmapBlock[numItems];
		}

		/// <summary>
		/// Example: separate layout with 12 stored blocks and 3 samples per pixel gives 4 entries.
		/// </summary>
		internal BitmapBlocks(BlockBitmapSource parent, BitmapSource image)
			: this(parent.TiffMetadata.PlanarConfiguration == PlanarConfigurationType.Separate
				? parent.TiffMetadata.NumBlocks / parent.TiffMetadata.SamplesPerPixel : parent.TiffMetadata.NumBlocks)
		{
			_parent = parent;
			_image = image;
		}

		#region public memebers

		public BitmapBlock this[int index]
		{
			get {
				// A built block is cached and reused on later reads.
				if (_blocks[index] is null)
					_blocks[index] = createBitmapBlock(_parent.TiffMetadata, index);
				return _blocks[index];
			}
		}

		public IEnumerator<BitmapBlock> GetEnumerator()
		{
			for (int i = 0; i < _blocks.Length; i++)
				yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Length
		{
			get { return _blocks.Length; }
		}
		#endregion public memebers

		#region proteceted and private memebers

		/// <summary>
		/// The range check is against the metadata's total block count, not the array length.
		/// </summary>
		protected BitmapBlock createBitmapBlock(Metadata _metadata, int blockId)
		{
			if (blockId < 0 || blockId >= _metadata.NumBlocks)
				throw new ArgumentOutOfRangeException("invalid index of block " + blockId.ToString());

			Int32Rect roi;
			int numBlocksV = _metadata.NumBlocksVertical;
			int numBlocksH = _metadata.NumBlocksHorizontal;
			int blockHeight = _metadata.BlockHeight;
			int blockWidth = _metadata.BlockWidth;
			int imageHeight = _metadata.Height;
			int rowImageWidth = _metadata.Width;
			// Blocks are numbered row by row: with 4 blocks across, id 6 is row 1, column 2.
			int blockV = blockId / numBlocksH;
			int blockH = blockId % numBlocksH;

			roi = default(Int32Rect);
			roi.X = blockH * blockWidth;
			roi.Y = blockV * blockHeight;
			// Edge blocks are clipped to the image: width 1000 and block width 256 give column 3
			// an X of 768 and a width of 232.
			roi.Width = roi.X + blockWidth > rowImageWidth ? rowImageWidth - roi.X : blockWidth;
			roi.Height = roi.Y + blockHeight > imageHeight ? imageHeight - roi.Y : blockHeight;

			if (_parent != null) {
				// For per-channel layout, the index passed on is the block's index in the first
				// plane; the offsets of each further plane follow those of the plane before.
				if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
					return new ContigousBitmapBlock(_parent, roi, blockId);
				else
					return new SeparatedBitmapBlock(_parent, roi, blockId);
			} else if (_image != null) {
				throw new ApplicationException("sorry create separate block from image unsupported now");
			} else {
				if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
					return new ContigousBitmapBlock(_parent, roi, blockId);
				else
					return new SeparatedBitmapBlock(_parent, roi, blockId);
			}
		}

		#endregion protected and private memebers

	}
}
