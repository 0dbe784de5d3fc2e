using System;
using System.Linq;
using Tordaria.Gis.Geometry.GridSupport;
using System.Windows.Media.Imaging;
using System.IO;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Imaging.Cit;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// this is a catch all cass to read images (px) from
    /// files, in this case we dont decode or analyze
    /// we just setup and wrap the Frames
    /// </summary>
    class StandardImageGridData   : GridData
    {

        /// <summary>
        /// Frames are created with DelayCreation, so pixels are decoded only when first used and
        /// the stream stays open for this object's lifetime.
        /// </summary>
        public StandardImageGridData(string filename, BoundingBox bounds )
        {
            _bounds = bounds;
            _dataLocation = filename;
            // The stream is left open because delayed frames read from it later; it is never
            // disposed here.
            FileStream fullFile = new FileStream(_dataLocation, FileMode.Open, FileAccess.Read);
            // The format is chosen from the extension, not the file content, with the same
            // four-character rule as the factory.
            string ext = _dataLocation.Substring(_dataLocation.Length - 4);
            switch (ext.ToLower())
            {
                // TIFF uses the WPF decoder here and never reports overviews, even when the file
                // has several frames.
                case ".tif":
                case "tiff":
                    TiffBitmapDecoder decTiff = new TiffBitmapDecoder(fullFile, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                    foreach(BitmapFrame frame in  decTiff.Frames)
                    {
                        _frames.Add(new StandardFrame(frame, bounds));
                    }
                    break;
                case ".bmp":
                    BmpBitmapDecoder decBmp = new BmpBitmapDecoder(fullFile, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                    foreach(BitmapFrame frame in  decBmp.Frames)
                    {
                        _frames.Add(new StandardFrame(frame, bounds));
                    }
                    break;
                case ".jpg":
                    JpegBitmapDecoder decJpg = new JpegBitmapDecoder(fullFile, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                    foreach(BitmapFrame frame in  decJpg.Frames)
                    {
                        _frames.Add(new StandardFrame(frame, bounds));
                    }
                    break;
                case ".png":
                    PngBitmapDecoder decPng= new PngBitmapDecoder(fullFile, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                    foreach(BitmapFrame frame in  decPng.Frames)
                    {
                        _frames.Add(new StandardFrame(frame, bounds));
                    }
                    break;
                case ".gif":
                    GifBitmapDecoder decGif = new GifBitmapDecoder(fullFile, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                    foreach(BitmapFrame frame in  decGif.Frames)
                    {
                        _frames.Add(new StandardFrame(frame, bounds));
                    }
                    break;
                case ".cit":
                    // The scanned-map format uses its own decoder, whose frames must be
                    // BitmapFrame for the loop cast to succeed.
                    CitBitmapDecoder decCit = new CitBitmapDecoder(fullFile, true);
                    foreach(BitmapFrame frame in  decCit.Frames)
                    {
                        _frames.Add(new StandardFrame(frame, bounds));
                    }
                    break;
                default:
                    // Unknown extensions throw after the stream has already been opened.
                    throw new NotImplementedException();

            }
        }

        public override BoundingBox GetEnvelope()
        {            
            return _bounds;
        }
    /// <summary>
    /// this method will the tell the draw to forget about the 
    /// base image and focus on the overview
    /// to avoid having to recreate that set of images in a pyramid style
    /// each time a geogrid is loaded
    /// </summary>
    public override bool IsGridWithOverviews
    {
      // Always false, so every frame is treated as a plain image, never as an overview.
      get { return false; }
    }
  }
}
