/*
 * Renders line geometries into a GDI+ GraphicsPath in device coordinates. Each drawPolyline
 * overload breaks its geometry down to LineString and Arc parts. LineString coordinates are read
 * from their raw byte buffer, while arcs are either flattened by GDI+ or stroked by ArcMath, and
 * both routes end in a drawOpenGraphicsPath overload. That method transforms each point with
 * _transfMatrix, clips each segment to map.extent, drops repeated points and appends the surviving
 * polyline to _gdiPluspath. Both overloads share the outPts scratch array, and _transfMatrix and
 * _gdiPluspath must hold objects before any drawing method runs, since they are dereferenced
 * without checks.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using Tordaria.Gis.Drawing.Common;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;
using Point = System.Drawing.Point;


namespace Tordaria.Gis.Drawing.GDIPlus
{
    public class GDIPlusRenderer : Renderer
    {
        /// <summary>
        /// Maps world coordinates to device pixels; transformPoint is called on it for every
        /// vertex.
        /// </summary>
        protected Matrix _transfMatrix;
        protected Graphics _outGraphic;

        /// <summary>
        /// Receives every clipped polyline through AddLines.
        /// </summary>
        protected GraphicsPath _gdiPluspath;
        /// <summary>
        /// Scratch array for clipped device points. Each call first resizes it and then trims it to
        /// the points it kept, so its contents only mean something within one call.
        /// </summary>
        private Point[] outPts = new Point[100000];

        public GDIPlusRenderer(GDIPlusMap map)
            : base(map)
        {
        }

        protected override PlanarMap mapMap
        {
            get
            {
                return this.map;
            }
            set
            {
                // The cast means assigning a PlanarMap that is not a GDIPlusMap throws
                // InvalidCastException.
                this.map = (GDIPlusMap)value;
            }
        }

        public new GDIPlusMap map
        {
            get
            {
                return (GDIPlusMap)base.map;
            }
            set
            {
                base.map = value;
            }
        }

        protected override Style mapStyle
        {
            get
            {
                return style;
            }
            set
            {
                style = (Style)value;
            }
        }

        public new Style style
        {
            get
            {
                return (Style)base.style;
            }
            set
            {
                base.style = value;
            }
        }

        public override void drawGeometry(System.Object geometry)
        {
        }

        private void drawPolyline(LineString geom)
        {
            // Passes the LineString's raw buffer, byte offset, point count and dimension straight
            // through; the coordinates are decoded in drawOpenGraphicsPath.
            drawOpenGraphicsPath(geom.coordList.getBuffer(), geom.coordList.position, geom.coordList.Count, geom.coordList.dimension);
        }

        private void drawPolyline(Gis.Geometry.Path geom)
        {
            foreach (GeometryBase p in geom)
            {
                // Exact type comparison: subclasses of LineString or Arc, and any other part
                // types, are skipped rather than drawn.
                if (p.GetType() == typeof(LineString))
                    drawOpenGraphicsPath(((LineString)p).coordList.getBuffer(), ((LineString)p).coordList.position, ((LineString)p).coordList.Count, ((LineString)p).coordList.dimension);
                else if (p.GetType() == typeof(Arc))
                    drawPolyline((Arc)p);
            }
        }

        private void drawPolyline(Arc geom)
        {
            // Chooses the drawing route by whether the diameter survives a float round trip:
            // radius 5 gives 10, which is exact, so GDI+ flattens the arc; radius 0.1 gives 0.2,
            // which float can't hold exactly, so ArcMath strokes it instead.
            double rh = (float)(geom.radius * 2);
            if (rh != geom.radius * 2)
            {
                drawPolyline(ArcMath.getStrokedArc(geom));
            }
            else
            {
                // The flattened points are still in map coordinates; drawOpenGraphicsPath applies
                // the transform.
                PointF[] gdiPlusPoints = gdiPlusStrokeArc(geom);
                drawOpenGraphicsPath(gdiPlusPoints, 0, gdiPlusPoints.Length);
            }
        }

        private void drawPolyline(MultiLine geom)
        {
            foreach (GeometryBase p in geom)
            {
                // Unlike Path, MultiLine parts may also be Path, which recurse into that overload.
                if (p.GetType() == typeof(LineString))
                    drawOpenGraphicsPath(((LineString)p).coordList.getBuffer(), ((LineString)p).coordList.position, ((LineString)p).coordList.Count, ((LineString)p).coordList.dimension);
                else if (p.GetType() == typeof(Arc))
                    drawPolyline((Arc)p);
                else if (p.GetType() == typeof(Gis.Geometry.Path))
                    drawPolyline((Gis.Geometry.Path)p);
            }
        }


        /// <summary>
        /// Reads numPoints coordinates from buffer starting at byte offset start, each as X then Y
        /// doubles, plus a skipped third double when dim is Three; BinaryReader decodes them
        /// little-endian.
        /// </summary>
        private void drawOpenGraphicsPath(System.Byte[] buffer, int start, int numPoints, Dimension dim)
        {
            // The first point is read before the loop, so the loop covers the remaining numPoints
            // - 1 segments.
            int stop = numPoints - 1;
            Point outPt1 = new Point();
            Point outPt2 = new Point();
            Point[] outLinePts;

            PointD inPt = new PointD();
            int lastPoint = - 1 ;
            // Sizes the scratch buffer to numPoints. The extent clip can return more points than
            // it was given, so the buffer grows when it fills.
            Array.Resize(ref outPts, numPoints );

            MemoryStream buffStream = new MemoryStream(buffer);
            buffStream.Position = start;
            BinaryReader buffReader = new BinaryReader(buffStream);

            inPt.X = buffReader.ReadDouble();
            inPt.Y = buffReader.ReadDouble();
            if (dim == Dimension.Three)
                buffReader.ReadDouble();
            outPt1 = _transfMatrix.transformPoint(inPt);

            for (int i = 0; i < stop; i++)
            {
                inPt.X = buffReader.ReadDouble();
                inPt.Y = buffReader.ReadDouble();
                if (dim == Dimension.Three)
                    buffReader.ReadDouble();


                outPt2 = _transfMatrix.transformPoint(inPt);
                // Segments whose two ends land on the same pixel are not clipped or added.
                if (outPt1 != outPt2)
                {
                    // lineIntersect gives the part of the segment inside the map extent; null is
                    // treated as nothing to draw, and returned points are appended in order.
                    outLinePts = map.extent.lineIntersect(outPt1, outPt2);
                    if (outLinePts != null)
                    {
                        foreach (Point tmp in outLinePts)
                        {
                            if (lastPoint == - 1)
                            {
                                outPts[0] = tmp;
                                lastPoint = 0;
                            }
                            else
                            {
                                // A point equal to the last stored one is dropped, so the shared
                                // end of consecutive segments appears once: segments A-B and B-C
                                // give A, B, C, not A, B, B, C.
                                if (tmp != outPts[lastPoint])
                                {
                                    if (lastPoint + 1 >= outPts.Length)
                                        Array.Resize(ref outPts, outPts.Length * 2);
                                    outPts[++lastPoint] = tmp;
                                }
                            }
                        }
                    }
                }
                outPt1 = outPt2;
            }
            // One surviving point is not a line, so only polylines with at least two points reach
            // the path.
            if (lastPoint > 0)
            {
                // Trims the array so AddLines gets exactly the kept points and no leftover slots.
                Array.Resize(ref outPts, lastPoint + 1);
                _gdiPluspath.AddLines(outPts);
            }
        }

        #region Gestione Render delle linee

        /// <summary>
        /// Applies the same clipping and de-duplication as the byte overload to flattened arc
        /// points, reading numPoints entries from index start; unlike that overload, it calls
        /// lineIntersect even when both ends map to one pixel.
        /// </summary>
        private void drawOpenGraphicsPath(System.Drawing.PointF[] points, int start, int numPoints)
        {

            Point outPt1 = new Point();
            Point outPt2 = new Point();
            Point[] outLinePts;
            int lastPoint = - 1;
            // The loop bound is start plus numPoints, so it transforms every point up to the last.
            int stop = start + numPoints;

            Array.Resize(ref outPts, numPoints);
            outPt1 = _transfMatrix.transformPoint(points[start]);
            for (int i = start + 1 ; i < stop; i ++ )
            {
                outPt2 = _transfMatrix.transformPoint(points[i]);
                outLinePts = map.extent.lineIntersect(outPt1, outPt2);
                if (outLinePts != null)
                {
                    foreach (Point tmp in outLinePts)
                    {
                        if (lastPoint == - 1)
                        {
                            outPts[0] = tmp;
                            lastPoint = 0;
                        }
                        else
                        {
                            if (tmp != outPts[lastPoint])
                            {
                                if (lastPoint + 1 >= outPts.Length)
                                    Array.Resize(ref outPts, outPts.Length * 2);
                                outPts[++lastPoint] = tmp;
                            }
                        }
                    }
                }
                outPt1 = outPt2;
            }
            if (lastPoint > 0)
            {
                Array.Resize(ref outPts, lastPoint + 1);
                _gdiPluspath.AddLines(outPts);
            }
        }

        /// <summary>
        /// Builds the arc on the circle's bounding square, whose corner is the center minus the
        /// radius and whose side is twice the radius, and returns the flattened points in map
        /// coordinates.
        /// </summary>
        private PointF[] gdiPlusStrokeArc(Arc geom)
        {
            GraphicsPath gp = new GraphicsPath();

            ReadonlyCoordinate center = geom.centerPoint;
            double radius = geom.radius;
            // Start and end angles are measured around the center; the sweep passed to AddArc is
            // their difference after the direction adjustment below.
            float startAngle = (float)ArcMath.GetAngleByVector(geom.coordList.startPoint.X - geom.centerPoint.X,
                geom.coordList.startPoint.Y - geom.centerPoint.Y);
            float endAngle = (float)ArcMath.GetAngleByVector(geom.coordList.endPoint.X - geom.centerPoint.X,
                geom.coordList.endPoint.Y - geom.centerPoint.Y);

            // AddArc sweeps counter-clockwise (map coordinates) by a positive angle and clockwise by a
            // negative one; e.g. start 270, end 30 becomes end 390, sweep 120.
            if (geom.normalVector.K < 0)
            {
                if (endAngle - startAngle > 0)
                    endAngle -= 360f;
            }
            else if (endAngle - startAngle < 0)
            {
                endAngle += 360f;
            }
            gp.AddArc((float)(center.X - radius), (float)(center.Y - radius), (float)(radius + radius), (float)(radius + radius), startAngle, endAngle - startAngle);
            // Flatten replaces the curve with straight segments, so PathPoints is a polyline that
            // drawOpenGraphicsPath can clip.
            gp.Flatten();
            return gp.PathPoints;
        }

        #endregion
    }   
}
