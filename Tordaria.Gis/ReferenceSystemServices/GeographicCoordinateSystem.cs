/*
 * A geographic coordinate system that holds a datum, a prime meridian and an angular storage unit.
 * EqualParams compares it with another system in steps: type, then dimension, then axes, then
 * datum and prime meridian, and the unit only when both sides have one. The first step that
 * differs returns false.
 */
namespace Tordaria.Gis.ReferenceSystemServices {
    using System.Runtime.Serialization;

    /// <summary>
    /// A 2D or 3D coordinate system using latitude, longitude and height.
    /// </summary>
    [KnownType(typeof(AngularUnit))]
    [DataContract(Name = "GEOGSC")]    
    public class GeographicCoordinateSystem : HorizontalCoordinateSystem {

        public GeographicCoordinateSystem() {
            
        }

        public GeographicCoordinateSystem(HorizontalDatum horizontalDatum, AngularUnit storageUnit ,
            PrimeMeridian primeMeridian, AxisList axes , Metadata metadata)
            : base(storageUnit, axes,metadata) {
                Datum = horizontalDatum;
                PrimeMeridian = primeMeridian;
                
        }

        /// <summary>
        /// Gets or sets the datum.
        /// </summary>
        [DataMember(Name = "DATUM", Order = 1)]
        public HorizontalDatum Datum { get; set; }

        /// <summary>
        /// Gets or sets the Prime meridian.
        /// </summary>
        [DataMember(Name = "PRIMEM", Order = 2)]
        public PrimeMeridian PrimeMeridian { get; set; }

        [DataMember(Name="UNIT" , Order=3)]
        public override MeasureUnit Unit {
            get { return  base.Unit; }
            // The cast throws InvalidCastException for any unit that is not an AngularUnit. A null
            // value passes the cast and leaves the unit unset.
            set { base.Unit = (AngularUnit) value; }
        }

        public override bool EqualParams(CoordinateSystem obj, CsCompareType compareType) {
            if (!(obj is GeographicCoordinateSystem))
                return false;
            GeographicCoordinateSystem otherGeog=obj as GeographicCoordinateSystem;
            if (otherGeog.Dimension != Dimension)
                return false;
            // Axes are always compared with CompareAllParams, so orientation counts even when the
            // caller passes SkipProjectionAxesOrientation. The lookup runs from the other system's
            // axes into this one's.
            if (!obj.Axes.EqualParams(Axes, CsCompareType.CompareAllParams))
                return false;
            // A null unit on either side drops the unit comparison instead of failing. So a system
            // without a unit can equal one that has a unit when datum and meridian agree.
            if (compareType == CsCompareType.SkipStorageUnits || otherGeog.Unit == null || Unit == null)
                return otherGeog.Datum.EqualParams(Datum) && otherGeog.PrimeMeridian.EqualParams(PrimeMeridian);
            return otherGeog.Unit.EqualParams(Unit) && otherGeog.Datum.EqualParams(Datum) && otherGeog.PrimeMeridian.EqualParams(PrimeMeridian);
        }
    }
}
