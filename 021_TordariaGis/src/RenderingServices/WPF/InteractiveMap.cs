/*
 * Sets up a map that owns an ARGB bitmap of the given pixel size and builds its extent from the
 * coordinate system's default envelope. A display transform is created along with the extent.
 * Every GraphicsRenderer the map creates draws onto that bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Utils;
using System.Drawing.Imaging;

namespace Tordaria.Gis.RenderingServices.WPF
{
	using Common;
	using Tordaria.Gis.ReferenceSystemServices;

	public class InteractiveMap : PlanarMap
	{
		private Bitmap _outBitmap;

		public InteractiveMap(int width, int height,
			ProjectedCoordinateSystem mapCrs, Size mapPixelSize, double mapScale)
			: base(width, height, mapCrs)
		{
			_legend = new Legend(this);

			_CoordinateReferenceSystem = mapCrs;
			
			_outBitmap = new Bitmap(mapPixelSize.Width, mapPixelSize.Height, PixelFormat.Format32bppArgb);

			#region create map extent
			DisplayTransformMatrix transfMatrix = new DisplayTransformMatrix();
			transfMatrix.Translate(mapCrs.DefaultEnvelope.Left,mapCrs.DefaultEnvelope.Bottom);

			// Map units per pixel, e.g. an envelope 1000 units wide over 500 pixels gives 2; the
			// negative Y factor flips the vertical axis.
			double scl = (mapCrs.DefaultEnvelope.Right - mapCrs.DefaultEnvelope.Left) / mapPixelSize.Width;
			transfMatrix.Scale(scl, -1.0 * scl);

			this._extent = new PlanarMapExtent(this, mapCrs.DefaultEnvelope, transfMatrix);
			#endregion


			#region create renderer
			this._renderer = new GraphicsRenderer(this, Graphics.FromImage(_outBitmap), transfMatrix);
			#endregion
		}
		public GraphicsRenderer createRenderer(Type geomType)
		{
			// Each call opens a new Graphics on the same bitmap and uses the extent's current
			// transform rather than the one built in the constructor.
			return new GraphicsRenderer(this, Graphics.FromImage(_outBitmap), this._extent.DisplayTransform);
		}
		protected override Renderer mapCreateRenderer(Type geomType)
		{
			return createRenderer(geomType);
		}

		protected override MapLegend mapLegend
		{
			get { return Legend; }
		}
		public Legend Legend
		{
			get { return (Legend)_legend; }
		}
		public Image draw()
		{
			return new Bitmap(10,10);
		}
	}
}
