/*
 * Renders the map into a 32-bit ARGB GDI+ bitmap. `OutputGraphics` owns the bitmap, creating it on
 * demand at the map's integer width and height. `Draw` runs the base refresh and then hands that
 * bitmap back. Both constructors give the map a `Legend` and a `DisplayTransformMatrix`, and
 * pixels are the paper unit.
 */
using System;
using System.Drawing;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.RenderingServices.PlanarBase;
using System.Drawing.Imaging;
using Tordaria.Gis.ReferenceSystemServices;


namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class BitmapMap : MapBase
    {
        protected Bitmap _outBitmap;

        /// <summary>
        /// The output axes put Y pointing south, so pixel rows grow downward as in GDI+ image
        /// space, with X increasing east.
        /// </summary>
        public BitmapMap() : base()
        {
            _legend = new Legend(this);
            _transMatrix = new DisplayTransformMatrix();
            _OutputRenderingAxes = new AxisList() { new ReferenceSystemServices.Axis("X", ReferenceSystemServices.Axis.OrientationType.East), 
                                                    new ReferenceSystemServices.Axis("Y", ReferenceSystemServices.Axis.OrientationType.South)
                                                    };
            DisplayPaperUnits = MapPaperUnit.px;
        }

        public BitmapMap(int width, int height, ProjectedCoordinateSystem mapCrs, double nominalMapScale) :
            base(width, height, mapCrs, nominalMapScale, MapPaperUnit.px, "GridMap")
        {
            _legend = new Legend(this);
            _transMatrix = new DisplayTransformMatrix();
        }

        protected override MapLegend mapLegend
        {
            get
            {
                return Legend;
            }
            set
            {
                // Any `MapLegend` that is not a `Legend` makes this cast throw
                // `InvalidCastException`.
                Legend = (Legend)value;
            }
        }

        public new Legend Legend
        {
            get
            {
                return (Legend)this._legend;
            }
            set
            {
                if (value == null)
                    throw new ArgumentException("invalid null legend");
                _legend = value;
            }
        }

        /// <summary>
        /// Returns whatever `_outBitmap` holds after the refresh. It stays null until
        /// `OutputGraphics` has been read at least once.
        /// </summary>
        public Bitmap Draw()
        {
            this.refreshMapContent();
            return _outBitmap;
        }

        protected override RenderTransformMatrix mapRenderTransform
        {
            get
            {
                return this.RenderTransform;
            }
        }

        public DisplayTransformMatrix RenderTransform
        {
            get
            {
                return ((DisplayTransformMatrix)this._transMatrix);
            }
        }

        public Graphics OutputGraphics
        {
            get
            {
                // The bitmap is rebuilt and cleared to white only when it is missing or its size
                // no longer matches the truncated map size; a width of 800.7 gives 800. Otherwise
                // each call returns a new `Graphics` over the same bitmap, so earlier drawing is
                // kept.
                if (this._outBitmap == null || this._outBitmap.Width != (int)this.Width || this._outBitmap.Height != (int)this.Height)
                {
                    _outBitmap = new Bitmap((int)this.Width, (int)this.Height, PixelFormat.Format32bppArgb);
                    Graphics g = Graphics.FromImage(_outBitmap);
                    g.Clear(Color.White);

                }
                return Graphics.FromImage(_outBitmap);
            }
        }
    }

}
