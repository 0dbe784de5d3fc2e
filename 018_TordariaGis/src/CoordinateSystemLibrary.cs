#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Tordaria.Gis.ReferenceSystemServices;

#endregion

namespace Tordaria.Gis
{
	/// <summary>
	/// The contract names SrsLibrary and CrsList are the names stored in serialized data. The
	/// KnownType entries let the list deserialize the three coordinate system subclasses.
	/// </summary>
	[DataContract(Name="SrsLibrary")]
	[KnownType(typeof(GeocentricCoordinateSystem))]
	[KnownType(typeof(GeographicCoordinateSystem))]
	[KnownType(typeof(ProjectedCoordinateSystem))]
	public class CoordinateSystemLibrary
	{
		protected List<CoordinateSystem> _cordinateSystems;

		public CoordinateSystemLibrary()
		{
			_cordinateSystems = new List<CoordinateSystem>();
		}

		[DataMember(Name="CrsList")]
		public List<CoordinateSystem> CoordinateSystems
		{
			get { return _cordinateSystems; }
			set
			{
				// The list is never replaced with null, so SearchBy can always iterate it.
				if (value == null)
				{
					throw new ArgumentException("Coordinate system can be null");
				}
				_cordinateSystems = value;
			}
		}


		/// <summary>
		/// Returns the first entry with an exactly matching authority whose code, as a string,
		/// equals code. Returns null when nothing matches or when the unit name cannot be used.
		/// </summary>
		public CoordinateSystem SearchBy(string authority, string code, string storageUnitName)
		{
			foreach (CoordinateSystem cs in CoordinateSystems)
			{
                if (cs.Metadata.Authority == authority)
				{
                    if (cs.Metadata.AuthorityCode.ToString() == code)
					{
						return _resolveNamedCsStorageUnits(cs, storageUnitName);
					}
				}
			}
			return null;
		}

        /// <summary>
        /// The requested unit is set on a clone, not on cs, so the stored entry keeps the unit it
        /// had.
        /// </summary>
        private static CoordinateSystem _resolveNamedCsStorageUnits(
            CoordinateSystem cs, string inputStorageUnitName)
		{
			// the case that the user doesn't care which unit name is picked...
			if (inputStorageUnitName == "")
			{
				return cs;
			}
			// make a valid unit for the name passed in...
            MeasureUnit xUnit = MeasureUnit.Parse(inputStorageUnitName);
			if (xUnit == null)
			{
			  return null;
			}
			// check to see if we can actually even convert the name
            if (cs.Unit.GetType() != xUnit.GetType())
			{
				// illegal user input ("Feet" for kilometers, for instance)
				return null;
			}

            if (cs.Unit.EqualParams(xUnit) == false)
			{
				// the unit kind matches but its parameters differ,
				// so return a copy that uses the requested unit
                CoordinateSystem xout = cs.Clone();
				// assign the correct unit instance to the assigned unit.
                xout.Unit = xUnit;
				return xout;
			}
			return cs;
		}
	} // end class
}
