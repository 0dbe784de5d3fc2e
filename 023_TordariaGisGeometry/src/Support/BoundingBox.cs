/*
 * Axis-aligned rectangle stored as a two-coordinate 2D CoordinateList, index 0 holding the
 * lower-left corner and index 1 the upper-right. The four-value constructor swaps values through
 * checkMinMax so that order holds whatever order the arguments came in; Left, Bottom, Right and
 * Top read the two corners directly. The remaining methods test, measure and merge boxes, and the
 * Join overloads build new boxes instead of changing this one.
 */
using System;

namespace Tordaria.Gis.Geometry.Support
{
  public class BoundingBox : IEquatable<BoundingBox>
  {
    /// <summary>
    /// Backing store for the corners; writes through its coordinates change this box in place.
    /// </summary>
    CoordinateList _bound;

    public BoundingBox(double left, double bottom, double right, double top)
    {
      _bound = new CoordinateList(2, Dimension.dim2D);
      _bound[0].X = left;
      _bound[0].Y = bottom;
      _bound[1].X = right;
      _bound[1].Y = top;
      // Example: (5, 1, 2, 4) is stored as left 2, bottom 1, right 5, top 4.
      checkMinMax();
    }
    /// <summary>
    /// Compute boundingbox covering given array of geometry
    /// if array is null or zero length, both startpoint and endpoint will be [0,0]
    /// </summary>
    /// <param name="geoms"></param>
    public BoundingBox(GeometryBase[] geoms)
    {
      _bound = new CoordinateList(2, Dimension.dim2D);
      // Null or empty input gives the degenerate box at the origin instead of throwing.
      if (geoms == null || geoms.Length == 0)
      {
        _bound[0].X = 0;
        _bound[0].Y = 0;
        _bound[1].X = 0;
        _bound[1].Y = 0;
        return;
      }
      // Each BoundingBox read recomputes the geometry's envelope, so the first geometry's envelope
      // is computed four times here.
      _bound[0].X = geoms[0].BoundingBox.Min.X;
      _bound[0].Y = geoms[0].BoundingBox.Min.Y;
      _bound[1].X = geoms[0].BoundingBox.Max.X;
      _bound[1].Y = geoms[0].BoundingBox.Max.Y;
      this.checkMinMax();
      // Merges each later box with Min and Max; the corners stay ordered because both starting
      // corners were ordered, so no further checkMinMax call is needed.
      for (int i = 1; i < geoms.Length; i++)
      {
        BoundingBox box = geoms[i].BoundingBox;
        _bound[0].X = System.Math.Min(box.Left, this.Left);
        _bound[0].Y = System.Math.Min(box.Bottom, this.Bottom);
        _bound[1].X = System.Math.Max(box.Right, this.Right);
        _bound[1].Y = System.Math.Max(box.Top, this.Top);
      }
    }

    public PointD Min //bottom - left
    {
      get { return new PointD(_bound[0].X, _bound[0].Y); }
    }

    public PointD Max //top - right
    {
      get { return new PointD(_bound[1].X, _bound[1].Y); }
    }

    public double Left
    {
      get { return _bound[0].X; }
    }
    public double Right
    {
      get { return _bound[1].X; }
    }
    public double Top
    {
      get { return _bound[1].Y; }
    }
    public double Bottom
    {
      get { return _bound[0].Y; }
    }

    public double Width
    {
      get
      {
        return System.Math.Abs(_bound[1].X - _bound[0].X);
      }
    }

    public double Height
    {
      get
      {
        return System.Math.Abs(_bound[1].Y - _bound[0].Y);
      }
    }

    #region "Utils"


    /// <summary>
    /// Swaps X and Y independently, so each axis is ordered on its own.
    /// </summary>
    private void checkMinMax()
    {
      if (_bound[0].X > _bound[1].X)
      {
        double temp;

        temp = _bound[0].X;
        _bound[0].X = _bound[1].X;
        _bound[1].X = temp;

      }
      if (_bound[0].Y > _bound[1].Y)
      {
        double temp;

        temp = _bound[0].Y;
        _bound[0].Y = _bound[1].Y;
        _bound[1].Y = temp;

      }
    }
    /// <summary>
    /// test is envelopes intersects with given envelope.
    /// </summary>
    /// <param name="box"></param>
    /// <returns></returns>
    public bool Intersects(BoundingBox box)
    {
      // Comparisons are strict, so boxes that only share an edge or a corner count as
      // intersecting.
      if (box.Left > this.Right)
        return false;

      if (box.Right < this.Left)
        return false;

      if (box.Bottom > this.Top)
        return false;

      if (box.Top < this.Bottom)
        return false;

      return true;
    }
    /// <summary>
    /// return envelope area
    /// </summary>
    /// <returns></returns>
    public double GetArea()
    {
      return this.Width * this.Height;
    }
    /// <summary>
    /// union of this envelope and given envelope.
    /// </summary>
    /// <param name="box"></param>
    /// <returns></returns>
    public BoundingBox Join(BoundingBox box)
    {
      // A null box gives a copy of this one, never this same instance.
      if (box == null)
      {
        return Clone();
      }
      else
      {
        return new BoundingBox(System.Math.Min(this.Left, box.Left), System.Math.Min(this.Bottom, box.Bottom),
          System.Math.Max(this.Right, box.Right), System.Math.Max(this.Top, box.Top));
      }
    }
    /// <summary>
    /// union two envelopes
    /// </summary>
    /// <param name="box2"></param>
    /// <returns></returns>
    public static BoundingBox Join(BoundingBox box1, BoundingBox box2)
    {
      // Only a null box1 needs handling here; a null box2 is handled by the instance Join.
      if ((box1 == null) && (box2 == null))
        return null;

      if (box1 == null)
      {
        return box2.Clone();
      }

      return box1.Join(box2);
    }
    /// <summary>
    /// union multiple envelopes
    /// </summary>
    /// <param name="boxes"></param>
    /// <returns></returns>
    public static BoundingBox Join(BoundingBox[] boxes)
    {
      if (boxes == null)
      {
        return null;
      }
      // A single element is returned as the same instance, not a clone; an empty array fails on
      // boxes[0], and null elements after the first are absorbed by Join as copies.
      if (boxes.Length == 1)
      {
        return boxes[0];
      }

      BoundingBox result = boxes[0].Clone();

      for (int i = 1; i < boxes.Length; ++i)
      {
        result = result.Join(boxes[i]);
      }

      return result;
    }
    /// <summary>
    /// test if env containts the given point.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public bool Contains(PointD p)
    {
      // Edges count as inside, so a point on the boundary is contained.
      if (this.Right < p.X)
        return false;
      if (this.Left > p.X)
        return false;
      if (this.Top < p.Y)
        return false;
      if (this.Bottom > p.Y)
        return false;
      return true;
    }
    /// <summary>
    /// Get envelope centroid
    /// </summary>
    /// <returns></returns>
    public PointD GetCentroid()
    {
      // 0.5f widens exactly to 0.5, so this is the plain midpoint: corners (0,0) and (4,2) give
      // (2,1).
      return new PointD((_bound[0].X + _bound[1].X) * 0.5f, (_bound[0].Y + _bound[1].Y) * 0.5f);
    }
    /// <summary>
    /// clone this envelope. should we implement IClonable?
    /// </summary>
    /// <returns></returns>
    public BoundingBox Clone()
    {
      return new BoundingBox(_bound[0].X, _bound[0].Y, _bound[1].X, _bound[1].Y);
    }

    #endregion

    public override bool Equals(object obj)
    {
      BoundingBox other = obj as BoundingBox;
      // A non-BoundingBox obj becomes null through as and is then rejected by the typed overload.
      if (obj == null)
        return false;
      return this.Equals(other);
    }

    public override int GetHashCode()
    {
      return _bound[0].GetHashCode() ^ _bound[1].GetHashCode();
    }

    #region IEquatable<BoundingBox> Members

    public bool Equals(BoundingBox other)
    {
      if (other == null)
        return false;
      // Exact floating-point comparison of all four sides.
      return Left == other.Left && Right == other.Right && Top == other.Top && Bottom == other.Bottom;

    }

    #endregion
  }
}
