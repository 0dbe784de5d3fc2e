/*
 * Represents one TIFF page as a grid of rectangular blocks laid out from its Metadata. The public
 * constructor takes an optional existing BitmapSource plus metadata and builds the block grid at
 * once. The protected constructor only stores the metadata, leaving _blocks and _image unset for
 * derived types. Properties pass resolution, size, pixel format and palette queries through to the
 * metadata. prepareBlockDiagram checks block counts against the planar configuration and the image
 * size, then creates one contiguous or separated block per grid cell in row-major order.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class BitmapPage
    {
        // Fields
        protected Metadata _metadata;
        /// <summary>
        /// Blocks in row-major grid order at index y * horizontalBlocks + x; built by
        /// prepareBlockDiagram and still null after the protected constructor.
        /// </summary>
        protected BitmapBlock[] _blocks;
        /// <summary>
        /// Existing pixel source given to the public constructor; when it is null, blocks are
        /// created without it.
        /// </summary>
        protected BitmapSource _image;

        //----------------------- CONSTRUCTION -------------------------
        protected BitmapPage(Metadata metadata)
        {
            // Only this constructor rejects null metadata; it builds no blocks, so _blocks and
            // _image stay null.
            if (metadata == null)
            {
                throw new ArgumentException("invalid metadata");
            }

            _metadata = metadata;
        }

        public BitmapPage(BitmapSource source, Metadata metadata)
        {
            _metadata = metadata;
            _image = source;
            // Runs after both fields are set, because the dimension check and the block
            // constructors read _image and _metadata.
            prepareBlockDiagram();
        }
        //--------------------------------------------------------------

        //--------------------- PUBLIC PROPERTIES ----------------------
        public double DpiX { get { return ((Rational)_metadata.Ifd.GetTag(TagType.XRESOLUTION).TagData[0]).getAsDouble(); } }
        /// <summary>
        /// Like DpiX, this takes the first Rational value of the resolution tag and converts it to
        /// double.
        /// </summary>
        public double DpiY { get { return ((Rational)_metadata.Ifd.GetTag(TagType.YRESOLUTION).TagData[0]).getAsDouble(); } }
        public PixelFormat Format { get { return _metadata.MapPixelFormat(); } }
        public int PixelHeight { get { return _metadata.Height; } }
        public int PixelWidth { get { return _metadata.Width; } }
        public BitmapPalette Palette
        {
            get
            {
                // A palette exists only for color-mapped images and is built from the metadata
                // color map; otherwise the result is null.
                return (BitmapPalette)(_metadata.IsColorMapImage() ? new BitmapPalette(_metadata.ColorMap) : null);
            }
        }

        public BitmapBlock[] Blocks { get { return _blocks; } }

        public Metadata TiffMetadata { get { return _metadata; } }
        //--------------------------------------------------------------

        //--------------------- PRIVATE METHODS ------------------------
        private void prepareBlockDiagram()
        {
            // With separate planes each block has one offset per sample, so the offset count must
            // divide evenly: 12 offsets with 3 samples gives 4 blocks, while 10 offsets with 3
            // samples is rejected.
            if (_metadata.PlanarConfiguration == PlanarConfigurationType.Separate 
                && _metadata.BlockOffsets.Length % _metadata.SamplesPerPixel != 0)
            {
                throw new ArgumentException("number of blocks must be modulo of SamplesPerPixel when planar type separate");
            }

            if (_image != null)
            {
                // The dimension check applies only when a source image was passed.
                if (_image.PixelHeight != _metadata.Height || _image.PixelWidth != _metadata.Width)
                {
                    throw new ArgumentException("source image must be same dimensions as given in TiffMetadata");
                }
            }

            int numOfBlocks;

            if (_metadata.PlanarConfiguration == PlanarConfigurationType.Separate)
            {
                numOfBlocks = _metadata.BlockOffsets.Length / _metadata.SamplesPerPixel;
            }
            else
            {
                numOfBlocks = _metadata.BlockOffsets.Length;
            }

            _blocks = new BitmapBlock[numOfBlocks];

            // Blocks per row, rounding up so a partial edge column counts as a block.
            int horizontalBlocks = (int)(((long)_metadata.Width + _metadata.BlockWidth - 1) / _metadata.BlockWidth);

            // The product is computed in long so it cannot overflow int. The check only applies
            // when the grid has at least one row.
            long gridBlocks = (long)_metadata.NumOfVerticalBlocks * horizontalBlocks;
            // Guards the writes into _blocks: a grid larger than the array would index past its
            // end, while a smaller grid leaves the trailing entries null. Example: Width 1000 and
            // BlockWidth 256 give 4 columns, so 3 rows make 12 cells, which need at least 12
            // blocks.
            if (_metadata.NumOfVerticalBlocks > 0 && gridBlocks > numOfBlocks)
            {
                throw new ArgumentException("block grid exceeds number of blocks given in TiffMetadata");
            }

            for (int y = 0; y < _metadata.NumOfVerticalBlocks; ++y)
            {
                for (int x = 0; x < horizontalBlocks; ++x)
                {
                    int counter = y * horizontalBlocks + x;
                    Int32Rect blockRect = new Int32Rect();

                    blockRect.X = x * _metadata.BlockWidth;
                    blockRect.Y = y * _metadata.BlockHeight;
                    // Edge blocks are clipped to the image: with Width 1000 and BlockWidth 256,
                    // the last column starts at 768 and gets width 232.
                    blockRect.Width = blockRect.X + _metadata.BlockWidth > _metadata.Width ? _metadata.Width - blockRect.X : _metadata.BlockWidth;
                    blockRect.Height = blockRect.Y + _metadata.BlockHeight > _metadata.Height ? _metadata.Height - blockRect.Y : _metadata.BlockHeight;

                    if (_image != null)
                    {
                        if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
                        {
                            // With an image, contiguous blocks wrap the existing source in
                            // WorkOnExisting mode, while separated blocks get no image reference.
                            _blocks[counter] = new ContigousBitmapBlock(
                                this, 
                                _image, 
                                blockRect, 
                                _metadata, 
                                BitmapBlock.BitmapOperationType.WorkOnExisting);
                        }
                        else
                        {
                            // Separated blocks receive counter scaled by SamplesPerPixel, so block
                            // 2 with 3 samples gets 6.
                            _blocks[counter] = new SeparatedBitmapBlock(
                                this, 
                                blockRect, 
                                _metadata,
                                counter * _metadata.SamplesPerPixel);
                        }

                        // Skips the image-less constructors below.
                        continue;
                    }

                    if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
                    {
                        // Without an image, contiguous blocks receive counter unscaled.
                        _blocks[counter] = new ContigousBitmapBlock(this, blockRect, _metadata, counter);
                    }
                    else
                    {
                        _blocks[counter] = new SeparatedBitmapBlock(
                                this,
                                blockRect,
                                _metadata,
                                counter * _metadata.SamplesPerPixel);
                    }
                }
            }
        }
        //--------------------------------------------------------------
    }
}
