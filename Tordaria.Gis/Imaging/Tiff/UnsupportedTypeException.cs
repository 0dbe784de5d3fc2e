using System;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// Thrown when an unsupported <see cref="FieldType"/> value is used. Generally, they are 
    /// Tiff undefined data types.
    /// </summary>
    public class UnsupportedTypeException : InvalidOperationException
    {
        public UnsupportedTypeException( string message ) : base( message ) { }

    } // end exception UnsupportedTypeException
}
