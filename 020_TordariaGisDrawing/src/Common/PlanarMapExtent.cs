/*
 * Plain rectangle bounds for a map extent, stored as four edges.
 */
namespace Tordaria.Gis.Drawing.Common
{
	public class PlanarMapExtent
	{
		public double Left;
		public double Bottom;
		public double Right;
		public double Top;
	}
}
