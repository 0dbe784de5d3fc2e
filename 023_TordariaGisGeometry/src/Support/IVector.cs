/*
 * Declares a read-only contract for a three-component vector with I, J and K as doubles.
 */
using System;


namespace Tordaria.Gis.Geometry.Support
{
    public interface IVector
    {
        Double I
        {
            get;
        }

        Double J
        {
            get;
        }

        Double K
        {
            get;
        }

    }//end IVector
}//end namespace Tordaria.Gis.Geometry.Support
