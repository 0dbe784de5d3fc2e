/*
 * Subclasses Band with no added members, passing both constructor arguments straight through.
 */
namespace Tordaria.Gis.Geometry.Image.Tiff
{
    public class CbBand : Band
    {
        public CbBand(ImageFrame image, int bitsPerSample)
            : base(image, bitsPerSample)
        { }
    }
}
