/*
 * A page whose data comes through a Decoder. The internal constructor lets the base store and
 * null-check the metadata, keeps the decoder, and asks it for the page's compression by passing
 * the page itself. Its own prepareBlockDiagram lays out the same row-major block grid as the base
 * class, but it tolerates a zero BlockWidth and hands each block the _tiffReader field instead of
 * a source image.
 */
using System;
using System.Windows;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class TiffBitmapPage : BitmapPage
    {
        //------------------- PRIVATE VARIABLES ------------------------
        private Compression _fileDataCompression;
        private TiffReader _tiffReader;
        private Decoder _decoder;
        //--------------------------------------------------------------

        //--------------------- CONSTRUCTION ---------------------------
        internal
        TiffBitmapPage(Decoder decoder, Metadata metadata)
            : base(metadata)
        {
            _decoder = decoder;
            // The base constructor has already set _metadata, so the page is fully initialized
            // when passed to GetCompression.
            _fileDataCompression = decoder.GetCompression(this);
        }
        //--------------------------------------------------------------

        //--------------------- PUBLIC PROPERTIES ----------------------
        public Compression Compression { get { return _fileDataCompression; } }
        public Decoder Decoder { get { return _decoder; } }

        /// <summary>
        /// Being private, this does not override the base method of the same name; it repeats that
        /// layout but passes _tiffReader to every block and has no source-image branch.
        /// </summary>
        private void prepareBlockDiagram()
        {
            if (_metadata.PlanarConfiguration == PlanarConfigurationType.Separate
                && _metadata.BlockOffsets.Length % _metadata.SamplesPerPixel != 0)
            {
                throw new ArgumentException("number of blocks must be modulo of SamplesPerPixel when planar type separate");
            }

            int numOfBlocks;

            if (_metadata.PlanarConfiguration == PlanarConfigurationType.Separate)
            {
                // Separate planes store SamplesPerPixel offsets per block, so the block count is
                // offsets divided by SamplesPerPixel; the check above makes the division exact.
                numOfBlocks = _metadata.BlockOffsets.Length / _metadata.SamplesPerPixel;
            }
            else
            {
                numOfBlocks = _metadata.BlockOffsets.Length;
            }

            _blocks = new BitmapBlock[numOfBlocks];

            // Uses long so the product cannot overflow int before the comparison.
            int numOfHorizontalBlocks = _metadata.BlockWidth > 0 ? (int)(((long)_metadata.Width + _metadata.BlockWidth - 1) / _metadata.BlockWidth) : 0;
            long gridBlocks = (long)_metadata.NumOfVerticalBlocks * numOfHorizontalBlocks;
            if (_metadata.NumOfVerticalBlocks > 0 && gridBlocks > numOfBlocks)
            {
                throw new ArgumentException("block grid exceeds number of blocks given in TiffMetadata");
            }

            for (int y = 0; y < _metadata.NumOfVerticalBlocks; ++y)
            {
                for (int x = 0; x < numOfHorizontalBlocks; ++x)
                {
                    // Row-major index: with 4 columns, the cell at x 1, y 2 is block 9.
                    int counter = y * numOfHorizontalBlocks + x;
                    Int32Rect blockRect = new Int32Rect();

                    blockRect.X = x * _metadata.BlockWidth;
                    blockRect.Y = y * _metadata.BlockHeight;
                    blockRect.Width = blockRect.X + _metadata.BlockWidth > _metadata.Width ? _metadata.Width - blockRect.X : _metadata.BlockWidth;
                    blockRect.Height = blockRect.Y + _metadata.BlockHeight > _metadata.Height ? _metadata.Height - blockRect.Y : _metadata.BlockHeight;

                    if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
                    {
                        _blocks[counter] = new ContigousBitmapBlock(this, blockRect, _tiffReader, _metadata, counter);
                    }
                    else
                    {
                        // Separated blocks get counter times SamplesPerPixel, while contiguous
                        // blocks get counter itself.
                        _blocks[counter] = new SeparatedBitmapBlock(this, blockRect, _tiffReader, _metadata, counter * _metadata.SamplesPerPixel);
                    }

                }
            }
        }
    }
}
