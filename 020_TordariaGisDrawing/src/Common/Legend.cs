/*
 * Forms the root of a legend tree tied to a PlanarMap. The base constructor makes it a group node
 * titled "Legend" with no parent, and each factory method builds a node whose parent is this
 * legend without adding it to the legend's child dictionary. Drawing is left to subclasses.
 */
using System.Data.Common;

namespace Tordaria.Gis.Drawing.Common
{
    public abstract class Legend: LegendNode
    {
        protected PlanarMap _map;
       
        public Legend(PlanarMap map)
            :base(null,"Legend")
        {
            _map = map;
        }

        public abstract object DrawLegend();

        public PlanarMap map
        {
            get
            {
                return _map;
            }
        }

        public LegendNode createLegendNode(string title)
        {
            return new LegendNode(this, title);
        }

        public LegendNode createLegendNode(DbDataReader dr)
        {
            
            LegendNode node = new LegendNode(this, dr);
            return node;
        }

        public LegendNode createLegendNode(DbDataReader dr, IRenderer[] customRenderers)
        {
            LegendNode node = new LegendNode(this, dr);
            // The renderer array is copied into a new list, so later changes to the array do not
            // reach the node; a null array makes the List constructor throw ArgumentNullException.
            node.renderers = new System.Collections.Generic.List<IRenderer>(customRenderers);
            return node;
        }
    }
}
