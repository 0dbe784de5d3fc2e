namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    /// <summary>
    /// Bounds are stored as scale denominators; no check keeps MinDisplayScale at or below
    /// MaxDisplayScale.
    /// </summary>
    public class DisplayScaleRange
    {
        #region Constructeurs
        public DisplayScaleRange()
        {
        }
        #endregion

        #region Accessor

        /// <summary>
        /// minimal display scale ( for 1:100 000, this value is 100 000 )
        /// </summary>
        public double MinDisplayScale
        {
            get;
            set;
        }

        /// <summary>
        /// maximal display scale
        /// </summary>
        public double MaxDisplayScale
        {
            get;
            set;
        }
        #endregion
    }
}
