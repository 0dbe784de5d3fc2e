/*
 * Coordinate holds three doubles behind virtual properties and compares them exactly, while
 * ReadonlyCoordinate serves values from its own internal fields that only this assembly can set.
 */
namespace Tordaria.Gis.Geometry.Support
{
  /// <summary>
  /// Summary description for Coordinate.
  /// </summary>
  public class Coordinate : ICoordinate
  {
    private double dX = 0;
    private double dY = 0;
    private double dZ = 0;
    public Coordinate()
    {
    }

    public Coordinate(double x, double y, double z)
    {
      dX = x;
      dY = y;
      dZ = z;
    }

    public virtual double X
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

    public virtual double Y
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

    public virtual double Z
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

    public bool Equals(ICoordinate AnotherPoint, Dimension dimension)
    {
      bool b = false;
      // X and Y must match in every mode; Z is compared only for dim3D, so points differing only
      // in Z are equal under dim2D.
      if (this.X == AnotherPoint.X && this.Y == AnotherPoint.Y)
      {
        b = true;
      }
      if (dimension == Dimension.dim3D && this.Z != AnotherPoint.Z)
      {
        b = false;
      }
      return b;
    }
  }

  public class ReadonlyCoordinate : Coordinate
  {
    internal double dX = 0;
    internal double dY = 0;
    internal double dZ = 0;

    Arc parent;
    internal ReadonlyCoordinate(Arc oParent)
    {
      parent = oParent;
    }

    /// <summary>
    /// Only the getters are overridden; the inherited setters write Coordinate's private fields,
    /// which these getters never read, so a set through X, Y or Z leaves the returned values
    /// unchanged.
    /// </summary>
    public override double X
    {
      get
      {
        return dX;
      }
    }

    public override double Y
    {
      get
      {
        return dY;
      }
    }

    public override double Z
    {
      get
      {
        return dZ;
      }
    }
  }
}
