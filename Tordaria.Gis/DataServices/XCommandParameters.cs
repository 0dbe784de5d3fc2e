/*
 * Name-to-parameter dictionary that SptlDbParameterCollection uses as its storage.
 */
using System.Collections.Generic;

namespace Tordaria.Gis.DataServices
{
    public class XCommandParameters : Dictionary<string, object>
    {
        public XCommandParameters()
            : base()
        {
        }

    }
}
