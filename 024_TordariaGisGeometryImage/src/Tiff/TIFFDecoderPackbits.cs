/*
 * Decodes PackBits-compressed strips or tiles into an 8-bit indexed System.Drawing bitmap that
 * covers the whole frame. decode walks every band and each of its blocks, reads the block's
 * compressed bytes, locks the block's rectangle, and passes a pointer offset by the band key to
 * decodePackbits. decodePackbits expands literal and repeat packets, writing BitsPerBand/8 bytes
 * per pixel and skipping interleaveByteDistance bytes after each pixel. After _blockWidth pixels
 * it moves to the next bitmap row. decode sets _blockWidth just before each call, so
 * decodePackbits depends on that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// This class implements a TIFF Packbits decoder.
    /// </summary>
    public class TIFFDecoderPackbits : TIFFDecoder
    {
        private int _blockWidth; // pixel width of the block currently being decoded

        public TIFFDecoderPackbits()
        {
        }

        public TIFFDecoderPackbits( ImageFrame currImage ):base( currImage )
		{
		}

        public override TIFFDecoder CreateDecoder( ImageFrame currImage )
        {
            return new TIFFDecoderPackbits( currImage );
        }

        public override unsafe void decode()
        {
            // The output format is fixed at 8-bit indexed, so _bitsPerPixel is 8 for every band.
            _blockPixelFormat = PixelFormat.Format8bppIndexed;
            _outPixelFormat = _blockPixelFormat;
            _bitsPerPixel = 8;

            byte[] compData; 
            int dstBmpPixelByteSize; 

            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(_image.Width, _image.Height ,_outPixelFormat );

            foreach (KeyValuePair<BandType,Band> band in _image.Bands)
            {
                // With an 8-bit band, the distance is 0, so consecutive pixels occupy consecutive
                // bytes.
                int interleaveByteDistance = _bitsPerPixel - band.Value.BitsPerBand;

                if (!(interleaveByteDistance % 8 == 0 && band.Value.BitsPerBand % 8 == 0))
                {
                    throw new System.ArgumentException("unsupported bit depth in image or in band, both must be modulo of 8");
                }

                // Gives the number of destination bytes each pixel takes from the band: 1 for an
                // 8-bit band.
                dstBmpPixelByteSize = (int) band.Value.BitsPerBand /8;

                Block[] blocks = band.Value.Blocks;

                for (int b = 0;  b < blocks.Length ; b++)
                {
                    Block currBlock = blocks[b];
                    
                    _tiffReader.BaseStream.Seek(currBlock.Offset, SeekOrigin.Begin);

                    // The whole compressed block is read into memory, so decodePackbits works on
                    // an array rather than the stream.
                    compData=_tiffReader.ReadBytes( currBlock.Lenght );

                    // Only the block's rectangle is locked, which makes Scan0 the block's top-left
                    // byte and Stride the step between its rows inside the full-width bitmap.
                    BitmapData bd = bmp.LockBits(new Rectangle(currBlock.BlockX1, currBlock.BlockY1, currBlock.Width, currBlock.Height), ImageLockMode.ReadWrite,_outPixelFormat);
                    
                    byte* scanPt0 = (byte*)(void*)bd.Scan0;
                    
                    scanPt0 = (byte*)(scanPt0 + (int)band.Key);            

                    // Must be set before decodePackbits runs, because it decides when the pointer
                    // wraps to the next row.
                    _blockWidth = currBlock.Width;

                    decodePackbits( compData, scanPt0, dstBmpPixelByteSize, interleaveByteDistance ,bd.Stride );

                    bmp.UnlockBits(bd);
                }
            }

        }

        unsafe void decodePackbits( byte[] compData, byte* destBitmap, int dstBmpPixelByteSize, int interleaveByteDistance, int strideByteSize )
        {
            // On invalid arguments the method returns without writing, which leaves that block's
            // area of the bitmap as it was.
            if (compData == null || dstBmpPixelByteSize < 1 || interleaveByteDistance < 0 
                || strideByteSize <1 )
                return;

            int pos = 0; // pointer to current inputArray position
            int cnt = 0; // samples in destBitmap, for proper interleave
            int col = 0; // pixels written in the current row
            // rowStart begins at the band-offset pointer, so each row restarts at the same byte
            // position within its first pixel.
            byte* rowStart = destBitmap;

            try 
            {
                for( ;pos < compData.Length; ) 
                {  
                    sbyte c = (sbyte)compData[pos++];
                        
                    // Headers 0..127 start a literal packet of c+1 bytes. For example, header 2
                    // followed by A B C writes three bytes.
                    if( c >=0 && c <= 127 ) 
                    { 
                        for( int i=0; i<c+1; i++ )
                        {
                            *destBitmap = compData[pos++];
                            destBitmap++;
                            
                            cnt++;
                            
                            // Example: with 1-byte pixels, a distance of 0 and a 6-pixel-wide
                            // block, every byte completes a pixel. The seventh byte then lands at
                            // rowStart + stride, the start of the next row.
                            if( cnt == dstBmpPixelByteSize )  // ensure interleave
                            {
                                destBitmap += interleaveByteDistance;
                                cnt = 0;
                                if( ++col == _blockWidth )  // next row of the block
                                {
                                    rowStart += strideByteSize;
                                    destBitmap = rowStart;
                                    col = 0;
                                }
                            }
                        }
                    }
                    else 
                        if( c <=-1 && c >=-127 ) 
                        {
                            byte val = compData[pos++];

                            for( int i=0; i<-c+1; i++ )
                            {
                                *destBitmap = val;
                                destBitmap++;
                                cnt++;
                                
                                if( cnt == dstBmpPixelByteSize )  // ensure interleave
                                {
                                    destBitmap += interleaveByteDistance;
                                    cnt = 0;
                                    if( ++col == _blockWidth )  // next row of the block
                                    {
                                        rowStart += strideByteSize;
                                        destBitmap = rowStart;
                                        col = 0;
                                    }
                                }

                            }
                        }
                        else 
                        { 
                            // -128: no operation
                        }
                    if( _outPixelFormat == PixelFormat.Format1bppIndexed )
                        throw new System.NotImplementedException("sorry packbit not supported for bitonal images now");
                }
            }
            catch( System.IndexOutOfRangeException ) 
            { 
                throw new System.ApplicationException( "invalid input data");           
            }
        }

        public override CompressionType[] CompressionTypes
        {
            get
            {
                // PACKBITS is the only type this decoder handles, and a new array is built on each
                // call.
                CompressionType[] compressionType = new CompressionType[1];
                compressionType[0] = CompressionType.PACKBITS;
                return compressionType;
            }
        }


    } // end class TIFFDecoderPackbits
}
