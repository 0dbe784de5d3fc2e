using System;
using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>
	/// Specifies and stores information about the coordinate system that is based on two axes located in a planary (Euclidean) space.
	/// Abstract class.
	/// </summary>
	[DataContract]
	public abstract class HorizontalCoordinateSystem : CoordinateSystem
	{
		#region [ constructors ]

		protected HorizontalCoordinateSystem() : base() { }

		/// <summary>
		/// Requires exactly two axes; any other count throws ArgumentException. A null axes list
		/// throws before the check runs.
		/// </summary>
		protected HorizontalCoordinateSystem(MeasureUnit storageUnits, AxisList axes, Metadata metadata) : base(storageUnits, axes, metadata)
		{
			// The count is checked after the base constructor has already stored the units, axes
			// and metadata.
			if (axes.Count != 2)
				throw new ArgumentException("Axis info should contain two axes for horizontal coordinate systems");
		}

		#endregion

		#region [ properties ]

		/// <summary>
		/// Vertical datum associated with the horizontal coordinate system. It specifies a model used to measure heights.
		/// </summary>
		[DataMember(Name = "VDATUM", Order = 3)]
		public VerticalDatum VerticalDatum { get; set; }

		#endregion
	}
}
