/*
 * A concrete GDI+ style that adds nothing to RenderStyle.
 */
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class Style : RenderStyle
    {
        public Style() : base()
        {
        }
    }
}
