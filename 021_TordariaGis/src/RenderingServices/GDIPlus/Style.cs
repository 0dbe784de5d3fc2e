/*
 * A RenderStyle subtype that adds no members of its own.
 */
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class Style : RenderStyle
    {
        

    }
}
