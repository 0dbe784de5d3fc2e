using System;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Utils;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Geometry.GridSupport {

	/// <summary>
	/// Defines the grid block base <c>abstract class</c>.
	///</summary>
	/// <remarks>
	/// This is the base abstract class from which all block classes that are
	/// <c>Source</c> in a grid mesh descend.  To use this class within your
	/// own application, you must create a directly inheriting class that 
	/// defines its own <c>Source</c> type along with whatever else in needed
	/// to complete your particular grid compression scheme.
	///</remarks>
	public abstract class GridBlock {
		
		///<summary>
		/// This is the Source array that will store all information needed
		/// to represent a grid series.
		///</summary>
		public abstract Array Source
		{	get ;
		}
	}
}
