using System;
using System.Data.Common;

namespace Tordaria.Gis.Drawing
{
    /// <summary>
    /// base for legend
    /// </summary>
    public class Legend:LegendNode
    {
        IMap _map;
        
        /// <summary>
        /// Create a new legend for the map passed as parameter.
        /// </summary>
        /// <param name="map">
        /// The map that the legend belongs to.
        /// </param>
        public Legend(IMap map):base(null, "Legend") 
        {
            _map = map;
        }

        public IMap map{
            get {return _map;}
        }

        /// <summary>
        /// New nodes start with this legend as their parent but are not yet listed in it. Calling
        /// insertNode attaches them to a group.
        /// </summary>
        public LegendNode createLegendNode(String title)
        {
            LegendNode value = new LegendNode(this, title);
            return value;
        }

        /// <summary>
        /// The reader becomes the node's data, and the node gets a null title.
        /// </summary>
        public LegendNode createLegendNode(DbDataReader dr)
        {
            LegendNode value = new LegendNode(this, dr);
            return value;
        }

        public LegendNode createLegendNode(DbDataReader dr, IRenderer[] customRenderers)
        {
            LegendNode value = new LegendNode(this, dr);
            value.renderers = new System.Collections.Generic.List<IRenderer>(customRenderers);
            return value;
        }

        public virtual Object DrawLegend()
        {
            return 1;
        }
    }    
}
