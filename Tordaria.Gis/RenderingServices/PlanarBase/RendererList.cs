/*
 * Typed list of renderers; the enumerable constructor copies the given renderers, as MapLegend
 * does with params arrays.
 */
using System.Collections.Generic;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class RendererList : List<RendererBase>
    {
        public RendererList() : base() { }
        public RendererList(int capacity) : base(capacity) { }
        public RendererList(IEnumerable<RendererBase> renderers) : base(renderers) { }
    }
}
