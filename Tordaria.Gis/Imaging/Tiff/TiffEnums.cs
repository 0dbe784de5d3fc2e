namespace Tordaria.Gis.Imaging.Tiff {

    /// <summary> Http://www.awaresystems.be/imaging/tiff/tifftags/subfiletype.html</summary>
    public enum OSubfileType {
        IMAGE = 1,
        REDUCEDIMAGE = 2,
        PAGE = 3
        }

    /// <summary> http://www.awaresystems.be/imaging/tiff/tifftags/subfiletype.html </summary>
    public enum SubfileType {
        REDUCEDIMAGE = 1,
        PAGE = 2,
        MASK = 4
        }

    /// <summary> http://www.awaresystems.be/imaging/tiff/tifftags/threshholding.html </summary>
    public enum TresholdType {
        BILEVEL = 1,
        HALFTONE = 2,
        ERRORDIFFUSE = 3
        }

    /// <summary> http://www.awaresystems.be/imaging/tiff/tifftags/fillorder.html </summary>
    public enum FillOrderType {
        MSB2LSB = 1,
        LSB2MSB = 2
        }

    /// <summary> The photometric interpretation tag specifies the color space of the image data. 
    /// <para>http://www.awaresystems.be/imaging/tiff/tifftags/photometricinterpretation.html</para> </summary>
    public enum PhotometricType {
        WhiteIsZero = 0,
        BlackIsZero = 1,
        TruecolorRGB = 2,
        Paletted = 3,
        Mask = 4,
        TruecolorCMYK = 5,
        YCbCr = 6,
        CIELAB = 8,
        ICCLAB = 9,
        ITULAB = 10,
        LOGL = 32844,
        TruecolorLOGLUV = 32845
        }

    /// <summary> Options of the CCITT T.4 (Group 3 fax) encoding.
    /// <para> http://www.awaresystems.be/imaging/tiff/tifftags/t4options.html </para> </summary>
    public enum TiffFaxT4Option {
        Encoding2D = 0x1,
        Uncompressed = 0x2,
        FillBits = 0x4
        }

    /// <summary>http://www.awaresystems.be/imaging/tiff/tifftags/docs/t4options.html
    /// <para> http://www.awaresystems.be/imaging/tiff/tifftags/t4options.html </para> <para>
    /// http://www.awaresystems.be/imaging/tiff/tifftags/t6options.html </para>
    /// http://www.awaresystems.be/imaging/tiff/tifftags/docs/faxoptions_docs/t6options.html </summary>
    public enum TiffFaxT6Option {
        Compressed = 0x0,
        Uncompressed = 0x2
        }

    /// <summary> http://www.awaresystems.be/imaging/tiff/tifftags/group3options.html </summary>
    public enum T4OptType {
        ENCODING2D = 0x1,
        UNCOMPRESSED = 0x2,
        FILLBITS = 0x4
        }

    /// <summary>g3nw (or Group 3 2d face encoding) </summary>
    public enum FaxModeType {
        CLASSIC = 0x0,
        NORTC = 0x1,
        NOEOL = 0x2,
        BYTEALIGN = 0x4,
        WORDALIGN = 0x8
        }

    /// <summary> http://www.awaresystems.be/imaging/tiff/tifftags/planarconfiguration.html </summary>
    public enum PlanarConfigurationType {
        Contignous = 1,
        Separate = 2
        }

    /// <summary> http://www.awaresystems.be/imaging/tiff/tifftags/sampleformat.html </summary>
    public enum SampleFormatType {
        UINT = 1,
        INT = 2,
        IEEEFP = 3,
        VOID = 4,
        COMPLEXINT = 5,
        COMPLEXIEEEFP = 6
        }



    /// <summary> 
    /// <para> Tiff provides redundancy in a pixel format enumeration, the reason to such a design is the desire
    /// to because of margginal compliance with in some cases differently encoded data. IPP Codec
    /// is using enumertion to implement the behaviour of encoder. </para>
    /// <para> <b> Conventions for palletted colours : </b> R,G,B 16 bit unsigned numbers are used to specefie the 
    /// value for each palleted value</para>
    /// <para> 
    ///</para>
    /// For 8 bit Y : <para> Source : http://www.openprinting.org/ppm-manual/gray8.html </para>
    /// <para> One byte per pixel. Values count from 0 (black) to 255 (white). This is called Y channel in literature </para> <para>
    /// The Tiff format is availble at: http://partners.adobe.com/public/developer/tiff/index.html </para>
    /// <para> TIFF file format :
    /// <para> http://www.awaresystems.be/imaging/tiff/tifftags/photometricinterpretation.html </para> <para>
    /// http://www.awaresystems.be/imaging/tiff/tifftags/samplesperpixel.html</para> <para>
    /// http://www.awaresystems.be/imaging/tiff/tifftags/planarconfiguration.html</para> <para>
    /// http://www.awaresystems.be/imaging/tiff/tifftags/sampleformat.html</para> <para>
    /// http://whatis.techtarget.com/definition/0,,sid9_gci213867,00.html#system </para> <para>
    /// http://www.isi.edu/in-notes/rfc2506.txt </para>
    /// </para>
    /// </summary>
    public enum TiffSampleFormatType {
        Bilevel1bpp = 0,

        // greyscales 
        Bilevel8bpp = 8,
        Gray4bpp = 1,
        Gray8bpp = 2,
        Gray16bpp = 3,

        // palettes
        Palette4bpp = 4,
        Palette8bpp = 5,
        Palette16bpp = 30,

        // YCbCr branch
        PlanarY8bpp = 20,
        PlanarCb8bpp = 21,
        PlanarCr8bpp = 22,

        InterleavedRgb24bpp = 6,
        InterleavedRgb48bpp = 7,
        InterleavedCMYK32bpp = 9,
        PlanarCMYK32bpp = 10,
        PlanarYCbCr24bpp = 13,
        InterleavedLogLuv32bpp = 11,
        LOGL = 12
        }

    public enum MemBitmapOpType {
        ExtractDataIntoNew = 0,
        WorkOnExisting
        }

    public enum TiffDataEndian {
        LittleIndian = 0x4949,
        BigIndian = 0x4D4D
        }
    }
