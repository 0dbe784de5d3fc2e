/*
 * Raised by Metadata when sample counts or the photometric type give no valid pixel format.
 */
using System;

namespace Tordaria.Gis.Imaging.Tiff
{
    public class DataFormatException : InvalidOperationException
    {
        public DataFormatException(string message)
            : base(message)
        {
        }
    }
}
