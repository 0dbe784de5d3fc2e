using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Tordaria.Gis.Geometry.Image.Tiff;

namespace Tordaria.Gis.Geometry.Image
{
    /// <summary>
    /// abstraction of image/bitmap blocks. BitmapBlocks are representation of 
    /// all of squares of the tiled image. All images are partitioned in this way 
    /// on the disk-data-taskmanager level
    /// 
    /// for tiled images the squares are the known tile blocks, for striped images 
    /// the squares are rectangles which always contain exactly one or more complete
    /// image lines (not more or less). 
    /// 
    /// all blocks are partitioned to the regions by areaOfInterest rectangle objects 
    /// with implicit top left corner equal with [0,0] reference point of the parent image.
    /// areaOfInterest.width is width of partition of the current part of the image,
    /// areaOfInterest.height is height of current block of the image.
    /// location of areaOfInterest represented by [0,0] point.
    /// 
    /// on the internal states of the class:
    ///     
    /// the class represents a reader & writer of image tiles or partitions, but because of no need to TiffImage.BitmapBlock
    /// in the ImageManipulator, it is by default implemented in read only memory mode, if FileAccessMode.ReadWrite is chosed, then 
    /// FileAccessMode.ReadRight is also implemented, but editing is prohibited.
    /// in general, this is not limitation, because with thi trivial implementation user is able to revert the storage/information type
    /// to which it is neede to write, so in the cas that user editing the bitmap as one toerator instance the image block is in bitmap
    /// storage, after the memory clear (save and close action) the image is remorganised in the rows prenetation for read, tehn after opening again the image will
    /// Be readen and it is organised in tiles. Such work is trivial and is not toomuche time consumiong, but comfortable write manipulation will serve 
    /// as very good enhancement method for the work with this library.
    /// 
    /// naturally from above mentioned is also fact than FileAccessMode.Appending is not implemented (for now)
    /// </summary>
    public abstract class BitmapBlock
    {
        /// <summary>
        /// boundaries of tils or stirps
        /// </summary>
        protected Int32Rect _bounds;

        /// <summary>
        /// reference pointer to image a block is part of
        /// </summary>
        protected BlockBitmapSource _parent;

        /// <summary>
        /// pixel data
        /// </summary>
        /// <remaks>
        /// currently the pixel data are downloaded from the file upon demand 
        /// </remaks>
        protected BitmapSource _bitmap;
        //made protected because even in the descendat: protected and internal constructors we are not able to ask about private property of parent class.

        /// <summary>
        /// tiff metadata of flie based on data from io inputstream.
        /// </summary>
        protected TiffMetadata _metadata;
        protected int _index;

        /// <summary>
        /// the constructor for identifier use. it creates image block ready to read bitmap from the 
        /// file identified by the first parameter about pixel block identified by the second one.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="bounds"></param>
        public BitmapBlock(BlockBitmapSource parent, Int32Rect bounds, TiffMetadata metadata)
        {
            // Int32Rect is a value type, so only the parent and the metadata can be missing.
            // Either one being null stops construction with ArgumentException.
            if (parent == null || metadata == null)
            {
                throw new ArgumentException("null bounds or parent or metadata");
            }
            else
            {
                _parent = parent;
                _bounds = bounds;
                _metadata = metadata;
            }
        }
        /// <summary>
        /// constructor for bitmap block that encapsulates a pixel-partition existing from some 
        /// another valid BitmapSource (!note than source bitmpa is not binded to the block used
        /// for readings) and given by top-left location and width and height of area of interest
        /// 
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="bitmap"></param>
        /// <param name="areaOfInterest"></param>
        /// <param name="metadata"></param>
        public BitmapBlock(
                BlockBitmapSource parent,
                BitmapSource sourceBmp,
                Int32Rect srcPos,
                TiffMetadata metadata, 
                BitmapOperationType oType)
            : this(parent, srcPos, metadata)
        {
            // The area must lie completely inside the source bitmap. With X = 10 and Width = 20,
            // the source needs a PixelWidth of at least 30.
            if (srcPos.X < 0 || srcPos.X + srcPos.Width > sourceBmp.PixelWidth ||
                srcPos.Y < 0 || srcPos.Y + srcPos.Height > sourceBmp.PixelHeight)
            {
                throw new ArgumentException("invalid areaOfInterest size, larger than bitmap");
            }
            
            // WorkOnExisting keeps a reference to the whole source bitmap, so _bitmap can be
            // larger than _bounds. The other option wraps only srcPos in a CroppedBitmap.
            if (oType == BitmapOperationType.WorkOnExisting)
            {
                _bitmap = sourceBmp;
            }
            else
            {
                _bitmap = new CroppedBitmap(sourceBmp, srcPos);
            }

            _bounds = srcPos;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="imageWidth"></param>
        /// <param name="imageBpp"></param>
        /// <returns></returns>
        /// <remarks>
        /// The Windows Imaging Components allows the width of each row in the block 
        /// (.NET: in the strology of windows imagaging it is pixel data buffer)
        /// to be a "multiple of 4 bytes". So for example a image of 
        /// 
        /// byte[] fivePixIndexedImage = {
        ///     1,0,
        ///     0,0,
        /// };
        /// 
        /// requires an extra 2 bytes of padding 
        /// to be a multiple of 4. So for such an example one needs to specify 
        /// the stride length as four bytes.
        /// 
        /// https://msdn.microsoft.com/en-us/library/system.windows.media.imaging.bitmapsource.create(v=vs.110).aspx
        /// </remarks>
        public static int GetStrideLenght(int imageWidth, int imageBpp)
        {
            // Bits per row are rounded up to a multiple of 32 and turned into bytes, which gives a
            // 4-byte aligned stride. Example: width 5 at 24 bpp is 120 bits, and (120 + 31) / 32 *
            // 4 = 16 bytes; width 2 at 8 bpp gives 4 bytes. The product is computed in int, so the
            // result holds only while imageWidth * imageBpp + 31 stays within int range.
            int strideLen = (imageWidth * imageBpp + 31) / 32 * 4;
            return strideLen;
        }

        /// <summary>
        /// Int32Rect is a struct, so callers get a copy, and changing that copy does not move the
        /// block.
        /// </summary>
        public Int32Rect Bounds
        {
            get
            {
                return _bounds;
            }
        }

        /// <summary>
        /// The base body is empty; subclasses may override it.
        /// </summary>
        protected virtual void initialize(PixelFormat pixFmt)
        {
        }

        /// <summary>
        /// Specifies rules for stream operation type.
        /// </summary>
        public enum BitmapOperationType
        {
            /// <summary>
            /// read-write random access. User is able to create blocks with this option to provide changing image data. 
            /// the data structure is so primitive that write editing of image storages is very expensive operation. For example
            /// when you open image in write mode it is loaded as uncompressed and organized in pixel rows because of its imaging-writing 
            /// simplicity. So this is very expensive, but in the case of storing the final data, you are able to organis them in compressed blocks, 
            /// so this is the trade off here.
            /// </summary>
            ExtractDataIntoNew = 0,

            /// <summary>
            /// read only, efficient (great demands on system resources)
            /// </summary>
            WorkOnExisting = 1,
        }
    }
}
