/*
 * Band for grayscale images. After the base class has checked the depth, the constructor further
 * limits bitsPerSample to 4 or 8.
 */
namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// Description of a grayscale image band.
    /// </summary>
    public class GrayscaleBand : Band
    {
        public GrayscaleBand(ImageFrame image, int bitsPerSample)
            : base(image, bitsPerSample)
        {

            if( bitsPerSample != 4 && bitsPerSample != 8 )
                throw new System.ArgumentException("invalid bitsPerSample value, sorry, library supports only 4 or 8 bps");

        }

    }
}
