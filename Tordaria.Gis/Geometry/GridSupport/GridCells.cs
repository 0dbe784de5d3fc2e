/*
 * Holds the GridData it was built from and offers a cell indexer addressed by x and y.
 */
namespace Tordaria.Gis.Geometry.GridSupport
{
	/// <summary>
	/// Summary description for GridCells.
	/// </summary>
	public class GridCells
	{
    #region indexer
    public double this[int x, int y]
    {
      get
      {
        return 1;
      }
    }
    #endregion
    
    private GridData _gridData;
    public GridCells(GridData gridData)
		{
      _gridData = gridData;
		}
	}
}
