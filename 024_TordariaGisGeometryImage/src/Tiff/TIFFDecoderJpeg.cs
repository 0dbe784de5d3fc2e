/*
 * Decoder for the JPEG and OJPEG compression types, and CreateDecoder builds an instance bound to
 * a frame. decode creates an 8-bit indexed bitmap the size of the frame. For each band and each of
 * that band's blocks, it seeks to the block's offset, reads Lenght bytes and wraps them in a WPF
 * JpegBitmapDecoder, taking the first frame. It then locks the block's rectangle in the bitmap,
 * using the band key as a byte offset within the pixel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Media.Imaging;
using Tordaria.Gis.Geometry.Image;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// This class implements a TIFF new Style Jpeg decoder.
    /// </summary>
    public class TIFFDecoderJpeg : TIFFDecoder
	{
        /// <summary>
        /// Replaced for every block, so after decode it holds the decoder of the last block read.
        /// </summary>
        JpegBitmapDecoder _jpegdecoder;
        /// <summary>
        /// An instance without a frame can still answer CompressionTypes and CreateDecoder, because
        /// neither touches the frame.
        /// </summary>
        public TIFFDecoderJpeg()
        {
        }

        public TIFFDecoderJpeg( ImageFrame currImage ):base( currImage )
		{
		}

        public override TIFFDecoder CreateDecoder( ImageFrame currImage )
        {
            return new TIFFDecoderJpeg( currImage );
        }

        public override unsafe void decode()
        {
            _blockPixelFormat = PixelFormat.Format8bppIndexed;
            _outPixelFormat = _blockPixelFormat;
            _bitsPerPixel = 8;

            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(_image.Width, _image.Height, _outPixelFormat);

            foreach (KeyValuePair<BandType, Band> band in _image.Bands)
            {
                // Gives the gap between one pixel's band bytes and the next pixel's. With 8 bits
                // per pixel and an 8-bit band, the gap is 0.
                int interleaveByteDistance = _bitsPerPixel - band.Value.BitsPerBand;

                // Both values must be whole bytes so that the band can be addressed with byte
                // pointer arithmetic.
                if (!(interleaveByteDistance % 8 == 0 && band.Value.BitsPerBand % 8 == 0))
                {
                    throw new System.ArgumentException("unsupported bit depth in image or in band, both must be modulo of 8");
                }

                int dstBmpPixelByteSize = (int) band.Value.BitsPerBand / 8;

                Block[] blocks = band.Value.Blocks;

                for (int b = 0; b < blocks.Length; b++)
                {
                    Block currBlock = blocks[b];

                    // Blocks may lie anywhere in the file, so each read starts from an absolute
                    // seek.
                    _tiffReader.BaseStream.Seek(currBlock.Offset, SeekOrigin.Begin);

                    _jpegdecoder = new JpegBitmapDecoder(new MemoryStream(_tiffReader.ReadBytes(currBlock.Lenght)),
                                                        BitmapCreateOptions.None, BitmapCacheOption.Default);

                    BitmapSource blockBitmap = _jpegdecoder.Frames[0];

                    // Only the block's rectangle is locked, so Scan0 points at the block's
                    // top-left pixel, and the bitmap's Stride separates its rows.
                    BitmapData bd = bmp.LockBits(new Rectangle(currBlock.BlockX1, currBlock.BlockY1, currBlock.Width, currBlock.Height), ImageLockMode.ReadWrite, _outPixelFormat);

                    byte* scanPt0 = (byte*)(void*)bd.Scan0;

                    // The band key's integer value is used as a byte offset within each pixel.
                    scanPt0 = (byte*)(scanPt0 + (int)band.Key);

                    bmp.UnlockBits(bd);
                }
            }

            bmp.Save("e:\\rastry\\test1.bmp", ImageFormat.Bmp);
        }

        public override CompressionType[] CompressionTypes
        {
            get
            {
                // A new array is built on each call, so callers may modify it.
                CompressionType[] compressionType = new CompressionType[2];
                compressionType[0] = CompressionType.JPEG;
                compressionType[1] = CompressionType.OJPEG;
                return compressionType;
            }
        }
        
    } // end class TIFFDecoderJpeg
}
