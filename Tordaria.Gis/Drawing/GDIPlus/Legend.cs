/*
 * Binds the base map legend to a bitmap map and adds nothing else.
 */
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    public class Legend : MapLegend
    {
        public Legend(MemGridMap map)
            : base(map)
        {
        }
    }
}
