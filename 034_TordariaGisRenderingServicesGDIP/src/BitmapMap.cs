/*
 * Renders a map into a GDI+ 32-bit ARGB bitmap measured in pixels, with an east/north output axis
 * pair and a DisplayTransformMatrix that renderers use to turn projected coordinates into pixel
 * points. OutputGraphics creates the bitmap when needed, sized to Width and Height, and hands out
 * a Graphics on it. Draw runs refreshMapContent and then returns that bitmap.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using Tordaria.Gis.ReferenceSystemServices.Transformation;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.DataServices.Storage;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class BitmapMap : MapBase
    {
        protected Bitmap _outBitmap;

        public BitmapMap()
        {
            this._legend = new Legend(this);
            this._transMatrix = new DisplayTransformMatrix();
            this._OutputRenderingAxes = new AxisList()
            {
                new Axis("X", Axis.OrientationType.East),
                new Axis("Y", Axis.OrientationType.North)
            };
            this.DisplayPaperUnits = MapPaperUnit.px;
        }

        public BitmapMap(int width, int height,
                              ProjectedCoordinateSystem mapCrs,
                              double nominalMapScale)
            : base(width, height, mapCrs, nominalMapScale, MapPaperUnit.px, "GridMap")
        {
            this._legend = new Legend(this);
            this._transMatrix = new DisplayTransformMatrix();
        }

        protected override MapLegend mapLegend
        {
            get { return this.Legend; }
            // A MapLegend that is not a Legend fails the cast with InvalidCastException; null
            // passes the cast and is then rejected by the Legend setter.
            set { this.Legend = (Legend)value; }
        }

        public Legend Legend
        {
            get { return (Legend)this._legend; }
            set
            {
                if (value == null)
                    throw new ArgumentException("invalid null legend");
                this._legend = value;
            }
        }

        public System.Drawing.Bitmap Draw()
        {
            this.refreshMapContent();
            // Returns the field as the refresh leaves it; within this class it is only allocated
            // through OutputGraphics.
            return _outBitmap;
        }

        protected override RenderTransformMatrix mapRenderTransform
        {
            get { return this.RenderTransform; }
        }

        public DisplayTransformMatrix RenderTransform
        {
            get { return (DisplayTransformMatrix)this._transMatrix; }
        }

        public System.Drawing.Graphics OutputGraphics
        {
            get
            {
                // A bitmap is made only when none exists or the int-truncated Width or Height no
                // longer matches, and it is cleared to white once, so earlier drawing survives
                // while the size is unchanged.
                if (_outBitmap == null || (_outBitmap.Width != (int)this.Width || _outBitmap.Height != (int)this.Height))
                {
                    _outBitmap = new Bitmap((int)this.Width, (int)this.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    Graphics gr = Graphics.FromImage(_outBitmap);
                    gr.Clear(System.Drawing.Color.White);
                }
                // Each access creates a new Graphics on the current bitmap.
                return Graphics.FromImage(_outBitmap);
            }
        }

    }
}
