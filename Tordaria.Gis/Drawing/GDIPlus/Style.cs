/*
 * A concrete render style for this renderer, adding nothing to the base.
 */
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    public class Style : RenderStyle
    {
        public Style() : base() 
        {
        }
    }
}
