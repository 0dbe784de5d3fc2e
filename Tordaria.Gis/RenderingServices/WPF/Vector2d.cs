/*
 * Mutable pair of horizontal and vertical double components, set together by the constructor.
 */
using System;
namespace Tordaria.Gis.RenderingServices.WPF
{
	public struct Vector2d
	{
		public Double horizontal;
		public Double vertical;
		
		public Vector2d(double Horizontal, double Vertical)
		{
			this.horizontal = Horizontal;
			this.vertical = Vertical;
		}
	}
}
