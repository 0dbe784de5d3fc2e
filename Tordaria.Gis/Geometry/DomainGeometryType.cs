namespace Tordaria.Gis.Geometry
{
    /// <summary>
    /// Values start at 1, so a default of 0 matches no kind.
    /// </summary>
    public enum DomainGeometryType
    {
        Point = 1,
        Line,
        Surface,
        Label,
        Mixed,
        Grid
    }//end DomainGeometryType
}//end namespace Tordaria.Gis.Geometry
