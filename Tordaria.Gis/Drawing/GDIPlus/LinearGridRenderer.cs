/*
 * Draws line geometries by clipping them into the inherited outPts array and passing that array to
 * Graphics.DrawLines with a pen built in PrepareToRender from the style's Color and LineWidth
 * entries. RenderGeometry applies the forward transform once and then dispatches by type. A
 * LineString or a stroked Arc becomes one polyline, a Path joins all its parts into one polyline,
 * and MultiLine and other collections are walked recursively. Each figure starts with
 * resetPointArray and is drawn only when geometryToPoints reports output, after
 * trimPointArrayForCurve sizes the array to the valid points.
 */
using System;
using System.Drawing;
using System.IO;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;
using Tordaria.Gis.RenderingServices.PlanarBase;
using System.Drawing.Drawing2D;
using Path = Tordaria.Gis.Geometry.Path;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    public class LinearGridRenderer : EdgeGeomGridRenderer
    {
        private PointF[] gdiPlusStrokeArc(Arc geom)
        {
            GraphicsPath path = new GraphicsPath();
            ReadonlyCoordinate center = geom.centerPoint;
            Double radius = geom.radius;
            Single rbeg = (Single)ArcMath.GetAngleByVector(geom.coordList.startPoint.X - geom.centerPoint.X, geom.coordList.startPoint.Y - geom.centerPoint.Y);
            Single rend = (Single)ArcMath.GetAngleByVector(geom.coordList.endPoint.X - geom.centerPoint.X, geom.coordList.endPoint.Y - geom.centerPoint.Y);
            // Swapping keeps the sweep rend - rbeg non-negative, so AddArc always runs from the
            // smaller angle to the larger.
            if (rend - rbeg < 0) // switch the two angles
            {
                Single temp = rend;
                rend = rbeg;
                rbeg = temp;
            }
            path.AddArc((Single)(center.X - radius), (Single)(center.Y - radius), (Single)(radius + radius), (Single)(radius + radius), rbeg, rend-rbeg);
            // Flatten replaces the curve with line segments, so PathPoints returns plain points.
            path.Flatten();
			return path.PathPoints;
        }


        public LinearGridRenderer(MemGridMap map, RenderStyle s)
            : base(map, s)
        {

        }


        public override void PrepareToRender()
        {
            base.PrepareToRender();
            
            // Color is read as an Int32 ARGB value and LineWidth as an Int32. A style entry of
            // another type makes these casts throw InvalidCastException.
            _outpen = new Pen(Color.FromArgb((Int32)_style["Color"]), (Int32)_style["LineWidth"]);
        }

        public override DomainGeometryType RendererGeometryDomain
        {
            get { return DomainGeometryType.Line; }
        }

        public override bool IsRenderable(GeometryBase geometry)
        {
            // Any geometry is accepted here; renderGeometry simply skips types it has no branch
            // for.
            return true;
        }

        /// <summary>
        /// The main entry to render a geometry item in a linear way.
        /// </summary>
        /// <param name="geometry">The input geometry instance.</param>
        public override void RenderGeometry(GeometryBase geometry)
        {
            renderGeometry(_forwardTransform.Transform(geometry));
        }

        /// <summary>
        /// The inner processing entry to render a (transformed) geometry in a linear way.
        /// </summary>
        /// <param name="geometry">The input geometry instance.</param>
        protected void renderGeometry(GeometryBase geometry)
        {
            // The specific types are tested before the GeometryCollection catch-all. A Path is
            // also walked as a GeometryCollection, so testing it first makes its parts join into
            // one line instead of being drawn separately.
            if (geometry is LineString)
            {
                renderPolyline((LineString)geometry);
            }
            else if (geometry is Path)
            {
                renderPath((Path)geometry);
            }
            else if (geometry is Arc)
            {
                renderArc((Arc)geometry);
            }
            else if (geometry is MultiLine)
            {
                foreach (GeometryBase gb in (MultiLine)geometry)
                {
                    renderGeometry(gb);
                }
            }
            else if (geometry is GeometryCollection)// The default case
            {
                foreach (GeometryBase gb in (GeometryCollection)geometry)
                {
                    renderGeometry(gb);
                }
            }
        }

        /// <summary>
        /// Render a polyline (LineString) style geometry in a linear way.
        /// </summary>
        /// <param name="geom">The input geometry instance.</param>
        private void renderPolyline(LineString geom)
        {
            resetPointArray();
            // geometryToPoints returns false when no segment reaches the window, and nothing is
            // drawn then.
            if (geometryToPoints(geom.coordList.getBuffer(), geom.coordList.position, geom.coordList.Count, geom.coordList.dimension))
            {
                // Needed because DrawLines takes the whole array, which may be longer than
                // _PointIndex.
                trimPointArrayForCurve();
                _outGraphic.DrawLines(_outpen, outPts);
            }
        }


        private void renderPath(Tordaria.Gis.Geometry.Path geom)
        {
            Boolean hasOutput = false;
            // A single reset for the whole path lets each part append to the points of the
            // previous one, so the parts form one continuous line.
            resetPointArray();
            foreach (GeometryBase gc in (GeometryCollection)geom)
            {
                if (gc is LineString)
                {
                    hasOutput |=geometryToPoints(((LineString)gc).coordList.getBuffer(), ((LineString)gc).coordList.position, ((LineString)gc).coordList.Count, ((LineString)gc).coordList.dimension);
                }
                else if (gc is Arc)
                {
                    // Arcs are turned into line strings by ArcMath.getStrokedArc before clipping,
                    // because geometryToPoints only reads straight vertices.
                    LineString strokedArc = ArcMath.getStrokedArc((Arc)gc);
                    hasOutput |= geometryToPoints(strokedArc.coordList.getBuffer(), strokedArc.coordList.position, strokedArc.coordList.Count, strokedArc.coordList.dimension);
                }
            }

            if (hasOutput)
            {
                trimPointArrayForCurve();
                _outGraphic.DrawLines(_outpen, outPts);
            }
        }


        private void renderArc(Arc geom)
        {
            resetPointArray();
            LineString strokedArc = ArcMath.getStrokedArc(geom);
            if (geometryToPoints(strokedArc.coordList.getBuffer(), strokedArc.coordList.position, strokedArc.coordList.Count, strokedArc.coordList.dimension))
            {
                trimPointArrayForCurve();
                _outGraphic.DrawLines(_outpen, outPts);
            }
        }


        private void drawMultiLine(MultiLine geom)
        {
            foreach (GeometryBase gc in geom)
            {
                _PointIndex = 0;
                renderGeometry(gc);
            }
        }        
        
        private void drawMultiLine(GeometryCollection geom)
        {
            foreach (GeometryBase gc in geom)
            {
                renderGeometry(gc);
            }
        }
        
        protected void trimPointArrayForCurve()
        {
            // A single clipped point gets a partner one pixel to the right, so DrawLines has a
            // segment to draw. For example, (5, 5) becomes (5, 5), (6, 5).
            if (_PointIndex == 1)
            {
                addPointToArray(outPts[0].X + 1, outPts[0].Y);
            }
            if (outPts.Length > _PointIndex)
            {
                // Shrinking the array to _PointIndex makes the array DrawLines receives hold only
                // the points written for this figure.
                Array.Resize(ref outPts, _PointIndex);
            }
        }
    }
}
