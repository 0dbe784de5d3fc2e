namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    /// <summary>
    /// describes quantification functions to use (default is linear)
    /// </summary>
    public enum QuantificationModelType
    {
        /// <summary>
        /// Linear is the default model.
        /// </summary>
        Linear,Exponential, Logarithmic
    }
}
