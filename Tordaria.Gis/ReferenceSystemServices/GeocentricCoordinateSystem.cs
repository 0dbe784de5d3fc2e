namespace Tordaria.Gis.ReferenceSystemServices {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A three-dimensional coordinate system, with its origin at the earth’s centre of mass, and 
    /// X-axis through the prime meridian at the equator, Y axis through the equator at longitude 
    /// 90 degrees East, and Z axis through the North Pole. 
    /// </summary>
    [KnownType(typeof(DistanceUnit))]
    [DataContract(Name = "GEOCCS")]    
    public class GeocentricCoordinateSystem : CoordinateSystem {


        /// <summary>
        /// Parameterless constructor for data-contract use; this path skips the three-axis check.
        /// </summary>
        public GeocentricCoordinateSystem() {
            
        }

        public GeocentricCoordinateSystem(HorizontalDatum datum, DistanceUnit storageUnit, PrimeMeridian primeMeridian, AxisList axes , Metadata metadata)
            :
            base(storageUnit,axes,metadata) {
            // The check runs only after the base constructor has already received the axes; a list
            // that is not three axes long throws, so no object is returned.
            if (axes.Count != 3)
                throw new ArgumentException("Axis info should contain three axes for geocentric coordinate systems");
            HorizontalDatum = datum;
            // Sets Unit again after the base constructor has received storageUnit.
            Unit = storageUnit;
            PrimeMeridian = primeMeridian;
        }

        /// <summary>
        /// Gets or sets the datum.
        /// </summary>
        [DataMember(Name="DATUM" , Order=1)]
        public HorizontalDatum HorizontalDatum { get; set; }

        /// <summary>
        /// Gets or sets the prime meridian.
        /// </summary>
        [DataMember(Name="PRIMEM" , Order=2)]
        public PrimeMeridian PrimeMeridian { get; set; }

        /// <summary>
        /// Any non-geocentric system, including null, gives false. Axes are always compared with
        /// full orientation, whatever compareType is passed.
        /// </summary>
        public override bool EqualParams(CoordinateSystem obj, CsCompareType compareType) {
            if (!(obj is GeocentricCoordinateSystem))
                return false;
            GeocentricCoordinateSystem otherCS = obj as GeocentricCoordinateSystem;

            // This is called on the other system's axes, so every axis of obj must be matched in
            // this one; extra axes here are not checked.
            if (!obj.Axes.EqualParams(Axes, CsCompareType.CompareAllParams))
                return false;

            // SkipStorageUnits drops only the unit comparison; datum and prime meridian must still
            // match.
            if (compareType == CsCompareType.SkipStorageUnits)
                return otherCS.HorizontalDatum.EqualParams(HorizontalDatum) && otherCS.PrimeMeridian.EqualParams(PrimeMeridian);
            return otherCS.HorizontalDatum.EqualParams(HorizontalDatum) && otherCS.Unit.EqualParams(Unit) && otherCS.PrimeMeridian.EqualParams(PrimeMeridian);
        }
    }
}
