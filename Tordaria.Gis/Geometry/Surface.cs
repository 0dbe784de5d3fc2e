namespace  Tordaria.Gis.Geometry
{
	/// <summary>
	/// Abstract Surface class definition.
	/// </summary>
	public abstract class Surface : GeometryBase
	{
		/// <summary>
		/// The constructor is protected so that only subclasses create surfaces.
		/// </summary>
		protected Surface()
		{
		}
	}
}
