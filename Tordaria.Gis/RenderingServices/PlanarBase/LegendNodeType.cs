/*
 * Kinds of legend node; titled LeafLegendNode instances mark themselves GroupNode.
 */
namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public enum LegendNodeType
    {
         GroupNode, DataNode
    };
}
