using System;
using System.Collections;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows;

// this file implements a TIFF decoder. supported compression schemes:
//
//     CCITT G3 1D
//     CCITT G3 2D
//     CCITT G4
//     PackBit
//     Deflate
//     LogLuv
//     none
//     Jpeg
//     
// so the image as a bitblock representation linear or tiled is supported,
// with all sotred formats mentioned above.
// 
// implementation of .NET requires conversion of encoded image to any static 
// .NET colored image format: ARGB, RGB, GRAY, PALLETE, BILEVEL ... etc.
// 
// some converters for image pixel data in file format to only one internal 
// .NET format is supported. Now are these converters and codecs separated 
// from the image object, and decompresion is executed out of image. In intention 
// is also does not include this behavior to upper bitblock level objects, but decode 
// whole image (at least a block/tile) to internal data format once and all.
// 
// the image must be tiled or in standard organization by stripes. planar image data 
// storage is supported too.
namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Reads the whole IFD chain on construction and exposes one BlockBitmapFrame per directory, in
    /// file order.
    /// </summary>
    public class TiffBitmapDecoder
    {
        /// <summary>
        /// keep size of the registered codecs dictionary to reasonable maximum value (force)
        /// it will accelerate the behavior of the decoding process, this is idea
        /// </summary>
        private static Hashtable _compressions = new Hashtable();
        private BlockBitmapFrame[] _frames;
        private TiffDataEndian _endian;

        /// <summary>
        /// offset to the first additional tag.
        /// 
        /// if 0, the  '_firstIfdOffset' refers to the first ifd within image.
        /// if we search through ifds, we are able to fin some useful image that has
        /// some properties we want.
        /// </summary>
        private long _nextIfdOffset;
        /// <summary>
        /// Read as 32 bits, so only classic TIFF offsets are held here.
        /// </summary>
        private int _firstIfdOffset;

        private System.IO.Stream _tiffStream;
        private TiffReader _tiffReader;

        /// <summary>
        /// implicit monochrome stublib
        /// </summary>
        private bool _loadBitonalAsPaletted8bpp = true;

        /// <summary>
        /// private stub for file baased constructor (cenctralizes code),
        /// registers core set of compressions
        /// (note: compressions are singleton language structures)
        /// </summary>
        private TiffBitmapDecoder()
        {
            // _compressions is static and shared by all decoders, and every instance re-registers
            // this same set. When two compressions claim the same CompressionType, the one
            // registered later wins, so this order decides.
            RegisterCompression(new TiffCompressionDeflate());
            RegisterCompression(new TiffCompressionPackbits());
            RegisterCompression(new TiffCompressionNone());
            RegisterCompression(new TiffCompressionLogLuv());
            RegisterCompression(new TiffCompressionCCITT());
            RegisterCompression(new TiffCompressionJpeg());
        }


        /// <summary>
        /// another class manualy uses this constructor (read only or write version)
        /// The stream must be readable from the point where a constructor called) and be opened in Read or ReadWrite mode.
        /// </summary>
        /// <param name="filepath"></param>
        /// <exception cref="InvalidOperationException">if some IO excep</exception>
        public TiffBitmapDecoder(string FileName)
            : this()
        {
            // The file is opened read-only and is not closed after a successful read. The
            // TiffReader handed out through the TiffReader property reads from this stream.
            this._tiffStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            try
            {
                readTiffImageFile();
            }
            catch (IOException ioe)
            {
                //ensure file close and remove bad tiff
                this._tiffStream.Close();
                // Only an IOException closes the stream first. The new exception carries the
                // original as text, not as InnerException.
                throw new InvalidOperationException("I/O error occurred: " + ioe.ToString());
            }
        }
        
        /// <summary>
        /// when tiff file is opened this call gives us a resposible decoder object
        /// </summary>
        /// <param name="currentImage"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">cast from any to tiff compression who noe exists 
        /// in the registered dictionary
        /// </exception>
        internal TiffCompression GetCompression(BlockBitmapFrame currentImage)
        {
            try
            {
                // Hashtable returns null for a key that is not present, and casting null succeeds,
                // so an unregistered compression comes back as null. The catch handles only a
                // stored value that is not a TiffCompression.
                return (TiffCompression)_compressions[currentImage.TiffMetadata.Compression];
            }
            catch
            {
                throw new ArgumentException("Could not create decoder for this compression type: " +
                    currentImage.TiffMetadata.Compression.ToString());
            }
        }


        /// <summary>
        /// Registers decoders codec for all supported compressions
        /// </summary>
        /// <param name="newCompression">object with its static TiffDecoder property</param>
        public void RegisterCompression(TiffCompression newCompression)
        {
            // A null compression is ignored without error.
            if (newCompression == null)
            {                
                return;
            }

            CompressionType[] tmpTypes = newCompression.CompressionTypes;
            // A compression must claim at least one type, and every claimed type maps to the same
            // instance.
            if(tmpTypes.Length < 1)
            {
                throw new ArgumentException("invalid decoder, decoder supports no compression");
            }
            foreach (CompressionType ct in tmpTypes)
            {
                // The indexer replaces an existing entry instead of throwing on duplicates, which
                // lets each new decoder register the same set again.
                _compressions[ct] = newCompression;
            }
        }

        /// <summary>
        /// TIF is represented by abbreviation to ist official name
        /// </summary>
        public string FormatName
        {
            get { return "Tagged Image File Format (TIFF)"; }
        }
        /// <summary>
        /// image/tiff and image/tif are MIME types for TIFF images
        /// </summary>
        public string[] MimeTypes
        {
            // A fresh array is returned on each call, so callers cannot alter what later callers
            // see.
            get { return new string[2] { "image/tiff", "image/tif", }; }
        }


        /// <summary>
        /// TIF image loading is supported + composite tiled supported
        /// </summary>
        public bool IsLoadingSupported
        {
            get { return true; }
        }


        /// <summary>
        /// TIF writing is not supported + as opened via the this constructor 
        /// the object is able to read / write the file only
        /// </summary>
        public bool IsSavingSupported
        {
            get { return false; }
        }

        /// <summary>
        /// exposes for non-image-bitmap classes the endian status of the tiff. 
        /// This is used in the code, but it is not normal from the point of view of 
        /// API visibility
        /// </summary>
        public TiffDataEndian Endian
        {
            get { return this._endian; }
        }

        /// <summary>
        /// the image bitmap block images are supported to be low non-reader.
        /// this is not "decoder".
        /// </summary>
        public BlockBitmapFrame[] Frames
        {
            get
            {
                return _frames;
            }
        }

        /// <summary>
        /// to pass the abstract reader throug the internal framework
        /// </summary>
        internal TiffReader TiffReader
        {
            get { return _tiffReader; }
        }
        /// <summary>
        /// by panding the monocrome images as palleted images, we are ableable to work with more
        /// different codecs (currently not), but in the future YES. By passing false to this property
        /// we are ableable to work only with bitonal images.
        /// 
        /// safetly: this is default true in the ComporseImageManipulator :-)
        /// </summary>
        public bool LoadBitonalAsPaletted8bpp
        {
            get { return _loadBitonalAsPaletted8bpp; }
            // The value is copied into each frame's metadata while frames are read, and the public
            // constructor reads them all. Changing it afterwards therefore does not affect
            // existing frames.
            set { _loadBitonalAsPaletted8bpp = value; }
        }
        

        #region INTERNAL STUFF PROCESSING
        /// <summary>
        /// stream safetly you want to separete from user - must be localised inside tiff
        /// </summary>
        private void readTiffImageFile()
        {
            // The header must be read first, because it sets _endian, _tiffReader and
            // _firstIfdOffset, which the frame reader depends on.
            readHeader();
            readImageFrames();
        }
        /// <summary>
        /// private self-built internal header reader ckeap code optimisation
        /// 
        /// it handles the standard TIFF version 6.0 header. It is safe, 
        /// however non-expensivein the means of code size bloating (does not contain 
        /// reader classes internally on TMP-level of symbols and names).
        /// 
        /// This is not TIFF 6.0 bits
        /// </summary>
        private void readHeader()
        {
            // Reading always starts at offset 0, whatever the stream position was.
            _tiffStream.Seek(0, SeekOrigin.Begin);
            BinaryReader br = new BinaryReader(_tiffStream);
            try
            {
                // The first two bytes are cast straight to the byte-order enum; the catch covers
                // only a stream too short to read them.
                _endian = (TiffDataEndian)br.ReadInt16();
            }
            catch 
            { 
                throw new InvalidFileStructureException("Not a TIFF file (does not begin with II or MM).");
            }

            // The magic number is read raw and then converted with the byte order just found.
            int version = EndianConverter.ToInt16(br.ReadInt16(), _endian);
            if (version != 42 && version != 43)
            {
                throw new InvalidFileStructureException("Not a TIFF file (does not contain tiff magic number (42 or 43)).");
            }
            // 43 marks BigTIFF, which is recognised but refused.
            if(version == 43)
            {
                throw new InvalidFileStructureException("Unsupported TIFF file ( big tiff is not suported by this codec).");
            }

            //endian-safe reader for easy-1-pass uint32 reading (local machine state is ignored)
            _tiffReader = new TiffReader(_tiffStream, this._endian);
            _firstIfdOffset = EndianConverter.ToInt32(_tiffReader.ReadInt32(), _endian);
            _nextIfdOffset = _firstIfdOffset;
        }

        /// <summary>
        /// the main TIFF file image layer reader
        /// </summary>
        private void readImageFrames()
        {
            // The directory chain is followed until a directory's next offset is 0. A first offset
            // of 0 yields an empty frame array.
            long ifdOffset = _firstIfdOffset;
            ImageFileDirectory directory;    
            System.Collections.ArrayList framelist = new System.Collections.ArrayList();

            while (ifdOffset != 0)
            {
                // The seek moves the stream that _tiffReader wraps, so the directory is read from
                // ifdOffset.
                _tiffStream.Seek(ifdOffset, SeekOrigin.Begin);
                directory = new ImageFileDirectory(_tiffReader);
                TiffMetadata metadata = new TiffMetadata(directory);
                // Copied from the decoder into each frame's metadata, replacing the metadata
                // default of false.
                metadata.LoadBitonalAsPaletted8bpp = _loadBitonalAsPaletted8bpp;
                framelist.Add(new BlockBitmapFrame(this, metadata));
                ifdOffset = directory.NextTableOffset;
            }

            _frames = (BlockBitmapFrame[])framelist.ToArray(typeof(BlockBitmapFrame));
        }
        #endregion INTERNAL STUFF PROCESSING
    }
}
