using System.Text;
using Tordaria.Gis.Geometry.GridSupport;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Imaging.Tiff;

namespace Tordaria.Gis.DataServices
{
  /// <summary>
  /// This class binds Tiff Frames
  /// with a collection of overview images
  /// draw less data at once
  /// </summary>
  class TiffImageGridData   : GridData
    {

    /// <summary>
    /// Every frame gets the same bounds, so overview frames cover the same map area as the base
    /// image.
    /// </summary>
    public TiffImageGridData(string filename, BoundingBox bounds )
        {
      _bounds = bounds;
      _dataLocation = filename;
      Tordaria.Gis.Imaging.Tiff.Decoder decTiff = new Tordaria.Gis.Imaging.Tiff.Decoder(filename);
      // Frames are added in decoder order; the first one is taken to be the base image.
      foreach (BlockBitmapSource frame in decTiff.Frames)
        _frames.Add(new TiffFrame(frame, bounds));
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
            get
            {
                // Any second frame counts as an overview, whether or not it is smaller than the
                // first.
                if (_frames.Count > 1)
                    return true;
                else
                    return false;
            }
      }
    }
}
