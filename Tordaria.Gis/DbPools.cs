/*
 * Keeps spatial database connections by string key, opening one on add when its XState is Open but
 * its State is not, and keeps a list of commands searched by parameter equality.
 */
namespace Tordaria.Gis
{
  public class DbConnectionPool : Support.DictionaryPlus<string, DataServices.SpatialDbConnection>
  {
    public override void Add(string key, DataServices.SpatialDbConnection conn)
    {
      base.Add(key, conn);
      if (conn.State != System.Data.ConnectionState.Open && conn.XState == System.Data.ConnectionState.Open) conn.Open();
    }
  }

  public class DbCommandPool : System.Collections.Generic.List<DataServices.SpatialDbCommand>
  {
    /// <summary>
    /// Hides List.IndexOf without overriding it, so calls made through a List reference still use
    /// default equality; returns the first EqualParams match, or -1.
    /// </summary>
    public int IndexOf(DataServices.SpatialDbCommand item)
    {
      for (int i = 0; i < Count; i++)
      {
        if (this[i].EqualParams(item)) return i;
      }
      return -1;
    }
  }
}
