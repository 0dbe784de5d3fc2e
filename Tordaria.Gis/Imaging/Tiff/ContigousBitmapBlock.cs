/*
 * A block whose samples are stored interleaved, decoded on demand into a WPF BitmapSource. On the
 * first copy it seeks the parent's reader to this block's offset and reads its byte count. It then
 * decompresses the bytes through the parent's compression and wraps the result in a bitmap of the
 * matching WPF format, converting other colour data to Rgb24. The decoded bitmap is kept or
 * dropped according to the parent's cache option.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.IO;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class ContigousBitmapBlock : BitmapBlock
    {
        /// <summary>
        /// Decoded block pixels; null until the first copy, and reset to null after each copy when
        /// caching is off.
        /// </summary>
        private BitmapSource _data;

        public ContigousBitmapBlock(BlockBitmapSource parentBitmap, System.Windows.Int32Rect bounds, Int32 BlockId)
            :base(parentBitmap, bounds, BlockId)
        {
        }

        protected override void CopyPixelsCore(Int32Rect sourceRect, int stride, int bufferSize, IntPtr buffer)
        {
            //in this time data must be loaded !!!
            if (_data == null) _data = loadData();
            // sourceRect is block-local here, already clipped by BitmapBlock.CopyPixels, so it
            // fits inside the decoded bitmap.
            _data.CopyPixels(sourceRect, buffer, bufferSize, stride);

            // With BitmapCacheOption.None, every copy reads and decompresses the block from the
            // stream again.
            if (_parent.BitmapCacheOption == BitmapCacheOption.None)
                _data = null;
        }

        #region Private helpers

        /// <summary>
        /// Returns null when the parent has no reader. Otherwise it moves the position of the
        /// parent's reader, which every block of that parent uses.
        /// </summary>
        protected BitmapSource loadData()
        {
            if (_parent.DataReader == null) return null;

            //read data needed for this block
            _parent.DataReader.BaseStream.Seek(_parent.TiffMetadata.BlockOffsets[_blockId], SeekOrigin.Begin);
            //uncompress the data 
            

            byte[] sourceData = _parent.Compression.DecompressBlock(this,
                                                                                       _parent.DataReader.ReadBytes((int)_parent.TiffMetadata.BlockLengths[_blockId]),
                                                                                       _parent.TiffMetadata.PixelFormat.BitsPerPixel
                                                                                       );


            // Each branch builds a bitmap of the bounds size but reads rows at the stride of
            // PaddingWidth, which is how the decompressed buffer is laid out; the 600 dpi given
            // here is separate from the 96 dpi the block reports.
            BitmapSource bmpSrc;
            // check the photometric interpretation   
            if (_parent.TiffMetadata.PixelFormat == TiffPixelFormats.Bilevel1bpp)
            {
                // DecodeBilevelAs8bpp selects an 8-bit row stride and Gray8, so the data is read
                // as one byte per pixel; otherwise it is read as packed 1-bit BlackWhite rows.
                if (_parent.DecodeBilevelAs8bpp)
                {
                    bmpSrc = BitmapSource.Create(
                        _bounds.Width, //pixel width
                        _bounds.Height, //pixel height
                        600, 600,
                        PixelFormats.Gray8, 
                        null,
                        sourceData, 
                        BitmapBlock.GetStrideLenght(PaddingWidth, 8)
                        );
                }

                else
                {
                    bmpSrc = BitmapSource.Create(
                        _bounds.Width, //pixel width
                        _bounds.Height, //pixel height
                        600, 600,
                        PixelFormats.BlackWhite, 
                        null,
                        sourceData, 
                        BitmapBlock.GetStrideLenght(PaddingWidth, 1)
                        );
                }

            }
            else if (_parent.TiffMetadata.PixelFormat == TiffPixelFormats.Palette8bpp)
            {
                // The palette is built from the file's colour map, which must exist or the
                // ColorMap getter throws.
                bmpSrc = BitmapSource.Create(
                    _bounds.Width, //pixel width
                    _bounds.Height, //pixel height
                    600, 600,
                    PixelFormats.Indexed8, 
                    new BitmapPalette(_parent.TiffMetadata.ColorMap),
                    sourceData,
                    BitmapBlock.GetStrideLenght(PaddingWidth, 8)
                    );
            }
            else if (_parent.TiffMetadata.PixelFormat == TiffPixelFormats.Gray8bpp)
            {
                bmpSrc = BitmapSource.Create(
                    _bounds.Width, //pixel width
                    _bounds.Height, //pixel height
                    600, 600,
                    PixelFormats.Gray8,
                    null,
                    sourceData,
                    BitmapBlock.GetStrideLenght(PaddingWidth, 8)
                    );
            }
            else
            {
                //here is need to convert TIFF PixelFormat to WPF PixelFormat
                byte[] convertedData = ColorSpaceConverter.Convert(this, sourceData, _parent.TiffMetadata.PixelFormat, PixelFormats.Rgb24);

                // The converted data is laid out with the Rgb24 stride of the padded width,
                // matching the stride passed here.
                bmpSrc = BitmapSource.Create(
                    _bounds.Width, //pixel width
                    _bounds.Height, //pixel height
                    600, 600,
                    PixelFormats.Rgb24, 
                    null,
                    convertedData,
                    BitmapBlock.GetStrideLenght(PaddingWidth, PixelFormats.Rgb24.BitsPerPixel)
                    );
            }

            return bmpSrc;
        }

        #endregion
    }
}
