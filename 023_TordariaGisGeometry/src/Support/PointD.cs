/*
 * PointD is a small mutable struct of three doubles; the two-argument constructor leaves Z at 0.
 */
using System;

namespace Tordaria.Gis.Geometry.Support
{
  /// <summary>
  /// lightweight coordinate value
  /// </summary>
  public struct PointD : ICoordinate
  {
    private double dX;
    private double dY;
    private double dZ;

    public PointD(double x, double y)
    {
      dX = x;
      dY = y;
      dZ = 0;
    }

    public double X
    {
      get
      {
        return dX;
      }
      set
      {
        dX = value;
      }
    }

    public double Y
    {
      get
      {
        return dY;
      }
      set
      {
        dY = value;
      }
    }

    public double Z
    {
      get
      {
        return dZ;
      }
      set
      {
        dZ = value;
      }
    }

    public static bool operator !=(PointD left, PointD right)
    {
      // The operators compare X and Y only, so points differing only in Z are ==.
      return left.X != right.X || left.Y != right.Y;
    }

    public static bool operator ==(PointD left, PointD right)
    {
      return left.X == right.X && left.Y == right.Y;
    }

    /// <summary>
    /// Z is compared unless dim2D is asked for.
    /// </summary>
    public bool Equals(ICoordinate other, Dimension dimension)
    {
      if (dimension == Dimension.dim2D)
      {
        return other.X == X && other.Y == Y;
      }
      return other.X == X && other.Y == Y && other.Z == Z;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      // ValueType's default Equals compares all fields including Z, so it can disagree with ==
      // when only Z differs.
      return base.Equals(obj);
    }
  }
}
