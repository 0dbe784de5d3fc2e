using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Runtime.InteropServices;
using Tordaria.Gis.Geometry.Image.Tiff;

namespace Tordaria.Gis.Geometry.Image
{
    /// <summary>
    /// Shows a block-stored (tiled or stripped) image as a WPF BitmapSource. Size, format, DPI and
    /// palette come from the TIFF metadata. Pixels are supplied by derived types through
    /// CopyPixelsCore, which does nothing here.
    /// </summary>
    public class BlockBitmapSource :BitmapSource
    {
        // Stores bitmap image data as array of pixels.
        protected TiffMetadata _metadata;
        protected BitmapBlock[] _blocks;
        protected BitmapSource _image;

        /// <summary>
        /// Rejects null metadata but does not build the block layout, so Blocks stays null until a
        /// derived type fills _blocks.
        /// </summary>
        protected BlockBitmapSource( TiffMetadata metadata)
        {
            if (metadata == null)
            {
                throw new ArgumentException("invalid metadata");
            }
            _metadata = metadata;
        }
        /// <summary>
        /// Metadata must not be null, because prepareBlockDiagram reads it at once. The source may
        /// be null, which gives empty writable blocks. Otherwise it must match the metadata's width
        /// and height.
        /// </summary>
        public BlockBitmapSource(BitmapSource source, TiffMetadata metadata)
        {
            _metadata = metadata;
            _image = source;
            // Both fields must be assigned first, since the block layout reads _metadata and
            // _image.
            prepareBlockDiagram();
        }

        // Instance implementation for SourceCore:
        //  - CreateInstanceCore(): required method to derive from Freezable
        //  - CloneCore: required method for Freezables; Should copy the basic
        //        properties (non-DP) from the original; it is called by the public Clone,
        //        which copies the Freezable properties; as this object does not have
        //        any such properties, all we need to do is delegate to CopyCore.
        //  - CloneCurrentValueCore: Same as CloneCore for this object.
        //  - GetAsFrozenCore: Similar to CloneCore. Just use
        //        the common copy code.
        //  - GetCurrentValueAsFrozenCore: Same as GetAsFrozenCore.
        //  - CopyCore: Called by all of the CloneCore methods to perform the actual copying.

        #region Instance implementation:

        /// <summary>
        /// Implementation of <see cref="System.Windows.Freezable.CreateInstanceCore">Freezable.CreateInstanceCore</see>.
        /// </summary>
        /// <returns>The new Freezable.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType(), new object[] { _image, _metadata });
        }

        /// <summary>
        /// Implementation of <see cref="System.Windows.Freezable.CloneCore(System.Windows.Freezable)">Freezable.CloneCore</see>.
        /// </summary>
        /// <param name="source">The Freezable to copy.</param>
        protected override void CloneCore(Freezable source)
        {
            // The cast throws InvalidCastException if the source is not a BlockBitmapSource.
            base.CloneCore(source);
            BlockBitmapSource sourceBitmapSource = (BlockBitmapSource)source;
            // CopyCore is empty here, so metadata, blocks and source image reach the copy only if
            // an override copies them.
            CopyCore(sourceBitmapSource, false, false);
        }

        /// <summary>
        /// Implementation of <see cref="System.Windows.Freezable.CloneCurrentValueCore(System.Windows.Freezable)">Freezable.CloneCurrentValueCore</see>.
        /// </summary>
        /// <param name="source">The Freezable to copy.</param>
        protected override void CloneCurrentValueCore(Freezable source)
        {
            base.CloneCurrentValueCore(source);
            BlockBitmapSource sourceBitmapSource = (BlockBitmapSource)source;
            CopyCore(sourceBitmapSource, true, false);
        }

        /// <summary>
        /// Implementation of <see cref="System.Windows.Freezable.GetAsFrozenCore(System.Windows.Freezable)">Freezable.GetAsFrozenCore</see>.
        /// </summary>
        /// <param name="source">The Freezable to copy.</param>
        protected override void GetAsFrozenCore(Freezable source)
        {
            base.GetAsFrozenCore(source);
            BlockBitmapSource sourceBitmapSource = (BlockBitmapSource)source;
            CopyCore(sourceBitmapSource, false, true);
        }

        /// <summary>
        /// Implementation of <see cref="System.Windows.Freezable.GetCurrentValueAsFrozenCore(System.Windows.Freezable)">Freezable.GetCurrentValueAsFrozenCore</see>.
        /// </summary>
        /// <param name="source">The Freezable to copy.</param>
        protected override void GetCurrentValueAsFrozenCore(Freezable source)
        {
            base.GetCurrentValueAsFrozenCore(source);
            BlockBitmapSource sourceBitmapSource = (BlockBitmapSource)source;
            CopyCore(sourceBitmapSource, true, true);
        }

        /// <summary>
        /// Common copy code called by the clone methods.
        /// </summary>
        /// <param name="original">The Freezable to copy.</param>
        /// <param name="useCurrentValue">True if the DP's current value or animated value should be copied.</param>
        /// <param name="willBeFrozen">True if the new object will be frozen.</param>
        protected virtual void CopyCore(BlockBitmapSource original, bool useCurrentValue, bool willBeFrozen)
        {

        }
        #endregion

        #region overriden BitmapSource.PixelWidth/Height

        /// <summary>
        /// Overriden DpiX value just for trial/ testing purposes. 
        /// </summary>        
        public override double DpiX
        {
            // Uses the first XResolution value directly as DPI; the resolution unit tag is not
            // consulted. That value must be a Rational or the cast throws.
            get { return ((Rational)_metadata.Ifd.GetTag(Tag.TagId.XRESOLUTION).TagData[0]).getAsDouble(); }
        }

        /// <summary>
        /// Overriden DpiY value just for trial/ testing purposes. 
        /// </summary>
        public override double DpiY
        {
            get { return ((Rational)_metadata.Ifd.GetTag(Tag.TagId.YRESOLUTION).TagData[0]).getAsDouble(); }
        }
        public override PixelFormat Format
        {
            get
            {
                return _metadata.MapPixelFormat();
            }
        }
        public override int PixelHeight
        {
            get { return _metadata.Height; }
        }
        public override int PixelWidth
        {
            get { return _metadata.Width; }
        }

        public override BitmapPalette Palette
        {
            get 
            {
                // Only color-map images get a palette; every other format reports null.
                if (_metadata.IsColorMapImage())
                {
                    return new BitmapPalette(_metadata.ColorMap);
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Implements BitmapSource.CopyPixels(Array, Int32, Int32).
        /// </summary>
        /// <param name="pixels">The destination array.</param>
        /// <param name="stride">Stride in bytes. Must be applied to unmanged memory block.</param>
        /// <param name="offset">Offset to dest array in bytes.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="pixels"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="stride"/> is less than 1.
        /// </exception>
        public sealed override void CopyPixels(
            Array pixels,
            int stride,
            int offset)
        {
            // Copies the whole image through the rectangle overload.
            Int32Rect sourceRect = new Int32Rect(0, 0, PixelWidth, PixelHeight);
            CopyPixels(sourceRect, pixels, stride, offset);
        }

        /// <summary>
        /// Implements BitmapSource.CopyPixels(Int32Rect, Array, Int32, Int32).
        /// </summary>
        /// <param name="sourceRect">
        /// The area of pixels to copy; may not be null.
        /// </param>
        /// <param name="pixels">
        /// The destination array; may not be null; the array must
        /// have Rank==1 or Rank==2.
        /// </param>
        /// <param name="stride">
        /// The number of bytes per row in the destination array.
        /// This value must be at least bitmap width times bytes per pixel.
        /// </param>
        /// <param name="offset">
        /// byte offset into the <paramref name="pixels"/> array.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="pixels"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="stride"/> is less than 1.
        /// <para>- or -</para>
        /// <paramref name="offset"/> is less than 0.
        /// </exception>
        public sealed override void CopyPixels(
            Int32Rect sourceRect,
            Array pixels,
            int stride,
            int offset)
        {
            
            int elementSize;
            int bufferSize;
            Type elementType;
            ValidateArrayAndGetInfo(pixels, out elementSize, out bufferSize, out elementType);

            // Other param validation handled in the bufferpointer version:
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            // Only value-type elements are accepted, so the array can be pinned and sized with
            // Marshal.SizeOf.
            if (elementType == null || !elementType.IsValueType)
            {
                throw new ArgumentException("pixels");
            }

            // The offset is scaled by element size, so it counts elements rather than bytes. For
            // example, offset 3 into an int[] skips 12 bytes. Overflow throws OverflowException.
            int sourceOffset = checked(offset * elementSize);
            // An offset at or past the end is rejected, so at least one byte remains for the copy.
            if (sourceOffset >= bufferSize)
            {
                throw new IndexOutOfRangeException();
            }

            // Pins the array so the GC cannot move it while the raw pointer is in use. The finally
            // block frees the handle even when the copy throws.
            GCHandle pinnedArray = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try
            {
                IntPtr pixPtr = pinnedArray.AddrOfPinnedObject();
                // Pointer arithmetic is done in long so it also works with 64-bit addresses.
                pixPtr = new IntPtr(checked((long)pixPtr + sourceOffset));
                // Passes only the bytes after the offset, so the size check in the pointer
                // overload covers the real remaining space.
                bufferSize = checked(bufferSize - sourceOffset);
                CopyPixels(sourceRect, pixPtr, bufferSize, stride);
            }
            finally
            {
                pinnedArray.Free();
            }
        }

        /// <summary>
        /// Implements BitmapSource.CopyPixels(Int32Rect, IntPtr, Int32, Int32).
        /// </summary>
        /// <param name="sourceRect">
        /// The area of pixels to copy.
        /// </param>
        /// <param name="buffer">
        /// The native buffer to receive the pixels; must not be IntPtr.Zero.
        /// </param>
        /// <param name="bufferSize">
        /// The minimum size (in bytes) of the <paramref name="buffer"/> memory block.
        /// </param>
        /// <param name="stride">
        /// The number of bytes per row in the nativemmory block.
        /// This value must be at least
        /// bitmap width times bytes per pixel.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="buffer"/> is zero.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="stride"/> or <paramref name="bufferSize"/> is less than 1.
        /// <para>- or -</para>
        /// <paramref name="sourceRect"/> specifies an area not contained
        /// in the bitmap.
        /// </exception>
        public sealed override void CopyPixels(
            Int32Rect sourceRect,
            IntPtr buffer,
            int bufferSize,
            int stride)
        {
            // An empty rectangle selects the whole image.
            if (sourceRect.IsEmpty)
            {
                sourceRect.Width = PixelWidth;
                sourceRect.Height = PixelHeight;
            }


            // Check the source rectangle.
            if (sourceRect.X < 0)
            {
                throw new ArgumentOutOfRangeException("sourceRect");
            }
            if (sourceRect.Width < 0)
            {
                throw new ArgumentOutOfRangeException("sourceRect");
            }
            if ((sourceRect.X + sourceRect.Width) > PixelWidth)
            {
                throw new ArgumentOutOfRangeException("sourceRect");
            }
            if (sourceRect.Y < 0)
            {
                throw new ArgumentOutOfRangeException("sourceRect");
            }
            if (sourceRect.Height < 0)
            {
                throw new ArgumentOutOfRangeException("sourceRect");
            }
            if ((sourceRect.Y + sourceRect.Height) > PixelHeight)
            {
                throw new ArgumentOutOfRangeException("sourceRect");
            }


            // Check rest of params.
            if (buffer == IntPtr.Zero)
            {
                throw new ArgumentNullException("buffer");
            }
            if (stride < 1)
            {
                throw new ArgumentOutOfRangeException("stride");
            }

            // Bits per row are rounded up to whole bytes. For example, 10 pixels at 1 bpp is 2
            // bytes, and 3 pixels at 24 bpp is 9 bytes.
            uint numBits = checked((uint)(sourceRect.Width * Format.BitsPerPixel));
            uint numBytes = checked(numBits + 7) / 8;
            if (stride < numBytes)
            {
                throw new ArgumentOutOfRangeException("stride");
            }
            if (bufferSize < 1)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }
            // The last row needs only its pixel bytes, not a full stride. With height 4, stride 12
            // and 9 bytes per row, 3 × 12 + 9 = 45. A zero height makes the first term negative,
            // and the checked cast then throws OverflowException.
            uint expectedSize =
                checked((uint)((sourceRect.Height - 1) * stride) + numBytes);
            if (bufferSize < expectedSize)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }
          
            // Note the argument order: stride comes before bufferSize here, unlike the public
            // overloads.
            CopyPixelsCore(sourceRect, stride, bufferSize, buffer);
        }

        /// <summary>
        /// Called from CopyPixel methods. This is a virtual method that
        /// should be overriden from subclasess
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="stride"></param>
        /// <param name="bufferSize"></param>
        /// <param name="buffer"></param>
        protected virtual void CopyPixelsCore(
            Int32Rect sourceRect,
            int stride,
            int bufferSize,
            IntPtr buffer)
        {
        }


        /// <summary>
        /// Element size is measured from the first element, so an empty array is rejected. Rank 1
        /// and 2 are supported; int[4,5] gives 4 × 5 × 4 = 80 bytes. Other ranks throw
        /// ArgumentException.
        /// </summary>
        private void ValidateArrayAndGetInfo(
            Array pixels,
            out int elementSize,
            out int sourceBufferSize,
            out Type elementType)
        {
           
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }

            if (pixels.Rank == 1)
            {
                if (pixels.GetLength(0) <= 0)
                {
                    throw new ArgumentException("pixels");
                }
                object value = pixels.GetValue(0);
                elementSize = Marshal.SizeOf(value);
                sourceBufferSize = checked(pixels.GetLength(0) * elementSize);
                elementType = value.GetType();
            }
            else if (pixels.Rank == 2)
            {
                if (pixels.GetLength(0) <= 0 || pixels.GetLength(1) <= 0)
                {
                    throw new ArgumentException("pixels");
                }
                object value = pixels.GetValue(0, 0);
                elementSize = Marshal.SizeOf(value);
                sourceBufferSize = checked(
                    pixels.GetLength(0) * pixels.GetLength(1) * elementSize);
                elementType = value.GetType();
            }
            else
            {
                throw new ArgumentException("pixels");
            }
        }

        // Not used:
        public override event EventHandler DownloadCompleted { add { } remove { } }
        /// <summary>
        /// Pixels are never downloaded, so these events never fire and IsDownloading is always
        /// false.
        /// </summary>
        public override event EventHandler<DownloadProgressEventArgs> DownloadProgress { add { } remove { } }
        public override event EventHandler<ExceptionEventArgs> DownloadFailed { add { } remove { } }
        public override event EventHandler<ExceptionEventArgs> DecodeFailed { add { } remove { } }
        public override bool IsDownloading { get { return false; } }

        public BitmapBlock[] Blocks
        {
            get
            {
                return _blocks;
            }
        }

        public TiffMetadata TiffMetadata
        {
            get
            {
                return _metadata;
            }
        }

        /// <summary>
        /// Creates one BitmapBlock per block position, in row-major order. With a source image,
        /// contiguous blocks work on that image's pixels; without one, they start empty and
        /// writable.
        /// </summary>
        private void prepareBlockDiagram()
        {            
            // With separate planes each position has one offset per sample, so the offset count
            // must divide evenly. This check runs before the division so a remainder is never
            // dropped. For example, 12 offsets with 3 samples gives 4 blocks.
            if (_metadata.PlanarConfiguration == PlanarConfigurationType.Separate &&                
                (_metadata.BlockOffsets.Length % _metadata.SamplesPerPixel) != 0)
            {
                throw new ArgumentException("number of blocks must be modulo of SamplesPerPixel when planar type separate");
            }

            if(_image != null)
            {
                if(_image.PixelHeight != _metadata.Height ||                    
                    _image.PixelWidth != _metadata.Width)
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
            
            for (int row = 0; row < _metadata.NumOfVerticalBlocks; row ++)
            {
                for (int col = 0; col < _metadata.NumOfHorizontalBlocks; col ++)
                {
                    // The index must stay below numOfBlocks, or the store into _blocks throws
                    // IndexOutOfRangeException.
                    int blockIndex =  row * _metadata.NumOfHorizontalBlocks + col;
                    

                    Int32Rect bounds = new Int32Rect();
                    bounds.X = col * _metadata.BlockWidth;
                    bounds.Y = row * _metadata.BlockHeight;

                    // The last column and row are clipped to the image. For example, width 1000
                    // with 256-wide blocks gives column 3 at X 768 with width 232.
                    bounds.Width = ((bounds.X + _metadata.BlockWidth) > _metadata.Width ?
                        _metadata.Width - bounds.X : _metadata.BlockWidth);
                    bounds.Height = ((bounds.Y + _metadata.BlockHeight) > _metadata.Height ?
                        _metadata.Height - bounds.Y : _metadata.BlockHeight);

                    if (_image != null)
                    {
                        // Inits this image's blocks using a source bitmap
                        if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
                        {
                           _blocks[blockIndex] = new ContigousBitmapBlock
                                (this, _image, bounds, _metadata,
                                BitmapBlock.BitmapOperationType.WorkOnExisting);
                        }
                        else
                        {
                            // Separated blocks get their offset index in the first plane; each
                            // further plane's offsets follow those of the plane before.
                            _blocks[blockIndex] = new SeparatedBitmapBlock
                                (this, bounds, _metadata, 
                                blockIndex);
                        }
                    }
                    else
                    {
                        // Inits image's blocks as empty and writable
                        if (_metadata.PlanarConfiguration == PlanarConfigurationType.Contignous)
                        {
                            // Without a source, a contiguous block's offset index equals its block
                            // index.
                            _blocks[blockIndex] = new ContigousBitmapBlock
                                (this, bounds, _metadata, blockIndex);
                        }
                        else
                        {
                            _blocks[blockIndex] = new SeparatedBitmapBlock
                                (this, bounds, _metadata, 
                                blockIndex);
                        }
                    }
                }
            }
        }
    }
}
