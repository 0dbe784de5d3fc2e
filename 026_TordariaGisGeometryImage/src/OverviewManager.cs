/*
 * Wraps decoded TIFF pages for display: an Overview takes one page and wraps each of its bitmap
 * blocks in an ImageBlock, which hands back a WPF BitmapSource. OverviewManager only stores the
 * work folder path and cache byte size passed to its constructor.
 */
using System;
using System.Collections.Generic;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Imaging.Tiff;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace Tordaria.Gis.Geometry.Image
{
    public class OverviewManager
    {
        private string _workFolderPath;
        private long _maxfolderByteSize;

        public OverviewManager()
        { }
        public OverviewManager(string workFolderPath, long cacheByteSize)
        {
            _workFolderPath = workFolderPath;
            _maxfolderByteSize = cacheByteSize;
        }

        public void ClearCache()
        {
        }



        public bool IsImageInCache(String fileName)
        {
            return true;
        }
    }


    public class ImageBlock
    {
        private object _block;

        public ImageBlock(object block)
        {
            _block = block;
        }

        public System.Windows.Media.Imaging.BitmapSource Source
        {
            get
            {
                // Exact type comparison: only these two classes themselves take the BitmapBlock
                // path, while a subclass of either, or any object that is not a BitmapFrame, falls
                // to the cast below and throws InvalidCastException.
                if (_block.GetType() == typeof(ContigousBitmapBlock) || _block.GetType() == typeof(SeparatedBitmapBlock))
                {
                    return ((BitmapBlock)_block).Source;
                }
                else
                {
                    return (BitmapFrame)_block;
                }
            }
        }
    }

    public class Overview
    {
        private object _frame;
        private List<ImageBlock> _blocks = new List<ImageBlock>();

        internal Overview(object frame)
        {
            _frame = frame;
            // Blocks are built only when the frame is exactly a TiffBitmapPage; any other frame
            // leaves Blocks empty, and pixelWidth and pixelHeight then throw on their cast.
            if (_frame.GetType() == typeof(TiffBitmapPage))
            {
                foreach (BitmapBlock block in ((TiffBitmapPage)_frame).Blocks)
                {
                    _blocks.Add(new ImageBlock(block));
                }
            }
        }

        /// <summary>
        /// Returns the internal list itself, so callers that add or remove items change this
        /// overview's blocks.
        /// </summary>
        public List<ImageBlock> Blocks
        {
            get
            {
                return _blocks;
            }
        }

        public int pixelWidth
        {
            get
            {
                return ((TiffBitmapPage)_frame).PixelWidth;
            }
        }

        public int pixelHeight
        {
            get
            {
                return ((TiffBitmapPage)_frame).PixelHeight;
            }
        }
    }
}
