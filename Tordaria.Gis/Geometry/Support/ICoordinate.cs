/*
 * Dimension values equal the number of doubles per coordinate, which CoordinateList multiplies by
 * eight to size its buffers. ICoordinate is the read-write point it hands out, and IVector is the
 * read-only direction whose K ArcMath reads.
 */
namespace Tordaria.Gis.Geometry.Support
{
#region Coordinate
    public enum Dimension
    {
        dim2D=2,
        dim3D=3
    }
    public interface ICoordinate
    {
        double X {get; set;}
        double Y { get;set;}
        double Z { get;set;}
        /// <summary>
        /// the same as X
        /// </summary>
        double lon { get;set;}
        /// <summary>
        /// the same as Y
        /// </summary>
        double lat { get;set;}
        bool Equals(ICoordinate AnotherPoint, Dimension dimension);
    }
#endregion
#region vector
    public interface IVector
    {
        double I { get;}
        double J { get;}
        double K { get;}

    }
    #endregion
}
