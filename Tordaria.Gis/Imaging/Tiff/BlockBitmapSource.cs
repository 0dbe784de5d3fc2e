/*
 * Presents one TIFF page to WPF as a BitmapFrame: size, pixel format and palette come from the
 * page's parsed metadata, and pixels are produced only when copied. Create parses the directory,
 * keeps the reader, picks the decompressor for the page's compression code and builds the block
 * list last. Both CopyPixels overloads that take an array or a whole page end in the pointer
 * overload. That overload gives each overlapping block a buffer pointer shifted to where the
 * block's part of the rectangle begins. Frame features with nothing behind them, such as the
 * thumbnail, decoder, color contexts and download events, return null or false, or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// One TIFF page (IFD) as a frame of the <see cref="Decoder"/>. Size, format and palette
    /// come from the TIFF metadata; pixels are read block by block (strips or tiles) when copied.
    /// </summary>
    public class BlockBitmapSource : BitmapFrame
    {
        protected Metadata _metadata;
        protected BitmapBlocks _blocks;
        protected TiffReader _dataReader;
        protected Compression _compression;
        protected bool _decodeBilevelAs8bpp;
        protected BitmapCacheOption _cacheOption;

        protected BlockBitmapSource()
        {
        }

        /// <summary>
        /// Reads the IFD at the reader's position. As with the CIT bitmap, only exactly
        /// PreservePixelFormat keeps a bilevel page at 1 bit; any other value gives 8 bits.
        /// </summary>
        public static BlockBitmapSource Create(TiffReader tiffReader, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            BlockBitmapSource bbs = new BlockBitmapSource();
            bbs._metadata = new Metadata(new ImageFileDirectory(tiffReader));
            // The reader is kept as given and is exposed through DataReader after Create returns.
            bbs._dataReader = tiffReader;
            bbs._cacheOption = cacheOption;
            bbs._decodeBilevelAs8bpp = createOptions != BitmapCreateOptions.PreservePixelFormat;
            // The decompressor is chosen from the numeric compression code in the page's metadata.
            bbs._compression = Tordaria.Gis.Imaging.Tiff.Decoder.GetCompression(bbs._metadata.Compression);
            // The blocks receive the finished frame, so the metadata, reader, compression and
            // bilevel flag are all set on bbs before this line.
            bbs._blocks = new BitmapBlocks(bbs, null);
            return bbs;
        }

        #region properties

        public BitmapBlocks Blocks
        {
            get { return _blocks; }
        }

        public Metadata TiffMetadata
        {
            get { return _metadata; }
        }

        public TiffReader DataReader
        {
            get { return _dataReader; }
        }

        public Compression Compression
        {
            get { return _compression; }
        }

        public bool DecodeBilevelAs8bpp
        {
            get { return _decodeBilevelAs8bpp; }
        }

        public BitmapCacheOption BitmapCacheOption
        {
            get { return _cacheOption; }
        }

        #endregion

        #region BitmapSource overrides

        public override PixelFormat Format
        {
            get
            {
                // a bilevel page decoded as 8 bits is indexed as the CIT bitmap: 0 background, 255 ink
                if (_decodeBilevelAs8bpp && _metadata.PixelFormat == TiffPixelFormats.Bilevel1bpp)
                    return PixelFormats.Indexed8;
                // Every page that is not a bilevel page widened to 8 bits takes its WPF format
                // from the TIFF metadata mapping.
                return _metadata.MapPixelFormat();
            }
        }

        public override BitmapPalette Palette
        {
            get
            {
                // A color-mapped page takes its palette from the TIFF ColorMap before the bilevel
                // case is checked.
                if (_metadata.IsColorMapImage())
                    return new BitmapPalette(_metadata.ColorMap);
                if (_decodeBilevelAs8bpp && _metadata.PixelFormat == TiffPixelFormats.Bilevel1bpp)
                {
                    // as the CIT bitmap's palette
                    List<Color> colors = new List<Color>();
                    // This gives 256 entries: index 0 is fully transparent, indices 1 to 254 are
                    // opaque mid-gray, and index 255 is opaque white.
                    colors.Add(Color.FromArgb(0, 0, 0, 0));
                    for (int i = 1; i < 0xff; i++)
                        colors.Add(Color.FromArgb(0xff, 128, 128, 128));
                    colors.Add(Color.FromArgb(0xff, 255, 255, 255));
                    return new BitmapPalette(colors);
                }
                // Pages that are neither color-mapped nor widened bilevel have no palette.
                return null;
            }
        }

        public override int PixelWidth
        {
            get { return _metadata.Width; }
        }

        public override int PixelHeight
        {
            get { return _metadata.Height; }
        }

        /// <summary>
        /// The resolution is fixed at 96, whatever the TIFF resolution tags hold, so WPF's
        /// device-independent size equals the pixel size.
        /// </summary>
        public override double DpiX
        {
            get { return 96.0; }
        }

        public override double DpiY
        {
            get { return 96.0; }
        }

        public override void CopyPixels(Array pixels, int stride, int offset)
        {
            // The whole page is copied into the array.
            CopyPixels(new Int32Rect(0, 0, PixelWidth, PixelHeight), pixels, stride, offset);
        }

        public override void CopyPixels(Int32Rect sourceRect, Array pixels, int stride, int offset)
        {
            if (pixels == null)
                throw new ArgumentNullException("pixels");
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");
            // This is the number of bytes from offset to the end of the array. It is computed with
            // checked, so an overflow throws instead of wrapping.
            int size = checked(Buffer.ByteLength(pixels) - offset);
            // The array is pinned so the garbage collector cannot move it while its raw address is
            // in use; the finally block releases the pin even if a block throws.
            GCHandle handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try
            {
                CopyPixels(sourceRect, new IntPtr(checked((long)handle.AddrOfPinnedObject() + offset)), size, stride);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Copies every block that meets sourceRect to its place in the buffer.
        /// </summary>
        public override void CopyPixels(Int32Rect sourceRect, IntPtr buffer, int bufferSize, int stride)
        {
            // An empty sourceRect is taken as the whole page.
            if (sourceRect.IsEmpty)
                sourceRect = new Int32Rect(0, 0, PixelWidth, PixelHeight);
            // The rectangle must have at least one pixel and lie inside the page. For example, X
            // 10 with Width 100 on a page 100 pixels wide throws.
            if (sourceRect.X < 0 || sourceRect.Y < 0 || sourceRect.Width < 1 || sourceRect.Height < 1 ||
                sourceRect.X + sourceRect.Width > PixelWidth || sourceRect.Y + sourceRect.Height > PixelHeight)
                throw new ArgumentOutOfRangeException("sourceRect");
            if (buffer == IntPtr.Zero)
                throw new ArgumentNullException("buffer");

            // This is the bit count of the reported Format, so a bilevel page widened to 8 bits
            // counts 8 bits per pixel here.
            int bitsPerPixel = Format.BitsPerPixel;
            foreach (BitmapBlock block in _blocks)
            {
                Int32Rect b = block.Bounds;
                // Right and bottom edges are exclusive. A block that ends exactly at sourceRect.X
                // only touches the rectangle, so it is skipped.
                if (b.X >= sourceRect.X + sourceRect.Width || b.Y >= sourceRect.Y + sourceRect.Height ||
                    b.X + b.Width <= sourceRect.X || b.Y + b.Height <= sourceRect.Y)
                    continue;
                // the block writes its part of sourceRect at the start of the buffer it is given
                int dstX = Math.Max(b.X, sourceRect.X) - sourceRect.X;
                int dstY = Math.Max(b.Y, sourceRect.Y) - sourceRect.Y;
                // Example at 8 bits per pixel: with sourceRect at (100, 50) and a block at (64,
                // 128), dstX = 100 − 100 = 0 and dstY = 128 − 50 = 78, so the block starts writing
                // 78 rows into the buffer.
                int dstOffset = checked(dstY * stride + dstX * bitsPerPixel / 8);
                block.CopyPixels(sourceRect, new IntPtr((long)buffer + dstOffset), bufferSize - dstOffset, stride);
            }
        }

        #endregion

        #region BitmapFrame and Freezable overrides

        public override Uri BaseUri
        {
            get { return null; }
            // Assignments to BaseUri are ignored, and reading it gives null.
            set { }
        }

        public override BitmapSource Thumbnail
        {
            get { return null; }
        }

        public override BitmapDecoder Decoder
        {
            // the TIFF Decoder is no WPF BitmapDecoder
            get { return null; }
        }

        public override ReadOnlyCollection<ColorContext> ColorContexts
        {
            get { return null; }
        }

        public override InPlaceBitmapMetadataWriter CreateInPlaceBitmapMetadataWriter()
        {
            return null;
        }

        public override bool IsDownloading
        {
            get { return false; }
        }

        /// <summary>
        /// The download events keep no handlers, because the frame never downloads.
        /// </summary>
        public override event EventHandler DownloadCompleted { add { } remove { } }
        public override event EventHandler<DownloadProgressEventArgs> DownloadProgress { add { } remove { } }
        public override event EventHandler<ExceptionEventArgs> DownloadFailed { add { } remove { } }
        public override event EventHandler<ExceptionEventArgs> DecodeFailed { add { } remove { } }

        /// <summary>
        /// This gives Freezable a new, empty frame; in this class the fields above are set only by
        /// Create.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BlockBitmapSource();
        }

        #endregion
    }
}
