/*
 * Keys connections by string, and adding one opens it when its XState is Open but its State is
 * not.
 */
using System;
using System.Collections.Generic;
using Tordaria.Gis.DataServices;

namespace Tordaria.Gis
{
    public class DbConnectionPool : Dictionary<String, SpatialDbConnection>
    {
        #region методы

        /// <summary>
        /// This hides Dictionary.Add rather than overriding it, and a duplicate key throws before
        /// any open is tried.
        /// </summary>
        public new void Add(string key, SpatialDbConnection conn)
        {
            base.Add(key, conn);
            if (conn.State != System.Data.ConnectionState.Open
                && conn.XState == System.Data.ConnectionState.Open)
                conn.Open();
        }
        #endregion методы
    }
}
