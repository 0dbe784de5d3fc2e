/*
 * A prime meridian, stored as a longitude in an angular unit plus metadata and serialized under
 * the PRIMEM contract name, with a static catalogue of named meridians. EqualParams treats two
 * meridians as equal when their units compare equal and their longitudes match exactly. Metadata
 * plays no part in the comparison.
 */
namespace Tordaria.Gis.ReferenceSystemServices {
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name="PRIMEM")]
    public class PrimeMeridian   {
        
        public PrimeMeridian() {
            
        }

        
        /// <summary>
        /// Stores the arguments as given, with no range or null check.
        /// </summary>
        public PrimeMeridian(double longitude , AngularUnit angularUnit , Metadata metadata) { 
            this.Metadata=metadata;
            this.Longitude=longitude;
            this.AngularUnit=angularUnit;
        }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        [DataMember(Name = "LON", Order = 1)]
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the angular unit.
        /// </summary>
        [DataMember(Name="UNIT" , Order=2)]
        public AngularUnit AngularUnit { get; set; }

        /// <summary>
        /// Gets information about this prime meridian.
        /// </summary>
        [DataMember(Name="INFO", Order=3)]
        public Metadata Metadata { get; set; }


        public bool EqualParams(object obj) {
            if (!(obj is PrimeMeridian))
                return false;
            PrimeMeridian otherMeridian=obj as PrimeMeridian;
            // A null or non-PrimeMeridian argument returns false. The argument's AngularUnit must
            // be non-null because it is dereferenced. Longitudes compare with == and no tolerance,
            // so Ferro (-17.666593) and RoundedFerro (-17.666666666666668), both in Degrees, are
            // not equal even though both carry 8909 in metadata.
            return otherMeridian.AngularUnit.EqualParams(AngularUnit) && otherMeridian.Longitude == Longitude;
        }
    }
    

    /// <summary>
    /// Each field is one shared PrimeMeridian with settable properties. Changing
    /// Greenwich.Longitude, for example, changes it for every holder of that reference.
    /// </summary>
    public static class PrimeMeridians {
        /// <summary>
        /// All entries are given in AngularUnit.Degrees, so EqualParams between catalogue entries
        /// comes down to the longitude values.
        /// </summary>
        public static readonly PrimeMeridian Greenwich = new PrimeMeridian(0.0, AngularUnit.Degrees, new Metadata("Greenwich", "EPSG", 8901, String.Empty, String.Empty, String.Empty));

        public static readonly PrimeMeridian Lisbon = new PrimeMeridian(-9.131906111, AngularUnit.Degrees, new Metadata("Lisbon", "EPSG", 8902, String.Empty, String.Empty, String.Empty));

        public static readonly PrimeMeridian Paris = new PrimeMeridian(2.337229167, AngularUnit.Degrees, new Metadata("Paris", "EPSG", 8903, String.Empty, String.Empty, "Value adopted by IGN (Paris) in 1936. Equivalent to 2 deg 20min 14.025sec. Preferred by EPSG to earlier value of 2deg 20min 13.95sec (2.596898 grads) used by RGS London."));

        public static readonly PrimeMeridian Bogota = new PrimeMeridian(-74.080916667, AngularUnit.Degrees, new Metadata("Bogota", "EPSG", 8904, String.Empty, String.Empty, String.Empty));

        public static readonly PrimeMeridian Madrid = new PrimeMeridian(-3.687938889, AngularUnit.Degrees, new Metadata("Madrid", "EPSG", 8905, String.Empty, String.Empty, String.Empty));

        public static readonly PrimeMeridian Rome = new PrimeMeridian(12.452333333, AngularUnit.Degrees, new Metadata("Rome", "EPSG", 8906, String.Empty, String.Empty, String.Empty));

        public static readonly PrimeMeridian Bern = new PrimeMeridian(7.439583333, AngularUnit.Degrees, new Metadata("Bern", "EPSG", 8907, String.Empty, String.Empty, "1895 value. Newer value of 7 deg 26 min 22.335 sec E determined in 1938."));

        public static readonly PrimeMeridian Jakarta = new PrimeMeridian(106.807719444, AngularUnit.Degrees, new Metadata("Jakarta", "EPSG", 8908, String.Empty, String.Empty, String.Empty));

        public static readonly PrimeMeridian Ferro = new PrimeMeridian(-17.666593, AngularUnit.Degrees, new Metadata("Ferro", "EPSG", 8909, String.Empty, String.Empty, "precise Ferro "));

        /// <summary>
        /// This entry has the same metadata code as Ferro but a different name and longitude. The
        /// code alone does not separate the two; the name or the longitude does.
        /// </summary>
        public static readonly PrimeMeridian RoundedFerro = new PrimeMeridian(-17.666666666666668, AngularUnit.Degrees, new Metadata("RoundedFerro", "EPSG", 8909, String.Empty, String.Empty, "approximate Ferro, used in Austria and former Czechoslovakia."));

        public static readonly PrimeMeridian Brussels = new PrimeMeridian(4.367975, AngularUnit.Degrees, new Metadata("Brussels", "EPSG", 8910, String.Empty, String.Empty, String.Empty));

        public static readonly PrimeMeridian Stockholm = new PrimeMeridian(18.058277778, AngularUnit.Degrees, new Metadata("Stockholm", "EPSG", 8911, String.Empty, String.Empty, String.Empty));

        public static readonly PrimeMeridian Athens = new PrimeMeridian(23.7163375, AngularUnit.Degrees, new Metadata("Athens", "EPSG", 8912, String.Empty, String.Empty, "Used in Greece for older mapping based on Hatt projection."));

        public static readonly PrimeMeridian Oslo = new PrimeMeridian(10.722916667, AngularUnit.Degrees, new Metadata("Oslo", "EPSG", 8913, String.Empty, String.Empty, "Formerly known as Kristiania or Christiania."));
    }
}
