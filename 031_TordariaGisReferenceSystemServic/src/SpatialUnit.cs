using System;
using System.Collections.Generic;
using System.Windows;

namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// Each CoordinateSystem and also later replacements of those generic interface elements which defines
    /// Generic EPSG based implementation of spatial CoordinateSystem element.
    /// and contains EPSG metadata block.
    /// </summary>
    public abstract class SpatialUnit
    {
        /// <summary>
        /// Holds the unit's identity: name, authority, code and alias.
        /// </summary>
        protected Metadata _metadata;

        /// <summary>
        /// The list starts empty. Parse can only find units that have been added to it, and nothing
        /// shown here adds them.
        /// </summary>
        internal static List<SpatialUnit> AllUnits;
 
        /// <summary>
        /// Standard EPSG contructor with all, but optional parameters.
        /// </summary>
        protected SpatialUnit()
        {
        }
        /// <summary>
        /// Runs before any SpatialUnit member is used, so AllUnits is never null when Parse reads
        /// it.
        /// </summary>
        static SpatialUnit()
        {
            // this will be done automaticaly 
            AllUnits = new List<SpatialUnit>();
        }
        protected SpatialUnit(Metadata metadata)
        {
            _metadata = metadata;

        }

        public Metadata Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        /// <summary>
        /// Returns the first unit whose name matches, ignoring case, or null. A null unitName
        /// throws NullReferenceException. The case comparison uses the current culture.
        /// </summary>
        public static SpatialUnit Parse(string unitName)
        {
            // populate somehow list of units.
            var assign = AngularUnits.Gon;
            // These two reads force AngularUnits and DistanceUnits to run their static
            // initializers before the list is searched.
            var assign2 = DistanceUnits.Meter;

            foreach (var unit in AllUnits)
            {
                if (unit.Metadata.Name.ToLower() == unitName.ToLower())
                {
                    return unit;
                }
        }

            return null;

        }

        /// <summary>
        /// Equality compares parameters through EqualParams, not references. Two nulls give true,
        /// and a null on the left side alone gives false.
        /// </summary>
        public static bool operator ==(SpatialUnit left, SpatialUnit right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                // two nulls are equal. Return true.
                return true;
            }
            else
            {
                return !ReferenceEquals(left, null) && left.EqualParams(right);
            }        
        }

        /// <summary>
        /// Two nulls give false, the opposite of ==. A null on the left side alone gives
        /// true.
        /// </summary>
        public static bool operator !=(SpatialUnit left, SpatialUnit right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                // two nulls are equal. Return false.
                return false;
            }
            else
            {
                return ReferenceEquals(left, null) || !left.EqualParams(right);
            }
        }

        public abstract bool EqualParams(object obj);
    }
}
