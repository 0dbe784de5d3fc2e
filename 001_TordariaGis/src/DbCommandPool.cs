/*
 * Holds commands in a list whose IndexOf matches entries by EqualParams rather than by reference,
 * returning the first match or -1.
 */
using System.Collections.Generic;
using Tordaria.Gis.DataServices;

namespace Tordaria.Gis
{
    public class DbCommandPool : List<SpatialDbCommand>
    {
        public int IndexOf(SpatialDbCommand item)
        {
            for (int i = 0; i < Count;i++ )
            {
                if (this[i].EqualParams(item))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
