/*
 * Clips polylines stored as packed doubles to the rectangle xleft..xright, ybottom..ytop in map
 * pixel space and gathers the resulting vertices in outPts, with _PointIndex as the count.
 * geometryToPoints classifies each end of a segment with getPointIntesectMask. It then appends
 * inside points, passes crossing segments to the Liang–Barsky routine clipEdge2d, or adds boundary
 * corners through computeEdgePoints and computeCrossCornerPoints. All appends go through
 * addPointToArray. _PointIndex is never reset here, so points from successive calls run together
 * unless resetPointArray is called between polylines.
 */
using System;
using System.IO;
using Tordaria.Gis.Geometry.PlanarBase;
using Tordaria.Gis.Geometry.GeometryUtils;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.RenderingServices.PlanarBase;
using System.Drawing;
using Tordaria.Gis.DataServices.Storage;
using System.Drawing.Imaging;
using Tordaria.Gis.DataServices.Metadata;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public abstract class EdgeGeomGridRenderer : BitmapMapRendererBase
    {
        /// <summary>
        /// Only the first _PointIndex entries are valid; the array grows when it fills.
        /// </summary>
        protected Point[] outPts;        
        protected Pen _outpen;
        protected int _PointIndex;
        /// <summary>
        /// Set only when a segment lies inside or clips successfully; adding corners alone leaves
        /// it false.
        /// </summary>
        protected bool hasOutput = false;

        protected EdgeGeomGridRenderer() : base()
        {
            outPts = new Point[100000];
        }

        protected EdgeGeomGridRenderer(BitmapMap map, RenderStyle s) : base(map, s)
        {
            outPts = new Point[100000];
        }

        /// <summary>
        /// Reads numPoints vertices from buffer starting at byte offset start, each stored as X
        /// then Y doubles, with a third double skipped for XYZ, so three XYZ vertices span 72
        /// bytes; the return value tells whether any segment reached the rectangle.
        /// </summary>
        protected bool geometryToPoints(byte[] buffer, int start, int numPoints, Dimension dim)
        {
            int i, ims, ime;
            Point p1, p2;
            MemoryStream ms;
            BinaryReader br;
            // The first vertex is read before the loop, so the loop covers numPoints - 1 segments.
            int num = numPoints - 1;

            hasOutput = false;

            // Makes room for one point per vertex; clipping can add more, and addPointToArray
            // grows the array further when it does.
            if (!(_PointIndex + numPoints <= outPts.Length))
                Array.Resize<Point>(ref outPts, (_PointIndex + numPoints));

            ms = new MemoryStream(buffer);
            ms.Position = start;

            br = new BinaryReader(ms);

            p1 = ((BitmapMap)_map).RenderTransform.ProjectionToMap(br.ReadDouble(), br.ReadDouble());
            if (dim == Dimension.XYZ) br.ReadDouble();

            for (i = 0; i < num; i++)
            {
                p2 = ((BitmapMap)_map).RenderTransform.ProjectionToMap(br.ReadDouble(), br.ReadDouble());
                if (dim == Dimension.XYZ) br.ReadDouble();

                if (p1 != p2)
                {
                    ims = getPointIntesectMask(p1);
                    ime = getPointIntesectMask(p2);
                    if ((ims | ime) == 0)
                    { //both inside region => add point to polyline
                        // The start point is written only into an empty array; otherwise it is
                        // already the end of the previous segment.
                        if (_PointIndex == 0) addPointToArray(p1.X, p1.Y);
                        addPointToArray(p2.X, p2.Y);
                        hasOutput = true;
                    }
                    else if ((ims & ime) != 0 && ims != ime)
                    { //both is on boundary => add boundary points to polyline
                        // Both ends lie beyond a common side, so the segment stays outside and
                        // only the corners between their regions are added; for example, masks 2
                        // (LEFT) and 10 (LEFT, BOTTOM) add (xleft, ybottom).
                        computeEdgePoints(ims, ime);
                    }
                    else if (ims != ime && (ims & ime) == 0)
                    { // one inside and one outside
                        // The masks differ and share no side, so a real clip is tried first; if
                        // the segment misses the rectangle, the outline is routed around the
                        // corners it passes instead.
                        if (clipEdge2d(ims, (int)p1.X, (int)p1.Y, (int)p2.X, (int)p2.Y)) hasOutput = true;
                        else computeCrossCornerPoints(ims, ime);
                        //drawing from inside point to boundary plus boundary corner points
                    }
                }

                p1 = p2; //next point
            }
            return hasOutput;
        }

        /// <summary>
        /// Each cliptest narrows the parameter range [u1, u2] along the segment against one side,
        /// treating ybottom as the lower and ytop as the upper y bound. Example with bounds 0..100:
        /// the segment (50,50) to (150,50) with an inside start keeps u1 = 0 and sets u2 = 0.5. It
        /// appends (50,50) if the array is empty, then (100,50).
        /// </summary>
        protected bool clipEdge2d(int startPtMask, int x1, int y1, int x2, int y2)
        {
            double u1 = 0, u2 = 1;
            int dy, dx = x2 - x1;

            // clip to inside x range
            if (cliptest(-dx, x1 - xleft, ref u1, ref u2))
                if (cliptest(dx, xright - x1, ref u1, ref u2))
                {
                    dy = y2 - y1;

                    // clip to inside y range
                    if (cliptest(-dy, y1 - ybottom, ref u1, ref u2))
                        if (cliptest(dy, ytop - y1, ref u1, ref u2))
                        {
                            //VISIBLE
                            //PARTIALLY VISIBLE [u1,u2]
                            if (startPtMask == 0 && _PointIndex == 0) addPointToArray(x1, y1);
                            // The int casts truncate, so a clipped point can sit up to a pixel
                            // away from the exact crossing.
                            if (u1 > 0)
                            {
                                // if u1 > 0, new first point is at "entering" clip boundary
                                addPointToArray(x1 + (int)(u1 * dx), y1 + (int)(u1 * dy));
                            }
                            // An inside end (u2 = 1) is appended only after an outside start;
                            // geometryToPoints never passes two inside ends here.
                            if (u2 < 1)
                            {
                                // second point is at "leaving" clip boundary
                                addPointToArray(x1 + (int)(u2 * dx), y1 + (int)(u2 * dy));
                            }
                            else
                            {
                                //if original end point (u2 = 1) is already inside, keep the original end point
                                if (startPtMask != 0) addPointToArray(x2, y2);
                            }


                            return true;
                        }
                }

            return false;
        }

        /// <summary>
        /// q is the distance from the start to one boundary and p the signed step toward its
        /// outside: p &lt; 0 (entering) may raise u1, p &gt; 0 (leaving) may lower u2, and p = 0
        /// (parallel) is rejected only when q &lt; 0; the result is false once the range would
        /// empty.
        /// </summary>
        private static bool cliptest(int p, int q, ref double u1, ref double u2)
        {
            double r = 0;
            Boolean result = true;

            if (p < 0)
            {
                r = (q * 1.0) / (p * 1.0);
                if (r > u2) result = false;
                else if (r > u1) u1 = r;
            }
            else if (p > 0)
            {
                r = (q * 1.0) / (p * 1.0);
                if (r < u1) result = false;
                else if (r < u2) u2 = r;
            }
            else
            {
                if (q < 0) result = false;
            }
            return result;
        }

        /// <summary>
        /// The union of the masks picks the corners, and two-corner cases are added in a fixed
        /// order whatever the direction of travel; any union not listed, such as a single side,
        /// throws NotImplementedException.
        /// </summary>
        protected void computeEdgePoints(int ims, int ime)
        {
            if ((ims & ime) == 0) return;

            switch (ims | ime)
            {
                case 10: //LEFT, BOTTOM
                    addPointToArray(xleft, ybottom);
                    break;
                case 6: //LEFT, TOP
                    addPointToArray(xleft, ytop);
                    break;
                case 5: //RIGHT, TOP
                    addPointToArray(xright, ytop);
                    break;
                case 9: //RIGHT, BOTTOM
                    addPointToArray(xright, ybottom);
                    break;
                case 13: //RIGHT, TOP, BOTTOM
                    addPointToArray(xright, ybottom);
                    addPointToArray(xright, ytop);
                    break;
                case 14: //LEFT, TOP, BOTTOM
                    addPointToArray(xleft, ytop);
                    addPointToArray(xleft, ybottom);
                    break;
                case 11: //LEFT, RIGHT, BOTTOM
                    addPointToArray(xleft, ybottom);
                    addPointToArray(xright, ybottom);
                    break;
                case 7: //LEFT, RIGHT, TOP
                    addPointToArray(xleft, ytop);
                    addPointToArray(xright, ytop);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Handles disjoint masks passing one or two corners; a corner-to-corner (15) segment
        /// throws.
        /// </summary>
        protected void computeCrossCornerPoints(int ims, int ime)
        {
            // In the two-corner cases the bits of ims set the order so the corners follow the
            // direction of travel; in case 7, a start with the LEFT bit (2) gets (xleft, ytop)
            // before (xright, ytop).
            if (ims == ime || (ims & ime) != 0) return;

            switch (ims | ime)
            {
                case 5:
                    addPointToArray(xright, ytop);
                    break;
                case 9:
                    addPointToArray(xright, ybottom);
                    break;
                case 6:
                    addPointToArray(xleft, ytop);
                    break;
                case 10:
                    addPointToArray(xleft, ybottom);
                    break;
                case 7:
                    if ((ims & 2) != 0) { addPointToArray(xleft, ytop); addPointToArray(xright, ytop); }
                    else { addPointToArray(xright, ytop); addPointToArray(xleft, ytop); }
                    break;
                case 11:
                    if ((ims & 2) != 0) { addPointToArray(xleft, ybottom); addPointToArray(xright, ybottom); }
                    else { addPointToArray(xright, ybottom); addPointToArray(xleft, ybottom); }
                    break;
                case 13:
                    if ((ims & 8) != 0) { addPointToArray(xright, ybottom); addPointToArray(xright, ytop); }
                    else { addPointToArray(xright, ytop); addPointToArray(xright, ybottom); }
                    break;
                case 14:
                    if ((ims & 8) != 0) { addPointToArray(xleft, ybottom); addPointToArray(xleft, ytop); }
                    else { addPointToArray(xleft, ytop); addPointToArray(xleft, ybottom); }
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        protected void addPointToArray(int x, int y)
        {
            // When full, the array grows by only four slots; a point equal to the last stored one
            // is dropped, so consecutive duplicates never appear.
            if (_PointIndex == outPts.Length) Array.Resize<Point>(ref outPts, outPts.Length + 4);

            if (_PointIndex > 0)
            {
                if (outPts[_PointIndex - 1].X != x || outPts[_PointIndex - 1].Y != y)
                    outPts[_PointIndex++] = new Point(x, y);
            }
            else outPts[_PointIndex++] = new Point(x, y);
        }

        protected void resetPointArray()
        {
            // Only rewinds the count; old entries remain and are overwritten by later appends.
            _PointIndex = 0;
        }
    }
}
