namespace Tordaria.Gis.Drawing.GDIPlus
{
	/// <summary>
	/// Types of node in a map legend
	/// </summary>
	public enum LegendNodeType : int
	{
		/// <summary>
		/// Group nodes hold other nodes. Data nodes stand for a drawn layer.
		/// </summary>
		GroupNode=0,
		DataNode=1
	}
}
