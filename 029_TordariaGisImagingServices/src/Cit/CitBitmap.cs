/*
 * Exposes a CIT raster stream as a WPF BitmapSource. Create checks the 2312 magic value, reads
 * both headers and requires a CCITT group 4 data type code. The constructor then reads the headers
 * again to take the width, height and output format: Indexed8 by default, or BlackWhite when
 * PreservePixelFormat is requested. Pixels are decoded lazily. Each CopyPixels overload validates
 * the caller's array or buffer and ends in CopyPixelsCore, which decodes everything after byte
 * 1024 into a cached BitmapSource and copies from it. The bitmap keeps the caller's stream, seeks
 * it again on every decode, and hands it to the clones that CreateInstanceCore makes.
 */
using System;
using System.Windows; 
using System.Windows.Media;
using System.Windows.Media.Imaging; 
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using Tordaria.Gis.ImagingServices.Cit;

namespace Tordaria.Gis.ImagingServices.Cit 
{
    /// <summary>
    /// Fields of the first 512-byte header, filled in read order by readHeader1; several fields are
    /// declared wider than the bytes actually read for them.
    /// </summary>
    public class Header1
    {
        /// <summary>
        /// Not read from the stream: readHeader1 sets it to 2057, while the two bytes in front of
        /// the header are checked separately as the 2312 magic value.
        /// </summary>
        public UInt16 HeaderType;
        /// <summary>
        /// Read as a 2-byte value though declared 32-bit.
        /// </summary>
        public UInt32 WordsToFollow; //actually 16
        /// <summary>
        /// Create accepts the stream only when this equals DataCodeType.CCITTGroup4.
        /// </summary>
        public DataCodeType DataTypeCode;
        /// <summary>
        /// Read as a 2-byte value, like DataTypeModifier below.
        /// </summary>
        public UInt32 ApplicationType;
        public Double XViewOrigin; //view
        public Double YViewOrigin;
        public Double ZViewOrigin; //Z must be 0 for this bitmap, 2d image
        public Double XViewExtent; //Real world size of image?
        public Double YViewExtent;
        public Double ZViewExtent; //Z must be 0 for this bitmap, 2d image
        /// <summary>
        /// Filled by readTransformMatrix with 16 doubles in stream order; the TransformMatrix
        /// property returns this same array.
        /// </summary>
        public Double[] TransformationMatrix; //16, projection
        /// <summary>
        /// These two become PixelWidth and PixelHeight; the constructor rejects values above
        /// int.MaxValue before casting.
        /// </summary>
        public UInt32 PixelsPerLine;
        public UInt32 NumberOfLines;
        /// <summary>
        /// Read as a signed 2-byte value.
        /// </summary>
        public Int32 DeviceResolution; //mostly 300
        public byte ScanlineOrientation; // 0 - it is LeftToRight and TopToBottom
        public ScannableFlagType ScannableFlag;   //0 - disabled, 1 - enabled
        public Double RotationAngle;
        public Double SkewAngle;
        public UInt32 DataTypeModifier;
        /// <summary>
        /// These arrays are read with BinaryReader.ReadChars, so 66, 66, 66 and 80 are character
        /// counts and the bytes they take follow the reader's encoding.
        /// </summary>
        public char[] DesignFileName; // 66
        public char[] DataBaseFileName; // 66
        public char[] ParentGridFileName; // 66
        public char[] FileDescription; // 80
        /// <summary>
        /// Holds only the last 3 reserved bytes; readHeader1 skips the 16 in front of them.
        /// </summary>
        public char[] Reserved; //16+3
        public byte GridFileVersion;
    }
        /// <summary>
        /// BitmapSource over one CIT stream whose pixels are all served from a BitmapSource decoded
        /// by loadAllData.
        /// </summary>
        public class CitBitmap : BitmapSource
        {
            /// <summary>
            /// Reader over the caller's stream, kept for the bitmap's lifetime; loadAllData seeks
            /// it to 1024 on each decode and clones receive its BaseStream.
            /// </summary>
            protected BinaryReader _citReader; 
            /// <summary>
            /// Chooses Indexed8 over BlackWhite for Format, Palette and decoding alike.
            /// </summary>
            protected bool _decodeAs8bpp; 
            protected Header1 h1;
            /// <summary>
            /// Any value but None keeps the decoded image in _cache after the first copy; None
            /// discards it after every copy.
            /// </summary>
            BitmapCacheOption _cacheOption; 
            protected PixelFormat _pixelFormat; 
            protected int _pixelWidth; 
            protected int _pixelHeight; 
            /// <summary>
            /// Decoded image, null until the first CopyPixelsCore call and again after each copy
            /// when the cache option is None.
            /// </summary>
            protected BitmapSource _cache; 
//---constructors
            protected CitBitmap(Stream citStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
            {
                _citReader = new BinaryReader(citStream);
                // Only the exact PreservePixelFormat value selects 1 bpp; any other value,
                // including PreservePixelFormat combined with other flags, selects 8 bpp.
                if (createOptions == BitmapCreateOptions.PreservePixelFormat)
                    _decodeAs8bpp = false; 
                else
                    _decodeAs8bpp = true; 

                _cacheOption = cacheOption;
                
                //Read headers
                _citReader.BaseStream.Seek(0, SeekOrigin.Begin);
                // Headers are read from offset 0 in order, leaving the reader at byte 1024 where
                // pixel data starts; Header2 is read only to move past its bytes.
                readHeaderMagicNumber(_citReader);
                h1 = readHeader1(_citReader);
                readHeader2(_citReader);
                // The header stores unsigned 32-bit sizes, which must fit the int properties
                // before the casts below.
                if (h1.PixelsPerLine > int.MaxValue || h1.NumberOfLines > int.MaxValue)
                    throw new ArgumentException("invalid image size in cit header");
                _pixelWidth =(int) h1.PixelsPerLine;
                _pixelHeight = (int) h1.NumberOfLines;

                // Makes sure the decoded buffer, with rows padded to 4 bytes as in
                // Compression.getStrideLenght, fits an int. Example: 1000 pixels at 8 bpp give
                // (8000 + 31) / 32 * 4 = 1000 bytes per row; at 1 bpp, (1000 + 31) / 32 * 4 = 128.
                // That stride times the line count must stay within int.MaxValue.
                int decodedBitsPerPixel = _decodeAs8bpp ? 8 : 1;
                long lineBits = (long)_pixelWidth * decodedBitsPerPixel + 31;
                if (lineBits > int.MaxValue)
                    throw new ArgumentException("invalid image size in cit header");
                long decodedStride = (lineBits / 32) * 4;
                if (decodedStride * _pixelHeight > int.MaxValue)
                    throw new ArgumentException("invalid image size in cit header");

                if (_decodeAs8bpp)
                    _pixelFormat = PixelFormats.Indexed8; 
                else
                    _pixelFormat = PixelFormats.BlackWhite; 
                 
            }
//---Freezable methods need override
            protected override Freezable CreateInstanceCore()
            {
                // Freezable copying calls this for a blank instance. Reflection is needed because
                // the constructor is protected and the runtime type may be a subclass. The new
                // instance gets the same stream, with _decodeAs8bpp mapped back to the create
                // option that produced it, and its constructor re-reads the headers from offset 0.
                return (Freezable)Activator.CreateInstance(this.GetType(),
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                    new object[] { _citReader.BaseStream,
                        _decodeAs8bpp ? BitmapCreateOptions.None : BitmapCreateOptions.PreservePixelFormat,
                        _cacheOption }, null);
            }

            protected sealed override void CloneCore(Freezable source)
            {
                // The four clone overrides differ only in the flags given to CopyCore: current or
                // base value, frozen or not.
                base.CloneCore(source);
                CitBitmap sourceBmp = (CitBitmap)source;
                CopyCore(sourceBmp, false, false);
            }

            protected sealed override void CloneCurrentValueCore(Freezable source)
            {
                base.CloneCurrentValueCore(source);
                CitBitmap sourceBmp = (CitBitmap)source;
                CopyCore(sourceBmp, true, false); 
            }

            protected sealed override void GetAsFrozenCore(Freezable source)
            {
                base.GetAsFrozenCore(source);
                CitBitmap sourceBmp = (CitBitmap)source;
                CopyCore(sourceBmp, false, true); 
            }

            protected sealed override void GetCurrentValueAsFrozenCore(Freezable source)
            {
                base.GetCurrentValueAsFrozenCore(source);
                CitBitmap sourceBmp = (CitBitmap)source;
                CopyCore(sourceBmp, true, true);
            }

            /// <summary>
            /// Empty hook for subclasses to copy extra state; the new instance already has size,
            /// format and headers from its own constructor.
            /// </summary>
            protected virtual void CopyCore(CitBitmap original, bool useCurrentValue, bool willBeFrozen)
            { }
//----BitmapSource member properties
            public override double DpiX
            {
                get
                {
                    // Reported as 96 whatever DeviceResolution the header holds.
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
                    // Only 8 bpp output has a palette of 256 entries: index 0 is fully transparent
                    // black, 1 through 254 are opaque mid-gray 0x80, and 255 is opaque white.
                    // loadAllData builds the same table for the decoded image, and every get
                    // creates a new palette object.
                    if (_decodeAs8bpp)
                    {
                        List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
                        colors.Add(System.Windows.Media.Color.FromArgb(0x00, 0x00, 0x00, 0x00));
                        for (int i = 1; i < 255; i++)
                        {
                            colors.Add(System.Windows.Media.Color.FromArgb(0xFF, 0x80, 0x80, 0x80));
                        }
                        colors.Add(System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
                        return new BitmapPalette(colors);
                    }
                    else
                        return null; 
                }
            }
//---BitmapSource member methods
            public sealed override void CopyPixels(Array pixels, int stride, int offset)
            {
                // Copies the whole image by handing a full-size rectangle to the array overload.
                Int32Rect sourceRect = new Int32Rect(0, 0, PixelWidth, PixelHeight);
                CopyPixels(sourceRect, pixels, stride, offset);
            }

            public sealed override void CopyPixels(Int32Rect sourceRect, Array pixels, int stride,  int offset)
            {
                int elementSize; 
                int memorySize; 
                Type elementType;
                // Yields the byte size of one element and of the whole array, so that offset,
                // counted in elements, can become a byte offset.
                ValidateArrayAndGetInfo(pixels, out elementSize, out memorySize, out elementType);

                // Check the offset.
                if (offset < 0)
                {
                    throw new ArgumentOutOfRangeException("offset");
                }

                // The type comes from the boxed first element, so an array holding reference
                // objects is refused here.
                if (elementType == null || elementType.IsValueType == false)
                {
                    throw new ArgumentException("pixels");
                }

                // Example: an int array of 100 elements has elementSize 4 and memorySize 400;
                // offset 10 gives imageOffset 40, leaving 360 bytes for the copy.
                int imageOffset = checked(offset * elementSize);
                if (imageOffset >= memorySize)
                {
                    throw new IndexOutOfRangeException();
                }
                // Pin down the array.
		        GCHandle handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
		        
		        // The array is pinned so its address stays fixed while the pointer overload writes
		        // into it; finally frees the handle even when the copy throws.
		        try
		        {
			        // Call the other big copy code.
			        IntPtr unsafePtr = handle.AddrOfPinnedObject();
			        unsafePtr = new IntPtr((long)unsafePtr + imageOffset);
			
			        memorySize = checked(memorySize - imageOffset);
			        CopyPixels(sourceRect, unsafePtr, memorySize, stride);
		        }
		        finally
		        {
			        handle.Free();
		        }
            }

            public sealed override void CopyPixels(Int32Rect sourceRect, IntPtr buffer, int bufferSize, int stride)
            {
                // An empty rectangle stands for the whole image.
                if (sourceRect.IsEmpty)
                {
                    sourceRect.Width = PixelWidth;
                    sourceRect.Height = PixelHeight;
                } 

                // Sanitize source rectangle X.
                if (sourceRect.X < 0)
                {
                    throw new ArgumentOutOfRangeException("sourceRect");
                }
                if (sourceRect.Width < 0)
                {
                    throw new ArgumentOutOfRangeException("sourceRect");
                }
                // X, Y, Width and Height are each checked so the rectangle lies fully inside the
                // image.
                if (sourceRect.X + sourceRect.Width  > this.PixelWidth)
                {
                    throw new ArgumentOutOfRangeException("sourceRect");
                }

                // Sanitize source rectangle Y.
                if (sourceRect.Y < 0)
                {
                    throw new ArgumentOutOfRangeException("sourceRect");
                }
                if (sourceRect.Height < 0)
                {
                    throw new ArgumentOutOfRangeException("sourceRect");
                }
                if (sourceRect.Y + sourceRect.Height > this.PixelHeight)
                {
                    throw new ArgumentOutOfRangeException("sourceRect");
                }

                // Sanitize buffer
                if (buffer == IntPtr.Zero)
                {
                    throw new ArgumentNullException("buffer");
                }

                // Sanitize stride
                if (stride < 1)
                {
                    throw new ArgumentOutOfRangeException("stride");
                }

                // Get the bytes per pixel for our pixel format.
                uint bitsPerPixel = checked((uint)(sourceRect.Width * this.Format.BitsPerPixel));

                // Round the value up to get bytes per pixel.
                // rounded-bits = floor(bits + 7 / 8)
                uint bytesPerPixel = checked((bitsPerPixel + 7) / 8);

                // bitsPerPixel above really holds the bits of one rectangle row, and bytesPerPixel
                // holds that row rounded up to whole bytes: a 10-pixel row gives 2 bytes in
                // BlackWhite and 10 in Indexed8. The stride must fit at least one such row.
                if ((uint)stride < bytesPerPixel)
                {
                    throw new ArgumentOutOfRangeException("stride");
                }

                if (bufferSize < 1)
                {
                    throw new ArgumentOutOfRangeException("bufferSize");
                }

                // What we actually care about is the number of bytes that will be copied:
                //           Stride = 10              
                // ..........|              -  line 0
                // ..........|              -  line 1
                // ......XXXX|  -> Bytes written by copy  
                // ......XXXX|              -  line 2               

                // In this example we blow past the stride value to write the entire source rect.
                // seq dst(stride * (height - 1) + bytesPerPixel).
                // If we were on line index 1 of our 3 line image, we'd only care about (Stride * 2) + BytesPerPixel = 28. 
                uint bufferNeeded = checked(((uint)(sourceRect.Height - 1) * (uint)stride) + bytesPerPixel);

                // Full strides are counted for every row but the last, plus one row's bytes.
                // Example: 3 rows, stride 12 and 10 bytes per row need 2 * 12 + 10 = 34 bytes.
                if (bufferSize < bufferNeeded)
                {
                    throw new ArgumentOutOfRangeException("bufferSize");
                }
                // Call the core for actual reading of the pixels.
                CopyPixelsCore(sourceRect, stride, bufferSize, buffer);
            }

            protected virtual void CopyPixelsCore(Int32Rect sourceRect, int stride, int bufferSize, IntPtr buffer)
            {
                // The first copy decodes the whole image whatever sourceRect asks for; later
                // copies reuse it unless the cache option is None.
                if (_cache == null)
                    _cache = loadAllData(); 
                
                _cache.CopyPixels(sourceRect, buffer, bufferSize, stride);

                // With None the decoded image is dropped, so the next copy seeks and decodes the
                // stream again.
                if (_cacheOption == BitmapCacheOption.None)
                    _cache = null;
            }

            /// <summary>
            /// Accepts only one- or two-dimensional arrays with no zero-length dimension; the
            /// marshalled size of the first element is taken as the size of every element.
            /// </summary>
            private void ValidateArrayAndGetInfo(Array pixels, out int elementSize, out int sourceBufferSize, out Type elementType)
            {
                // Sanitize the input array
                if (pixels == null)
                {
                    throw new ArgumentNullException("pixels");
                }

                // Assume rank 1 or 2
                if (pixels.Rank == 1)
                {
                    if (pixels.GetLength(0) <= 0)
                    {
                        throw new ArgumentException("pixels");
                    }

                    // Get the element size of this type using the marshaller.
                    // GetValue(0), the user could specify a 0 length array. We
                    // validate array length, however, before calling here.
                    elementSize = Marshal.SizeOf(pixels.GetValue(0));

                    // Byte and type array size.
                    sourceBufferSize = checked(pixels.GetLength(0) * elementSize);

                    // Type information.
                    elementType = pixels.GetValue(0).GetType();
                }
                else if (pixels.Rank == 2)
                {
                    if (pixels.GetLength(0) <= 0 || pixels.GetLength(1) <= 0)
                    {
                        throw new ArgumentException("pixels");
                    }

                    // Get the element size of this type using the marshaller.
                    elementSize = Marshal.SizeOf(pixels.GetValue(0, 0));

                    // Byte and type array size.
                    sourceBufferSize = checked(pixels.GetLength(0) * pixels.GetLength(1) * elementSize);

                    // Type information.
                    elementType = pixels.GetValue(0, 0).GetType();
                }
                else
                {
                    throw new ArgumentException("pixels");
                }
            }
//---download state, the bitmap is always local
            public override bool IsDownloading
            {
                get
                {
                    // Pixels are read from the stream on demand, so a download is never pending;
                    // the event accessors below ignore handlers and nothing is ever raised.
                    return false;
                }
            }

            public override event EventHandler DownloadCompleted
            {
                add { }
                remove { }
            }

            public override event EventHandler<DownloadProgressEventArgs> DownloadProgress
            {
                add { }
                remove { }
            }

            public override event EventHandler<ExceptionEventArgs> DownloadFailed
            {
                add { }
                remove { }
            }

            public override event EventHandler<ExceptionEventArgs> DecodeFailed
            {
                add { }
                remove { }
            }
//---internal decoding interface
            public static CitBitmap Create(Stream bitmapStream)
            {
                // These defaults give 8 bpp output with the Default cache option.
                return Create(bitmapStream, BitmapCreateOptions.None, BitmapCacheOption.Default);
            }
            /// <summary>
            /// Validates before constructing. It reads the headers from offset 0 and refuses
            /// anything not CCITT group 4, then the constructor reads the same headers again from
            /// offset 0 on its own reader.
            /// </summary>
            public static CitBitmap Create(Stream bitmapStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
            {
                //we need to do some basic checks of correct cit file header
                BinaryReader br = new BinaryReader(bitmapStream);
                // br is left undisposed; disposing a BinaryReader closes its stream, which the new
                // bitmap still reads.
                br.BaseStream.Seek(0, SeekOrigin.Begin);
                readHeaderMagicNumber(br);
                Header1 h1 = readHeader1(br);
                readHeader2(br);
                if (h1.DataTypeCode != DataCodeType.CCITTGroup4)
                    throw new ArgumentException("not a cit file, must be CCITT 4 DataTypeCode");

                return new CitBitmap(bitmapStream, createOptions, cacheOption); 
            }

            protected static ushort readHeaderMagicNumber(BinaryReader citReader)
            {
                // BinaryReader reads little-endian, so the first two bytes are taken low byte
                // first; any value other than 2312 throws ArgumentException.
                ushort HTyp = citReader.ReadUInt16();
                //first 2 bytes must have decimal value 2312
                if (HTyp != 2312) { throw new ArgumentException("not a ingr file"); }
                return HTyp;
            }

            protected BitmapSource loadAllData()
            {
                // Pixel data starts right after the two 512-byte headers, and everything up to the
                // end of the stream is read as one compressed block, so the stream must be
                // seekable with a known Length.
                _citReader.BaseStream.Seek(1024, SeekOrigin.Begin);
                byte[] packedCcittData = _citReader.ReadBytes((int)(_citReader.BaseStream.Length - _citReader.BaseStream.Position));
                CompressionCCITT dump = new CompressionCCITT();
                byte[] unpackedData = dump.DecompressBlock(
                    PixelWidth,
                    PixelHeight,
                    packedCcittData,
                    this._decodeAs8bpp);

                // Both branches use the stride from Compression.getStrideLenght, rows padded to a
                // multiple of 4 bytes, which is the size the constructor checked against
                // int.MaxValue.
                if (this._decodeAs8bpp)
                {
                    List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
                    colors.Add(System.Windows.Media.Color.FromArgb(0x00, 0x00, 0x00, 0x00));
                    for (int i = 1; i < 255; i++)
                    {
                        colors.Add(System.Windows.Media.Color.FromArgb(0xFF, 0x80, 0x80, 0x80));
                    }
                    colors.Add(System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
                    return BitmapSource.Create(
                        PixelWidth, PixelHeight, 600, 600,
                        PixelFormats.Indexed8,
                        new BitmapPalette(colors),
                        unpackedData,
                        Compression.getStrideLenght(PixelWidth, 8));
                }
                else
                    return BitmapSource.Create(
                    PixelWidth, PixelHeight, 600, 600,
                    PixelFormats.BlackWhite,
                    null,
                    unpackedData,
                        Compression.getStrideLenght(PixelWidth, 1));
            }
            
            /// <summary>
            /// Reads the fields in fixed order right after the magic value. The sizes reach byte
            /// 512: 2 bytes of magic, 212 bytes of numbers and matrix, 278 characters of names and
            /// description (one byte each when every character is single-byte in the reader's
            /// encoding), 16 skipped bytes, 3 reserved and 1 version byte.
            /// </summary>
            protected static Header1 readHeader1(BinaryReader citReader)
            {
                Header1 output = new Header1
                {
                    HeaderType = 2057,
                    WordsToFollow = citReader.ReadUInt16(),
                    DataTypeCode = (DataCodeType)citReader.ReadUInt16(),
                    ApplicationType = citReader.ReadUInt16(),
                    XViewOrigin = citReader.ReadDouble(),
                    YViewOrigin = citReader.ReadDouble(),
                    ZViewOrigin = citReader.ReadDouble(),
                    XViewExtent = citReader.ReadDouble(),
                    YViewExtent = citReader.ReadDouble(),
                    ZViewExtent = citReader.ReadDouble(),
                    TransformationMatrix = readTransformMatrix(citReader),
                    PixelsPerLine = citReader.ReadUInt32(),
                    NumberOfLines = citReader.ReadUInt32(),
                    DeviceResolution = citReader.ReadInt16(),
                    ScanlineOrientation = citReader.ReadByte(),
                    ScannableFlag = (ScannableFlagType)citReader.ReadByte(),
                    RotationAngle = citReader.ReadDouble(),
                    SkewAngle = citReader.ReadDouble(),
                    DataTypeModifier = citReader.ReadUInt16(),
                    DesignFileName = citReader.ReadChars(66),
                    DataBaseFileName = citReader.ReadChars(66),
                    ParentGridFileName = citReader.ReadChars(66),
                    FileDescription = citReader.ReadChars(80)  //do not close with EOS, remaining string is padded with white space,
                };
                citReader.ReadBytes(16);
                output.Reserved = citReader.ReadChars(3);
                output.GridFileVersion = citReader.ReadByte();
                //now file read 0-512
                return output;
            }

            /// <summary>
            /// Reads the second header's leading 36 bytes, then skips 476 more so the reader ends
            /// at byte 1024; both callers discard the returned Header2.
            /// </summary>
            protected static Header2 readHeader2(BinaryReader citReader)
            {
                Header2 output = new Header2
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
                citReader.ReadBytes(476);
                //read out all rest
                return output;
            }

            /// <summary>
            /// Reads 16 doubles, 128 bytes, in stream order.
            /// </summary>
            protected static Double[] readTransformMatrix(BinaryReader citReader)
            {
                Double[] transfArray = new Double[16];
                for (int i = 0; i < 16; i++)
                {
                    transfArray[i] = citReader.ReadDouble();
                }
                return transfArray;
            }

            /// <summary>
            /// Returns the header's own array, so changes to its elements show in later calls.
            /// </summary>
            public Double[] TransformMatrix { get { return this.h1.TransformationMatrix; } }
        }
}
