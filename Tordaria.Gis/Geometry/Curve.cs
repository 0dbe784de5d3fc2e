using Tordaria.Gis.Geometry.Support;


namespace Tordaria.Gis.Geometry
{
	/// <summary>
	/// abstract base class of all curve-like geometries (LineSring, Arc)
	/// </summary>
	public abstract class Curve:GeometryBase
	{
		/// <summary>
		/// CoordinateList exposed by Geometry
		/// </summary>
		public abstract CoordinateList coordList{get;set;}
	}
}
