/*
 * Decoder tied to the NONE compression type. CreateDecoder returns a new instance bound to the
 * given frame. CompressionTypes reports NONE in a new one-element array on each call, so a caller
 * can match this decoder to frames stored without compression.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// This class implements a TIFF 'no compression' (uncompressed) decoder.
    /// PROTOTYPE!
    /// </summary>
    public class TIFFDecoderUncompressed : TIFFDecoder
    {
        public TIFFDecoderUncompressed()
        {
        }

        public TIFFDecoderUncompressed( ImageFrame currImage ):base( currImage )
		{
		}

        public override TIFFDecoder CreateDecoder( ImageFrame currImage )
        {
            return new TIFFDecoderUncompressed( currImage );
        }

        public override void decode()
        {
        
        }


        public override CompressionType[] CompressionTypes
        {
            get
            {
                CompressionType[] compressionType = new CompressionType[1];
                compressionType[0] = CompressionType.NONE;
                return compressionType;
            }
        }


      
    } // end class TIFFDecoderUncompressed
}
