namespace Tordaria.Gis.Imaging.Tiff {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Tordaria.Gis.ImagingServices;
    using System.Security.Permissions;


    public class Decoder : GridBitmapDecoderBase
        {
        #region Fields
        protected TiffCodecInfo _tInfo;                                               // information about the codec

        /// <summary>Additional compression types, used for FAX and JPEG encoding. </summary>
        protected static Hashtable _compressions;

        private TiffDataEndian _endian;                 // TIFF file endianness
        private int _firstIfdOffset;                    // IFD offset to the header of encoded image data.

        private TiffReader _tiffReader;                 // Allows to read specific units (bytes, halfwords and words) dependant on endianness              

        // Decoder supports multiple images.

        protected ReadOnlyCollection<BitmapFrame> _frames;
        #endregion

        // Initialize static structures - the encodings.
        static Decoder() {
            _compressions = new Hashtable();

            // Set up Compression that are not pixel-format decoders

            // Individual codecs are ordered in the preferability of usage - all codecs used 
            // to be used for encoding, but some of them stuck on reading of TIFF images
            // therefore maintain preference and fregmentation.
            RegisterCompression(new CompressionDeflate());
            RegisterCompression(new TiffCompressionPackbits());
            RegisterCompression(new CompressionNone()); // to be used as the fallback codec e.g. when a bitmap is considered to be not-compressed.        
            RegisterCompression(new TiffCompressionLogLuv());
            RegisterCompression(new CompressionCCITT());
            RegisterCompression(new CompressionJpeg());
            }

        /// <summary>Initializes new instance of class extended from TIFF baseclass for reading existing stream. </summary>
        /// <param name="data"> Binary stream of data conatining TIFF file. </param>
        /// <param name="createOptions">Load on demand or cache on demand the TIFF file. </param>
        /// <param name="cacheOption">Caching policy to use.</param>
        public Decoder(Stream data, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
            : base(data, createOptions, cacheOption)
            {
            _tInfo = new TiffCodecInfo();

            try
                {
                readTiffImageFile(_data);
                }
            catch (IOException iot)
                {
                _data.Close();
                throw new InvalidOperationException("I/O error occurred: " + iot.ToString());
                }
            }

        public Decoder(string path)
            : this(path, BitmapCreateOptions.None, BitmapCacheOption.Default)
            {
            }

        public Decoder(string path, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
            : this(new FileStream(path, FileMode.Open, FileAccess.Read), createOptions, cacheOption)
            {
            }

        /// <summary>Initializes new instance of class extended from TIFF baseclass for reading existing stream. </summary>
        /// <param name="FileUri"> Uri to source file. </param>
        /// <param name="createOptions">Load on demand or cache on demand the TIFF file. </param>
        /// <param name="cacheOption">Caching policy to use.</param>
        public Decoder(Uri FileUri, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
            : base(FileUri, createOptions, cacheOption)
            {
            _tInfo = new TiffCodecInfo();

            try
                {
                readTiffImageFile(_data);
                }
            catch (IOException iot)
                {
                _data.Close();
                throw new InvalidOperationException("I/O error occurred: " + iot.ToString());
                }
            catch
                {
                // the base opened this file, so a file that is not a readable TIFF is closed too
                _data.Close();
                throw;
                }
            }

        public override ReadOnlyCollection<BitmapFrame> Frames {
            get {
                return _frames;
                }
            }

        /// <summary>Returns decoder corresponding to request type. Application can register new encodings by adding 
        /// decoder for requested encoding to _compression structure.</summary>
        /// <param name="reqCompressType">Enumerationc of requested encoding.</param>
        /// <returns>Decoder supporting requested compression type.</returns>
        internal static Compression GetCompression(CompressionType reqCompressType) {
            try {
                if (!_compressions.ContainsKey(reqCompressType)) {
                    throw new KeyNotFoundException();
                    }
                return (Compression)_compressions[reqCompressType];
                }
            catch {
                throw new ArgumentException("Could not create decoder for this compression type: " +
                                                    reqCompressType.ToString());
                }
            }

        /// <summary>Registers new compression decoder.</summary>
        /// <param name="newCompression">New Encoding to be registered.</param>
        public static void RegisterCompression(Compression newCompression) {
            if (newCompression == null) {
                return;
                }
            CompressionType[] ctypes = newCompression.CompressionTypes;
            if (ctypes.Length < 1) {
                throw new ArgumentException("invalid decoder, decoder supports no compression");
                }

            foreach (CompressionType c in ctypes) {
                _compressions.Add(c, newCompression);
                }
            }


        public override BitmapCodecInfo CodecInfo {
            get {
                return _tInfo;
                }
            }

        /// <summary>Gets the endianness of the TIFF file.</summary>
        /// <value>Byte order of the TIFF data. This property is read-only.</value>
        public TiffDataEndian Endian {
            get {
                return _endian;
                }
            }




        /// <summary> Gets the internal TIFF reader that encapsulates all actual
        /// works with bytes of the related input stream.</summary> 
        internal TiffReader TiffReader {
            get {
                return _tiffReader;
                }
            }


        #region TIFF Format routines

        /// <summary>Reads tiff header, decinfe file endians and tiff version, reads also offset to the first image
        /// frame.</summary>
        private void readTiffImageFile(Stream rawStream) {
            _tiffReader = readHeader(rawStream);
            _firstIfdOffset = _tiffReader.ReadInt32();

            readImageFrames();
            }


        /// <summary>Reads TIFF header to detrmine the endian and the TIFF version (std. or big TIFF).</summary>
        protected TiffReader readHeader(Stream tiffStream) {
            tiffStream.Seek(0, SeekOrigin.Begin);
            BinaryReader br = new BinaryReader(tiffStream);

            try {
                _endian = (TiffDataEndian)br.ReadInt16();
                }
            catch {
                throw new InvalidFileStructureException("Not a TIFF file (does not begin with II or MM).");
                }

            Int16 tiffMagickNumber = EndianConverter.ToInt16(br.ReadInt16(), _endian);
            if (tiffMagickNumber != 42 && tiffMagickNumber != 43) {
                throw new InvalidFileStructureException("Not a TIFF file (does not contain tiff magic number (42 or 43)).");
                }
            else if (tiffMagickNumber == 43) {
                throw new InvalidFileStructureException("Unsupported TIFF file ( big tiff is not suported by this codec).");
                }
            return new TiffReader(tiffStream, _endian);
            }

        /// <summary>Reads TIFF frames from the input file, at the moment can decode folowwing :
        /// PlanarY8, PlanarCb8 and PlanarCr8, PlanarYCbCr, Bilevel1bpp, Gray2bpp, Gray4bpp,
        /// Gray8bpp, InterleavedCMYK32bpp, InterleavedLogLuv32bpp, InterleavedRgb24bpp, 
        /// Palette4bpp, Palette8bpp, Palette16bpp. The limitation is caused by that the
        /// uninplemented formats can not be converted to other colour space.</summary>
        protected void readImageFrames() {
            List<BitmapFrame> tempFrames = new List<BitmapFrame>();
            HashSet<long> visitedIfdOffsets = new HashSet<long>();
            visitedIfdOffsets.Add(_firstIfdOffset);

            // go the ifd directory entry.
            _tiffReader.BaseStream.Seek(_firstIfdOffset, SeekOrigin.Begin);
            // read entries of IFD -> create holder for data
            BlockBitmapSource tiffSyntax = BlockBitmapSource.Create(_tiffReader, _createOptions, _cacheOption);
            tempFrames.Add(tiffSyntax);

            while (tiffSyntax.TiffMetadata.Ifd.NextTableOffset > 0) {
                // an IFD that was already read ends the chain
                if (!visitedIfdOffsets.Add(tiffSyntax.TiffMetadata.Ifd.NextTableOffset)) {
                    break;
                    }
                    _tiffReader.BaseStream.Seek(tiffSyntax.TiffMetadata.Ifd.NextTableOffset, SeekOrigin.Begin);
                tiffSyntax = BlockBitmapSource.Create(_tiffReader, _createOptions, _cacheOption);
                tempFrames.Add(tiffSyntax);
                }

            _frames = new ReadOnlyCollection<BitmapFrame>(tempFrames);
            }


        #endregion
        }
    }
