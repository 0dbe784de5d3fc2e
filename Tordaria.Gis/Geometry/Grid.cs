/*
 * Grid is a geometry backed by a GridData object that supplies its data location and envelope.
 */
using Tordaria.Gis.Geometry.GridSupport;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry
{
  public class Grid : GeometryBase
  {
    private GridData _sourceData;
    public Grid()
    {
      // _sourceData stays null, so Data must be set before DataLocation or getEnvelope is used.
      this._isEmpty = true;
    }

    public Grid(GridData gridData)
    {
      _sourceData = gridData;
      this._isEmpty = false;
      this._valid = true;
    }

    public string DataLocation
    {
      get { return _sourceData.DataLocation; }
      set { _sourceData.DataLocation = value; }
    }

    public GridData Data
    {
      get { return _sourceData; }
      set { _sourceData = value; }
    }

    internal override BoundingBox getEnvelope()
    {
      _envelope = _sourceData.GetEnvelope();
      return _envelope;
    }
  }
}
