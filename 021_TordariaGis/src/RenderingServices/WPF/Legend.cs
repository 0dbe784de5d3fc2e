/*
 * Legend for an InteractiveMap, created through MapLegend's constructor with that map.
 */
using System;

namespace Tordaria.Gis.RenderingServices.WPF
{
	using Common;
	public class Legend:MapLegend
	{
		public Legend(InteractiveMap map):base(map)
		{

		}
		public override void RenderData()
		{
			throw new NotImplementedException();
		}
	}
}
