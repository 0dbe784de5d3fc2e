namespace Tordaria.Gis.Geometry {
	/// <summary>
	/// ICoordinate is a basic 3-space coordinate which contains no extraneous
	/// methods or properties other than equals(Point) and properties which
	/// define the coordinates.
	/// </summary>
	public interface ICoordinate {
		double X { get; set ; }
		double Y { get; set ; }
		double Z { get; set ; }
		
		/// <summary>
		/// Determines whether the passed <c>Point</c> is equal to the current <c>Point</c>
		/// </summary>
		/// <param name="AnotherPoint">
		/// The <c>Point</c> to compare for equality.
		/// </param>
		/// <returns>
		/// <c>true</c> when the two <c>Point</c>s are equal, <c>false</c> otherwise.
		/// </returns>
		bool Equals (ICoordinate AnotherPoint, Dimension dimension) ;
	}

	/// <summary>
	/// Indicates whether 2-space or 3-space
	/// </summary>
	public enum Dimension {
		/// <summary>
		/// Each value equals its axis count, so 2 means X and Y are compared and 3 adds Z.
		/// </summary>
		dim2D = 2, dim3D = 3
	}

	/// <summary>
	/// IScalar is a basic 1 value.
	/// </summary>
	public interface IScalar {
		double value { get ; }
	}
	
	
	/// <summary>
	/// IVector is a basic  X, Y and Z directional cosines.
	/// </summary>
	public interface IVector {
		/// <summary>
		/// I, J and K are the cosines of the angles to the X, Y and Z axes. For a unit direction,
		/// their squares sum to 1.
		/// </summary>
		double I { get ; }
		double J { get ; }
		double K { get ; }
	}
}
