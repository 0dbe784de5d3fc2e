/*
 * Decoder for the SGILOG and SGILOG24 compression types. decodeRow chooses the run-length path
 * when rle is set, and otherwise the packed 24-bit path, which reads three bytes per pixel across
 * the current block's width. The run-length path decodes each byte position of a pixel as its own
 * plane: byte k of every pixel in the row is written before byte k+1. compressedSize tracks how
 * much input remains.
 */
namespace Tordaria.Gis.Geometry.Image.Tiff
{
    /// <summary>
    /// This class implements a TIFF decoder for the SGILOG and SGILOG24 
    /// compression types.
    /// </summary>
    public class TIFFDecoderLogLuv : TIFFDecoder
    {
        /// <summary>
        /// Gives the number of compressed input bytes still expected. decodeRowRLE decrements it
        /// for every packet and throws once it goes negative.
        /// </summary>
        int compressedSize;
        bool rle;

        public TIFFDecoderLogLuv()
        {
        }

        public TIFFDecoderLogLuv( ImageFrame currImage ):base( currImage )
		{
		}

        public override TIFFDecoder CreateDecoder( ImageFrame image )
        {
            return new TIFFDecoderLogLuv( image );
        }

        public override void decode()
        {
        }

        private void decodeRow( byte[] row )
        {
	        if( rle )
	        {
		        decodeRowRLE( row );
	        }
	        else
	        {
		        decodeRowPacked24( row );
	        }
        }

        private void decodeRowPacked24( byte[] row )
        {
	        int		byteCount = _currBlock.Width * 3;

	        row = _tiffReader.ReadBytes( byteCount );
        }

        private void decodeRowRLE( byte[] row )
        {
	        int bytesPerPixel;

	        // LOGL data has 2 bytes per pixel, and the other photometric types handled here have
	        // 4. Each byte position is decoded as a separate pass over the row.
	        if( _image.PhotometricInterpretation == PhotometricType.LOGL )
	        {
		        bytesPerPixel = 2;
	        }
	        else
	        {
		        bytesPerPixel = 4;
	        }

	        for( int k = 0; k < bytesPerPixel; k++ )
	        {
		        // The write position starts at byte k and steps by bytesPerPixel, so each pass
		        // fills one byte slot of every pixel.
		        int		from = k;
		        int		cnt = _currBlock.Width;

		        do
		        {
			        int		byteValue = _tiffReader.ReadByte();
			        int		i;

			        // A set high bit marks a run: byteValue - 126 copies of the next byte. For
			        // example, 0x80 gives 2 copies and 0xFF gives 129, and each run uses 2 input
			        // bytes.
			        if( ( byteValue & 128 ) != 0 )
			        {
				        i = byteValue + ( -126 );
				        cnt -= i;
				        compressedSize -= 2;
				        byte	val = _tiffReader.ReadByte();
				        while( i-- != 0 )
				        {
					        row[from] = val;
					        from += bytesPerPixel;
				        }
			        }
			        else
			        {
				        // Otherwise the byte is a literal count: that many bytes follow and are
				        // copied one per pixel, using count + 1 input bytes in all.
				        i = byteValue;
				        cnt -= i;
				        compressedSize -= ( i + 1 );
				        while( i-- != 0 )
				        {
					        row[from] = _tiffReader.ReadByte();
					        from += bytesPerPixel;
				        }
			        }

			        // Checked after every packet, so running out of input is reported as soon as
			        // the budget is overspent.
			        if( compressedSize < 0 )
			        {
				        throw new InvalidFileStructureException( "Ran out of compressed input bytes before completing the decoding process." );
			        }
		        }
		        while( cnt > 0 );
	        }
        }

        public override CompressionType[] CompressionTypes
        {
            get
            {
                CompressionType[] compressionType = new CompressionType[2];
                compressionType[0] = CompressionType.SGILOG;
                compressionType[1] = CompressionType.SGILOG24;
                return compressionType;
            }
        }


    } // end class TIFFDecoderLogLuv
}
