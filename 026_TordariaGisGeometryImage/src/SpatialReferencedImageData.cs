/*
 * Opens a raster file chosen by its extension and exposes each decoded page as an Overview, in the
 * order the decoder's Frames yields them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Tordaria.Gis.Imaging;
using Tordaria.Gis.Imaging.Tiff;

namespace Tordaria.Gis.Geometry.Image
{
    public class SpatialReferencedImageData
    {
        private Object _decoder;
        private List<Overview> _frames = new List<Overview>();

        public SpatialReferencedImageData(String fileName)
        {
            // For "map.TIF", GetExtension gives ".TIF", trimming gives "TIF" and ToLower gives
            // "tif", so matching ignores case; a name without an extension reaches default and
            // throws.
            string fileExt = Path.GetExtension(fileName).TrimStart('.');
            switch (fileExt.ToLower())
            {
                case "tif":
                case "tiff":
                    _decoder = new Decoder(fileName);
                    foreach (TiffBitmapPage frame in ((Decoder)_decoder).Frames)
                    {
                        _frames.Add(new Overview(frame));
                    }
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }

        public List<Overview> Overviews
        {
            get
            {
                return _frames;
            }
        }

        public bool IsImageWithOverviews
        {
            get
            {
                // A single-page file reports false; only two or more pages count.
                if (_frames.Count > 1)
                    return true;
                else
                    return false;
            }
        }
    }
}
