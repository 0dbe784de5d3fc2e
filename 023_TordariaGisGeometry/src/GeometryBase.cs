/*
 * Abstract root of the geometries: it holds emptiness and validity flags, starting true and false,
 * and a cached envelope that each subclass fills in getEnvelope.
 */
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
  public abstract class GeometryBase
  {
    protected bool _isEmpty = true;
    protected bool _valid = false;
    protected BoundingBox _envelope;

    public GeometryBase()
    {
    }

    public bool IsEmpty
    {
      get
      {
        return _isEmpty;
      }
    }

    public bool valid
    {
      get
      {
        return _valid;
      }
    }

    public BoundingBox BoundingBox
    {
      get
      {
        // Calls getEnvelope on each read, so the box is recomputed rather than taken from
        // _envelope.
        return getEnvelope();
      }
    }

    internal abstract BoundingBox getEnvelope();

  }
}
