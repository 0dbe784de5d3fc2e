/*
 * Holds spatial commands and looks them up by equal parameters, not by reference.
 */
using System.Collections.Generic;
using Tordaria.Gis.DataServices;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SqlTypes;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis
{
   public class DataCommandPool : List<SpatialDbCommand>
   {
      public int IndexOf(SpatialDbCommand item)
      {
         // First match wins; -1 when no command has equal parameters.
         for (int ix = 0; this.Count > ix; ix++)
            if (this[ix].EqualParams(item))
               return ix;
         return -1;
      }
   }
}
