/*
 * Point stores its position as a CoordinateList holding one coordinate, plus a rotation value; its
 * envelope is the zero-size box at that coordinate's X and Y.
 */
using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
	/// <summary>
	/// Summary description for Point.
	/// </summary>
public class Point : GeometryBase
  {
    protected CoordinateList _coordList;

    public Point()
    {
      // _coordList stays null here, so Origin must be set before getEnvelope is used.
      _valid = false;
    }

    public Point(double X, double Y, double Z)
    {
      Dimension dim = Dimension.dim3D;
      CoordinateList coordList;
      // X, Y and Z are packed as one 3D coordinate.
      coordList = new CoordinateList(dim, new double[] { X, Y, Z });
      _coordList = coordList;
      _valid = true;
    }

    public virtual CoordinateList Origin
    {
      get
      {
        return _coordList;
      }
      set
      {
        // Exactly one coordinate is accepted; a null value throws at Count.
        if (value.Count != 1)
          throw (new ArgumentException("Point coordlist must contain only one point"));
        _coordList = value;
      }
    }

    internal override BoundingBox getEnvelope()
    {
      _envelope = new BoundingBox(_coordList[0].X, _coordList[0].Y,
        _coordList[0].X, _coordList[0].Y);
      return _envelope;
    }

    protected double _rotation;
    public virtual double Rotation
    {
      get
      {
        return _rotation;
      }
      set
      {
        _rotation = value;
      }
    }
  }
}
