/*
 * Legend for a GDIPlusMap whose DrawLegend returns a new 10 by 10 pixel bitmap.
 */
using System.Drawing;

using Tordaria.Gis.Drawing.Common;

namespace Tordaria.Gis.Drawing.GDIPlus
{
	public class GDILegend : Tordaria.Gis.Drawing.Common.Legend
	{
		public GDILegend(GDIPlusMap map):base(map)
		{
		}

		public override object DrawLegend()
		{
			Bitmap img = new Bitmap(10, 10);
			return img;
		}

	}
}
