/*
 * Chooses the GridData reader for an image file from its extension and passes the path and bounds
 * to that reader's constructor; any other extension throws.
 */
using System;
using Tordaria.Gis.Geometry.GridSupport;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices
{
    public class GridDataFactory
    {
        public static GridData Create(string pathToFile, BoundingBox dataBounds)
        {
            // Paths shorter than four characters throw here.
            string ext = pathToFile.Substring(pathToFile.Length - 4);
            switch (ext.ToLower())
            {
                case ".tif":
                // The last four characters of "a.tiff" are "tiff", so this matches .tiff files.
                case "tiff":
                    return new TiffImageGridData(pathToFile, dataBounds);
                case ".bmp":
                case ".jpg":
                case ".png":
                case ".gif":
                case ".cit":
                    return new StandardImageGridData(pathToFile, dataBounds);
                default:
                    throw new NotImplementedException();

            }
        }
    }
}
