using System;
using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary> 
	/// Represents units of angular measure used in different ICoordinateSystem objects.
	/// </summary>
	[DataContract]
	public class AngularUnit : MeasureUnit
	{
		#region [ constructors ]

		/// <summary> Creates default instance of this object </summary>
		public AngularUnit() : base() { }

		/// <summary> Creates the instance of object with specified parameters </summary>
		/// <param name="radiansPerUnit">radians per unit</param>
		/// <param name="metadata">Unit's metadata</param>
		public AngularUnit(double radiansPerUnit, Metadata metadata) : base(metadata) 
		{
			// This is a multiplier into radians. For Degrees it is about 0.0174533, so 90 units ×
			// 0.0174533 ≈ 1.5708 rad.
			RadiansPerUnit = radiansPerUnit;
		}
		#endregion

		#region [ props ]

		/// <summary> Gets or sets the number of radians in unit (conversion factor to radians).</summary>
		[DataMember(Name = "RADSPERUNIT")]
		public double RadiansPerUnit { get; set; }

		#endregion

		#region [ methods ]

		/// <summary>
		/// Only RadiansPerUnit is compared. Metadata such as name and code is ignored.
		/// </summary>
		public override bool EqualParams(object obj)
		{
			if (!(obj is AngularUnit))
				return false;

			// Exact double equality, with no tolerance. Grad and Gon share the same factor, so
			// they compare equal despite different names and codes. A factor computed at runtime
			// may differ in the last bit and then compare unequal.
			return (obj as AngularUnit).RadiansPerUnit == RadiansPerUnit;
		}
		#endregion
		#region [ common units ]
		/// <summary> Degrees. </summary>
		public static readonly AngularUnit Degrees = new AngularUnit(0.017453292519943295,
			new Metadata("degree", /*code supplied in GeoTiff geotools*/"EPSG", 9102, "deg", string.Empty, "=pi/180 radians"));

		/// <summary> Decimal Minutes </summary>
		public static readonly AngularUnit Minutes = new AngularUnit(2.908882086657216E-4, new Metadata("minutes", "EPSG", 9103, "min", "", "=2.9089402642989491058587154036923E-4 radians"));

		/// <summary> Decimal Seconds </summary>
		public static readonly AngularUnit Seconds = new AngularUnit(4.84813681109536E-6, new Metadata("seconds", "EPSG", 9104, "sec", "", " = 1 / 3600 / 180 * PI radians"));

		/// <summary> SI Standard unit for measuring angles. </summary>
		public static readonly AngularUnit Radian = new AngularUnit(1, new Metadata("radian", "EPSG", 9101, "rad", "", "SI standard unit."));

		/// <summary> Grad </summary>
		public static readonly AngularUnit Grad = new AngularUnit(0.015707963267948967, new Metadata("grad", "EPSG", 9105, "gr", "", "=pi/200 radians."));

		/// <summary> Gon </summary>
		public static readonly AngularUnit Gon = new AngularUnit(0.015707963267948967, new Metadata("gon", "EPSG", 9106, "g", "", "=pi/200 radians."));
		#endregion
	}
}
