/*
 * Specializes PlanarMap for GDI+: the constructor creates its GDILegend and GDIPlusRenderer, and
 * the protected map* overrides route base requests to the typed legend, createRenderer and draw,
 * which returns a new 10 by 10 bitmap.
 */
using System;
using System.Drawing;

using Tordaria.Gis.Drawing.Common;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.Drawing.GDIPlus
{
	public class GDIPlusMap:PlanarMap
	{
		public GDIPlusMap():base()
		{
			this._legend = new GDILegend(this);
			this._renderer = new GDIPlusRenderer(this);
		}

		public GDIPlusRenderer createRenderer(Type geomType)
		{
			// geomType is ignored; every call returns a new renderer for this map.
			return new GDIPlusRenderer(this);
		}

		protected override Renderer mapCreateRenderer(Type geomType)
		{
			return createRenderer(geomType);
		}

		protected override Legend mapLegend
		{
			get
			{
				return this.legend;
			}
		}

		public new GDILegend legend
		{
			get
			{
				return (GDILegend)this._legend;
			}
		}		

		public new Image draw()
		{
			Bitmap img = new Bitmap(10, 10);
			return img;
		}

		protected override System.Object mapDraw()
		{
			return (System.Object)draw();
		}
	}
}
