using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Tordaria.Gis.Geometry;
using Point = System.Drawing.Point;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Drawing.GDIPlus
{
    //---------------------------------------------------
    // Grid-based renderers for edge geometry
    //---------------------------------------------------

    // Encapsulates basic functions used by renderers which process edge geometry
    public abstract class EdgeGeomGridRenderer: GridMapRenderer
    {
        // The output point data..
        protected Point[] outPts;

        // The pen/colour to draw with
        protected Pen _outpen;

        // Position of last output point
        protected int _PointIndex;

        // Used in geometryToPoints to track whether output was added to the output 
        // point array.  When intersections of line segments with the viewing window are 
        // cleared, the points might wind up being equal, meaning that a single point will
        // be rendered in a map, which is undesirable.
        protected bool hasOutput;

        protected EdgeGeomGridRenderer()
        {

            // Starting capacity only. The array grows by resizing when a geometry needs more.
            outPts = new Point[100000];
        }

        protected EdgeGeomGridRenderer(MemGridMap map, RenderStyle s)
            : base(map, s)
        {
            outPts = new Point[100000];
        }
        
        // geometryToPoints - translate geometry into output display points, based only 
        // upon geometry information.  If necessary, augment this information to take
        // less or more points, or to do simple geometric clipping.  Return false if
        // no points were produced
 
        protected bool geometryToPoints(Byte[] buffer, int start, int numPoints, Dimension dim)
        {
            // numPoints points give n segments. With a single point the loop does not run and
            // false is returned.
            int n = numPoints - 1;
                
            hasOutput = false;

            int startPtMask, endPtMask;
            Point startPoint, endPoint;

            MemoryStream ms;
            BinaryReader br; 

            int i;

            // Makes room for every input point up front. Clipping can add window corner points
            // beyond that, which addPointToArray covers by growing further.
            if (_PointIndex + numPoints > outPts.Length)
                Array.Resize<Point>(ref outPts, _PointIndex + numPoints);

            ms = new MemoryStream(buffer);
            // start is a byte offset into buffer. Each coordinate is an 8-byte double read by
            // BinaryReader in little-endian order.
            ms.Position = start;
            br = new BinaryReader(ms);


            startPoint = ((MemGridMap)_map).RenderTransform.ProjectionToMap(br.ReadDouble(), br.ReadDouble());

            // In XYZ data the Z value is read and discarded only to move past its 8 bytes.
            if (dim == Dimension.dim3D)
                br.ReadDouble();
            
            for (i = 0; i < n; i++)
            {
                endPoint = ((MemGridMap)_map).RenderTransform.ProjectionToMap(br.ReadDouble(), br.ReadDouble());

                if (dim == Dimension.dim3D)
                    br.ReadDouble();

                // Segments that collapse to one screen pixel are skipped, but startPoint still
                // advances below.
                if (startPoint != endPoint)
                {
                    startPtMask = getPointIntesectMask(startPoint);
                    endPtMask = getPointIntesectMask(endPoint);

                    // Both masks zero means both ends are inside. The start is added only to an
                    // empty array, since otherwise it was already added as the previous segment's
                    // end.
                    if ((startPtMask | endPtMask) == 0)
                    {
                        if (_PointIndex == 0)
                            addPointToArray(startPoint.X, startPoint.Y);

                        addPointToArray(endPoint.X, endPoint.Y);

                        hasOutput = true;
                    }
                    else if ((startPtMask & endPtMask) != 0 && startPtMask != endPtMask)
                    {
                        // the line segment does not cross the clip window
                        computeEdgePoints(startPtMask, endPtMask);
                    }
                    else if (startPtMask != endPtMask && (startPtMask & endPtMask) == 0)
                    {
                        // the endpoints are outside the clip rect, but the line still might cross
                        // the rect unless they are corners
                        if (clipEdge2d(startPtMask, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y))
                        {
                            // clipEdge2d has already appended the clipped points. If it finds no
                            // crossing, the corner points passed are added instead.
                            hasOutput = true;
                        }
                        else
                            computeCrossCornerPoints(startPtMask, endPtMask, startPoint, endPoint);
                    }
                }
                startPoint = endPoint;
            }

            return hasOutput;
        }

        // Line segment clipping based on the Liang-Barsky algorithm

        protected bool clipEdge2d(int startPtMask, int x1, int y1, int x2, int y2)
        {
            // u1 and u2 bound the visible part as fractions along the segment, 0 at the start and
            // 1 at the end. Each boundary test can only narrow them.
            double u1 = 0;
            double u2 = 1;

            int Dx = x2 - x1;

            // Boundaries are tested left, right, bottom, top, and the first failure rejects the
            // segment. Example: x1=-10, x2=10, xleft=0 gives p=-20, q=-10, r=0.5, so u1=0.5 and
            // entry is at x=0.
            if (cliptest(-Dx, x1 - xleft, ref u1, ref u2))
            {
                if (cliptest(Dx, xright - x1, ref u1, ref u2))
                {
                    int Dy = y2 - y1;
                    if (cliptest(-Dy, y1 - ybottom, ref u1, ref u2))
                    {
                        if (cliptest(Dy, ytop - y1, ref u1, ref u2))
                        {
                            // The start is emitted only when it lies inside and nothing has been
                            // output yet. u1>0 means the segment enters the window partway.
                            if (startPtMask == 0 && _PointIndex == 0)
                                addPointToArray(x1, y1);
                            if (u1 > 0)
                            {
                                // The int cast truncates toward zero, so a clipped point can sit
                                // up to one pixel short of the exact crossing.
                                addPointToArray(x1 + (int)(u1 * Dx), y1 + (int)(u1 * Dy));
                            }
                            if (u2 < 1)
                            {
                                addPointToArray(x1 + (int)(u2 * Dx), y1 + (int)(u2 * Dy));
                            }
                            else
                            {
                                // The end point is kept when the segment comes into the window
                                // from outside and ends inside it.
                                if (startPtMask != 0)
                                    addPointToArray(x2, y2);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static bool cliptest(int p, int q, ref double u1, ref double u2)
        {
            double r;
            bool res = true;

            // p<0 means moving toward the inside of this boundary, and p>0 means moving away. p==0
            // is parallel to it, and then q<0 places the whole segment outside.
            if (p < 0)
            {
                r = q * 1.0 / (p * 1.0);
                if (r > u2)
                    res = false;
                else
                {
                    if (r > u1)
                        u1 = r;
                }
            }
            else if (p > 0)
            {
                r = q * 1.0 / (p * 1.0);
                if (r < u1)
                    res = false;
                else
                {
                    if (r < u2)
                        u2 = r;
                }
            }
            else if (q < 0)
            {
                res = false;
            }
            return res;
        }

        //----------------------------------
        // Geometry calculation helpers
        //----------------------------------
        protected void computeEdgePoints(int ims, int ime)
        {
            if ((ims & ime) != 0)
                addCornerPoints(ims, ims | ime);
        }

        protected void computeCrossCornerPoints(int ims, int ime, Point s, Point e)
        {
            // Used when both ends lie outside on different sides and no crossing was found: the
            // corners the segment passes outside the window are added.
            if (ims != ime && (ims & ime) == 0)
            {
                // From corner to opposite corner: past the corner on the side where the line
                // meets the right edge.
                if ((ims | ime) == 15)
                {
                    double yr = s.Y + (xright - s.X) * (double)(e.Y - s.Y) / (e.X - s.X);
                    bool downRight = ((((ims & 1) != 0) ? ims : ime) & 8) != 0;
                    if (yr > ytop) addPointToArray(downRight ? xright : xleft, ytop);
                    else addPointToArray(downRight ? xleft : xright, ybottom);
                }
                else
                    addCornerPoints(ims, ims | ime);
            }
        }

        // Adds the corners for the combined mask of a segment starting in region ims.
        protected void addCornerPoints(int ims, int mask)
        {
            // Only the combined mask values listed are handled. Any other value throws
            // NotImplementedException.
            switch (mask)
            { 
                case 10:
                    addPointToArray(xleft, ybottom);
                    break;
                case 6:
                    addPointToArray(xleft, ytop);
                    break;
                case 5:
                    addPointToArray(xright, ytop);
                    break;
                case 9:
                    addPointToArray(xright, ybottom);
                    break;
                // Two corners: the one on the start's side comes first.
                case 13:
                    if ((ims & 8) != 0) { addPointToArray(xright, ybottom); addPointToArray(xright, ytop); }
                    else { addPointToArray(xright, ytop); addPointToArray(xright, ybottom); }
                    break;
                case 14:
                    if ((ims & 8) != 0) { addPointToArray(xleft, ybottom); addPointToArray(xleft, ytop); }
                    else { addPointToArray(xleft, ytop); addPointToArray(xleft, ybottom); }
                    break;
                case 11:
                    if ((ims & 2) != 0) { addPointToArray(xleft, ybottom); addPointToArray(xright, ybottom); }
                    else { addPointToArray(xright, ybottom); addPointToArray(xleft, ybottom); }
                    break;
                case 7:
                    if ((ims & 2) != 0) { addPointToArray(xleft, ytop); addPointToArray(xright, ytop); }
                    else { addPointToArray(xright, ytop); addPointToArray(xleft, ytop); }
                    break;

                default:
                   throw new NotImplementedException();
            }
        }

        // Append point to point array, skipping a repeat of the last point
        protected void addPointToArray(int x, int y)
        {
            // The array grows by 4 when full, enough for the corner points one segment can add.
            if (_PointIndex == outPts.Length)
                Array.Resize<Point>(ref outPts, outPts.Length + 4);

            // A point equal to the previous one is dropped, so clipped points that coincide do not
            // repeat.
            if (_PointIndex > 0)
            {
                if (!(outPts[_PointIndex - 1].X == x && outPts[_PointIndex - 1].Y == y))
                    outPts[_PointIndex++] = new Point(x,y);
            }
            else
            {
                outPts[_PointIndex++] = new Point(x,y);
            }
        }

        /// <summary>
        /// Only the count is reset, and the array and its capacity are reused for the next
        /// geometry.
        /// </summary>
        protected void resetPointArray()
        {
            _PointIndex = 0;
        }
    }
}
