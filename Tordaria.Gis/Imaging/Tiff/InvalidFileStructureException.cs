using System;

namespace Tordaria.Gis.Imaging.Tiff
{
    /// <summary>
    /// Represents an error when reading invalid TIFF tag data.
    /// </summary>
    public class InvalidFileStructureException : InvalidOperationException
    {
        #region Constructors

        /// <summary>
        /// Creates a new InvalidFileStructureException instance.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public InvalidFileStructureException(String message)
            : base(message)
        {
        }

        #endregion
    }
}
