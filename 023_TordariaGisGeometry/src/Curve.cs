/*
 * Curve adds an abstract coordinate list to GeometryBase; LineString keeps one in a private field,
 * rejects lists of fewer than two coordinates, and derives its envelope from that list.
 */
using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
  public abstract class Curve : GeometryBase
  {
    public abstract CoordinateList coordList { get; set; }
  }

  public class LineString : Curve
  {
    private CoordinateList _CoordinateList;
    static LineString()
    {
    }

    public override CoordinateList coordList
    {
      get
      {
        return _CoordinateList;
      }
      set
      {
        if (value.Count<2)
          throw new System.ArgumentException("coordList for linestring must have at least 2 points");
        _CoordinateList = value;
      }
    }

    internal override BoundingBox getEnvelope()
    {
      // Recomputed and cached on every call; coordList must have been set first.
      _envelope = this._CoordinateList.getEnvelope();
      return _envelope;
    }
  }
}
