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
    /// Draws each point feature as a dot sized by the style PointSize.
    /// </summary>
    public class SimplePointGridRenderer : GridMapRenderer
    {
        protected Pen _outpen;


        public SimplePointGridRenderer(MemGridMap map, RenderStyle s) : base(map, s) { }


        public override void PrepareToRender()
        {
            base.PrepareToRender();
            _outpen = new Pen((Color)_style["Color"], (Int32)_style["PointSize"]);
        }


        /// <summary>
        /// The main entry to render a geometry item in a point way.
        /// </summary>
        /// <param name="geometry">The input geometry instance.</param>
        public override void RenderGeometry(GeometryBase geometry)
        {
            renderGeometry(_forwardTransform.Transform(geometry));
        }


        /// <summary>
        /// The inner processing entry to render a (transformed) geometry in a point way: points
        /// are drawn, collections are walked.
        /// </summary>
        /// <param name="geometry">The input geometry instance.</param>
        protected void renderGeometry(GeometryBase geometry)
        {
            if (geometry is Tordaria.Gis.Geometry.Point)
            {
                renderPoint((Tordaria.Gis.Geometry.Point)geometry);
            }
            else if (geometry is GeometryCollection)
            {
                foreach (GeometryBase gb in (GeometryCollection)geometry)
                {
                    renderGeometry(gb);
                }
            }
        }

        protected virtual void renderPoint(Tordaria.Gis.Geometry.Point pg)
        {
            Point pt = ((MemGridMap)_map).RenderTransform.ProjectionToMap(pg.Origin[0].X, pg.Origin[0].Y);
            // Points outside the widened clip window are skipped.
            if (getPointIntesectMask(pt) == 0)
            {
                // A dot as wide as the pen, centred on the point (a zero-size ellipse draws nothing
                // under libgdiplus).
                _outGraphic.FillEllipse(_outpen.Brush, pt.X - _outpen.Width / 2, pt.Y - _outpen.Width / 2, _outpen.Width, _outpen.Width);
            }
        }

        //;Override property/method in base/Imp
        public override DomainGeometryType RendererGeometryDomain
        {
            get
            {
                return DomainGeometryType.Point;
            }
        }

        public override bool IsRenderable(GeometryBase geometry)
        {
            return true;
        }

        protected override RenderStyle renderStyle
        {
            get
            {
                return this.Style;
            }
            set
            {
                this.Style = value;
            }
        }

        public RenderStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("invalid null style", "style");
                }

                _style = value;
            }
        }
    }
}
