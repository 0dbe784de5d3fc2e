/*
 * A plain list of coordinate systems, adding nothing to List.
 */
using System.Collections.Generic;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis
{
    public class CoordinateSystemList : List<CoordinateSystem>
    {
    }
}
