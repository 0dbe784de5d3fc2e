/*
 * Clips line segments against a rectangular map region in screen pixels. A region keeps its world
 * box and, through its Matrix, the matching integer screen box, both indexed by EdgeName bit
 * values. lineIntersect maps the endpoints to screen points and codes each one as an edge bitmask.
 * It then keeps the segment, drops it, or finds edge crossings through getIntersectionPoint or
 * getOrderedIntersectionPoints, both built on getEdgeIntersectionPoint. The screen box is
 * recomputed whenever Transform is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;


namespace Tordaria.Gis.Drawing.Common
{
    /// <summary>
    /// Orders points by closeness to _refPt axis by axis: a point no farther on both X and Y sorts
    /// first, and one no nearer on both sorts last. Points nearer on one axis and farther on the
    /// other compare equal; from (0,0), (3,9) against (5,6) gives 0.
    /// </summary>
    internal class PointDistanceComparer : IComparer<Point>
    {
        protected Point _refPt;
        public PointDistanceComparer(Point refPt)
        {
            _refPt = refPt;
        }

        public int Compare(Point leftPt, Point rightPt)
        {
            // Equal points must be caught first, or the next test would return -1 for them in both
            // argument orders.
            if (leftPt.X == rightPt.X && leftPt.Y == rightPt.Y)
            {
                return 0;
            }
            if (Math.Abs(leftPt.X - _refPt.X) <= Math.Abs(rightPt.X - _refPt.X) &&
                Math.Abs(leftPt.Y -_refPt.Y) <= Math.Abs(rightPt.Y - _refPt.Y))
            {
                return -1;
            }
            if (Math.Abs(leftPt.X - _refPt.X) >= Math.Abs(rightPt.X - _refPt.X) &&
                 Math.Abs(leftPt.Y - _refPt.Y) >= Math.Abs(rightPt.Y - _refPt.Y))
            {
                return 1;
            }

            return 0;
        }
    }
    public class PlanarMapRegion
    {
        protected Matrix _transMatrix;

        public PlanarMapRegion(RectangleD crsBounds, Matrix transform)
            :this(crsBounds.left, crsBounds.bottom, crsBounds.right, crsBounds.top, transform)
        {
            

        }

        /// <summary>
        /// Indexed by EdgeName values (right 1, left 2, top 4, bottom 8), so nine slots are needed
        /// and slots 0, 3, 5, 6 and 7 stay unused; _ScrBbox has the same layout in pixels.
        /// </summary>
        protected double[] _Bbox = new double[9];
        protected int[] _ScrBbox = new int[9];

        public enum EdgeName
        {
            left = 2, bottom = 8, right = 1, top = 4
        }

        
        public PlanarMapRegion(double worldLeft, double worldBottom, double worldRight, double worldTop, Matrix transform)
        {
            if (!isValid(worldLeft, worldBottom, worldRight, worldTop))
            {
                throw new ArgumentException("invalid bbox values", "left, right, top, bottom");
            }
            _Bbox[2] = worldLeft;
            _Bbox[8] = worldBottom;
            _Bbox[1] = worldRight;
            _Bbox[4] = worldTop;
            _transMatrix = transform;

            // The screen corners are worked out here and again whenever Transform is assigned.
            Point pt = _transMatrix.transformPoint(worldLeft, worldBottom);
            // Screen left and bottom come from the world (left, bottom) corner, and screen right
            // and top from (right, top). With Matrix's subtract-offset-then-scale, offset 10 and
            // scale 5 map world 10 and 20 to screen 0 and 50.
            _ScrBbox[2] = pt.X;
            _ScrBbox[8] = pt.Y;

            pt = _transMatrix.transformPoint(worldRight, worldTop);
            _ScrBbox[1] = pt.X;
            _ScrBbox[4] = pt.Y;
            
        }

        public double left
        {
            get
            {
                return _Bbox[(int)EdgeName.left];
            }
            
        }
        public double bottom
        {
            get
            {
                return _Bbox[(int)EdgeName.bottom];
            }
          
        }

        public double right
        {
            get
            {
                return _Bbox[(int)EdgeName.right];
            }
           
        }
        
        public double top
        {
            get
            {
                return _Bbox[(int)EdgeName.top];
            }
            
        }

        public double this[EdgeName edgeName]
        {
            get
            {
                return _Bbox[(int)edgeName];
            }
        }
        /// <summary>
        /// The getter returns the Matrix object itself, so rescaling it in place leaves _ScrBbox
        /// unchanged until Transform is assigned again.
        /// </summary>
        public Matrix Transform
        {
            get
            {
                return _transMatrix;
            }
            set
            {
                _transMatrix = value;
                Point pt = _transMatrix.transformPoint(_Bbox[2], _Bbox[8]);
                _ScrBbox[2] = pt.X;
                _ScrBbox[8] = pt.Y;
                pt = _transMatrix.transformPoint(_Bbox[1], _Bbox[4]);
                _ScrBbox[1] = pt.X;
                _ScrBbox[4] = pt.Y;
            }
        }
        /// <summary>
        /// Strict comparisons reject zero-width and zero-height boxes, and a NaN edge fails the
        /// test as well.
        /// </summary>
        protected bool isValid(double left, double bottom, double right, double top)
        {
            if (left < right && bottom < top)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Classifies a screen point against the screen box _ScrBbox.
        /// </summary>
        protected internal int getPointIntesectMask(Point pnt)
        {

            // With screen box 0..100 by 0..50, point (-5, 60) gets mask left|top = 6 and (120, 20)
            // gets right = 1; the tests assume the screen left lies below right and bottom below
            // top.
            int relativeToRefLine = pnt.X < _ScrBbox[(int)EdgeName.left] ? (int)EdgeName.left : 0;
            // This gives left when X < left, right when X > right, and no X bit for an inside X.
            relativeToRefLine = pnt.X > _ScrBbox[(int)EdgeName.right] ? (int)EdgeName.right : relativeToRefLine;

            int relativeToRefRow = pnt.Y < _ScrBbox[(int)EdgeName.bottom] ? (int)EdgeName.bottom : 0;
            // In the same way Y gets bottom when Y < bottom, top when Y > top, and no Y bit
            // otherwise, so an inside point has mask 0.
            relativeToRefRow = pnt.Y > _ScrBbox[(int)EdgeName.top] ? (int)EdgeName.top : relativeToRefRow;
            return relativeToRefLine | relativeToRefRow;
        }

        public Point[] lineIntersect(PointD startPoint, PointD endPoint)
        {
            Point startScrPoint = _transMatrix.transformPoint(startPoint);
            Point endScrPoint = _transMatrix.transformPoint(endPoint);
            return lineIntersect(startScrPoint, endScrPoint);


        }
        /// <summary>
        /// This buffer is shared: each kept or one-end-inside result overwrites it, so a caller
        /// that holds a result across calls must copy it.
        /// </summary>
        private Point[] noIntersection = new Point[2];
        public Point[] lineIntersect(Point startPoint, Point endPoint)
        {
            Point intP = new Point();
            int im = getPointIntesectMask(startPoint);
            int jm = getPointIntesectMask(endPoint);

            if ((im | jm)== 0)
            {
                //no intersect case
                noIntersection[0] = startPoint;
                noIntersection[1] = endPoint;
                
                return noIntersection;
            }
            if ( (im | jm) != 0)
            {
                // Exactly one end outside: the segment runs between the inside end and the crossing
                // on the edge in the outside end's mask.
                if (im == 0 || jm == 0)
                {

                    if (im == 0)
                    {
                        // With box 0..100 by 0..50, start (50, 25) inside and end (150, 25) with
                        // mask right: the right edge gives (100, 25), and the result is [(50, 25),
                        // (100, 25)].
                        intP = getIntersectionPoint(startPoint, endPoint, jm);
                    }
                    else
                    {
                        intP = getIntersectionPoint(startPoint, endPoint, im);
                    }
                    noIntersection[0] = im == 0 ? startPoint : intP;
                    noIntersection[1] = im == 0 ? intP : endPoint;
                    return noIntersection;

                }
            }

            if ( (im | jm) != 0 && im != 0 && jm != 0)
            {
                // Both ends outside on a shared side: the segment misses the region.
                if ((im & jm) != 0)
                    return new Point[0];
                // Here the masks share no bit, so im ^ jm lists every edge either end lies beyond.
                // For start (-10, 10) with mask 2 and end (110, 70) with mask 5, the right
                // crossing (100, 65) clamps to (100, 50), top gives (70, 50) and left (0, 15),
                // sorted as [(0, 15), (70, 50), (100, 50)].
                List<Point> intPList = getOrderedIntersectionPoints(startPoint, endPoint, (im ^ jm));
                return intPList.ToArray();
            }
            return null;

        }

        /// <summary>
        /// Setting both fields makes each uninitialised PointD local definitely assigned, so it can
        /// be passed on without a constructor call.
        /// </summary>
        public Point[] lineIntersect(PointF startPt, PointF endPt)
        {
            PointD startPosition, endPosition;
            startPosition.X = startPt.X;
            startPosition.Y = startPt.Y;
            endPosition.X = endPt.X;
            endPosition.Y = endPt.Y;

            return lineIntersect(startPosition, endPosition);

        }

        /// <summary>
        /// Adds one crossing for each edge bit in the mask, clamped into the box, then sorts them
        /// nearest startP first.
        /// </summary>
        protected internal List<Point> getOrderedIntersectionPoints(Point startP, Point endP, int im)
        {
            List<Point> orderedInterPoints = new List<Point>();
            if ((im & (int)EdgeName.right) != 0)
            {
                orderedInterPoints.Add(getEdgeIntersectionPoint(startP, endP, EdgeName.right, true));
            }
            if ((im & (int)EdgeName.top) != 0)
            {
                orderedInterPoints.Add(getEdgeIntersectionPoint(startP, endP, EdgeName.top, true));
            }
            if ((im & (int)EdgeName.left) != 0)
            {
                orderedInterPoints.Add(getEdgeIntersectionPoint(startP, endP, EdgeName.left, true));
            }
            if ((im & (int)EdgeName.bottom) != 0)
            {
                orderedInterPoints.Add(getEdgeIntersectionPoint(startP, endP, EdgeName.bottom, true));
            }

            orderedInterPoints.Sort(new PointDistanceComparer(startP));

            return orderedInterPoints;

        }
        /// <summary>
        /// Tries the mask's edges in the order right, top, left, bottom and returns the first
        /// unclamped crossing that lies within the edge's span. For a corner mask right|top (5), a
        /// right crossing above the box falls through to top. If no edge gives an in-span crossing,
        /// InvalidOperationException is thrown.
        /// </summary>
        protected internal Point getIntersectionPoint(Point startP, Point endP, int im)
        {
            Point tempPoint;

            if ((im & (int)EdgeName.right) != 0)
            {
                tempPoint = getEdgeIntersectionPoint(startP, endP, EdgeName.right, false);
                // The crossing is accepted only when it lies within the screen box's span.
                if (_ScrBbox[(int)EdgeName.bottom] <= tempPoint.Y && tempPoint.Y <= _ScrBbox[(int)EdgeName.top])
                {
                    return tempPoint;
                }
             }
            if ((im & (int)EdgeName.top) != 0)
            {
                tempPoint = getEdgeIntersectionPoint(startP, endP, EdgeName.top, false);
                if (_ScrBbox[(int)EdgeName.left] <= tempPoint.X && tempPoint.X <= _ScrBbox[(int)EdgeName.right])
                {
                    return tempPoint;
                }
            }
            if ((im & (int)EdgeName.left) != 0)
            {
                tempPoint = getEdgeIntersectionPoint(startP, endP, EdgeName.left, false);
                if (_ScrBbox[(int)EdgeName.bottom] <= tempPoint.Y && tempPoint.Y <= _ScrBbox[(int)EdgeName.top])
                {
                    return tempPoint;
                }
            }
            if ((im & (int)EdgeName.bottom) != 0)
            {
                tempPoint = getEdgeIntersectionPoint(startP, endP, EdgeName.bottom, false);
                if (_ScrBbox[(int)EdgeName.left] <= tempPoint.X && tempPoint.X <= _ScrBbox[(int)EdgeName.right])
                {
                    return tempPoint;
                }
            }

            throw new InvalidOperationException();

        }

        /// <summary>
        /// Interpolates in int arithmetic, multiplying before the truncating division; (0, 0) to
        /// (10, 5) against X 4 gives Y = 5 * 4 / 10 = 2. Callers pass only an edge whose bit
        /// differs between the ends' masks, so the divisor is nonzero.
        /// </summary>
        protected internal Point getEdgeIntersectionPoint(Point startP, Point endP, EdgeName intersectEdge, bool fitByEdge)
        {
            Point tmpIntersectPt= new Point();
            int edgeEnum = (int)intersectEdge;

            if (intersectEdge == EdgeName.left || intersectEdge == EdgeName.right)
            {
                tmpIntersectPt.Y = startP.Y + (endP.Y - startP.Y) * (_ScrBbox[edgeEnum] - startP.X) / (endP.X - startP.X);
                tmpIntersectPt.X = _ScrBbox[edgeEnum];
            }
            else  
            { 
                tmpIntersectPt.X = startP.X + (endP.X - startP.X) * (_ScrBbox[edgeEnum] - startP.Y) / (endP.Y - startP.Y);
                tmpIntersectPt.Y = _ScrBbox[edgeEnum];
            }
            
            // The clamp pulls a crossing that lies past a corner of the box back onto the box on
            // both axes.
            if (fitByEdge)
            {
                if (tmpIntersectPt.Y < _ScrBbox[(int)EdgeName.bottom])
                {
                    tmpIntersectPt.Y = _ScrBbox[(int)EdgeName.bottom];
                }
                if (tmpIntersectPt.Y > _ScrBbox[(int)EdgeName.top])
                {
                    tmpIntersectPt.Y = _ScrBbox[(int)EdgeName.top];
                }
                if (tmpIntersectPt.X < _ScrBbox[(int)EdgeName.left])
                {
                    tmpIntersectPt.X = _ScrBbox[(int)EdgeName.left];
                }
                if (tmpIntersectPt.X > _ScrBbox[(int)EdgeName.right])
                {
                    tmpIntersectPt.X = _ScrBbox[(int)EdgeName.right];
                }
            }
            return tmpIntersectPt;
        }

    }
}
