/*
 * Renders a map into an in-memory 32-bit ARGB bitmap, pairing the base map with a Legend and a
 * DisplayTransformMatrix that both constructors create. Draw runs the base refreshMapContent and
 * then returns the _outBitmap field as it stands. Within this class that field is set only by
 * OutputGraphics, which creates a white bitmap sized to the map whenever none exists or the size
 * has changed. The same transform matrix is exposed both to the base class, through
 * mapRenderTransform, and publicly, through RenderTransform.
 */
using System;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using Tordaria.Gis.Geometry.Utils;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    // Renders map semantics into an in-memory bitmap
    public class MemGridMap : MapBase
    {
        #region Constructors
        /// <summary>
        /// This form sets its own output axes (X east, Y south: bitmap rows grow downwards) and
        /// pixel paper units, since no base arguments supply them.
        /// </summary>
        public MemGridMap()
        {
            _legend = new Legend(this);

            _transMatrix = new DisplayTransformMatrix();

            _OutputRenredingAxes = new AxisList();

            _OutputRenredingAxes.Add(new Axis( "X", Axis.East));
            _OutputRenredingAxes.Add(new Axis( "Y", Axis.South));

            DisplayPaperUnits = MapPaperUnits.px;
        }

        public MemGridMap(
            int width,
            int height,
            ProjectedCoordinateSystem mapCrs,
            double nominalMapScale)
            : base(
            width, height,
            mapCrs,
            nominalMapScale,
            MapPaperUnits.px,
            "GridMap")
        {
            // Unlike the parameterless form, this one leaves the output axes to the base
            // constructor.
            _legend = new Legend(this);

            _transMatrix = new DisplayTransformMatrix();
        }
        #endregion

        #region Map information
        /// <summary>
        /// A value that is not a Legend fails the cast with InvalidCastException. A null value
        /// passes the cast and is then rejected by the Legend setter.
        /// </summary>
        protected override MapLegend mapLegend
        {
            get
            {
                return this.Legend;
            }
            set
            {
                this.Legend = (Legend)value;
            }
        }
        public Legend Legend
        {
            get
            {
                return (Legend) _legend;
            }
            set
            {
                if (value == null)
                    throw new ArgumentException("invalid null legend");
                _legend = value;
            }
        }
        #endregion

        #region Map output
        protected Bitmap _outBitmap;
        /// <summary>
        /// The result is null unless OutputGraphics has been read, here or during
        /// refreshMapContent.
        /// </summary>
        public Bitmap Draw()
        {
            refreshMapContent();

            return _outBitmap;
        }
   
        protected override RenderTransformMatrix mapRenderTransform
        {
            get
            {
                return RenderTransform;
            }
        }

        public DisplayTransformMatrix RenderTransform
        {
            get
            {
                // The cast holds because both constructors assign a DisplayTransformMatrix.
                return (DisplayTransformMatrix)_transMatrix;
            }
        }

        public Graphics OutputGraphics
        {
            get
            {
                // Width and Height are truncated by the int cast, so a width of 800.7 gives an
                // 800-pixel bitmap. A bitmap whose size still matches keeps its earlier drawing.
                if (_outBitmap == null || _outBitmap.Width != (int)Width || _outBitmap.Height != (int)Height)
                {
                    _outBitmap = new Bitmap((int)Width, (int)Height, PixelFormat.Format32bppArgb);

                    // This Graphics is used only to clear the new bitmap to white.
                    Graphics g = Graphics.FromImage(_outBitmap);
                    g.Clear(Color.White);
                }
                // Each read returns a new Graphics object over the same bitmap.
                return Graphics.FromImage(_outBitmap);
            }
        }
        #endregion
    }
}
