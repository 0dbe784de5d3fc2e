using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>
	/// Represents units of distance measure used in different types of CoordinateSystem objects.
	/// </summary>
	[DataContract]
	public class DistanceUnit : MeasureUnit
	{
		#region [ constructors ]
		/// <summary> Creates default instance of this object </summary>
		public DistanceUnit() : base() { }

		/// <summary> Creates the instance of object with specified parameters </summary>
		/// <param name="metersPerUnit">meters per unit</param>
		/// <param name="metadata">Unit's metadata</param>
		public DistanceUnit(double metersPerUnit, Metadata metadata)
			: base(metadata)
		{
			// This is a multiplier into meters. For Foot it is 0.3048, so 1000 ft × 0.3048 = 304.8
			// m.
			MetersPerUnit = metersPerUnit;
		}
		#endregion
		#region [ props ]
		/// <summary> Gets or sets the number of meters in unit (conversion factor to meters).</summary>
		[DataMember(Name = "METERSPERUNIT")]
		public double MetersPerUnit { get; set; }
		#endregion

		/// <summary>
		/// Only MetersPerUnit is compared. Name, authority and code play no part, so two units with
		/// different metadata but the same factor are equal.
		/// </summary>
		public override bool EqualParams(object obj)
		{
			if (!(obj is DistanceUnit))
				return false;

			// Exact double equality, with no tolerance. Foot (0.3048) and USSurveyFoot
			// (0.304800609601219) differ only after the sixth decimal, yet compare unequal. A
			// factor produced by arithmetic rather than copied from these fields may miss by one
			// bit and fail.
			return (obj as DistanceUnit).MetersPerUnit == MetersPerUnit;
		}
		#region [ common units ]

		/// <summary> Milimeter </summary>
		public static readonly DistanceUnit Milimeter = new DistanceUnit(0.001,new Metadata("milimetre","unknown",-1,"mm","","Known as International milimetre. SI standard unit."));

		/// <summary> Centimeter </summary>
		public static readonly DistanceUnit Centimeter = new DistanceUnit(0.01, new Metadata("centimetre", "unknown", -1, "cm", "", "Known as International centimetre. SI standard unit."));
		
		/// <summary> Decimeter </summary> 
		public static readonly DistanceUnit Decimeter = new DistanceUnit(0.1, new Metadata("decimetre", "unknown", -1, "dm", "", "Known as International decimetre. SI standard unit."));

		/// <summary> Meter. Standard SI unit. </summary>
		public static readonly DistanceUnit Meter = new DistanceUnit(1, new Metadata("metre", "EPSG", 9001, "m", "m", "Known as International metre. SI standard unit."));

		/// <summary> Kilometer </summary> 
		public static readonly DistanceUnit Kilometer = new DistanceUnit(1000, new Metadata("kilometre", "unknown", -1, "km", "", "Known as International kilometre. SI standard unit."));

		/// <summary> Inch. </summary>
		public static readonly DistanceUnit Inch = new DistanceUnit(0.025400000000000002, new Metadata("inch", "unknown", -1, "in", "", ""));

		/// <summary> Foot. One foot equals to 12 inches. </summary>
		public static readonly DistanceUnit Foot = new DistanceUnit(3.048E-1, new Metadata("foot", "EPSG", 9002, "ft", "", ""));

		/// <summary> U.S. Survey foot. Used in USA. </summary>
		public static readonly DistanceUnit USSurveyFoot = new DistanceUnit(0.304800609601219, new Metadata("US survey foot", "EPSG", 9003, "American foot", "ftUS", "Used in USA."));
		
		/// <summary> A nautical mile. Used in maps and charts of seas and oceans. </summary>
		public static readonly DistanceUnit NauticalMile = new DistanceUnit(1852, new Metadata("nautical mile", "EPSG", 9030, "NM", "", ""));

		/// <summary> Clarke's foot </summary>
		public static readonly DistanceUnit ClarkesFoot = new DistanceUnit(0.3047972654, new Metadata("Clarke's foot", "EPSG", 9005, 
			"Clarke's foot", "", 
			"Assumes Clarke's 1865 ratio of 1 British foot = 0.3047972654 French legal metres applies to the international metre. Used in older Australian, southern African & British West Indian mapping."));

		/// <summary> A special unit used in map space for describing lat/lon as down-scaled distance in units called projdegrees (very useful for DTM operations with lat/lon as projection space)</summary>
		public static readonly DistanceUnit ProjectedDegree = new DistanceUnit(116600, new Metadata("projdegree","asida",1,"pd","pd","Special map unit for world projections such as Mercator or Equrectangular where lat/lon is converted to x,y map space. This unit is not angular but has meaning of angle in degrees, On equator has this unit following size: 1 unit = 116600 m."));
		#endregion
	}
}
