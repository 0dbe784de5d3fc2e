using System;
using System.Collections.Generic;
using Tordaria.Gis.Geometry.Support;
using System.Drawing;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    /// <summary>
    /// Represent the viewport extent of the map in ground coordinate system 
    /// </summary>
    public class MapExtent
    {
        /// <summary>
        /// These are Cohen-Sutherland style outcode bits, and each value also serves as an index
        /// into the nine-element _Bbox and _ScrBbox arrays, so the values must stay distinct and
        /// below 9.
        /// </summary>
        public enum EdgeName
        {
            left = 2,
            bottom = 8,
            right = 1,
            top = 4
        }

        /// <summary>
        /// Back reference to map object
        /// </summary>
        protected MapBase _parentMap;

        /// <summary>
        /// from ground to screen transformation
        /// </summary>
        protected DisplayTransformMatrix _transMatrix;


        /// <summary>
        /// constructor to 
        /// </summary>
        /// <param name="parentMap">parentMap reference</param>
        /// <param name="crsBounds">Bounding Box of the map viewport in terms of Crs </param>
        public MapExtent(MapBase parentMap, BoundingBox crsBounds)
            : this(parentMap, crsBounds.Left, crsBounds.Bottom, crsBounds.Right, crsBounds.Top)
        { }

        /// <summary>
        /// Only indices 1, 2, 4 and 8 are used; the other slots stay zero.
        /// </summary>
        protected double[] _Bbox = new double[9];
        protected int[] _ScrBbox = new int[9];
        private System.Drawing.Point[] noIntersection = new System.Drawing.Point[2];

        /// <summary>
        /// Constructor to create MapExtent from four corners of bbox
        /// </summary>
        /// <param name="worldLeft">left edge</param>
        /// <param name="worldBottom">bottom edge</param>
        /// <param name="worldRight">right edge</param>
        /// <param name="worldTop">top edge</param>
        public MapExtent(MapBase parentMap,
            double worldLeft, double worldBottom, double worldRight, double worldTop)
        {
            _parentMap = parentMap;
            // The bounds must be strictly ordered; a zero-width or zero-height box throws, which
            // also keeps the division in Resize away from zero.
            if (!isValid(worldLeft, worldBottom, worldRight, worldTop))
            {
                throw new System.ArgumentException("invalid bbox values", "left, right, top, bottom");
            }
            _Bbox[(int)EdgeName.left] = worldLeft;
            _Bbox[(int)EdgeName.bottom] = worldBottom;

            _Bbox[(int)EdgeName.right] = worldRight;
            _Bbox[(int)EdgeName.top] = worldTop;

            // This matrix must exist before Resize, which writes the offset and scale into it.
            _transMatrix = new DisplayTransformMatrix(); //build unit parameters

            // Resize can change all four bounds, so the screen box below is worked out from the
            // adjusted bounds.
            Resize(parentMap.Width, parentMap.Height, 0.0);// on construction

            //transform two corners of the map
            System.Drawing.Point pnt =
                _transMatrix.TransformPoint(Left, Bottom);
            //screen bbox init

            _ScrBbox[(int)EdgeName.left] = pnt.X;
            _ScrBbox[(int)EdgeName.bottom] = pnt.Y;

            // Because the Y scale is negative, the top edge maps to a smaller screen Y than the
            // bottom edge.
            pnt = _transMatrix.TransformPoint(Right, Top);

            _ScrBbox[(int)EdgeName.right] = pnt.X;
            _ScrBbox[(int)EdgeName.top] = pnt.Y;
        }

        public double Left
        {
            get
            {
                return _Bbox[(int)EdgeName.left];
            }

        }

        public double Bottom
        {
            get
            {
                return _Bbox[(int)EdgeName.bottom];
            }
        }

        public double Right
        {
            get
            {
                return _Bbox[(int)EdgeName.right];
            }
        }

        public double Top
        {
            get
            {
                return _Bbox[(int)EdgeName.top];
            }
        }



        public double Width
        {
            get
            {
                // Math.Abs keeps the width positive.
                return Math.Abs(this.Right - this.Left);
            }
        }
        public double Height
        {
            get
            {
                return Math.Abs(this.Top - this.Bottom);
            }
        }



        /// <summary>
        /// Returns read/Write reference to DisplayTransform matrix
        /// </summary>
        public DisplayTransformMatrix DisplayTransform
        {
            get
            {
                return this._transMatrix;
            }
            set
            {
                _transMatrix = value;
            }
        }

        /// <summary>
        /// Check if the supplied bbox is valid
        /// </summary>
        /// <param name="left">left edge of the box</param>
        /// <param name="bottom">bottom edge of the box</param>
        /// <param name="right">right edge of the box</param>
        /// <param name="top">top edge of the box</param>
        /// <returns>true if box is valid otherwise false</returns>
        protected bool isValid(double left, double bottom, double right, double top)
        {
            // Both comparisons are strict, so a box with equal edges is rejected.
            if (left < right && bottom < top)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Function to check if a pnt is in which region compared to the bbox 
        /// Using Sutherland algorithm 
        /// </summary>
        protected internal int getPointIntesectMask(System.Drawing.Point pnt)
        {
            // Compares a screen pixel against the screen bounds in _ScrBbox, where screen Y grows
            // downward.
            int im = (pnt.X < _ScrBbox[(int)EdgeName.left] ? (int)EdgeName.left : 0);
            // An X right of the right edge gets the right bit; an inside point keeps a zero code.
            im = (pnt.X > _ScrBbox[(int)EdgeName.right] ?
                (int)EdgeName.right : im);

            int iy = (pnt.Y > _ScrBbox[(int)EdgeName.bottom] ? (int)EdgeName.bottom : 0);
            iy = (pnt.Y < _ScrBbox[(int)EdgeName.top] ?
                (int)EdgeName.top : iy);

            return (im | iy);
        }

        /// <summary>
        /// Points are changed to screen pixels before clipping, so intersections come back as
        /// pixels.
        /// </summary>
        public System.Drawing.Point[] lineIntersect(Tordaria.Gis.Geometry.Support.PointD startPoint, Tordaria.Gis.Geometry.Support.PointD endPoint)
        {

            System.Drawing.Point p1 = _transMatrix.TransformPoint(startPoint);

            System.Drawing.Point p2 = _transMatrix.TransformPoint(endPoint);

            return lineIntersect(p1, p2);
        }


        public System.Drawing.Point[] lineIntersect(System.Drawing.Point startPoint, System.Drawing.Point endPoint)
        {
            int im1 = getPointIntesectMask(startPoint);
            int im2 = getPointIntesectMask(endPoint);
            System.Drawing.Point ptIntersect;

            //no clip it is totaly inside the extent bbox
            if ((im1 | im2) == 0)
            {
                // The same two-element array is returned every time, so a later call overwrites
                // what earlier callers hold.
                noIntersection[0] = startPoint;
                noIntersection[1] = endPoint;
                return noIntersection;
            }

            //at least one point is outside the extent bbox
            if ((im1 | im2) != 0)
            {
                /**
                 *
                 * One point is inside and one is outside.
                 * create the intersection point.
                 */

                if ((im1 == 0) || (im2 == 0))
                {
                    if (im1 == 0)
                    {
                        ptIntersect = getIntersectionPoint(startPoint, endPoint, im2);
                    }
                    else
                    {
                        // The end point is the inside one here, so the intersection replaces
                        // the start point.
                        ptIntersect = getIntersectionPoint(endPoint, startPoint, im1);
                        noIntersection[0] = ptIntersect;
                        noIntersection[1] = endPoint;
                        return noIntersection;
                    }
                    noIntersection[0] = startPoint;
                    noIntersection[1] = ptIntersect;
                    return noIntersection;
                }
            }
            //both are outside
            if ((im1 | im2) != 0)
            {
                /**
                 *
                 * both are outside.
                 */

                if ((im1 != 0 && im2 != 0))
                {
                    //either both are on the different "sides", or one is in and other is in
                    if ((im1 & im2) != 0)
                    {
                        return new System.Drawing.Point[0];
                    }
                    List<System.Drawing.Point> points = getOrderedIntersectionPoints(startPoint, endPoint, im1 ^ im2);
                    return points.ToArray();
                }
            }
            return null;//we shouldn't really get here
        }

        public System.Drawing.Point[] lineIntersect(System.Drawing.PointF startPt, System.Drawing.PointF endPt)
        {
            Tordaria.Gis.Geometry.Support.PointD start = default(Tordaria.Gis.Geometry.Support.PointD), end = default(Tordaria.Gis.Geometry.Support.PointD);

            start.X = startPt.X;
            start.Y = startPt.Y;

            end.X = endPt.X;
            end.Y = endPt.Y;

            return lineIntersect(start, end);
        }

 

        /// <summary>
        /// Gets the List of Intersecting Points
        /// </summary>
        protected internal List<Point> getOrderedIntersectionPoints(Point startP, Point endP, int im)//"degeneracy" the objective is to test for the exhistence of all edge up to four 
        {
            List<Point> pList = new List<Point>();

            if ((im & (int)EdgeName.right) != 0)
            {
                pList.Add(getEdgeIntersectionPoint(startP, endP, EdgeName.right, true));
            }
            if ((im & (int)EdgeName.top) != 0)
            {
                pList.Add(getEdgeIntersectionPoint(startP, endP, EdgeName.top, true));
            }
            if ((im & (int)EdgeName.left) != 0)
            {
                pList.Add(getEdgeIntersectionPoint(startP, endP, EdgeName.left,true));
            }
            if ((im & (int)EdgeName.bottom) != 0)
            {
                pList.Add(getEdgeIntersectionPoint(startP, endP, EdgeName.bottom,true));
            }
            // Sorted by distance from the start, so the returned points follow the line's
            // direction.
            pList.Sort(new PointDistanceComparer(startP));
            return pList;
        }


        /// <summary>
        /// Gets the intersection points 
        /// </summary>
        protected internal Point getIntersectionPoint(Point startP, Point endP, int im)
        {
            Point retP;

            //Testing right edge
            if ((im & (int)EdgeName.right) != 0)
            {
                retP = getEdgeIntersectionPoint(startP, endP, EdgeName.right,false);
                // The first flagged edge whose intersection lies on the box wins.
                if (_ScrBbox[(int)EdgeName.top] <= retP.Y && retP.Y <= _ScrBbox[(int)EdgeName.bottom])
                {
                    return retP;
                }
            }

            //Testing top edge
            if ((im & (int)EdgeName.top) != 0)
            {
                retP = getEdgeIntersectionPoint(startP, endP, EdgeName.top,false);

                if (_ScrBbox[(int)EdgeName.left] <= retP.X && retP.X <= _ScrBbox[(int)EdgeName.right])
                {
                    return retP;
                }
            }

            //Testing left edge
            if ((im & (int)EdgeName.left) != 0)
            {
                retP = getEdgeIntersectionPoint(startP, endP, EdgeName.left,false);
                if (_ScrBbox[(int)EdgeName.top] <= retP.Y && retP.Y <= _ScrBbox[(int)EdgeName.bottom])
                {
                    return retP;
                }
            }

            //Testing bottom edge
            if ((im & (int)EdgeName.bottom) != 0)
            {
                retP = getEdgeIntersectionPoint(startP, endP, EdgeName.bottom,false);
                if (_ScrBbox[(int)EdgeName.left] <= retP.X && retP.X <= _ScrBbox[(int)EdgeName.right])
                {
                    return retP;
                }
            }
            // Reached when no flagged edge yields a point on the box.
            throw new InvalidOperationException();
        }


        protected internal Point getEdgeIntersectionPoint(Point startP, Point endP, EdgeName intersectEdge, bool fitByEdge)
        {
            
            Point ret_P;
            ret_P = new Point();
            int edge_axis = (int)intersectEdge;
            if (intersectEdge == EdgeName.left || intersectEdge == EdgeName.right)
            {
                    // Integer division truncates, and a vertical segment (equal X values) throws
                    // DivideByZeroException.
                    ret_P.Y = startP.Y + (endP.Y - startP.Y) * (_ScrBbox[edge_axis] - startP.X) / (endP.X - startP.X);
                    ret_P.X = _ScrBbox[edge_axis];
            }
            else
            {
                    // A horizontal segment (equal Y values) makes the divisor zero.
                    ret_P.X = startP.X + (endP.X - startP.X) * (_ScrBbox[edge_axis] - startP.Y) / (endP.Y - startP.Y);
                    ret_P.Y = _ScrBbox[edge_axis];
            }

            // With the flipped Y axis the screen bottom has the larger Y value, so Y is clamped
            // between top and bottom.
            if (fitByEdge)
            {
                if (ret_P.Y > _ScrBbox[(int)EdgeName.bottom])
                    ret_P.Y = _ScrBbox[(int)EdgeName.bottom];
                if (ret_P.Y < _ScrBbox[(int)EdgeName.top])
                    ret_P.Y = _ScrBbox[(int)EdgeName.top];
                if (ret_P.X < _ScrBbox[(int)EdgeName.left])
                    ret_P.X = _ScrBbox[(int)EdgeName.left];
                if (ret_P.X > _ScrBbox[(int)EdgeName.right])
                    ret_P.X = _ScrBbox[(int)EdgeName.right];
            }
            return ret_P;
        }


        /// <summary>
        /// Resizes the map extent to fit new viewport Size assumes square pixels
        /// ASPECT RESIZE
        /// </summary>
        public void Resize(float width, float height, double mapScale)
        {
            //compute the current width 
            double wdth = Right - Left;
            double hght = Top - Bottom;

            // The new scale follows the X axis only, so the map keeps square pixels and the height
            // is derived from it; yScale is not used.
            double xScale = Math.Abs(wdth / width);
            double yScale = Math.Abs(hght / height);
            double scale;
            // Zero means "fit the current width"; any other value is ground units per pixel and is
            // used as given.
            if (mapScale == 0.0)
            {
                scale = xScale;
            }
            else
            {
                scale = mapScale;
            }
            double oldwidth = wdth;
            double oldheight = hght;
            // Example: a width of 1000 ground units and 500 pixels gives a scale of 2, so a
            // 300-pixel height becomes 600 ground units.
            wdth = width * (scale);
            hght = height * (scale);


            // Adding half the change keeps the horizontal center of the box fixed.
            _Bbox[(int)EdgeName.left] += (oldwidth - wdth) / 2;
            _Bbox[(int)EdgeName.bottom] += (oldheight - hght) / 2;
            _Bbox[(int)EdgeName.right] = _Bbox[(int)EdgeName.left] + wdth;
            // Top is set to bottom plus the height, so top stays above bottom.
            _Bbox[(int)EdgeName.top] = _Bbox[(int)EdgeName.bottom] + hght;



            //Model To View Transform
            _transMatrix.Translate(_Bbox[(int)EdgeName.left], _Bbox[(int)EdgeName.top]);

            // Only pixel paper units are handled; anything else throws after the bounds have
            // already changed.
            if (_parentMap.DisplayPaperUnits != MapPaperUnits.px)
                throw new System.ArgumentException("not implemented sorry");

            //? assuming square pixels
            double ratioXtoY = width / this.Width;
            _transMatrix.Scale(ratioXtoY, -1 * ratioXtoY);

        }

        /// <summary>
        /// the bounding box of world coordinates in a map
        /// </summary>
        public BoundingBox Bounds
        {
            get
            {
                return new BoundingBox(Left, Bottom, Right, Top);
            }
        }
    }


    /// <summary>
    /// This is not a strict weak ordering: points that are closer on one axis but farther on the
    /// other compare equal, so the sort order between them is not defined.
    /// </summary>
    class PointDistanceComparer : IComparer<System.Drawing.Point>
          {
              protected System.Drawing.Point _refPt;
              public PointDistanceComparer(System.Drawing.Point refPt)
              {
                  _refPt = refPt;
              }

              public int Compare(System.Drawing.Point leftPt,  System.Drawing.Point rightPt)
              {
                  if (leftPt.X == rightPt.X && leftPt.Y == rightPt.Y)
                  {
                      return 0;
                  }
                  if ( (Math.Abs(leftPt.X-_refPt.X) <= Math.Abs(rightPt.X-_refPt.X))
                      && (Math.Abs(leftPt.Y-_refPt.Y) <= Math.Abs(rightPt.Y-_refPt.Y)) )
                  {
                      return -1;
                  }
                  if ((Math.Abs(leftPt.X - _refPt.X) >= Math.Abs(rightPt.X - _refPt.X))
                      && (Math.Abs(leftPt.Y - _refPt.Y) >= Math.Abs(rightPt.Y - _refPt.Y)))
                  {
                      return 1;
                  }
                  return 0;
              }
          }
}
