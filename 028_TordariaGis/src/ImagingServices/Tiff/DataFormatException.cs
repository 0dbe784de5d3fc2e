using System;

namespace Tordaria.Gis.ImagingServices.Tiff
{
    public class DataFormatException : InvalidOperationException
    {
        public DataFormatException(string message)
            : base(message)
        {
        }
    }
}
