using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// encapsulates the information from tiff metadata (stored in the ImageFileDirectory).
    /// also contains some static tiff project rules what to load and save or how to convert.
    /// </summary>
    /// 
    /// <remarks>
    /// This object is not only metadata object, it represents encapsulation of the information processing algorithm which is able to create basic
    /// properties of the tiff on one object.
    /// </remarks>
    public class TiffMetadata
    {
        /// <summary>
        /// Every property reads the directory afresh; nothing is cached.
        /// </summary>
        ImageFileDirectory _ifd;

        /// <summary>
        /// Both default to false. The decoder sets the load flag on each frame from its own
        /// setting, which defaults to true.
        /// </summary>
        bool _loadBitonalAsPaletted8bpp = false, _saveBitonalAsPaletted8bpp = false;

        internal TiffMetadata(ImageFileDirectory ifd)
        {
            _ifd = ifd;
        }

        /// <summary>
        /// 
        /// </summary>
        public ImageFileDirectory Ifd
        {
            get
            {
                return _ifd;
            }
        }

        /// <summary>
        /// maps tiff pixel data representation to .NET PixelFormat infrastructure.
        /// 
        /// .NET PixelFormat creation is based on the knowlage of tags:
        /// 
        /// TagId.BITSPERSAMPLE,
        /// TagId.PHOTOMETRIC,
        /// TagId.SAMPLESPERPIXEL and so on
        /// 
        /// </summary>
        public TiffPixelFormat PixelFormat
        {
            get
            {
                // The format is recomputed on each access and throws for combinations that are not
                // supported.
                return getPixelFormat();
            }
        }

        /// <summary>
        /// exposes bitonal images that filter display pixel values to the PixelFormats do not support
        /// it should read monochrome images always as bitonal PixelFormats.BlackWhite, PixelFormat.Indexed8 or PixelFormats.Gray8
        /// </summary>
        public List<Color> ColorMap
        {
            get
            {
                // The color map stores all red values, then all green, then all blue, each 16 bits
                // wide, so the count must be a multiple of 3.
                Tag ct = _ifd.GetTag(Tag.TagId.COLORMAP);
                if (ct.Count % 3 != 0)
                {
                    throw new InvalidFileStructureException("invalid color map in tiff");
                }

                List<Color> redPalette = new List<Color>();
                // Example: 768 entries give 256 colors, read at i, 256 + i and 512 + i.
                int numOfColors = ct.Count / 3, 
                    gBase = numOfColors * 2;

                for (int i = 0; i < numOfColors; i++)
                {
                    // Shifting right by 8 keeps the high byte of each 16-bit value, so 0xFF00
                    // becomes 255 and 0x80FF becomes 128.
                    redPalette.Add(
                        Color.FromRgb(
                            (byte)(ct.getElementAsInt(i) >> 8), 
                            (byte)(ct.getElementAsInt(numOfColors + i) >> 8), 
                            (byte)(ct.getElementAsInt(gBase + i) >> 8))
                                            );
                }

                return redPalette; 
            }
        }


        /// <summary>
        /// is the raster organized contignously (tiff tag 284)?
        /// if the planar configuration info is missing assume
        /// the value 1.
        /// </summary>
        public PlanarConfigurationType PlanarConfiguration
        {
            get
            {                
                // Any exception from the lookup is taken to mean the tag is absent, which gives
                // Contignous.
                try
                {
                    _ifd.GetTag(Tag.TagId.PLANARCONFIG);
                }
                catch
                {
                    return PlanarConfigurationType.Contignous;
                }

                // The tag is looked up a second time to read its first value.
                return (PlanarConfigurationType)_ifd.GetTag(Tag.TagId.PLANARCONFIG).TagData[0];
            }
        }
        /// <summary>
        /// TagId.ARTIST
        /// </summary>
        public string Artist
        {
            get
            {
                // Text tags have no default; when the tag is missing, the lookup's failure
                // propagates to the caller.
                return (string)_ifd.GetTag(Tag.TagId.ARTIST).TagData[0];
            }
        }

        /// <summary>
        /// number of bits per image band or relevant for solutions with more attribute of file blocks in the same sample block.
        /// TagId.BITSPERSAMPLE
        /// </summary>
        public int BitsPerBand
        {
            get
            {
                // Direct (int) unboxing works only when the stored value is a boxed int.
                // BitsPerSamples uses Convert.ToInt32 instead, which accepts other integer types.
                return (int)_ifd.GetTag(Tag.TagId.BITSPERSAMPLE).TagData[0];
            }
        }
        /// <summary>
        /// number of bits per image sample or raster, one sample of 1 bit if the tag is missing
        /// TagId.BITSPERSAMPLE
        /// </summary>
        public int[] BitsPerSamples
        {
            get
            {
                try
                {
                    _ifd.GetTag(Tag.TagId.BITSPERSAMPLE);
                }
                catch
                {
                    // A missing tag means one sample of 1 bit.
                    return new int[] { 1 };
                }

                // The array has one entry per sample. Every call rebuilds it, so loops that index
                // BitsPerSamples[i] repeat the lookup each time.
                int[] result = new int[_ifd.GetTag(Tag.TagId.BITSPERSAMPLE).Count];

                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = Convert.ToInt32(_ifd.GetTag(Tag.TagId.BITSPERSAMPLE).TagData[i]);
                }

                return result;
            }
        }
        /// <summary>
        /// type of compression used
        /// TagId.COMPRESSION
        /// </summary>
        public CompressionType Compression
        {
            get
            {
                return (CompressionType)_ifd.GetTag(Tag.TagId.COMPRESSION).TagData[0];
            }
        }
        /// <summary>
        /// TagId.COPYRIGHT
        /// </summary>
        public string Copyright
        {
            get
            {
                return (string)_ifd.GetTag(Tag.TagId.COPYRIGHT).TagData[0];
            }
        }
        /// <summary>
        /// TagId.DATETIME
        /// </summary>
        public string DateTime
        {
            get
            {
                return (string)_ifd.GetTag(Tag.TagId.DATETIME).TagData[0];
            }
        }
        /// <summary>
        /// TagId.HOSTCOMPUTER
        /// </summary>
        public string HostComputer
        {
            get
            {
                return (string)_ifd.GetTag(Tag.TagId.HOSTCOMPUTER).TagData[0];
            }
        }
        /// <summary>
        /// TagId.IMAGEDESCRIPTION
        /// </summary>
        public string ImageDescription
        {
            get
            {
                return (string)_ifd.GetTag(Tag.TagId.IMAGEDESCRIPTION).TagData[0];
            }
        }
        /// <summary>
        /// PhotometricType.Paletted
        /// </summary>
        public PhotometricType PhotometricInterpretation
        {
            get
            {
                return (PhotometricType)_ifd.GetTag(Tag.TagId.PHOTOMETRIC).TagData[0];
            }
        }
        /// <summary>
        /// this information is an input (to the predictor-sensitive next codec) parameter
        /// for some codecs, among others, the property returns same information as
        /// Compression or SamleFormat. It is not the best way how to decide what codec
        /// to use with data encoding.
        /// </summary>
        public int Predictor
        {
            get
            {
                return (int)_ifd.GetTag(Tag.TagId.PREDICTOR).TagData[0];
            }
        }

        /// <summary>
        /// TIFF G3 compression parameter options
        /// TagId.GROUP3OPTIONS
        /// </summary>
        public int T4Options
        {
            get
            {
                return (int)_ifd.GetTag(Tag.TagId.GROUP3OPTIONS).TagData[0];
            }
        }

        /// <summary>
        /// TIFF G4 compression parameter options
        /// TagId.GROUP4OPTIONS
        /// </summary>
        public TiffFaxT6Option T6Options
        {
            get
            {
                return (TiffFaxT6Option)_ifd.GetTag(Tag.TagId.GROUP4OPTIONS).TagData[0];
            }
        }

        /// <summary>
        ///true iff starard fill order used FillOrderType.MSB2LSB
        ///
        /// TagId.FILLORDER
        /// </summary>
        /// 
        /// <exception cref="System.ArgumentException" ></exception>
        public FillOrderType FillOrder
        {
            get
            {
                try
                {
                    _ifd.GetTag(Tag.TagId.FILLORDER);
                }
                catch
                {
                    // A missing tag defaults to most significant bit first.
                    return FillOrderType.MSB2LSB;
                }
                return (FillOrderType)_ifd.GetTag(Tag.TagId.FILLORDER).TagData[0];
            }
        }

        /// <summary>
        /// was SamplesPerStrip before TIFF 6.0, now implying that total height of image
        /// is multiplied by its width and number of samples, so the overall size for 
        /// this image must be equal OK with Softscan 16-bit images not with Microsoft 4-bit :-(
        /// 
        /// TagId.SAMPLESPERPIXEL
        /// </summary>
        public int SamplesPerPixel
        {
            get
            {
                try
                {
                    _ifd.GetTag(Tag.TagId.SAMPLESPERPIXEL);
                }
                catch
                {
                    // A missing tag means one sample per pixel, which matches the BitsPerSamples
                    // default of { 1 }.
                    return 1;
                }
                return (int)_ifd.GetTag(Tag.TagId.SAMPLESPERPIXEL).TagData[0];
            }
        }

        /// <summary>
        /// TagId.SOFTWARE
        /// </summary>
        public string Software
        {
            get
            {
                return (string)_ifd.GetTag(Tag.TagId.SOFTWARE).TagData[0];
            }
        }
        /// <summary>
        /// DIVISION SECTIONs - metadata about blocks 
        /// 
        /// is not defined if isTiled === true
        /// 
        /// how many rows of pixels should be in a "strip"
        /// this will either be the height of the entire image
        /// or a multiple of 8 (so when two images are read at the same
        /// time the strips always line up.
        /// 
        /// TagId.ROWSPERSTRIP
        /// </summary>
        public int RowsPerStrip
        {
            get
            {
                // Unlike SamplesPerPixel, there is no default here.
                return (int)_ifd.GetTag(Tag.TagId.ROWSPERSTRIP).TagData[0];
            }
        }

        /// <summary>
        ///  no strips data are not defined if isTiled == true
        ///  
        /// TagId.STRIPOFFSETS
        /// </summary>
        public ArrayList StripOffsets
        {
            get
            {
                return _ifd.GetTag(Tag.TagId.STRIPOFFSETS).TagData;
            }
        }

        /// <summary>
        /// number of strips, no strips if isTiled == true
        /// </summary>
        public int NumOfStrips
        {
            get
            {
                return _ifd.GetTag(Tag.TagId.STRIPOFFSETS).Count;
            }
        }
        /// <summary>
        /// 0 if not tiled
        /// </summary>
        public int NumTiles
        {
            get
            {
                return _ifd.GetTag(Tag.TagId.TILEOFFSETS).Count;
            }
        }

        /// <summary>
        /// 1 if IsTiled == false
        /// </summary>
        public int NumOfHorizontalBlocks
        {
            get
            {
                return getNumHorizontalTiles();
            }
        }
        /// <summary>
        /// 1 if IsTiled == false
        /// </summary>
        public int NumOfVerticalBlocks
        {
            get
            {
                return getNumVerticalTiles();
            }
        }

        /// <summary>
        /// wether the file "is tiled" = (strip offsets exists --> isTiled = false,  tile offsets exists --> isTiled = true)
        /// no dual mode images are supported.
        /// </summary>
        public bool IsTiled
        {
            get
            {
                // Tile offsets win when both offset tags exist. With neither tag present, the
                // STRIPOFFSETS lookup in the catch lets its exception escape.
                try
                {
                    _ifd.GetTag(Tag.TagId.TILEOFFSETS);
                }
                catch
                {
                    _ifd.GetTag(Tag.TagId.STRIPOFFSETS);
                    return false;
                }
                return true;
            }
        }

        #region PRIMITIVE METAIMAGE DATA


        /// <summary>
        /// returns if monochrome image has some Photometric metadata, so can be mapped to paletted pixelformat
        /// in .NET 3.0 and newer or to indexed colored images lower than .NET 3.0
        /// 
        /// </summary>
        /// 
        /// <returns>true means that the image is paletted and has a color map</returns>
        public bool IsColorMapImage()
        {
            // For paletted images the COLORMAP lookup runs before returning true, so a missing map
            // surfaces as the lookup's failure.
            if ((PhotometricType)_ifd.GetTag(Tag.TagId.PHOTOMETRIC).TagData[0] == PhotometricType.Paletted)
            {
                Tag ct = _ifd.GetTag(Tag.TagId.COLORMAP);
                return true;
            }
            return false;
        }

        /// <summary>
        /// returns the number of blocks, depending on wether the file is tiled or not.
        /// stripped or tiled.
        /// 
        /// note than block count is important for data organization to e.g. the planar (separate) tiff
        /// </summary>
        public int NumBlocks
        {
            get
            {
                // The same IsTiled test picks offsets, lengths and block sizes, so all of them
                // always describe one layout.
                return IsTiled ? NumTiles : NumOfStrips;
            }
        }

        public int BlockHeight
        {
            get
            {
                return IsTiled ? (int)_ifd.GetTag(Tag.TagId.TILELENGTH).TagData[0] :
                    (int)_ifd.GetTag(Tag.TagId.ROWSPERSTRIP).TagData[0];
            }
        }
        public int BlockWidth
        {
            get
            {
                // A strip always spans the full image width.
                return IsTiled ? (int)_ifd.GetTag(Tag.TagId.TILEWIDTH).TagData[0] : Width;
            }
        }

        /// <summary>
        /// TiffTag.Model
        /// </summary>
        public string Model
        {
            get
            {
                return (string)_ifd.GetTag(Tag.TagId.MODEL).TagData[0];
            } 
        }
        /// <summary>
        /// in pixels
        /// </summary>
        public int Height
        {
            get
            {
                return (int)_ifd.GetTag(Tag.TagId.IMAGELENGTH).TagData[0];
            }
        }
        /// <summary>
        /// in pixels
        /// </summary>
        public int Width
        {
            get
            {
                return (int)_ifd.GetTag(Tag.TagId.IMAGEWIDTH).TagData[0];
            }
        }
        #endregion
        #region DISK DATA READER AID METADATA

        /// <summary>
        /// of stripOffsets or tileOffsets depending on the wether the file came out to be tiled
        /// </summary>
        public long[] BlockOffsets
        {
            get
            {
                // Values go through Convert.ToInt64, so any numeric tag type is accepted.
                // NumBlocks and IsTiled are evaluated again on every iteration, and each does tag
                // lookups.
                long[] offsets = new long[NumBlocks];
                for (int index = 0; index < NumBlocks; index++)
                {
                    if (IsTiled)
                    {
                        offsets[index] = Convert.ToInt64(
                            _ifd.GetTag(Tag.TagId.TILEOFFSETS).TagData[index]);
                    }
                    else
                    {
                        offsets[index] = Convert.ToInt64(
                            _ifd.GetTag(Tag.TagId.STRIPOFFSETS).TagData[index]);
                    }
                }
                return offsets;
            }
        }
        /// <summary>
        /// of stripByteCounts or tileByteCounts depending on the wether the file came out to be tiled
        /// </summary>
        public int[] BlockLengths
        {
            get
            {
                int[] lengths = new int[NumBlocks];
                for (int index = 0; index < NumBlocks; index++)
                {
                    if (IsTiled)
                    {
                        lengths[index] = Convert.ToInt32(
                            _ifd.GetTag(Tag.TagId.TILEBYTECOUNTS).TagData[index]);
                    }
                    else
                    {
                        // Convert.ToInt32 throws OverflowException for a byte count above
                        // int.MaxValue.
                        lengths[index] = Convert.ToInt32(
                            _ifd.GetTag(Tag.TagId.STRIPBYTECOUNTS).TagData[index]);
                    }
                }
                return lengths;
            }
        }

        #endregion

        /// <summary>
        /// indicates how will be monochromatic image blocks decoded into 
        /// working .NET pixel-formated pixelDataBlocks
        /// </summary>
        public bool LoadBitonalAsPaletted8bpp
        {
            get { return _loadBitonalAsPaletted8bpp; }
            set { _loadBitonalAsPaletted8bpp = value; }
        }

        /// <summary>
        /// creates WIC representation of the PixelFormat if the file
        /// </summary>
        /// <exception cref="NotImplementedException">not covered case of encoding</exception>
        /// <returns>WIC PixelFormat infrastructure</returns>
        public System.Windows.Media.PixelFormat MapPixelFormat()
        {
            // Bilevel is tested first, and the flag picks Indexed8 or BlackWhite. The listed RGB,
            // YCbCr and CMYK formats map to Rgb24; any other format, planar CMYK included, throws.
            if (PixelFormat == TiffPixelFormats.Bilevel1bpp && _loadBitonalAsPaletted8bpp)
            {
                return System.Windows.Media.PixelFormats.Indexed8;
            }
            
            if (PixelFormat == TiffPixelFormats.Bilevel1bpp && !_loadBitonalAsPaletted8bpp)
            {
                return System.Windows.Media.PixelFormats.BlackWhite;
            }
            if (PixelFormat == TiffPixelFormats.InterleavedRgb24bpp ||
                PixelFormat == TiffPixelFormats.PlanarYCbCr24bpp ||
                PixelFormat == TiffPixelFormats.InterleavedCMYK32bpp)
            {
                return System.Windows.Media.PixelFormats.Rgb24;
            }
            if (PixelFormat == TiffPixelFormats.Gray8bpp)
            {
                return System.Windows.Media.PixelFormats.Gray8;
            }
            throw new System.NotImplementedException("sorry this format is not implemented now");
        }
        private int getNumHorizontalTiles()
        {
            int tileWidth = BlockWidth;
            int imageWidth = (int)_ifd.GetTag(Tag.TagId.IMAGEWIDTH).TagData[0];
            // Both sizes must be at least 1, since zero would divide by zero below.
            if(tileWidth < 1 || imageWidth < 1)
            {
                throw new InvalidFileStructureException("Tile and image width must be > 1 ");
            }

            // This is ceiling division: width 1000 with 256-pixel tiles gives 3 remainder 232, so
            // 4 tiles. Strips use the image width as block width, giving 1.
            int tileCount = imageWidth / tileWidth;
            if (imageWidth % tileWidth != 0)
            {
                tileCount += 1;
            }
            return tileCount;
        }
        private int getNumVerticalTiles()
        {
            int tileHeight = BlockHeight;
            int imageHeight = (int)_ifd.GetTag(Tag.TagId.IMAGELENGTH).TagData[0];
            if (tileHeight < 1 || imageHeight < 1)
            {
                throw new InvalidFileStructureException("Tile and image width must be > 1 ");
            }

            // The same applies to rows: height 1000 with 64-row blocks gives 15 remainder 40, so
            // 16.
            int tileCount = imageHeight / tileHeight;
            if (imageHeight % tileHeight != 0)
            {
                tileCount += 1;
            }
            return tileCount;
        }

        /// <summary>
        /// data representation is deducted from ifd data.
        /// </summary>
        /// <exception cref="UnsupportedTypeException">
        /// TiffImage.WhatIsIt"
        /// </exception>
        /// <returns></returns>       
        private TiffPixelFormat getPixelFormat()
        {
            // There must be one BITSPERSAMPLE entry per sample. With both tags missing, the
            // defaults 1 and { 1 } agree.
            if(SamplesPerPixel != BitsPerSamples.Length)
            {
                throw new DataFormatException("invalid data format");
            }

            // submit no .NET support for PlanarConfigurationType.Separate (JPEG pictues mode)
            // it is possible to convert this to hypothecial JPEG v7 Codecs :-)
            // it proably would speed up JPEG decoding (use jpeg7 file format)
            if (PlanarConfiguration == PlanarConfigurationType.Contignous)
            {
                if (BitsPerSamples.Length == 1)
                {
                    // Any single 1-bit sample is treated as bilevel, whatever the photometric
                    // value.
                    if (BitsPerSamples[0] == 1)
                    {
                        return TiffPixelFormats.Bilevel1bpp;
                    }

                    switch (PhotometricInterpretation)
                    {
                        // Both photometric values give the same formats, so which value means
                        // black is not kept in the result.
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
                        default:
                            throw new DataFormatException("invalid data format");
                    }
                }

                // For contiguous images with several samples, only RGB and CMYK are mapped.
                switch (PhotometricInterpretation)
                {
                    case PhotometricType.TruecolorRGB:
                        if (BitsPerSamples.Length < 3)
                        {
                            throw new InvalidFileStructureException("invalid file");
                        }

                        // Only the first sample's depth decides the format; the other depths are
                        // not compared here.
                        switch (BitsPerSamples[0])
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
                        {
                            throw new InvalidFileStructureException("invalid file");
                        }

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
            else 
            {
                // A separate layout with a single sample is refused.
                if (BitsPerSamples.Length == 1)
                {
                    throw new InvalidFileStructureException("planar tiff must have multiple bitsPerSamples");
                }

                // For separate layouts, only YCbCr and CMYK are mapped.
                switch (PhotometricInterpretation)
                {
                    case PhotometricType.YCbCr:
                        if (BitsPerSamples.Length < 3)
                        {
                            throw new InvalidFileStructureException("invalid file");
                        }

                        switch (BitsPerSamples[0])
                        {
                            case 8:
                                return TiffPixelFormats.PlanarYCbCr24bpp;
                            default:
                                throw new UnsupportedTypeException("sorry missing");
                        }
                    case PhotometricType.TruecolorCMYK:
                        if (BitsPerSamples.Length < 4)
                        {
                            throw new InvalidFileStructureException("invalid file");
                        }

                        switch (BitsPerSamples[0])
                        {
                            case 8:
                                return TiffPixelFormats.PlanarCMYK32bpp;
                            default:
                                throw new UnsupportedTypeException("sorry missing");
                        }
                    default:
                        throw new NotImplementedException("sory nbot implemented now");
                }
            }
        }
    }
}
