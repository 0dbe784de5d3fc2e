/*
 * Turns a packed run of double coordinates into pixel points and clips them against the rectangle
 * xleft, xright, ybottom, ytop. The result is collected in the shared outPts array, which
 * subclasses hand to GDI+. geometryToPoints projects each point through the map's RenderTransform
 * and classifies both ends of every segment with getPointIntesectMask. It then keeps the segment
 * whole, clips it with clipEdge2d and cliptest, or adds window corners through computeEdgePoints
 * and computeCrossCornerPoints. All output goes through addPointToArray. geometryToPoints appends
 * to what is already stored, so callers call resetPointArray before starting a new figure.
 */
using System;
using System.Drawing;
using System.IO;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Utils;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Point = System.Drawing.Point;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public abstract class EdgeGeomGridRenderer : BitmapMapRendererBase
    {
        /// <summary>
        /// Only the first _PointIndex entries are valid. The array grows on demand and subclasses
        /// may shrink it to exactly _PointIndex before drawing, so its length is not a point count.
        /// </summary>
        protected Point[] outPts;

        protected Pen _outpen;

        /// <summary>
        /// Count of valid points in outPts and the slot the next point is written to.
        /// </summary>
        protected Int32 _PointIndex;
        /// <summary>
        /// Result of the latest geometryToPoints call. Corner points added for segments outside the
        /// window do not set it.
        /// </summary>
        protected Boolean hasOutput;

        protected EdgeGeomGridRenderer()
            : base()
        {
            outPts = new Point[100000];
        }


        protected EdgeGeomGridRenderer(BitmapMap map, RenderStyle s)
            : base(map, s)
        {
            outPts = new Point[100000];
        }


        /// <summary>
        /// Computes the rendering coordinates from the byte stream and store into the single list.
        /// </summary>
        /// <param name="buffer">The byte stream.</param>
        /// <param name="start">The zero-based byte offset in buffer at winch to begin computing.</param>
        /// <param name="numPoints">The total points to be converted.</param>
        /// <param name="dim">Dimension of the coordinates.</param>
        /// <returns>True if the buffer has a common edge between the input buffer (bounding box) and this planar renderer's render area(bounding box). False otherwise.</returns>
        protected Boolean geometryToPoints(Byte[] buffer, Int32 start, Int32 numPoints, Dimension dim)
        {
            Point _renderPoint, _lastRenderPoint;

            // One point is read before the loop, and each pass reads one more point and handles
            // the segment from the previous point to it.
            Int32 numLoop = numPoints - 1;
            Int32 _pntMaskFrom, _pntMaskTo;

            hasOutput = false;
            #region Initialize Array if necessary
            // Pre-grows the array by the worst case of one point per input point. addPointToArray
            // still grows it further, because clipping can emit two or more points for a single
            // segment.
            if (_PointIndex +numPoints > outPts.Length)
            {
                Array.Resize(ref outPts, _PointIndex+numPoints);
            }
            #endregion

            #region Read the first point from input stream
            // start is a byte offset. Each point is two doubles, X then Y, plus a skipped third
            // double when dim is Three.
            MemoryStream ms = new MemoryStream(buffer);
            ms.Position = start;
            BinaryReader br = new BinaryReader(ms);

            _renderPoint = ((BitmapMap)_map).RenderTransform.ProjectionToMap(br.ReadDouble(), br.ReadDouble());
            if (dim == Dimension.Three)
            {
                br.ReadDouble(); // ignore the third ordinate
            }
            #endregion

            #region Read the rest of points in a loop
            for (Int32 i = 0; i < numLoop; i++)
            {
                _lastRenderPoint = ((BitmapMap)_map).RenderTransform.ProjectionToMap(br.ReadDouble(), br.ReadDouble());
                if (dim == Dimension.Three)
                {
                    br.ReadDouble(); // ignore the third ordinate
                }
                
                #region Clip Transform
                // Segments whose ends round to the same pixel add nothing, but the current point
                // still advances at the end of the pass.
                if (_renderPoint != _lastRenderPoint)
                {
                    _pntMaskFrom = getPointIntesectMask(_renderPoint);
                    _pntMaskTo = getPointIntesectMask(_lastRenderPoint);

                    #region Line is inside Clipping area
                    // Both outcodes zero means both ends lie inside the window.
                    if ((_pntMaskFrom | _pntMaskTo) == 0) //trivially accept
                    {
                        // For the first accepted segment of an empty array the start point is
                        // stored too. Later segments add only their end, because their start is
                        // already the last stored point.
                        if (_PointIndex == 0)
                        {
                            addPointToArray(_renderPoint.X, _renderPoint.Y);
                        }

                        addPointToArray(_lastRenderPoint.X, _lastRenderPoint.Y);
                        hasOutput = true;
                    } 
                    #endregion
                    #region Line is outside Clipping area
                    else if ((_pntMaskFrom & _pntMaskTo) != 0 && _pntMaskFrom!=_pntMaskTo)
                    {
                        computeEdgePoints(_pntMaskFrom, _pntMaskTo);
                    } 
                    #endregion
                    #region Line may be crossing Clipping area
                    else if (_pntMaskFrom != _pntMaskTo && (_pntMaskFrom & _pntMaskTo) == 0)
                    {
                        if (clipEdge2d(_pntMaskFrom, _renderPoint.X, _renderPoint.Y, _lastRenderPoint.X, _lastRenderPoint.Y))
                        {
                            hasOutput = true;
                        }
                        else
                        {
                            computeCrossCornerPoints(_pntMaskFrom, _pntMaskTo);
                        }
                    } 
                    #endregion
                }
                #endregion

                _renderPoint = _lastRenderPoint;
            }
            #endregion

            return hasOutput;
        }


        /// <summary>
        /// Clip the input edge precisely.
        /// </summary>
        /// <param name="x1">The X-axis in map for the edge start point.</param>
        /// <param name="y1">The Y-axis in map for the edge start point.</param>
        /// <param name="x2">The X-axis in map for the edge end point.</param>
        /// <param name="y2">The Y-axis in map for the edge end point.</param>
        /// <param name="startPtMask">The pre-calculated intersection mask for the start point.</param>
        /// <returns>True if the edge is clipped. False otherwise.</returns>
        protected Boolean clipEdge2d(Int32 startPtMask, Int32 x1, Int32 y1, Int32 x2, Int32 y2)
        {
            // u1 and u2 bound the visible part of the segment as fractions of its length from (x1,
            // y1). Each of the four edge tests in turn can only narrow them or reject the segment.
            Double u1 = 0.0, u2 = 1.0; /* parameters of line */
            Int32 p;
            Int32 q;

            p = -(x2 - x1);
            q = x1 - xleft;

            if (cliptest(p, q, ref u1, ref u2))
            {
                p = (x2 - x1);
                q = xright - x1;

                if (cliptest(p, q, ref u1, ref u2))
                {
                    p = -(y2 - y1);
                    q = y1 - ybottom;

                    if (cliptest(p, q, ref u1, ref u2))
                    {
                        p = (y2 - y1);
                        q = ytop - y1;

                        if (cliptest(p, q, ref u1, ref u2))
                        {
                            // When the start is inside and nothing is stored yet, the start point
                            // begins the output.
                            if (startPtMask == 0 && _PointIndex == 0)
                            {
                                addPointToArray(x1, y1); 
                            }

                            // Example with window 0..100 on both axes and segment (-50, 50) to
                            // (50, 50): the left test sets u1 = 0.5, so (0, 50) is added. u2 stays
                            // 1 and the start is outside, so (50, 50) is added at 277.
                            if (u1 > 0.0)
                            {
                                addPointToArray(x1 + (Int32)(u1 * (x2 - x1)) , y1 + (Int32)(u1 * (y2 - y1)));
                            }

                            // u2 below 1 means the segment leaves the window, and the exit point
                            // is added. Otherwise the end is inside, and it is added only if the
                            // start was outside, because a segment with both ends inside never
                            // reaches here.
                            if (u2 < 1.0)
                            {
                                addPointToArray(x1 + (Int32)(u2 * (x2 - x1)) , y1 + (Int32)(u2 * (y2 - y1)));
                            }
                            else if (startPtMask != 0)
                            {
                                addPointToArray(x2 , y2);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Cyrus-Beck clip algorithm for edges.
        /// </summary>
        /// <param name="p">The S*X axis check.</param>
        /// <param name="q">The intercept.</param>
        /// <param name="u1">The from parameter.</param>
        /// <param name="u2">The to parameter.</param>
        /// <returns>True if the line will be drawn.</returns>
        private static Boolean cliptest(Int32 p, Int32 q, ref Double u1, ref Double u2)
        {
            Double t;
            Boolean result = true;

            // A negative p means the segment enters across this edge at fraction t. A t beyond u2
            // leaves nothing visible; otherwise t can raise u1.
            if (p < 0)
            {
                // Multiplying by 1.0 forces floating-point division so the fraction is not
                // truncated to an integer.
                t = q * 1.0 / (p * 1.0);

                if (t > u2) result = false;
                else
                {
                    if (t > u1) u1 = t;
                }
            }
            else if (p > 0)
            {
                t = q * 1.0 / (p * 1.0);

                if (t < u1) result = false;
                else
                {
                    if (t < u2) u2 = t;
                }
            }
            else if (q < 0) result = false;
            return result;
        }


        /// <summary>
        /// Computes the converted points for the edges intersected with the clip area.
        /// </summary>
        /// <param name="ims"></param>
        /// <param name="ime"></param>
        protected void computeEdgePoints(Int32 ims, Int32 ime)
        {
            if ((ims & ime) == 0)
            {
                return;
            }

            // Two-bit sums (10, 6, 5, 9) add one window corner. Three-bit sums (13, 14, 11, 7) add
            // the two corners of the side the segment passes beyond; for example 13 adds (xright,
            // ybottom) and then (xright, ytop). Any other combination throws
            // NotImplementedException.
            switch (ims | ime)
            {
                case 10: //bottom and left
                    addPointToArray(xleft, ybottom);
                    break;

                case 6: //top and left
                    addPointToArray(xleft, ytop);
                    break;

                case 5: 
                    addPointToArray(xright, ytop);
                    break;

                case 9: 
                    addPointToArray(xright, ybottom);
                    break;

                case 13: 
                    addPointToArray(xright , ybottom);
                    addPointToArray(xright , ytop);                    
                    break;

                case 14:
                    addPointToArray(xleft , ytop);
                    addPointToArray(xleft , ybottom);
                    break;


                case 11: 
                    addPointToArray(xleft , ybottom);
                    addPointToArray(xright , ybottom);
                    break;

                case 7:
                    addPointToArray(xleft , ytop);
                    addPointToArray(xright , ytop);
                    break;

                default:
                    throw new System.NotImplementedException();
            }
        }


        protected void computeCrossCornerPoints(Int32 ims, Int32 ime)
        {
            if (ims == ime)
            {
                return;
            } 
            if ((ims & ime) != 0)
            {
                return;
            }

            // Each case adds the single corner between two outcodes with no shared bit, for
            // example 6 adds (xleft, ytop). Other sums throw NotImplementedException.
            switch (ims | ime)
            {
                case 5:
                    addPointToArray(xright , ytop);
                    break;

                case 9:
                    addPointToArray(xright , ybottom);
                    break;

                case 6:
                    addPointToArray(xleft , ytop);
                    break;

                case 10:
                    addPointToArray(xleft , ybottom);
                    break;

                default:
                    throw new System.NotImplementedException();
            }
        }


        protected void addPointToArray(int x, int y)
        {
            // Grows by only four slots, since at most a few points are added beyond the pre-grown
            // size.
            if (_PointIndex == outPts.Length)
            {
                Array.Resize(ref outPts, outPts.Length + 4);
            }
            
            if (_PointIndex > 0)
            {
                // A point equal to the last stored one is dropped, so repeated corners and clip
                // points do not create zero-length segments.
                if (outPts[_PointIndex - 1].X != x || outPts[_PointIndex - 1].Y != y)
                {
                    outPts[_PointIndex++] = new Point(x , y);
                }
            }
            else
            {
                outPts[_PointIndex++] = new Point(x, y);
            }
        }
  

        protected void resetPointArray()
        {
            // Only the count is reset. The array keeps its length and old contents, which are
            // ignored until overwritten.
            _PointIndex = 0;
        }
    }
}
