/*
 * Decodes JPEG-compressed TIFF blocks by letting WPF's JpegBitmapDecoder read each block as a
 * standalone JPEG stream. The first frame's pixels are then copied into a byte array laid out with
 * the block's stride.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace Tordaria.Gis.Imaging.Tiff
{
    public class CompressionJpeg : Compression
    {
        JpegBitmapDecoder _jpegdecoder;

        public CompressionJpeg() { }

        public override byte[] DecompressBlock(BitmapBlock block, byte[] comprData, int srcBitsPerSample)
        {
            // Only 8-bit gray and 24-bit RGB are accepted; the chosen format sets the bits per
            // pixel used for the stride below.
            if (srcBitsPerSample == 8)
                _blockPixelFormat = PixelFormats.Gray8;
            else if (srcBitsPerSample == 24)
                _blockPixelFormat = PixelFormats.Rgb24;
            else
                throw new UnsupportedTypeException("jpeg currently supports only planar gray or truecolor 24 rgb");

            // A new decoder is created for each block; the field keeps only the latest one.
            _jpegdecoder = new JpegBitmapDecoder(new MemoryStream(comprData), BitmapCreateOptions.None, BitmapCacheOption.Default);
            var decodedOut = _jpegdecoder.Frames[0];
            int stride;
            byte[] frmData;

            stride = BitmapBlock.GetStrideLenght(block.Bounds.Width, _blockPixelFormat.BitsPerPixel);
            // The buffer covers only the block's own bounds, so copying the whole frame expects
            // the decoded JPEG to be the same size as the block. checked stops an oversized stride
            // from wrapping.
            frmData = new byte[checked(stride * block.Bounds.Height)];
            decodedOut.CopyPixels(frmData, stride, 0);

            return frmData;
        }

        public override CompressionType[] CompressionTypes
        {
            get
            {
                return new CompressionType[] { CompressionType.JPEG, CompressionType.OJPEG };
            }
        }
    }
}
