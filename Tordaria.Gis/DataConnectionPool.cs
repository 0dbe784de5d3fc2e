/*
 * Stores spatial connections by key, opening them as they are added.
 */
using System.Data;
using System.Data.Common;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.Support;

namespace Tordaria.Gis
{
   public class DataConnectionPool : DictionaryPlus<string, SpatialDbConnection>
   {
      public DataConnectionPool()
      {
      }

      public override void Add(string key, SpatialDbConnection conn)
      {
         base.Add(key, conn);
         // Opens only when the connection is not open now but XState is Open.
         if (conn.State != ConnectionState.Open && conn.XState == ConnectionState.Open)
            conn.Open();
      }
   }
}
