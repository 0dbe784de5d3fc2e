using System;
using System.Drawing;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Point = System.Drawing.Point;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    public partial class LabelGridRenderer : GridMapRenderer
    {
        protected Font _outFont;
        protected SolidBrush _outBrush;

        public LabelGridRenderer(MemGridMap map, RenderStyle s) : base(map, s) { }


        public override void PrepareToRender()
        {
            base.PrepareToRender();
            _outFont = new Font((String)_style["FontFamilyName"], Convert.ToSingle(_style["FontSize"]), (FontStyle)_style["FontStyle"], 
                (GraphicsUnit)_style["GraphicsUnit"]);
            
            _outBrush = new SolidBrush((Color)_style["FontColor"]);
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
        /// The inner processing entry to render a (transformed) geometry in a label way: labels
        /// are drawn, collections are walked, other geometries are skipped.
        /// </summary>
        /// <param name="geometry">The input geometry instance.</param>
        protected void renderGeometry(GeometryBase geometry)
        {
            if (geometry is Tordaria.Gis.Geometry.Label)
            {
                renderLabel((Tordaria.Gis.Geometry.Label)geometry);
            }
            else if (geometry is GeometryCollection)
            {
                foreach (GeometryBase gb in (GeometryCollection)geometry)
                {
                    renderGeometry(gb);
                }
            }
        }


        /// <summary>
        /// The inner processing entry to render a (transformed) Label in a label way.
        /// </summary>
        /// <param name="lb">The input label instance.</param>
        protected virtual void renderLabel(Label lb)
        {
            // Labels whose anchor is outside the clip window are not drawn, even if their text
            // would reach into view.
            Point pt = ((MemGridMap)_map).RenderTransform.ProjectionToMap(lb.Origin[0].X, lb.Origin[0].Y);
            if (getPointIntesectMask(pt) == 0)
            {
                SizeF ms = _outGraphic.MeasureString(lb.Text, _outFont);
                switch (lb.TextAlignment)
                {
                    case Tordaria.Gis.Geometry.Label.TextAlignmentType.CenterLeft:
                        // For left alignment the anchor moves right by half the measured width and
                        // up by half the height; other alignments except CenterCenter throw.
                        pt.X = pt.X + (Int32)ms.Width/2;
                        pt.Y = pt.Y - (Int32)ms.Height/2;
                        break;
                    
                    case Tordaria.Gis.Geometry.Label.TextAlignmentType.CenterCenter:
                        break;

                    default:
                        throw new System.NotImplementedException();
                }
                // The graphics origin moves to pt and the text turns about it, so the text is drawn
                // at the new origin.
                _outGraphic.TranslateTransform(pt.X, pt.Y);
                _outGraphic.RotateTransform((Single)lb.Rotation);
                _outGraphic.DrawString(lb.Text, _outFont, _outBrush, 0, 0);
                // Clears the rotation so later drawing on the shared Graphics is not affected.
                _outGraphic.ResetTransform();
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

        /// <summary>
        /// Only Label geometries are accepted.
        /// </summary>
        public override bool IsRenderable(GeometryBase geometry)
        {
            if (geometry is Tordaria.Gis.Geometry.Label)
            {
                return true;
            }
            else
            {
                return false;
            }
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
                this.Style = value;
            }
        }

        /// <summary>
        /// Gets or sets a renderreing style instance used by this renderer.
        /// </summary>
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
