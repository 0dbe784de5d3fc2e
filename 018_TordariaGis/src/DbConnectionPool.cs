/*
 * Stores spatial connections by key. Add inserts first, so a duplicate key throws before any open,
 * and then opens the connection when XState reports Open but the DbConnection itself is not open.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Tordaria.Gis.DataServices;

namespace Tordaria.Gis
{
    public class DbConnectionPool : Dictionary<string, SpatialDbConnection>
    {
        public new void Add(string key, SpatialDbConnection conn)
        {
            base.Add(key, conn);
            if (((DbConnection)conn).State != ConnectionState.Open)
                if (conn.XState == ConnectionState.Open)
                    ((DbConnection)conn).Open();
        }
    }
}
