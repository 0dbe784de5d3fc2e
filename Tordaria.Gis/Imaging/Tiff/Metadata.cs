/*
 * Reads TIFF tags from one image file directory and answers questions about the image. Each
 * property fetches its tag afresh, and GetTag throws for a missing tag. Properties that have a
 * default probe the tag inside try/catch, while the rest let the exception escape. Strips and
 * tiles are unified as blocks, choosing tile tags whenever TILEOFFSETS exists. getPixelFormat
 * derives a TIFF pixel format from sample counts, bits, planar configuration and photometric type,
 * and MapPixelFormat turns it into a cached WPF format.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class Metadata
    {
        private ImageFileDirectory _ifd;
        /// <summary>
        /// Cached result of MapPixelFormat; valid only when _pixelFmtResolved is true.
        /// </summary>
        private System.Windows.Media.PixelFormat _mapPf;
        private bool _pixelFmtResolved;

        internal Metadata(ImageFileDirectory ifd)
        {
            _ifd = ifd;
        }

        public ImageFileDirectory Ifd
        {
            get { return _ifd; }
        }

        /// <summary>
        /// Not cached: each read runs getPixelFormat and all its tag lookups again.
        /// </summary>
        public TiffPixelFormat PixelFormat
        {
            get { return getPixelFormat(); }
        }
        
        public List<Color> ColorMap
        {
            get
            {
                // The cast throws InvalidCastException unless the colour map tag is stored as a
                // UShortArrayTag.
                UShortArrayTag data = (UShortArrayTag)_ifd.GetTag(TagType.COLORMAP);
                if (data.Count % 3 != 0) 
                {
                    throw new InvalidFileStructureException("invalid color map in tiff");
                }

                // Values are stored as three planes, all reds, then all greens, then all blues:
                // for 256 entries, entry i has red at i, green at 256+i and blue at 512+i.
                int colorCount = data.Count / 3;
                List<Color> list = new List<Color>(colorCount);
                for (int i = 0; i < colorCount; i++)
                {
                    // Each 16-bit component keeps its high byte: 0xFFFF becomes 255 and 0x8000
                    // becomes 128.
                    list.Add(Color.FromRgb(
                            (byte)(data.TagData[i]     >> 8),
                            (byte)(data.TagData[i + colorCount] >> 8),
                            (byte)(data.TagData[i + 2 * colorCount] >> 8)
                        ));
                }

                return list;
            }
        }
        public PlanarConfigurationType PlanarConfiguration
        {
            get
            {
                // A directory without the tag counts as contiguous; otherwise the tag is looked up
                // a second time for its value.
                try
                {
                    _ifd.GetTag(TagType.PLANARCONFIG);
                }
                catch
                {
                    return PlanarConfigurationType.Contignous;
                }

                return (PlanarConfigurationType)(_ifd.GetTag(TagType.PLANARCONFIG)).TagData[0];
            }
        }

        

        public string Artist
        {
            get { return (string)_ifd.GetTag(TagType.ARTIST).TagData[0]; }
        }
        public int BitsPerBand
        {
            // Only the first sample's bit count; BitsPerSamples returns all of them.
            get { return Convert.ToInt32(_ifd.GetTag(TagType.BITSPERSAMPLE).TagData[0]); }
        }
        public int[] BitsPerSamples
        {
            get 
            {
                // Without the tag a single one-bit sample is assumed, which getPixelFormat then
                // treats as bilevel.
                try
                {
                    _ifd.GetTag(TagType.BITSPERSAMPLE);
                }
                catch
                {
                    //assume one band per sample
                    return  new int[] { 1};
                }

                int[] bits = new int[(_ifd.GetTag(TagType.BITSPERSAMPLE)).Count];
                for (int i = 0; i < bits.Length; i++)
                {
                    bits[i] = Convert.ToInt32((_ifd.GetTag(TagType.BITSPERSAMPLE)).TagData[i]);
                }
                return bits;
            }
        }
        public CompressionType Compression
        {
            get { return (CompressionType) ((_ifd.GetTag(TagType.COMPRESSION)).TagData[0]); }
        }
        public string Copyright
        {
            get { return (string)_ifd.GetTag(TagType.COPYRIGHT).TagData[0]; }
        }
        public string DateTime
        {
            get { return (string)_ifd.GetTag(TagType.DATETIME).TagData[0]; }
        }
        public string HostComputer
        {
            get { return (string)_ifd.GetTag(TagType.HOSTCOMPUTER).TagData[0]; }
        }
        public string ImageDescription
        {
            get { return (string)_ifd.GetTag(TagType.IMAGEDESCRIPTION).TagData[0]; }
        }
        public PhotometricType PhotometricInterpretation
        {
            get 
            {
                return (PhotometricType)_ifd.GetTag(TagType.PHOTOMETRIC).TagData[0];
            }
        }

        public int Predictor
        {
            get { return (int)_ifd.GetTag(TagType.PREDICTOR).TagData[0]; }
        }

        /// <summary>
        /// There is no default here: a missing tag makes this getter and Predictor throw.
        /// </summary>
        public int T4Options
        {
            get { return (int)_ifd.GetTag(TagType.GROUP3OPTIONS).TagData[0]; }
        }

        public TiffFaxT6Option T6Options
        {
            get {
                 // This try wraps the read itself, so any exception from the lookup or the cast is
                 // answered with Compressed.
                 try
                {
                    return (TiffFaxT6Option) _ifd.GetTag(TagType.GROUP4OPTIONS).TagData[0]; 
                }
                catch
                {
                    return TiffFaxT6Option.Compressed;
                }
            }
        }

        public FillOrderType FillOrder
        {
            get
            {
                try
                {
                    _ifd.GetTag(TagType.FILLORDER);
                }
                catch
                {
                    // MSB2LSB is used when the tag is absent.
                    return FillOrderType.MSB2LSB;
                }

                return (FillOrderType)_ifd.GetTag(TagType.FILLORDER).TagData[0];
            }
        }

        /// <summary>
        /// max value will be 4 samples
        /// </summary>
        public int SamplesPerPixel
        {
            get 
            {
                try
                {
                    // A missing tag means 1 sample per pixel.
                    _ifd.GetTag(TagType.SAMPLESPERPIXEL);
                }
                catch
                {
                    //by default, there is only one sample per image
                    return 1;
                }

                return (int) _ifd.GetTag(TagType.SAMPLESPERPIXEL).TagData[0]; 
            }
        }
        public string Software
        {
            get { return (string)_ifd.GetTag(TagType.SOFTWARE).TagData[0]; }
        }
        public int RowsPerStrip
        {
            get { return (int) _ifd.GetTag(TagType.ROWSPERSTRIP).TagData[0]; }
        }

        public List<uint> StripOffsets
        {
            get { return ((UIntArrayTag)(_ifd.GetTag(TagType.STRIPOFFSETS))).TagData; }
        }

        /// <summary>
        /// stripCount
        /// </summary>
        public int NumOfStrips
        {
            // The strip count is the number of strip offsets.
            get { return(_ifd.GetTag(TagType.STRIPOFFSETS)).Count; }
        }
        public int NumTiles
        {
            get { return _ifd.GetTag(TagType.TILEOFFSETS).Count; }
        }
        public int NumBlocksHorizontal
        {
            get { return getNumHorizontalTiles(); }
        }
        public int NumBlocksVertical
        {
            get { return getNumVerticalTiles(); }
        }
        /// <summary>
        /// True when TILEOFFSETS exists. Otherwise STRIPOFFSETS must exist, and if neither does,
        /// the exception from that second lookup escapes.
        /// </summary>
        public bool IsTiled
        {
            get {
                try
                {
                    //throw, if not exists
                    _ifd.GetTag(TagType.TILEOFFSETS); 
                }
                catch
                {
                    //throw , if not exists
                    _ifd.GetTag(TagType.STRIPOFFSETS); 
                    return false;
                }

                return true;
            }
        }

        //public methods
        public bool IsColorMapImage()
        {
            // For a paletted image the colour-map lookup throws if the tag is missing, so true
            // also means the map is present.
            if (PhotometricInterpretation == PhotometricType.Paletted)
            {
                _ifd.GetTag(TagType.COLORMAP);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Blocks - cols*rows
        /// </summary>
        public int NumBlocks
        {
            get
            {
                if (IsTiled) return NumTiles;
                return NumOfStrips;
            }
        }
        /// <summary>
        /// Row height in strips, strip height in tiles
        /// </summary>
        public int BlockHeight
        {
            get
            {
                // Tiles use TILELENGTH; strips use ROWSPERSTRIP, so a strip block is RowsPerStrip
                // rows high.
                if (IsTiled) return (int) _ifd.GetTag(TagType.TILELENGTH).TagData[0];
                else return (int) _ifd.GetTag(TagType.ROWSPERSTRIP).TagData[0];
            }
        }
        /// <summary>
        /// Row width in strips, strip height in tiles
        /// </summary>
        public int BlockWidth
        {
            get
            {
                // A strip spans the full image width.
                if (IsTiled) return (int) _ifd.GetTag(TagType.TILEWIDTH).TagData[0];
                else return Width;
            }
        }
        public string Model
        {
            get { return (string)(_ifd.GetTag(TagType.MODEL)).TagData[0]; }
        }
        /// <summary>
        /// image height
        /// </summary>
        public int Height
        {
            get { return (int) _ifd.GetTag(TagType.IMAGELENGTH).TagData[0]; }
        }
        /// <summary>
        /// image width
        /// </summary>
        public int Width
        {
            get { return (int) _ifd.GetTag(TagType.IMAGEWIDTH).TagData[0]; }
        }

        /// <summary>
        /// Block offsets
        /// </summary>
        public List<uint> BlockOffsets
        {
            get
            {
                // Offsets and lengths come from the same tag family that IsTiled selects, so index
                // i of each list describes the same block.
                if (IsTiled) return ((UIntArrayTag)(_ifd.GetTag(TagType.TILEOFFSETS))).TagData;
                return ((UIntArrayTag)(_ifd.GetTag(TagType.STRIPOFFSETS))).TagData;
            }
        }

        /// <summary>
        /// Blob (block) byte length
        /// </summary>
        public List<uint> BlockLengths
        {
            get
            {
                if (IsTiled) return ((UIntArrayTag)(_ifd.GetTag(TagType.TILEBYTECOUNTS))).TagData;
                return ((UIntArrayTag)(_ifd.GetTag(TagType.STRIPBYTECOUNTS))).TagData;
            }
        }

        /// <summary>
        /// Resolved once per instance; later calls return the cached value. Only bilevel, 8-bit
        /// gray, 8-bit palette, 24-bit RGB, planar YCbCr and 32-bit interleaved CMYK are mapped.
        /// Any other format, such as Gray16bpp, throws NotImplementedException and is not cached.
        /// </summary>
        public System.Windows.Media.PixelFormat MapPixelFormat()
        {
            if (_pixelFmtResolved) return _mapPf;

            if (PixelFormat == TiffPixelFormats.Bilevel1bpp)
            {
                _mapPf = PixelFormats.BlackWhite;
            }
            else if (PixelFormat == TiffPixelFormats.InterleavedRgb24bpp ||
                        PixelFormat == TiffPixelFormats.PlanarYCbCr24bpp ||
                        PixelFormat == TiffPixelFormats.InterleavedCMYK32bpp)
            {
                _mapPf = PixelFormats.Rgb24;
            }
            else if (PixelFormat == TiffPixelFormats.Gray8bpp)
            {
                _mapPf = PixelFormats.Gray8;
            }
            else if(PixelFormat == TiffPixelFormats.Palette8bpp)
            {
                _mapPf = PixelFormats.Indexed8;
            }
            else
                throw new NotImplementedException("sorry this format is not implemented now");

            _pixelFmtResolved = true;
            return _mapPf;
        }

        /// <summary>
        /// Strips always form one column. For tiles the count rounds up: an image 1000 wide with
        /// 256-wide tiles gives 1000/256 = 3, plus one partial tile, so 4.
        /// </summary>
        private int getNumHorizontalTiles()
        {
            int w = 0;
            if (IsTiled) w = (int) _ifd.GetTag(TagType.TILEWIDTH).TagData[0];
            else return 1;

            int imW = (int) _ifd.GetTag(TagType.IMAGEWIDTH).TagData[0];
            if (w < 1 || imW < 1) throw new InvalidFileStructureException("Tile and image width must be > 1 ");

            int n = imW / w;
            if (imW % w != 0) n++;
            return n;
        }

        /// <summary>
        /// Rounds up the same way: 100 rows at 16 rows per strip give 6 full strips and one of 4
        /// rows, so 7. A zero or negative size throws before any division.
        /// </summary>
        private int getNumVerticalTiles()
        {
            int h = 0;
            if (IsTiled) h = (int) _ifd.GetTag(TagType.TILELENGTH).TagData[0];
            else h = (int) _ifd.GetTag(TagType.ROWSPERSTRIP).TagData[0];

            int imH = (int) _ifd.GetTag(TagType.IMAGELENGTH).TagData[0];
            if (h < 1 || imH < 1) throw new InvalidFileStructureException("Tile and image width must be > 1 ");

            int n = imH / h;
            if (imH % h != 0) n++;
            return n;
        }
        /// <summary>
        /// Sample count and bit-count entries must agree before anything else is decided; with both
        /// tags absent the defaults (1 and {1}) agree and give Bilevel1bpp.
        /// </summary>
        private TiffPixelFormat getPixelFormat()
        {
            if (SamplesPerPixel != BitsPerSamples.Length)
                throw new DataFormatException("invalid data format");


            if (PlanarConfiguration == PlanarConfigurationType.Contignous)
            {
                if (BitsPerSamples.Length == 1)
                {
                    // A single 1-bit sample is bilevel whatever the photometric type.
                    if (BitsPerSamples[0] == 1)
                        return TiffPixelFormats.Bilevel1bpp;

                    // Grayscale images will have 1 channel
                    switch (PhotometricInterpretation)
                    {
                        case PhotometricType.WhiteIsZero:
                        case PhotometricType.BlackIsZero:

                            switch (BitsPerSamples[0])
                            {
                                case 4:
                                    return TiffPixelFormats.Gray4bpp;
                                case 8:
                                    return TiffPixelFormats.Gray8bpp;
                                case 16:
                                    return TiffPixelFormats.Gray16bpp;
                                default:
                                    throw new UnsupportedTypeException("sorry unsupported");
                            }
                        case PhotometricType.Paletted:
                            switch (BitsPerSamples[0])
                            {
                                case 4:
                                    return TiffPixelFormats.Palette4bpp;
                                case 8:
                                    return TiffPixelFormats.Palette8bpp;
                                default:
                                    throw new UnsupportedTypeException("sorry unsupported");
                            }
                        case PhotometricType.TruecolorRGB:
                        default:
                            throw new DataFormatException("invalid data format");
                    }
                }

                // For multi-sample contiguous data, only the first sample's bit depth selects the
                // format once the count is checked: three 8-bit samples with RGB give
                // InterleavedRgb24bpp.
                switch (PhotometricInterpretation)
                {
                    case PhotometricType.TruecolorRGB:
                        if (BitsPerSamples.Length < 3) throw new InvalidFileStructureException("invalid file");
                        switch(BitsPerSamples[0])
                        {
                            case 8:
                                return TiffPixelFormats.InterleavedRgb24bpp;
                            case 16:
                                return TiffPixelFormats.InterleavedRgb48bpp;
                            default:
                                throw new UnsupportedTypeException("sorry unsupported");
                        }
                    case PhotometricType.TruecolorCMYK:
                        if (BitsPerSamples.Length < 4)
                            throw new InvalidFileStructureException("invalid file");

                        switch (BitsPerSamples[0])
                        {
                            case 8:
                                return TiffPixelFormats.InterleavedCMYK32bpp;
                            default:
                                throw new UnsupportedTypeException("sorry unsupported");
                        }
                    default:
                        throw new NotSupportedException("missing now, sorry");
                }
            }

            //planar representation
            if (BitsPerSamples.Length == 1)
                throw new InvalidFileStructureException("planar tiff must have multiple bitsPerSamples");
        
            // Planar data is accepted only for YCbCr and CMYK with an 8-bit first sample; any
            // other photometric type throws NotImplementedException.
            switch (PhotometricInterpretation)
            {
                    case PhotometricType.YCbCr:
                        if (BitsPerSamples.Length < 3) 
                            throw new InvalidFileStructureException("invalid file");
                        if (BitsPerSamples[0] != 8)
                            throw new UnsupportedTypeException("sorry missing");
                        return TiffPixelFormats.PlanarYCbCr24bpp;
                    case PhotometricType.TruecolorCMYK:
                        if (BitsPerSamples.Length < 4)
                            throw new InvalidFileStructureException("invalid file");
                        if (BitsPerSamples[0] != 8)
                            throw new UnsupportedTypeException("sorry missing");
                        return TiffPixelFormats.PlanarCMYK32bpp;
                    default:
                        throw new NotImplementedException("sory nbot implemented now");
            }
        }
    }
}
