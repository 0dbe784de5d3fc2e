/*
 * Abstract frame extending GridFrameBase with a list of blocks, returned by reference, and a cells
 * object.
 */
using System.Collections.Generic;

namespace Tordaria.Gis.Geometry.GridSupport
{
  public abstract class GridFrame : GridFrameBase
  {
    private List<GridBlock> _blocks = new List<GridBlock>();
    public List<GridBlock> Blocks
    {
      get { return _blocks; }
    }

    private GridCells _cells;
    public GridCells Cells
    {
      get { return _cells; }
    }

  }


}
