/*
 * Defines a WPF legend node that passes its parent and title to the shared base node.
 */
using Tordaria.Gis.RenderingServices.Common;

namespace Tordaria.Gis.RenderingServices.WPF
{
    public class LegendNode : Common.LegendNode
    {
        /// <summary>
        /// Both constructors are internal, so only code in this assembly can create nodes.
        /// </summary>
        internal LegendNode(LegendNode parent, string title)
            : base(parent, title)
        {
        }

        internal LegendNode(LegendNode parent, object data, string title)
            : base(parent, title)
        {
        }
    }
}
