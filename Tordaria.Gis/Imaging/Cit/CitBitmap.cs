/*
 * Exposes a CCITT Group 4 compressed CIT raster as a WPF BitmapSource. Create checks the magic
 * number and the data type code. The constructor then reads the header blocks again from the start
 * of the stream, fixes the size and picks Indexed8 or BlackWhite output. Pixels are decoded only
 * on the first CopyPixels call: the public overloads validate their arguments, and CopyPixelsCore
 * has loadAllData decode everything after the header, keeping the result unless the cache option
 * is None. The constructor, loadAllData and every Freezable clone all read the one shared stream,
 * so it has to stay open and seekable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace Tordaria.Gis.Imaging.Cit
{
    public class CitBitmap : BitmapSource
    {
        #region Members
        /// <summary>
        /// Wraps the caller's stream and is kept so that loadAllData can seek and read through it
        /// whenever the pixels are decoded. CreateInstanceCore also passes its BaseStream to the
        /// clone.
        /// </summary>
        protected System.IO.BinaryReader _citReader;
        /// <summary>
        /// Holds the decoded bitmap between CopyPixels calls. Null means it hasn't been decoded
        /// yet, or was dropped again because the cache option is None.
        /// </summary>
        protected BitmapSource _cache = null;
        protected bool _decodeAs8bpp;// true if we want a image with a palette as 8 bits per pixel
        private BitmapCacheOption _cacheOption;
        /// <summary>
        /// Kept because loadAllData needs WordsToFollow to find where the compressed data starts,
        /// and TransformMatrix returns its matrix.
        /// </summary>
        protected Header1 h1 = null;
        #endregion

        /// <summary>
        /// Size and format are set in the constructor and never change afterwards.
        /// </summary>
        protected PixelFormat _pixelFormat;
        protected Int32 _pixelWidth;
        protected Int32 _pixelHeight;

        #region Construction

        protected CitBitmap(Stream citStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            _citReader = new BinaryReader(citStream);
            // Only the exact value PreservePixelFormat gives 1 bit per pixel. Any other value,
            // including PreservePixelFormat combined with another flag, decodes to 8 bits.
            if (createOptions == BitmapCreateOptions.PreservePixelFormat) _decodeAs8bpp = false;
            else
                _decodeAs8bpp = true;
            _cacheOption = cacheOption;
            // Seeking to 0 lets the constructor parse the header itself, whatever position Create
            // or a decoder left the stream at.
            _citReader.BaseStream.Seek(0, SeekOrigin.Begin);
            readHeaderMagicNumber(_citReader);
            h1 = readHeader1(_citReader);
            var h = readHeader2(_citReader);
            long bitsPerPixel = _decodeAs8bpp ? 8 : 1;
            // Each row is padded to a multiple of 4 bytes, the same rule loadAllData uses. For
            // 1000 pixels, 8 bits give (8000 + 31) / 32 * 4 = 1000 bytes and 1 bit gives (1000 +
            // 31) / 32 * 4 = 128 bytes.
            long strideBytes = (h1.PixelsPerLine * bitsPerPixel + 31) / 32 * 4;
            // Rejects a zero size, a size that doesn't fit an Int32, or a padded buffer larger
            // than Int32.MaxValue bytes. This runs before the int casts below. The product is
            // computed in long, so it can't overflow before the comparison.
            if (h1.PixelsPerLine == 0 || h1.NumberOfLines == 0 ||
                h1.PixelsPerLine > Int32.MaxValue || h1.NumberOfLines > Int32.MaxValue ||
                strideBytes * h1.NumberOfLines > Int32.MaxValue)
                throw new ArgumentException("invalid image dimensions in cit header");
            _pixelWidth = (int)h1.PixelsPerLine;
            _pixelHeight = (int)h1.NumberOfLines;

            if (_decodeAs8bpp) _pixelFormat = PixelFormats.Indexed8;
            else
                _pixelFormat = PixelFormats.BlackWhite;
        }

        /// <summary>
        /// Freezable cloning creates the new instance through the stream constructor of the
        /// runtime type, over the same stream and options.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            // NonPublic is needed because the stream constructor is protected. The flag maps back
            // to options that make the clone's constructor choose the same bit depth. The clone
            // reads the header again from the shared stream and starts with no cache.
            return (Freezable)Activator.CreateInstance(GetType(),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null,
                new object[] { _citReader.BaseStream,
                    _decodeAs8bpp ? BitmapCreateOptions.None : BitmapCreateOptions.PreservePixelFormat,
                    _cacheOption }, null);
        }

        /// <summary>
        /// Each of the four Freezable copy paths runs the base copy, then CopyCore with flags for
        /// whether current values are used and whether the copy will be frozen. CopyCore is empty
        /// here, so only a subclass that adds state needs to override it.
        /// </summary>
        protected sealed override void CloneCore(Freezable source)
        {
            base.CloneCore(source);
            CitBitmap sourceBitmap = (CitBitmap)source;
            CopyCore(sourceBitmap, false, false);
        }

        protected sealed override void CloneCurrentValueCore(Freezable source)
        {
            base.CloneCurrentValueCore(source);
            CitBitmap sourceBitmap = (CitBitmap)source;
            CopyCore(sourceBitmap, true, false);
        }

        protected sealed override void GetAsFrozenCore(Freezable source)
        {
            base.GetAsFrozenCore(source);
            CitBitmap sourceBitmap = (CitBitmap)source;
            CopyCore(sourceBitmap, false, true);
        }

        protected sealed override void GetCurrentValueAsFrozenCore(Freezable source)
        {
            base.GetCurrentValueAsFrozenCore(source);
            CitBitmap sourceBitmap = (CitBitmap)source;
            CopyCore(sourceBitmap, true, true);
        }
        protected virtual void CopyCore(CitBitmap original, Boolean useCurrentValue, Boolean willBeFrozen)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// DPI is fixed at 96 and is not taken from the header's DeviceResolution. The decoded
        /// cache is built at 600 dpi, but copying works in pixels, so the difference doesn't change
        /// the bytes copied.
        /// </summary>
        public override double DpiX
        {
            get
            {
                return 96.0;
            }
        }

        public override double DpiY
        {
            get
            {
                return 96.0;
            }
        }

        public override PixelFormat Format
        {
            get
            {
                return _pixelFormat;
            }
        }

        public override int PixelWidth
        {
            get
            {
                return _pixelWidth;
            }
        }

        public override int PixelHeight
        {
            get
            {
                return _pixelHeight;
            }
        }

        public override BitmapPalette Palette
        {
            get
            {
                // The 256 entries match the palette loadAllData builds: index 0 is transparent
                // black, indexes 1 to 254 are opaque mid gray, and index 255 is opaque white. A
                // new palette is built on every read, and BlackWhite output has none.
                if (_decodeAs8bpp)
                {
                    List<Color> colors = new List<Color>();
                    colors.Add(Color.FromArgb(0, 0, 0, 0));
                    for (int i = 1; i < 0xff; i++)
                        colors.Add(Color.FromArgb(0xff, 128, 128, 128));
                    colors.Add(Color.FromArgb(0xff, 255, 255, 255));
                    return new BitmapPalette(colors);
                }
                else return null;
            }
        }

        #endregion

        public sealed override void CopyPixels(Array pixels, Int32 stride, Int32 offset)
        {
            Int32Rect regionOfInterest = new Int32Rect(0, 0, PixelWidth, PixelHeight);
            CopyPixels(regionOfInterest, pixels, stride, offset);
        }

        public sealed override void CopyPixels(Int32Rect sourceRect, Array pixels, Int32 stride, Int32 offset)
        {
            #region Validate / Calculate / Select

            Int32 bytesPerElement = default(Int32);
            Int32 bufferSize = default(Int32);
            Type elementType = default(Type);

            ValidateArrayAndGetInfo(pixels, out bytesPerElement, out bufferSize, out elementType);

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            if ((elementType == null) || !elementType.IsValueType)
            {
                throw new ArgumentException("pixels");
            }

            // offset counts array elements, not bytes. For an int[100] with offset 10, elements
            // are 4 bytes and the buffer is 400 bytes, so 40 bytes are skipped and 360 remain. An
            // offset that reaches the end throws, and a product that overflows throws
            // OverflowException.
            Int32 bytesPerRow = checked(offset * bytesPerElement);

            if (bytesPerRow >= bufferSize)
            {
                throw new IndexOutOfRangeException();
            }
            #endregion

            // The array is pinned so the garbage collector can't move it while the copy writes
            // through the raw pointer. The finally block frees the handle even when the copy
            // throws.
            GCHandle h = GCHandle.Alloc(pixels, GCHandleType.Pinned);

            try
            {
                IntPtr buffer = h.AddrOfPinnedObject();
                buffer = (IntPtr)checked((Int64)buffer + bytesPerRow);
                bufferSize = checked(bufferSize - bytesPerRow);
                CopyPixels(sourceRect, buffer, bufferSize, stride);
            }
            finally
            {
                h.Free();
            }
        }

        /// <summary>
        /// accesses the data and try to return all bytes in the sourceRect
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferSize"></param>
        /// <param name="stride"></param>
        public sealed override void CopyPixels(Int32Rect sourceRect, IntPtr buffer, Int32 bufferSize, Int32 stride)
        {
            #region Validate
            // An empty rectangle means the whole image. Only Width and Height are set, so X and Y
            // keep their values.
            if (sourceRect.IsEmpty)
            {
                sourceRect.Width = PixelWidth;
                sourceRect.Height = PixelHeight;
            }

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

            if (buffer == IntPtr.Zero)
            {
                throw new System.ArgumentNullException("buffer");
            }

            if (stride < 1)
            {
                throw new ArgumentOutOfRangeException("stride");
            }

            // The byte count of one requested row, rounded up. At 100 pixels that is (100 + 7) / 8
            // = 13 bytes in BlackWhite and 100 bytes in Indexed8.
            UInt32 minimalStride = (UInt32)(((UInt32)sourceRect.Width) * Format.BitsPerPixel);

            minimalStride = ((minimalStride + 7) / 8);

            if (stride < minimalStride)
            {
                throw new ArgumentOutOfRangeException("stride");
            }

            if (bufferSize < 1)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }
            // The last row needs only its pixel bytes, not a full stride. For 3 rows with stride
            // 16 and 13 pixel bytes per row, 2 * 16 + 13 = 45 bytes are required.
            UInt32 minimalBufferSize = (((UInt32)(((sourceRect.Height - 1) * stride) + minimalStride)));

            if (bufferSize < minimalBufferSize)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }

            #endregion

            CopyPixelsCore(sourceRect, stride, bufferSize, buffer);

        }

        protected virtual void CopyPixelsCore(Int32Rect sourceRect, Int32 stride, Int32 bufferSize, IntPtr buffer)
        {
            #region load image data
            // Decoding waits for the first copy, so constructing the bitmap only costs reading the
            // header.
            if (_cache == null) _cache = loadAllData();
            #endregion

            _cache.CopyPixels(sourceRect, buffer, bufferSize, stride);
            // With BitmapCacheOption.None the decoded image is dropped after each copy, and the
            // next call decodes the whole stream again. Every other option keeps it for the
            // object's lifetime.
            if (_cacheOption == BitmapCacheOption.None) _cache = null;
        }

        #region Private Methods

        /// <summary>
        /// Takes the element size from the first element with Marshal.SizeOf and multiplies it by
        /// the element count of a one- or two-dimensional array; a byte[200, 3] gives 1 and 600. An
        /// empty array or any other rank throws ArgumentException, and a total past Int32.MaxValue
        /// throws OverflowException.
        /// </summary>
        private void ValidateArrayAndGetInfo(Array pixels, out Int32 elementSize, out Int32 sourceBufferSize, out Type elementType)

        {
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }
            object element;
            if (pixels.Rank == 1)
            {
                if (pixels.GetLength(0) <= 0)
                {
                    throw new ArgumentException("pixels");
                }
                element = pixels.GetValue(0);
                elementSize = System.Runtime.InteropServices.Marshal.SizeOf(element);
                sourceBufferSize = checked(pixels.GetLength(0) * elementSize);
                elementType = element.GetType();
            }
            else if (pixels.Rank == 2)
            {
                if (pixels.GetLength(0) <= 0 || pixels.GetLength(1) <= 0)
                {
                    throw new ArgumentException("pixels");
                }
                element = pixels.GetValue(0, 0);
                elementSize = System.Runtime.InteropServices.Marshal.SizeOf(element);
                sourceBufferSize = checked(pixels.GetLength(0) * pixels.GetLength(1) * elementSize);
                elementType = element.GetType();
            }
            else
            {
                throw new ArgumentException("pixels");
            }
        }
        #endregion

        #region Http Required Implementation

        /// <summary>
        /// The pixels come from a stream that is already at hand, so this always reports false.
        /// </summary>
        public override Boolean IsDownloading
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// These accessors discard every handler, so no subscriber to the download or decode events
        /// is ever called.
        /// </summary>
        public override event EventHandler DownloadCompleted
        {
            add
            {
                return;
            }
            remove
            {
                return;
            }
        }

        public override event EventHandler<DownloadProgressEventArgs> DownloadProgress
        {
            add
            {
                return;
            }
            remove
            {
                return;
            }
        }

        public override event EventHandler<System.Windows.Media.ExceptionEventArgs> DownloadFailed
        {
            add
            {
                return;
            }
            remove
            {
                return;
            }
        }

        public override event EventHandler<System.Windows.Media.ExceptionEventArgs> DecodeFailed
        {
            add
            {
                return;
            }
            remove
            {
                return;
            }
        }
        #endregion

        #region Static Constructor and methods

        /// <summary>
        /// Uses None, which decodes to 8 bits per pixel, and Default caching, which keeps the
        /// decoded image after the first copy.
        /// </summary>
        public static CitBitmap Create(Stream bitmapStream)
        {
            return CitBitmap.Create(bitmapStream, BitmapCreateOptions.None, BitmapCacheOption.Default);
        }

        /// <summary>
        /// Rejects any data type other than CCITT Group 4 before building the bitmap, whose
        /// constructor reads the header again from the start. The stream stays in use by the bitmap
        /// for later decoding.
        /// </summary>
        public static CitBitmap Create(Stream bitmapStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            System.IO.BinaryReader citReader = new BinaryReader(bitmapStream);
            //*** read and parse the file header ***
            citReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
            readHeaderMagicNumber(citReader);
            var h1 = readHeader1(citReader);
            var h = readHeader2(citReader);
            if (h1.DataTypeCode != DataCodeType.CCITTGroup4) throw new ArgumentException("not a cit file, must be CCITT 4 DataTypeCode");
            return new CitBitmap(bitmapStream, createOptions, cacheOption);
        }

        /// <summary>
        /// BinaryReader reads little endian, so the stream's first two bytes must be 0x08 then
        /// 0x09. Anything else throws ArgumentException.
        /// </summary>
        protected static UInt16 readHeaderMagicNumber(BinaryReader citReader)
        {
            UInt16 magicNumber = citReader.ReadUInt16();
            if (magicNumber != 0x908) throw new ArgumentException("not a ingr file");
            return magicNumber;
        }

        /// <summary>
        /// Everything after the header (2 + 2 + 2 * WordsToFollow bytes, usually 1024) to the end
        /// of the stream is handed to the decoder as compressed data. The result is built with 600
        /// dpi and a stride padded to 32 bits, matching the constructor's size check.
        /// </summary>
        protected BitmapSource loadAllData()
        {
            //*** read the data  The whole File after the header is Data
            // **/
            _citReader.BaseStream.Seek(4 + 2 * (long)h1.WordsToFollow, System.IO.SeekOrigin.Begin);
            //put the Data in a array
            var data = _citReader.ReadBytes((int)(_citReader.BaseStream.Length - _citReader.BaseStream.Position));

            // With WordsToFollow 510, the data starts at 4 + 2 * 510 = 1024. The decoder gets
            // width, height and the 8-bit flag, and its bytes are handed to BitmapSource.Create
            // with the padded stride.
            CompressionCCITT encoder = new CompressionCCITT();
            byte[] dec = encoder.DecompressBlock(PixelWidth, PixelHeight, data, _decodeAs8bpp);
            // This palette is the same as the one the Palette property returns, so the cache and
            // this object read the indexes alike.
            if (_decodeAs8bpp)
            {
                List<Color> colors = new List<Color>();
                colors.Add(Color.FromArgb(0, 0, 0, 0));
                for (int i = 1; i < 0xff; i++)
                    colors.Add(Color.FromArgb(0xff, 128, 128, 128));
                colors.Add(Color.FromArgb(0xff, 255, 255, 255));
                return BitmapSource.Create(PixelWidth, PixelHeight, 600, 600, PixelFormats.Indexed8,
                    new BitmapPalette(colors), dec, Compression.getStrideLenght(PixelWidth, 8));
            }
            else
                return BitmapSource.Create(PixelWidth, PixelHeight, 600, 600, PixelFormats.BlackWhite,
                    null, dec, Compression.getStrideLenght(PixelWidth, 1));
        }

        /// <summary>
        /// Fields are read strictly in stream order after the magic word, so moving one statement
        /// shifts every field after it. Counting the magic word, the block is 2 + 6 + 48 + 128 + 28
        /// + 2 + 278 + 16 + 3 + 1 = 512 bytes.
        /// </summary>
        protected static Header1 readHeader1(BinaryReader citReader)
        {
            // HeaderType is set to a constant rather than read, because the caller has already
            // read the first word. 16-bit words are widened into the larger Header1 fields.
            Header1 h1 = new Header1()
            {
                HeaderType = 0x0809,
                WordsToFollow = citReader.ReadUInt16(),
                DataTypeCode = (DataCodeType)citReader.ReadUInt16(),
                ApplicationType = citReader.ReadUInt16(),
                XViewOrigin = citReader.ReadDouble(),
                YViewOrigin = citReader.ReadDouble(),
                ZViewOrigin = citReader.ReadDouble(),
                XViewExtent = citReader.ReadDouble(),
                YViewExtent = citReader.ReadDouble(),
                ZViewExtent = citReader.ReadDouble(),
            };
            h1.TransformationMatrix = readTransformMatrix(citReader);
            // The size is stored as read. The constructor, not this reader, rejects sizes that are
            // zero or too large.
            h1.PixelsPerLine = citReader.ReadUInt32();
            h1.NumberOfLines = citReader.ReadUInt32();
            h1.DeviceResolution = citReader.ReadInt16();
            h1.ScanlineOrientation = citReader.ReadByte();
            h1.ScannableFlag = (ScannableFlagType)citReader.ReadByte();
            h1.RotationAngle = citReader.ReadDouble();
            h1.SkewAngle = citReader.ReadDouble();
            h1.DataTypeModifier = citReader.ReadUInt16();
            // The name fields are fixed byte counts, one character a byte.
            h1.DesignFileName = System.Text.Encoding.ASCII.GetChars(citReader.ReadBytes(66));
            h1.DataBaseFileName = System.Text.Encoding.ASCII.GetChars(citReader.ReadBytes(66));
            h1.ParentGridFileName = System.Text.Encoding.ASCII.GetChars(citReader.ReadBytes(66));
            h1.FileDescription = System.Text.Encoding.ASCII.GetChars(citReader.ReadBytes(80));
            citReader.ReadBytes(16); //d not read something reserved
            h1.Reserved = System.Text.Encoding.ASCII.GetChars(citReader.ReadBytes(3));
            h1.GridFileVersion = citReader.ReadByte();
            return h1;
        }

        /// <summary>
        /// Reads 36 bytes of fields and skips 476, so this block is also 512 bytes and the two
        /// readers leave the stream at byte 1024.
        /// </summary>
        protected static Header2 readHeader2(BinaryReader citReader)
        {
            Header2 h = new Header2()
            {
                Gain = citReader.ReadByte(),
                OffsetThreshold = citReader.ReadByte(),
                ViewScreen1 = citReader.ReadByte(),
                ViewScreen2 = citReader.ReadByte(),
                ViewNumber = citReader.ReadByte(),
                Reserved1 = citReader.ReadByte(),
                Reserved2 = citReader.ReadUInt16(),
                AspectRatio = citReader.ReadDouble(),
                NextImageOffset = citReader.ReadUInt32(),
                ColorTableType = citReader.ReadUInt16(),
                Reserved3 = citReader.ReadUInt16(),
                ColorTableEntries = citReader.ReadUInt32(),
                StartOfAppPacket = citReader.ReadUInt32(),
                LenOfDataPackets = citReader.ReadUInt32()
            };
            citReader.ReadBytes(476); //skip color tables a.s.o
            return h;
        }

        /// <summary>
        /// Reads 16 doubles, 128 bytes, in the order they are stored.
        /// </summary>
        protected static double[] readTransformMatrix(BinaryReader citReader)
        {
            double[] matrix = new double[16];
            for (int i = 0; i < 16; i++) matrix[i] = citReader.ReadDouble();
            return matrix;
        }

        /// <summary>
        /// Returns the header's own array rather than a copy, so a caller that changes it changes
        /// what later reads return.
        /// </summary>
        public double[] TransformMatrix
        {
            get
            {
                return h1.TransformationMatrix;
            }
        }
        #endregion
    }
}
