/*
 * Abstract base for grid sources: keeps frames, a data location and bounds, leaving envelope and
 * overview reporting to subclasses.
 */
using Tordaria.Gis.Geometry.Support;
using System.Collections.Generic;

namespace Tordaria.Gis.Geometry.GridSupport
{
  public abstract class GridData
  {
    protected List<GridFrame> _frames = new List<GridFrame>();
    public List<GridFrame> Frames
    {
      // Returns the list itself, so callers add and remove frames directly.
      get { return _frames; }
    }

    protected string _dataLocation;
    public string DataLocation
    {
      get { return _dataLocation; }
      set { _dataLocation = value; }
    }
    protected BoundingBox _bounds;

    public abstract bool IsGridWithOverviews { get; }
    public abstract BoundingBox GetEnvelope();

  }
}
