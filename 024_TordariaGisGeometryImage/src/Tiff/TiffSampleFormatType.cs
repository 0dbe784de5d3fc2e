/*
 * Planar configuration uses 1 for contiguous and 2 for separate samples. Sample format codes do
 * not follow bit depth: Bilevel8bpp is 8, while Gray8bpp is 2.
 */
namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public enum PlanarConfigurationType
    {
        Contignous = 1,
        Separate = 2
    }

    public enum TiffSampleFormatType
    {
        Bilevel1bpp = 0,
        Bilevel8bpp = 8,
        Gray4bpp = 1,
        Gray8bpp = 2,
        Gray16bpp = 3,       
        Palette4bpp = 4,
        Palette8bpp = 5,
        Palette16bpp = 30,
        PlanarY8bpp = 20,
        PlanarCb8bpp = 21,
        PlanarCr8bpp = 22,
        InterleavedRgb24bpp = 6,
        InterleavedRgb48bpp = 7,
        InterleavedCMYK32bpp = 9,
        PlanarCMYK32bpp = 10,
        PlanarYCbCr24bpp = 13,
        InterleavedLogLuv32bpp = 11
        ,
        LOGL = 12
    }
}
