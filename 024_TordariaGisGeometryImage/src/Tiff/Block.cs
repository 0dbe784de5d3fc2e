/*
 * Locates one strip or tile of an image frame. Its byte offset and compressed size are read from
 * the frame's offset and byte-count tags at this block's index. Its pixel rectangle is derived
 * from the index and the frame's block grid. Tiles are numbered row by row, NumOfHorizontalBlocks
 * to a row, while strips span the full width and stack downward. Rectangles on the right and
 * bottom edges are clipped to the image, so Width and Height can come out smaller than BlockWidth
 * and BlockHeight. Nothing is cached, and every property reads the frame again.
 */
using System;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Base class for the elements of a <see cref="Band"/> describing the
    /// rectangular regions which are operated on by the image codecs (compressors
    /// and decompressors). A block is either a strip or a tile of the image.
    /// </summary>
    public class Block
    {
        private ImageFrame _image;
        private int _blockIndex;

        public Block( ImageFrame image, int blockIndex )
        {
            // Valid indices run from 0 to NumBlocks - 1. A negative index is rejected here, and
            // one past the end is rejected by the next check.
            if( image == null || blockIndex < 0 )
                throw new System.ArgumentException( "null image or invalid tile number" );

            if( blockIndex >= image.NumBlocks )
                throw new System.ArgumentException( "Not a valid block index: " + blockIndex );

            _image = image;
            _blockIndex = blockIndex;
        }

        public ImageFrame Image
        {
            get
            {
                return _image;
            }
        }

        /// <summary>
        /// The tag element at this block's index is converted to a 64-bit file position. The
        /// decoders seek to this position before reading Lenght bytes.
        /// </summary>
        public long Offset
        {
            get
            {
                if (_image.IsTiled) 
                    return System.Convert.ToInt64(_image.Ifd.GetTag(TagId.TILEOFFSETS).TagData[_blockIndex]);                
                else  
                    return System.Convert.ToInt64(_image.Ifd.GetTag(TagId.STRIPOFFSETS).TagData[_blockIndex]);
            }
        }

        /// <summary>
        /// Gives the number of stored (compressed) bytes that start at Offset, taken from the
        /// matching byte-count tag.
        /// </summary>
        public int Lenght
        {
            get
            {
                if (_image.IsTiled)
                    return System.Convert.ToInt32(_image.Ifd.GetTag(TagId.TILEBYTECOUNTS).TagData[_blockIndex]);
                else
                    return System.Convert.ToInt32(_image.Ifd.GetTag(TagId.STRIPBYTECOUNTS).TagData[_blockIndex]);
            }
        }

        public int BlockX1
        {
            get
            {
                // The column is the index modulo the blocks per row. For example, with 3 tiles per
                // row and a BlockWidth of 256, index 5 lies in column 2, so X1 = 512.
                if( _image.IsTiled )
                    return ( ( _blockIndex % _image.NumOfHorizontalBlocks) * _image.BlockWidth );
                else
                    return 0;
            }
        }

        public int BlockX2
        {
            get
            {
                if( _image.IsTiled )
                {
                    // Continuing that example, X2 = 3 * 256 - 1 = 767. If the image is 700 pixels
                    // wide, X2 is clipped to 699, so the edge tile is 188 pixels wide.
                    int i = ( ( _blockIndex % _image.NumOfHorizontalBlocks) + 1 ) * _image.BlockWidth - 1;
                    if(i >= _image.Width)
                    {
                        i = _image.Width - 1; //to signal clipping
                    }
                    return i;
                }

                else
                    return _image.Width - 1; // padded to full image width
            }
        }

        public int BlockY1
        {
            get
            {
                // For tiles, the row is the index divided by the blocks per row: index 5 with 3
                // per row is row 1, so Y1 = BlockHeight. For strips, the index itself gives the
                // row band, with BlockHeight rows per strip.
                if( _image.IsTiled )
                    return ( ( _blockIndex / _image.NumOfHorizontalBlocks % _image.NumOfVerticalBlocks ) * _image.BlockHeight ); 
                else
                    return ( ( _blockIndex % _image.NumOfStrips ) * _image.BlockHeight );
            }
        }

        public int BlockY2
        {
            get
            {
                int i;
                if( _image.IsTiled )
                {
                    i = ( ( _blockIndex / _image.NumOfHorizontalBlocks % _image.NumOfVerticalBlocks ) + 1 ) * _image.BlockHeight - 1;
                    if(i >= _image.Height)
                    {
                        i = _image.Height - 1; //to signal clipping
                    }
                    return i;                    
                }
                else
                {
                    // Example: with BlockHeight 64, an image height of 200 and 4 strips, strip 3
                    // starts at 192 and its computed end of 255 is clipped to 199. That strip is
                    // therefore 8 rows high.
                    i = ( ( _blockIndex % _image.NumOfStrips ) + 1 ) * _image.BlockHeight - 1;
                    if(i >= _image.Height)
                    {
                        i = _image.Height - 1; //to signal clipping
                    }
                    return i;                    
                }
            }
        }

        public int Height
        {
            get
            {
                // Both bounds are inclusive, which is why 1 is added.
                return BlockY2 - BlockY1 + 1;
            }
        
        }

        public int Width
        {
            get
            {
                return BlockX2 - BlockX1 + 1;
            }
        }
    }
}
