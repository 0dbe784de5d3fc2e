using System;
using System.Drawing;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Point = System.Drawing.Point;





namespace Tordaria.Gis.Drawing.GDIPlus
{
    /// <summary>
    /// Base for renderers that draw onto a MemGridMap's Graphics; holds the pixel clip window used
    /// by all outcode tests.
    /// </summary>
    public abstract class GridMapRenderer : RendererBase
    {
        protected System.Drawing.Graphics _outGraphic;

        /// <summary>
        /// Clip window bounds in pixels; set by PrepareToRender to the bitmap size widened by 10 on
        /// each side.
        /// </summary>
        protected Int32 xleft;
        protected Int32 xright;
        protected Int32 ybottom;
        protected Int32 ytop;


        /// <summary>
        /// Initializes a new instance of the MapRenderer class.
        /// </summary>
        public GridMapRenderer()
        {
        }


        /// <summary>
        /// Initializes a new instance of the MapRenderer class by using a PlanarBitMap instance.
        /// </summary>
        /// <param name="map">The target map that will be rendered.</param>
        public GridMapRenderer(MemGridMap map, RenderStyle s) : base(map, s) { }


        /// <summary>
        /// Must run before any drawing: caches the output Graphics and rebuilds the clip window
        /// from the current map size.
        /// </summary>
        public override void PrepareToRender()
        {
            base.PrepareToRender();
            _outGraphic = ((MemGridMap)_map).OutputGraphics;
            // The 10-pixel margin lets shapes and pen strokes just past the edge still reach the
            // bitmap, so line ends are not cut visibly at the border.
            xleft = -10;
            ybottom = -10;
            // For a 800x600 map the window is x in [-10, 810] and y in [-10, 610].
            xright = (Int32)_map.Width + 10;
            ytop = (Int32)_map.Height + 10;
        }


        //Override property in base
        protected override RenderStyle renderStyle
        {
            get
            {
                return this.Style;
            }
            set
            {
                this.Style = (GDIPlus.Style)value;
            }
        }

        /// <summary>
        /// Gets or sets a renderreing style instance used by this renderer.
        /// </summary>
        public new Style Style
        {
            get
            {
                return (GDIPlus.Style)base.Style;
            }
            set
            {
                base.Style = value;
            }
        }


        //Override property in base
        protected override MapBase renderMap
        {
			set{
				Map = (MemGridMap)value;
			}
		}

        /// <summary>
        /// Gets or sets the PlanarBitmap instance represents the target map.
        /// </summary>
		public MemGridMap Map
		{
			// Only a setter exists; the stored map is read back through _map, which is always cast
			// to MemGridMap.
			set{
                if (null == value)
                {
                    throw new System.ArgumentException("invalid null map", "map");
                }
				_map = value;
			}
		}

        
        /// <summary>
        /// Compute an outcode (4 bits) given a point.
        /// </summary>
        /// <param name="pnt">The point for which the outcode will be computed.</param>
        /// <returns>The computed outcode.</returns>
        protected int getPointIntesectMask(Point pnt)
        {
            int code;
            if (pnt.X < xleft) code = 2;
            else code = 0;
            if (pnt.X <= xright) code = code;
            else code = code | 1;
            if (pnt.Y < ybottom) code = code |8;
            else code = code;
            if (pnt.Y <= ytop) code = code;
            else code = code | 4;
            return code;
        }

    }
}
