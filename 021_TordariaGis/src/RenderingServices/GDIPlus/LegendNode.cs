/*
 * Legend node base for the GDI+ renderer that passes the parent and title to `LegendNodeBase`; the
 * `data` argument is not forwarded.
 */
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public abstract class LegendNode : Tordaria.Gis.RenderingServices.PlanarBase.LegendNodeBase
    {
        public LegendNode(): base()
        {
        }

        internal LegendNode(LegendNode parent, string title)
            : base((PlanarBase.LegendNodeBase)parent, title)
        {
        }

        internal LegendNode(LegendNode parent, object data, string title)
            : base((PlanarBase.LegendNodeBase)parent, title)
        {
        }
    }
}
