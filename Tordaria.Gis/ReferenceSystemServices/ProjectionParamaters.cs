/*
 * A dictionary of projection parameter names and their numeric values, which can be filled from a
 * list of key/value items.
 */
using System.Collections.Generic;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis.ReferenceSystemServices
{
    public class ProjectionParamaters : Dictionary<string, double>
    {
        public ProjectionParamaters() { }
        public ProjectionParamaters(params XParam[] parameters)
        {
            foreach (var par in parameters)
            {
                // Add throws on a repeated key, so each parameter name may appear only once in the
                // list.
                this.Add(par.Key, par.Value);
            }
        }
    }
}
