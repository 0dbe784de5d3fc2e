/*
 * Holds a two-component vector as a value type with public horizontal and vertical fields.
 */
namespace Tordaria.Gis.Drawing.GDIPlus
{
	/// <summary>
	/// Geometric Vector
	/// </summary>
	public struct Vector2d
	{	
		public double horizontal ;
		public double vertical ;
	
		public Vector2d(double Horizontal, double Vertical)
		{
			this.horizontal = Horizontal ;
			this.vertical = Vertical ;
			
		}
	}
}
