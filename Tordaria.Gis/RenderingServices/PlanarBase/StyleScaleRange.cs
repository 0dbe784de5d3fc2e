/*
 * Holds a minimum and a maximum display scale as plain values. Both start at zero and are set
 * independently of each other.
 */
namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class StyleScaleRange
    {
        protected double _minDisplayScale;
        protected double _maxDisplayScale;

        public StyleScaleRange() { }

        public double MinDisplayScale
        {
            get { return _minDisplayScale; }
            set { _minDisplayScale = value; }
        }

        public double MaxDisplayScale
        {
            get { return _maxDisplayScale; }
            set { _maxDisplayScale = value; }
        }

    } 
}
