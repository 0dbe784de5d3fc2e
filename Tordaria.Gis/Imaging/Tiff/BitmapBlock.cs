/*
 * Presents one rectangular block (a strip or tile) of a larger TIFF image as a read-only WPF
 * BitmapSource whose format and palette come from the owning BlockBitmapSource. All three
 * CopyPixels entry points lead to the pointer-based overload. The array forms pin the caller's
 * array and forward a byte pointer. The pointer form validates the request, clips it to the
 * block's bounds, and passes a block-local rectangle to the abstract CopyPixelsCore that derived
 * blocks implement. The Freezable overrides hand copying to the virtual CopyCore, and the download
 * events do nothing because block pixels are never downloaded.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// Derived classes supply CopyPixelsCore, and CopyCore if they hold state to clone; the
    /// CopyPixels and clone overrides are sealed here.
    /// </summary>
    public abstract class BitmapBlock : BitmapSource
    {
        /// <summary>
        /// Index into the parent's block tables, such as offsets and byte lengths; the constructor
        /// checks it against parent.Blocks.
        /// </summary>
        protected int _blockId;
        /// <summary>
        /// Source of format, palette, metadata, reader and decompressor; the constructor requires
        /// it to be non-null.
        /// </summary>
        protected BlockBitmapSource _parent;
        /// <summary>
        /// The block's rectangle in the parent image; its Width and Height are this block's
        /// PixelWidth and PixelHeight, and its X and Y let CopyPixels clip requests.
        /// </summary>
        protected Int32Rect _bounds;
        protected int _pixelWidth;
        protected int _pixelHeight;

        #region CopyPixels overrides
        /// <summary>
        /// Copies the whole block by building a rectangle at (0,0) of the block's pixel size and
        /// passing it to the rectangle overload.
        /// </summary>
        public sealed override void CopyPixels(Array pixels, int stride, int offset)
        {
            Int32Rect sourceRect = new Int32Rect(0, 0, PixelWidth, PixelHeight);
            CopyPixels(sourceRect, pixels, stride, offset);
        }

        /// <summary>
        /// offset is counted in array elements, not bytes; it is converted to bytes once
        /// ValidateArrayAndGetInfo reports the element size.
        /// </summary>
        public sealed override void CopyPixels(Int32Rect sourceRect, Array pixels, Int32 stride, Int32 offset)
        {
            int elementSize;
            int dstBufferSize;
            Type elementType;

            ValidateArrayAndGetInfo(pixels,out elementSize, out dstBufferSize,out elementType);

            if (offset < 0)
                throw new System.ArgumentOutOfRangeException("offset");

            if (elementType == null || !elementType.IsValueType)
                throw new System.ArgumentException("pixels");


            // Element offset to byte offset: with an int[] array (4-byte elements) an offset of 10
            // becomes 40 bytes; checked makes an overflow throw instead of wrapping.
            offset = checked(offset * elementSize);
            if (offset >= dstBufferSize)
                throw new System.IndexOutOfRangeException();
            

            // Pinning stops the GC from moving the array while its raw address is in use; the
            // finally block frees the handle even if the copy throws.
            GCHandle handle = GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                System.IntPtr ptrPixels = handle.AddrOfPinnedObject();
                ptrPixels = new System.IntPtr(checked((long)ptrPixels + offset)); 
                // Only the bytes after the offset remain writable, so the size passed on shrinks
                // by the same amount.
                dstBufferSize = checked(dstBufferSize - offset); 

                CopyPixels(sourceRect, ptrPixels, dstBufferSize, stride);
            }
            finally { handle.Free(); }

        }

        /// <summary>
        /// Final validation point for every copy path; stride and bufferSize are in bytes.
        /// </summary>
        public sealed override void CopyPixels(System.Windows.Int32Rect sourceRect, System.IntPtr buffer, Int32 bufferSize, Int32 stride)
        {

            //CopyPixels calls
            if (sourceRect.IsEmpty)
            {
                // An empty rectangle means the whole block, as with the array overload that takes
                // no rectangle.
                sourceRect.X = 0; 
                sourceRect.Y = 0; 
                sourceRect.Width = this.PixelWidth; 
                sourceRect.Height = this.PixelHeight;
            }
            //validate source rect
            if (sourceRect.X < 0 || sourceRect.Y < 0 || sourceRect.Width < 1 || sourceRect.Height < 1)
                throw new ArgumentOutOfRangeException("sourceRect");

            //some weird calls, do nothing :)
            if (sourceRect.X >= _bounds.X + _bounds.Width || sourceRect.Y >= _bounds.Y + _bounds.Height ||
                sourceRect.X + sourceRect.Width <= _bounds.X || sourceRect.Y + sourceRect.Height <= _bounds.Y) return;

            // A request that reaches here overlaps the block: bounds (256,0,256,256) and request
            // (200,10,100,50) become the local rectangle (0,10,44,50).
            Int32Rect internalSrcRect = getBoundsIntersection(sourceRect);
            
       
            //validate dstBuffer
            if (buffer == System.IntPtr.Zero)
                throw new System.ArgumentNullException("invalid buffer");

            //validate stride
            if (stride < 1)
                throw new System.ArgumentOutOfRangeException("stride");

            // Minimum row bytes for the clipped width, rounded up to whole bytes: 44 pixels of
            // Rgb24 are 1056 bits, so 132 bytes.
            uint sourceStrideNeeded = checked((uint)(internalSrcRect.Width * Format.BitsPerPixel));
            uint neededStride = checked((sourceStrideNeeded + 7) / 8);
            if (stride < neededStride)
                throw new System.ArgumentOutOfRangeException("stride");


            //validate dstBufferSize
            if (bufferSize < 1)
                throw new System.ArgumentOutOfRangeException("bufferSize");


            // The last row needs only its pixel bytes, not a full stride: with 50 rows, a stride
            // of 150 and 132 needed bytes, the buffer must hold 49*150+132 = 7482 bytes.
            uint minSizeNeeded = checked((uint)((internalSrcRect.Height - 1) * stride) + neededStride);

            if (bufferSize < minSizeNeeded)
                throw new System.ArgumentOutOfRangeException("bufferSize");

            // Derived blocks receive a rectangle relative to their own top-left corner and a
            // buffer already checked to be large enough.
            CopyPixelsCore(internalSrcRect, stride, bufferSize, buffer);
        }

        /// <summary>
        /// Implementations copy sourceRect, already clipped and block-local, into buffer at the
        /// given stride.
        /// </summary>
        protected abstract void CopyPixelsCore(System.Windows.Int32Rect sourceRect, System.Int32 stride, Int32 bufferSize, System.IntPtr buffer);
        #endregion

        /// <summary>
        /// Accepts only non-empty one- or two-dimensional arrays. The element size is measured from
        /// the first element with Marshal.SizeOf and stands for every element, and sourceBufferSize
        /// is the total byte length of the array.
        /// </summary>
        private void ValidateArrayAndGetInfo(Array pixels, out int elementSize,
                                                    out int sourceBufferSize, out Type elementType)
        {
            //valdate source
            if (pixels == null)
                throw new System.ArgumentNullException("pixels");
            if (pixels.Rank == 1)
            {
                if (pixels.GetLength(0) <= 0)
                {
                    throw new System.ArgumentException("pixels");
                }

                object element = pixels.GetValue(0);
                elementSize = Marshal.SizeOf(element);
                sourceBufferSize = checked(pixels.GetLength(0) * elementSize);
                elementType = element.GetType();
            }
            else if (pixels.Rank == 2)
            {
                if (pixels.GetLength(0) <= 0 || pixels.GetLength(1) <= 0)
                {
                    throw new System.ArgumentException("pixels");
                }
                object element = pixels.GetValue(0, 0);
                elementSize = Marshal.SizeOf(element);
                // A 2-D array counts all its elements: a [100,300] byte array gives 30000 bytes.
                sourceBufferSize = checked(pixels.GetLength(0) * pixels.GetLength(1) * elementSize);
                elementType = element.GetType();
            }
            else
            {
                throw new System.ArgumentException("pixels");
            }
        }

        /// <summary>
        /// Clips srcRect to _bounds and shifts it to block coordinates. X and Y are measured from
        /// the block's corner (0 when the request starts before it), and Width and Height stop at
        /// the block's far edge. Callers must first rule out rectangles that don't overlap, as
        /// CopyPixels does.
        /// </summary>
        protected Int32Rect getBoundsIntersection(Int32Rect srcRect)
        {
            Int32Rect internalSrcRect = new Int32Rect();
            internalSrcRect.X = (srcRect.X < _bounds.X) ?
                                                    0 :
                                                    srcRect.X - _bounds.X;

            internalSrcRect.Y = (srcRect.Y < _bounds.Y) ?
                                                    0 :
                                                    srcRect.Y - _bounds.Y;

            internalSrcRect.Width = (srcRect.X + srcRect.Width > _bounds.X + _bounds.Width) ?
                                      _bounds.Width - internalSrcRect.X :
                                      srcRect.X + srcRect.Width - _bounds.X - internalSrcRect.X;

            internalSrcRect.Height = (srcRect.Y + srcRect.Height > _bounds.Y + _bounds.Height) ?
                                      _bounds.Height - internalSrcRect.Y :
                                      srcRect.Y + srcRect.Height - _bounds.Y - internalSrcRect.Y;

            return internalSrcRect;
        }

        /// <summary>
        /// blockId must index an entry of parent.Blocks (0 to Length-1); bounds is stored as given.
        /// </summary>
        protected BitmapBlock(BlockBitmapSource parent, Int32Rect bounds, int blockId)
        {
            if (parent == null || blockId < 0)
                throw new System.ArgumentException("null bounds or parent null, or blockId out of range");

            if (blockId > parent.Blocks.Length - 1) 
                throw new System.ArgumentException("blockId out of parent range");
                
            _parent = parent;
            _bounds = bounds;
            _blockId = blockId;
        }

        #region BitmapSource boilerplate
        /// <summary>
        /// Activator.CreateInstance(Type) needs a public parameterless constructor on the concrete
        /// block type.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // We must implement CreateInstanceCore to return a new instance of our class.
            System.Type derivedType = this.GetType(); return (System.Windows.Freezable) System.Activator.CreateInstance(derivedType);
        }

        // The Clone methods, with which we return a modifiable deep copy of our object, all call Freezable.CloneCore. 
        protected sealed override void CloneCore(System.Windows.Freezable source)
        {
            // The following methods are declared non-virtual. Because of this, we
            // need only be concerned with calling our base's most-derived implementation of 
            // this method, as any further derived class would have done the same thing. 
            base.CloneCore(source);
            BitmapBlock sourceBlock = (BitmapBlock)source;
            CopyCore(sourceBlock,false,false);
        }

        protected sealed override void CloneCurrentValueCore(System.Windows.Freezable source)
        {
            base.CloneCurrentValueCore(source);

            BitmapBlock sourceBlock = (BitmapBlock)source;
            CopyCore(sourceBlock, true, false);
        }

        protected sealed override void GetAsFrozenCore(System.Windows.Freezable source)
        {
            base.GetAsFrozenCore(source);

            BitmapBlock sourceBlock = (BitmapBlock)source;
            CopyCore(sourceBlock, false, true);
        }

        protected sealed override void GetCurrentValueAsFrozenCore(System.Windows.Freezable source)
        {
            base.GetCurrentValueAsFrozenCore(source);

            BitmapBlock sourceBlock = (BitmapBlock)source;
            CopyCore(sourceBlock, true, true);
        }

        /// <summary>
        /// Hook for derived blocks to copy their own fields during cloning; the base copies
        /// nothing. useCurrentValue is true for the current-value variants and willBeFrozen for the
        /// frozen variants.
        /// </summary>
        protected virtual void CopyCore(BitmapBlock original, bool useCurrentValue, bool willBeFrozen)
        {

        }
        #endregion

        public BlockBitmapSource Parent
        {
            get { return _parent; }
        }

        public Int32Rect Bounds
        {
            get { return _bounds; }
        }

        /// <summary>
        /// Resolution is reported as a fixed 96 dpi on both axes, independent of the DPI of any
        /// bitmap a derived block builds.
        /// </summary>
        public override double DpiX
        {
            get { return 96.0; }
        }

        public override double DpiY
        {
            get { return 96.0; }
        }

        /// <summary>
        /// Format and Palette follow the parent, so every block of one image reports the same
        /// values.
        /// </summary>
        public override System.Windows.Media.PixelFormat Format
        {
            get { return Parent.Format; }
        }

        /// <summary>
        /// Pixel size is the bounds size; PaddingWidth and PaddingHeight can differ because they
        /// come from the file's block dimensions.
        /// </summary>
        public override int PixelWidth
        {
            get { return _bounds.Width; }
        }

        public override int PixelHeight
        {
            get { return _bounds.Height; }
        }

        /// <summary>
        /// Filled pixels
        /// </summary>
        public int PaddingHeight
        {
            // Block height from the metadata: tile length for tiled files, rows per strip
            // otherwise.
            get { return _parent.TiffMetadata.BlockHeight; }
        }

        public int PaddingWidth
        {
            // Block width from the metadata: the tile width, or the full image width for strips;
            // decoders size row strides from this rather than from PixelWidth.
            get { return _parent.TiffMetadata.BlockWidth; }
        }

        public override BitmapPalette Palette
        {
            get { return Parent.Palette; }
        }

        /// <summary>
        /// Block pixels come from the parent's open reader, so nothing is downloaded; the download
        /// and decode events below accept handlers and discard them.
        /// </summary>
        public override bool IsDownloading
        {
            get { return false; }
        }

        public override event EventHandler DownloadCompleted
        {
            add {  }
            remove {  }
        }

        public override event EventHandler<DownloadProgressEventArgs> DownloadProgress
        {
            add {  }
            remove {  }
        }

        public override event EventHandler<ExceptionEventArgs> DownloadFailed
        {
            add {  }
            remove {  }
        }

        public override event EventHandler<ExceptionEventArgs> DecodeFailed
        {
            add { }
            remove { }
        }

		/// <summary>
		/// Tiff node a maximalni sirku radku v pocet bitu cele delitelne ctyrmi
		/// </summary>
		/// <param name="imageWidth"></param>
		/// <param name="imageBpp"></param>
		/// <returns></returns>
		public static int GetStrideLenght(int imageWidth, int imageBpp)
		{
			// Rounds a row up to whole 32-bit words and returns bytes: 100 pixels at 24 bpp are
			// 2400 bits, (2400+31)/32 = 75 words, 300 bytes; 10 pixels at 1 bpp give 4 bytes.
			int strideLen = ((imageWidth * imageBpp + 31) / 32) * 4;
			//kvuli desitkovimu zokrouhleni prelity se dostanem na o 1 bit sirsi rozmer,
			//proto to musime upravit aby maximalni uniformni rozmer ramce ROW byl cely delelny ctyrmi.
			return strideLen;
		}

    }
}
