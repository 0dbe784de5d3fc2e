/*
 * Render style type whose file name is passed to RenderStyle's constructor.
 */
using System;

namespace Tordaria.Gis.RenderingServices.WPF
{
	using Common;
	public class Style: RenderStyle
	{
		public Style(String fileName):base (fileName)
		{
		}
	}
}
