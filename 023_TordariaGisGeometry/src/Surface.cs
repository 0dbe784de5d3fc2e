namespace Tordaria.Gis.Geometry
{
	/// <summary>
	/// Base for all surface geometries
	/// </summary>
	public abstract class Surface:GeometryBase
	{
	}
}
