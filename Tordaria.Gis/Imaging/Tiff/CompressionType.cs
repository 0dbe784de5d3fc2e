namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// TIFF compression (tag 259). Int-valued, as <see cref="Metadata.Compression"/> unboxes the
    /// tag value into it; a value with no name here is a compression no decoder knows.
    /// </summary>
    public enum CompressionType
    {
        NONE = 1,
        CCITTRLE = 2,
        CCITTFAX3 = 3,
        CCITTFAX4 = 4,
        OJPEG = 6,
        JPEG = 7,
        DEFLATE = 8,
        PACKBITS = 32773,
        DEFLATE_INOFFICIAL = 32946,
        SGILOG = 34676,
        SGILOG24 = 34677
    }

    /// <summary>
    /// The twelve TIFF field types of an IFD entry.
    /// </summary>
    public enum TagDataType
    {
        BYTE = 1,
        ASCII = 2,
        SHORT = 3,
        LONG = 4,
        RATIONAL = 5,
        SBYTE = 6,
        UNDEFINED = 7,
        SSHORT = 8,
        SLONG = 9,
        SRATIONAL = 10,
        FLOAT = 11,
        DOUBLE = 12
    }

    /// <summary>
    /// TIFF tag numbers read by the decoder.
    /// </summary>
    public enum TagType
    {
        UNKNOWN = 0,
        IMAGEWIDTH = 256,
        IMAGELENGTH = 257,
        BITSPERSAMPLE = 258,
        COMPRESSION = 259,
        PHOTOMETRIC = 262,
        THRESHHOLDING = 263,
        CELLWIDTH = 264,
        CELLLENGTH = 265,
        FILLORDER = 266,
        DOCUMENTNAME = 269,
        IMAGEDESCRIPTION = 270,
        MAKE = 271,
        MODEL = 272,
        STRIPOFFSETS = 273,
        ORIENTATION = 274,
        SAMPLESPERPIXEL = 277,
        ROWSPERSTRIP = 278,
        STRIPBYTECOUNTS = 279,
        MINSAMPLEVALUE = 280,
        MAXSAMPLEVALUE = 281,
        XRESOLUTION = 282,
        YRESOLUTION = 283,
        PLANARCONFIG = 284,
        GROUP3OPTIONS = 292,
        GROUP4OPTIONS = 293,
        RESOLUTIONUNIT = 296,
        SOFTWARE = 305,
        DATETIME = 306,
        ARTIST = 315,
        HOSTCOMPUTER = 316,
        PREDICTOR = 317,
        WHITEPOINT = 318,
        PRIMARYCHROMATICITIES = 319,
        COLORMAP = 320,
        HALFTONEHINTS = 321,
        TILEWIDTH = 322,
        TILELENGTH = 323,
        TILEOFFSETS = 324,
        TILEBYTECOUNTS = 325,
        COPYRIGHT = 33432,
        INTERGRAPH_MAINIMAGE = 33918
    }
}
