/*
 * A list of SRSTransform objects with only a parameterless constructor added.
 */
using System.Collections.Generic;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    public class TransformList : List<SRSTransform>
    {
        public TransformList():base()
        {
        }
        
    }
}
