namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// Values run from 2000 to 2006 in order. Depth is pinned to 2006, so adding a member before it
    /// gives two names the same value.
    /// </summary>
    public enum VerticalDatumType: int
    {
        /// <summary>
        /// No specification.
        /// </summary>
        Unspecified = 2000,
        /// <summary>
        /// Elevations measured along the plumb line.
        /// </summary>
        Orthometric,
        /// <summary>
        /// Elevations measured along the ellipsoidal normal.
        /// </summary>
        Ellipsoidal,
        /// <summary>
        /// Altitudes determined from barometric pressure via the hydrostatic equation.
        /// </summary>
        AltitudeBarometric,
        /// <summary>
        /// Takes the value 2004, following the members before it.
        /// </summary>
        Normal,
        /// <summary>
        /// Elevations measured through a geoidal gravity model without tidal effects.
        /// </summary>
        GeoidModelDerived,
        /// <summary>
        /// Depths measured along the plumb line.
        /// </summary>
        Depth = 2006
    }
}
