using System.Drawing.Drawing2D;

namespace Tordaria.Gis.RenderingServices
{
	/// <summary>
	/// X, Y in some rastered space.
	/// </summary>
	public struct Vector2d
	{
		/// <summary>
		/// Plain public fields; the struct is copied by value.
		/// </summary>
		public double horizontal;
		public double vertical;

		public Vector2d(double Horizontal, double Vertical)
		{
			horizontal = Horizontal;     
			vertical = Vertical;
		}
	}
}
