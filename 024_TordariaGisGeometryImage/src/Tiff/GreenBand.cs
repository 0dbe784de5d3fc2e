/*
 * Subclasses Band with no added members, passing both constructor arguments straight through.
 */
namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public class GreenBand : Band
    {
        public GreenBand(ImageFrame image, int bitsPerSample)
            : base(image, bitsPerSample)
        { }
    }
}
