/*
 * Subclasses Band with no added members, passing both constructor arguments straight through.
 */
namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public class YBand : Band
    {
        public YBand(ImageFrame image, int bitsPerSample)
            : base(image, bitsPerSample)
        { }
    }
}
