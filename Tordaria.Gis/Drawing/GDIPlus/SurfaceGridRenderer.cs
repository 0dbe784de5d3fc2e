/*
 * Fills and outlines area geometries clipped into the inherited outPts array. LineRing and
 * PathRing are drawn as one polygon each. A Polygon gathers its rings into a single GraphicsPath,
 * so all rings are filled together. Collections are walked recursively. The brush and pen come
 * from the style, either as fixed cached objects or, when the style has visual attributes, as new
 * objects computed per feature from the current data attribute values.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    public partial class SurfaceGridRenderer : EdgeGeomGridRenderer
    {
        protected SolidBrush _outFillBrush;

        public SurfaceGridRenderer()
            : base()
        {
        }


        public SurfaceGridRenderer(MemGridMap map, RenderStyle s)
            : base(map, s)
        {
        }       
        
        
        public override void PrepareToRender()
        {
            // No pen or brush is built here; preparePen and prepareBrush create them lazily on
            // first use.
            base.PrepareToRender();
        }

        public override DomainGeometryType RendererGeometryDomain
        {
            get { return DomainGeometryType.Surface; }
        }

        public override bool IsRenderable(GeometryBase geometry)
        {
            return true;
        }

        /// <summary>
        /// The main entry to render a geometry item in a serface way.
        /// </summary>
        /// <param name="geometry">The input geometry instance.</param>
        public override void RenderGeometry(GeometryBase geometry)
        {
            renderGeometry(_forwardTransform.Transform(geometry));
        }


        /// <summary>
        /// The inner processing entry to render a (transformed) geometry in a surface way.
        /// </summary>
        /// <param name="geometry">The input geometry instance.</param>
        protected void renderGeometry(GeometryBase geometry)
        {
            // Polygon and the ring types are tested before the GeometryCollection catch-all. A
            // MultiLine is walked too, but only its area members are drawn.
            if (geometry is Polygon)
            {
                renderPolygon((Polygon)geometry);
            }
            else if (geometry is LineRing)
            {
                renderRing((LineRing)geometry);
            }
            else if (geometry is PathRing)
            {
                renderPathRing((PathRing)geometry);
            }
            else if (geometry is MultiLine)
            {
                drawMultiArea((MultiLine)geometry);
            }
            else if (geometry is GeometryCollection)// MultiArea and the default case
            {
                drawMultiArea((GeometryCollection)geometry);
            }
        }


        private void renderRing(LineRing geom)
        {
            resetPointArray();
            if (geometryToPoints(geom.coordList.getBuffer(), geom.coordList.position, geom.coordList.Count, geom.coordList.dimension))
            {
                // Trimming guarantees at least three points, so a ring clipped down to one or two
                // pixels still yields a polygon.
                trimPointArrayForSurface();

                // Filling before outlining keeps the outline on top of the fill.
                _outGraphic.FillPolygon(prepareBrush(), outPts);
                _outGraphic.DrawPolygon(preparePen(), outPts);
            }
        }


        private void renderPathRing(PathRing geom)
        {
            // preparePathRingPoints resets and trims the array itself, so this method does
            // neither.
            if(preparePathRingPoints(geom))
            {
                trimPointArrayForSurface();
                _outGraphic.FillPolygon(prepareBrush(), outPts);
                _outGraphic.DrawPolygon(preparePen(), outPts);
            }
        }


        private bool prepareLineRing(LineRing g)
        {
            resetPointArray();
            if (geometryToPoints(g.coordList.getBuffer(), g.coordList.position, g.coordList.Count, g.coordList.dimension))
            {
                trimPointArrayForSurface();
                return true;
            }
            return false;
        }


        private bool preparePathRingPoints(PathRing geom)
        {
            bool hasOutput = false;
            resetPointArray();
            // All parts of the ring append into one point list, so the ring closes over its lines
            // and stroked arcs together.
            foreach (GeometryBase gc in (GeometryCollection)geom)
            {
                if (gc is LineString)
                {
                    hasOutput |= geometryToPoints(((LineString)gc).coordList.getBuffer(), ((LineString)gc).coordList.position, ((LineString)gc).coordList.Count, ((LineString)gc).coordList.dimension);
                }
                else if (gc is Arc)
                {
                    LineString strokedArc = ArcMath.getStrokedArc((Arc)gc);
                    hasOutput |= geometryToPoints(strokedArc.coordList.getBuffer(), strokedArc.coordList.position, strokedArc.coordList.Count, strokedArc.coordList.dimension);
                }
            }
            if (hasOutput)
            {
                trimPointArrayForSurface();
                return true;
            }
            return false;
        }


        private void renderPolygon(Polygon geom)
        {
            bool flagFirst = false;
            bool flagLink = false;
            GraphicsPath path = new GraphicsPath();
            // Each ring is clipped into the shared array and added to the path at once. This order
            // matters because the next ring's prepare call resets and overwrites outPts.
            // GraphicsPath fills in alternate mode by default, so an inner ring inside an outer
            // one shows as a hole.
            foreach (GeometryBase gc in (GeometryCollection)geom)
            {
                if (gc is LineRing)
                {
                    flagFirst = prepareLineRing((LineRing)gc);
                }
                else if (gc is PathRing)
                {
                    flagFirst = preparePathRingPoints((PathRing)gc);
                }

                if (flagFirst)
                {
                    path.AddPolygon(outPts);
                    flagLink = true;
                }
            }
            // flagLink is true once any ring produced points, so a polygon wholly outside the
            // window draws nothing.
            if (flagLink)
            {
                _outGraphic.FillPath(prepareBrush(), path);
                _outGraphic.DrawPath(preparePen(), path);
            }
        }


        private void drawMultiArea(MultiLine geom)
        {
            foreach (GeometryBase gc in geom)
            {
                renderGeometry(gc);
            }
        }        
        
        private void drawMultiArea(GeometryCollection geom)
        {
            foreach (GeometryBase gc in geom)
            {
                renderGeometry(gc);
            }
        }
        
        protected void trimPointArrayForSurface()
        {
            if (_PointIndex == 1)
            {
                // One point becomes a three-point closed shape, for example (5, 5) to (5, 5), (6,
                // 5), (5, 5). Two points get the first point appended, for example (1, 1), (4, 1),
                // (1, 1).
                addPointToArray(outPts[0].X + 1, outPts[0].Y);
                addPointToArray(outPts[0].X, outPts[0].Y);
            }
            else if (_PointIndex == 2)
            {
                addPointToArray(outPts[0].X, outPts[0].Y);
            }
            if (outPts.Length > _PointIndex)
            {
                Array.Resize(ref outPts, _PointIndex);
            }
        }


        protected Pen preparePen()
        {
            // With visual attributes, a new Pen is built on every call from per-feature values.
            // Otherwise one pen is created on first use and reused for all later features.
            if (_style.HasVisualAttributes)
            {
                Color c;
                Int32 l;
                if (_style.Components["Color"] is SmartStyleComponent)
                {
                    // A smart component maps the feature's value of the attribute named by
                    // SourceAttributeName. For example, a ColorByCategory whose Definitions map
                    // "forest" to Green gives Green for a feature whose value is "forest" and
                    // Transparent for a value it does not define.
                    c = (Color)((SmartStyleComponent)_style["Color"]).GetComponentByValue(_dataVisualAttributes[((SmartStyleComponent)_style["Color"]).SourceAttributeName]);
                }
                else
                {
                    c = (Color)_style.Components["Color"];
                }
                
                if (_style.Components["LineWidth"] is SmartStyleComponent)
                {
                    // The component's result must be a boxed Int32, or the cast throws.
                    l = (Int32)((SmartStyleComponent)_style["LineWidth"]).GetComponentByValue(_dataVisualAttributes[((SmartStyleComponent)_style["LineWidth"]).SourceAttributeName]);
                }
                else
                {
                    l = (Int32)_style.Components["LineWidth"];
                }

                return new Pen(c, l);
            }
            else if (_outpen == null)
            {
                _outpen = new Pen((Color)_style["Color"], (Int32)_style["LineWidth"]);
            }
            return _outpen;
        }


        protected Brush prepareBrush()
        {
            if (_style.HasVisualAttributes)
            {
                Color c;
                if (_style["FillColor"] is SmartStyleComponent)
                {
                    c = (Color)((SmartStyleComponent)_style["FillColor"]).GetComponentByValue(_dataVisualAttributes[((SmartStyleComponent)_style["FillColor"]).SourceAttributeName]);
                }
                else
                {
                    c = (Color)_style["FillColor"];
                }
                
                // As with preparePen, the per-feature path creates a new brush on every call,
                // while the fixed path caches one in _outFillBrush.
                return new SolidBrush(c);
            }
            else if (_outFillBrush == null)
            {
                _outFillBrush = new SolidBrush((Color)_style["FillColor"]);
            }
            return _outFillBrush;
        }


    }
}
