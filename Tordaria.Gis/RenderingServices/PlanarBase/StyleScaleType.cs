namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    /// <summary>
    /// scale independent = symbol won't scale in different map range
    /// scale dependent = symbol's size will change when using different
    ///    map selection range, is is likely that even the VisualParameters
    ///    will be scaled (in case using parameters substitution to create
    ///    visual attributes
    /// </summary>
    public enum StyleScaleType
    {
        /// <summary>
        /// Dependent symbols resize with the map range; independent ones keep their size; nominal-scale
        /// ones are drawn at the map's nominal scale.
        /// </summary>
        ScaleDepended, ScaleIndependent, NominalScale
    }
}
