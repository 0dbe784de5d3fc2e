/*
 * A coordinate whose X, Y and Z come from the internal fields dX, dY and dZ, which Arc fills when
 * it computes its center; no setter is overridden here.
 */
namespace Tordaria.Gis.Geometry.Support
{
    public class ReadonlyCoordinate : Coordinate
    {
        internal double dX;
        internal double dY;
        internal double dZ;

        private Arc parent;

        internal ReadonlyCoordinate(Arc oParent)
        {
            parent = oParent;
        }

        public override double X
        {
            get
            {
                return dX;
            }
        }
        public override double Y
        {
            get
            {
                return dY;
            }
        }
        public override double Z
        {
            get
            {
                return dZ;
            }
        }
    }
}
