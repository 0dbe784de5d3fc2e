using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary> 
	/// Represents a map Coordinate Reference System which is based on a specific map projection
	/// </summary>
	[DataContract(Name="PROJCS")]
	[KnownType(typeof(DistanceUnit))]
	public class ProjectedCoordinateSystem : HorizontalCoordinateSystem
	{
		#region [ constructors ]

		public ProjectedCoordinateSystem() : base() { }

		/// <summary>
		/// The storage unit passed to the base is the given storageUnit. A null
		/// geographicCoordinateSystem is stored as given.
		/// </summary>
		public ProjectedCoordinateSystem(GeographicCoordinateSystem geographicCoordinateSystem, DistanceUnit storageUnit,Projection projection, AxisList axes, Metadata metadata) : base (storageUnit, axes, metadata)
		{
			GeographicCoordinateSystem = geographicCoordinateSystem;
			Projection = projection;
		}

		#endregion
		#region [ props ]

		/// <summary>
		/// Gets or sets the geographic coodinate system for projected coordinate system.
		/// </summary>
		[DataMember(Name = "GEOGCS", Order = 2)]
		public GeographicCoordinateSystem GeographicCoordinateSystem { get; set; }

		/// <summary>
		/// Gets or sets projection for projected coordinate system.
		/// </summary>
		[DataMember(Name = "PROJECTION", Order = 1)]
		public Projection Projection { get; set; }
		#endregion

		#region [ methods ]

		/// <summary>
		/// Returns true only if dimension, axes, units (unless skipped), geographic system, its
		/// datum and projection all match.
		/// </summary>
		public override bool EqualParams(CoordinateSystem obj, CsCompareType compareType)
		{
			if (!(obj is ProjectedCoordinateSystem))
				return false;

			var projcs = obj as ProjectedCoordinateSystem;
			if (projcs.Dimension != this.Dimension)
				return false;

			if (!projcs.Axes.EqualParams(Axes, compareType))
				return false;

			// A unit mismatch is tolerated only when compareType is SkipStorageUnits.
			if (!projcs.Unit.EqualParams(Unit) && compareType != CsCompareType.SkipStorageUnits)
				return false;

			// The geographic systems are always compared with CompareAllParams, whatever the
			// caller asked for. All three parts must match, and null members on either side throw.
			bool isEqual = (projcs.GeographicCoordinateSystem.EqualParams(GeographicCoordinateSystem, CsCompareType.CompareAllParams) &&
							projcs.GeographicCoordinateSystem.Datum.EqualParams(GeographicCoordinateSystem.Datum) &&
							projcs.Projection.EqualParams(Projection)
					);

			return isEqual;
		}

		#endregion
	}
}
