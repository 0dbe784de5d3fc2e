/*
 * Declares a settable point contract with X, Y, Z and lon, lat members, and an equality check that
 * also takes a Dimension value, either dim2D or dim3D.
 */
namespace Tordaria.Gis.Geometry.Support
{
    public interface ICoordinate
    {
        double X
        {
            get;
            set;
        }

        double Y
        {
            get;
            set;
        }

        double Z
        {
            get;
            set;
        }

        double lon
        {
            get;
            set;
        }

        double lat
        {
            get;
            set;
        }

        bool Equals(ICoordinate AnotherPoint, Dimension dimension);

    }//end ICoordinate
}//end namespace Tordaria.Gis.Geometry.Support
