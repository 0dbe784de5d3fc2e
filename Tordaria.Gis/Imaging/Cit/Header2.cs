using System;
using System.Linq;

namespace Tordaria.Gis.Imaging.Cit {
    /// <summary>
    /// Plain data holder for the second CIT header block, with public fields only; nothing here
    /// reads or writes it. The two array fields start as null until something assigns them, so
    /// callers must check before indexing.
    /// </summary>
    public class Header2 {
        /// <summary>
        /// Gain Representation Factor. 
        /// The gain storage indicates the amount of resolution
        /// in each raster cell. On a 256 greyscale system with a 
        /// gain storage of 8, any of the 256 greyscale values may 
        /// be used to describe each cell. This indicates a dynamic 
        /// range of 32 bits. 
        /// </summary>
        public byte Gain;
        
        /// <summary>
        /// Value of the greyscale that divides the raster cells between 
        /// acceptable and unacceptable (on or off). A value of half of 
        /// the measurement range would indicate that the 256 greyscales 
        /// should be evenly divided on either side of Offset Threshold. 
        /// A raster cell with a greyscale of 178 with an offset threshold 
        /// of 128 (half of 256) would be acceptable, indicating a white 
        /// pixel on a black screen. A raster cell with a greyscale of 
        /// 78 would be black, or unacceptable. Changing the offset threshold 
        /// will either widen or break a line. 
        /// </summary>
        public byte OffsetThreshold;
        
        /// <summary>
        /// Horizontal offset of the viewing screen. Range 0-256. 
        /// Vertical offset of the viewing screen. Range 0-256. 
        /// The range is from 0 to a set value, not values between 
        /// regular screen memory screens. If a large image or 
        /// multiples could not be stored in the computer, the 
        /// ViewScreen offsets would be used to show as little as 
        /// 1 square cm of raster data. These were never used in 
        /// CALS applications. Used mostly with scanners to move around. 
        /// </summary>
        public byte ViewScreen1;
        
        /// <summary>
        /// Horizontal offset of the viewing screen. Range 0-256. 
        /// Vertical offset of the viewing screen. Range 0-256. 
        /// The range is from 0 to a set value, not values between 
        /// regular screen memory screens. If a large image or 
        /// multiples could not be stored in the computer, the 
        /// ViewScreen offsets would be used to show as little as 
        /// 1 square cm of raster data. These were never used in 
        /// CALS applications. Used mostly with scanners to move around. 
        /// </summary>
        public byte ViewScreen2;
        
        /// <summary>
        /// Number of images that are to be seen at once on the 
        /// workstation screen. Allowable numbers are 1,2,and 4. 
        /// This function is extremely useful in production 
        /// lithography. An image can be made of 1,2, or 4 
        /// simultaneous plates, a digitized image can be 
        /// made that contains theimages of more than one plate. 
        /// </summary>
        public byte ViewNumber; // bits 0..3 View Number, bits 4..7 zero, reserved   
        
        /// <summary>
        /// In most bitmap rasters, each bit is either on or off. In 
        /// the CIT format, grayscale bits allow cells on a single row 
        /// to be either off, on or two different shades of gray between 
        /// the on and off states. Gray bits must be outside the vector 
        /// range (mask field group four). These gray bits are useful 
        /// for blending a screen, combining different screening patterns 
        /// of different amounts of halftone area, which will appear to 
        /// the eye as a gray screen. 
        /// </summary>
        public byte Reserved1;
        
        /// <summary>
        /// Double Precision Format. 
        /// Each double precision number is described in four 16-bit words. 
        /// Sign bit - 1 bit. If 1, a negative number.  If zero, positive 
        /// Exponent - 11 bits. A positive number. 1025 should be subtracted 
        /// from this number.  The base is 2. 
        /// Mantissa - 54 bits, with an implied 1, so 55 bits of precision. 
        /// The leftmost bit is 20-1. Each word is an individual unsigned integer. 
        /// Only the first two integers (first 32 bits) are used in CIT headers. 
        /// </summary> 
        public ushort Reserved2;
        
        /// <summary>
        /// Field Group Three /010 (ASPECT) 
        /// Ratio between the horizontal distance of the horizontal extent of a 
        /// pixel to the vertical distance of the vertical extent of a pixel. 
        /// On[sic] a square pixel, this would be one, or unit ratio (1:1). 
        /// Aspect ratios are expressed with a double precision floating point number. 
        /// </summary>
        public double AspectRatio;
        
        /// <summary>
        /// Field Group Three /011 (NICOFFS) 
        /// Provides the necessary backwards and forwards directionality for the 
        /// CIT, as the file header length itself may vary from image to image. 
        /// NICOFFS contains the total count of header bytes and image bytes from 
        /// the start of the file header to the start of the next image file header. 
        /// Thus for any given jth raster image in a multi-image file 
        ///   image file header (j th image) = [NICOFFSj - NICOFFSj-1] bytes long 
        /// </summary>
        public uint NextImageOffset;
        
        /// <summary>
        /// REA Color Data Type Word 
        /// Field Group 7/015 (COLRTBL) 
        /// Modern CIT implementations utilize a color table instead of the APA file format for 
        /// describing colors. Analogous to a palette with respect to computer graphics, the 
        /// color table allows for infinite flexibility in the definition of color, as opposed 
        /// to just 26 colors or shades that APA was limited to. Since the table is written at 
        /// the head of the CIT file in a previously agreed upon order of colors (e.g. red is 
        /// the lowest index, magenta is the highest index), source and destination programs 
        /// need only to follow that agreement when establishing the color table definitions to 
        /// be used. This is usually done through the Print Control Parameter (PCP). These two 
        /// fields describe the data format of the color table itself, if one is provided, since 
        /// there is no specific format prescribed for CIT color tables. 
        /// </summary>
        public ushort ColorTableType;
        /// <summary>
        /// Undocumented word between the color table type and the entry count; it is kept as its
        /// own field so the fields on either side stay separate.
        /// </summary>
        public ushort Reserved3;
        
        /// <summary>
        /// REA Color Data Type Word 
        /// Field Group 7/015 (COLRTBL) 
        /// Modern CIT implementations utilize a color table instead of the APA file format for 
        /// describing colors. Analogous to a palette with respect to computer graphics, the 
        /// color table allows for infinite flexibility in the definition of color, as opposed 
        /// to just 26 colors or shades that APA was limited to. Since the table is written at 
        /// the head of the CIT file in a previously agreed upon order of colors (e.g. red is 
        /// the lowest index, magenta is the highest index), source and destination programs 
        /// need only to follow that agreement when establishing the color table definitions to 
        /// be used. This is usually done through the Print Control Parameter (PCP). These two 
        /// fields describe the data format of the color table itself, if one is provided, since 
        /// there is no specific format prescribed for CIT color tables. 
        /// </summary>
        public uint ColorTableEntries;
        
        /// <summary>
        /// Field Group 5/020 (SAC) 
        /// Start of Application Specific time-dependent information. 
        /// Indicates the offset in bytes from the beginning of the 
        /// Field Group 5. This single-word application time-dependent 
        /// information (typesetting I/II), should never be used for 
        /// transmitting time-dependent data in any subsequent image 
        /// or content (e.g. multi-page) containing transmissions. 
        /// </summary>
        public uint StartOfAppPacket;

        /// <summary>
        /// Field Group 5/021 (LDP) 
        /// Length of data packets. Indicates the length of the Field Group 5 
        /// in bytes. LDP must be greater than or equal to 98 (decimal) plus 
        /// TIS (Typesetting I/II). 
        /// </summary>
        public uint LenOfDataPackets;
        
        /// <summary>
        /// Resrerved header entries.
        /// </summary>
        public UInt16[] Reserved;

        /// <summary>
        /// Application Data
        /// Field Group 5/022 (TIS) 
        /// This information for Typesetting I or Typesetting II will only be 
        /// included by manufacturers where their laser written typesetting 
        /// machines support such requirements. 
        /// Applications like image in GIGO, citrather, gigolook, or 
        /// b8_app.c accept this data in all examples. 
        /// </summary> 
        public UInt16[] ApplicationData;
    }

    /// <summary>
    /// Backed by ushort so a raw header word can be cast straight to this type. The codes are not
    /// contiguous: 1 to 19, then 24 to 32, then 65 to 68. A cast never fails, so a word such as 21
    /// or 40 gives an unnamed value, and Enum.IsDefined is the way to tell.
    /// </summary>
    public enum DataCodeType : ushort {
        PackedBinary = 1,
        ByteInteger = 2,
        WordIntegers = 3,
        Integers32Bit = 4,
        FloatingPoint32Bit = 5,
        FloatingPoint64Bit = 6,
        Complex = 7,
        DoublePrecisionComplex = 8,
        RunLengthEncoded = 9,
        RunLengthEncodedC = 10,
        FigureOfMerit = 11,
        DTMFlags = 12,
        RLEVariableValuesWithZS = 13,
        RLEBinaryValues = 14,
        RLEVariableValues = 15,
        RLEVariableValuesWithZ = 16,
        RLEVariableValuesC = 17,
        RLEVariableValuesN = 18,
        QuadTreeEncoded = 19,
        // 20 appars to be missing in the spec
        CCITTGroup4 = 24,
        RunLengthEncodedRGB = 25,
        VariableRunLength = 26,
        AdaptiveRGB = 27,
        Uncompressed24bit = 28,
        AdaptiveGrayScale = 29,
        JPEGGRAY = 30,
        JPEGRGB = 31,
        JPEGCYMK = 32,
        /// <summary>
        /// The 65 to 68 range is a separate block from the lower codes, and comparisons like "code
        /// &lt;= 32" will not include it.
        /// </summary>
        TiledRasterData = 65,
        NotUsedReserved = 66,
        ContinuousTone = 67,
        LineArt = 68,
    }

    /// <summary>
    /// Backed by byte so it maps onto a one-byte flag. Zero is NoLineHeader, so a default or unset
    /// value means no line header.
    /// </summary>
    public enum ScannableFlagType : byte {
        HasLineHeader = 1,
        NoLineHeader = 0,
    }
    /// <summary>
    /// Int-backed with no zero member, so default(FillOrderType) is the unnamed value 0, not either
    /// order.
    /// </summary>
    public enum FillOrderType { 
        MSB2LSB = 1,
        LSB2MSB = 2,
    }

    /// <summary>
    /// Values after CLASSIC are single bits meant to be combined with OR. For example, NORTC |
    /// BYTEALIGN is 5. CLASSIC is 0 and means no bit is set, so test it by equality, not with
    /// HasFlag. There is no Flags attribute, so a combined value prints as a number.
    /// </summary>
    public enum FaxModeType { 
        CLASSIC = 0,
        NORTC = 1,
        NOEOL = 2,
        BYTEALIGN = 4,
        WORDALIGN = 8,
    }
    
    /// <summary>
    /// Bit values that are OR-ed together. For example, Encoding2D | FillBits is 0x005, which is 2D
    /// encoding padded to byte boundaries.
    /// </summary>
    public enum TiffFaxT4Option { 
        Encoding2D = 0x001, /* 2D encoding rather than 1D */
        Uncompressed = 0x002, /* data not compressed */
        FillBits = 0x004, /* fill to byte boundary */
    }
    
    /// <summary>
    /// Compressed is 0 and means no option bit is set. 0x001 has no member here, and Uncompressed
    /// keeps the same bit as in the T4 options.
    /// </summary>
    public enum TiffFaxT6Option {
        Compressed = 0x000, /* group 4 2D encoding */
        Uncompressed = 0x002, /* data not compressed */
    }

    #region T4Option
    /// <summary>
    /// Keeps the "T4" identifier casing, which the naming rule would otherwise flag.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "T4")]
    public enum T4OptType {
        ENCODING2D = 1, /* use 2-d encoding */
        UNCOMPRESSED = 2, /* use uncompressed mode */
        FILLBITS = 4, /* fill to byte boundary */
    }
    #endregion 
}
