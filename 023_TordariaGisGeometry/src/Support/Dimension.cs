namespace Tordaria.Gis.Geometry.Support
{
    /// <summary>
    /// Each value equals its number of axes.
    /// </summary>
    public enum Dimension
    {
        dim2D = 2,
        dim3D = 3
    }//end Dimension
}//end namespace Tordaria.Gis.Geometry.Support
