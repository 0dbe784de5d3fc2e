/*
 * A set of named numeric transform parameters: a string-to-double dictionary in which each name
 * holds one value.
 */
using System.Collections.Generic;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    public class TransformParameters: Dictionary<string, double>
    {
        #region Public constructors
        public TransformParameters()
        {
        }

        public TransformParameters(int length) : base(length)
        {
        }
        #endregion
    }
}
