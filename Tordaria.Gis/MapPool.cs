/*
 * Names map objects by string key with plain dictionary behaviour.
 */
using System.Collections.Generic;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis
{
    public class MapPool : Dictionary<string,MapBase>
    {
    }
}
