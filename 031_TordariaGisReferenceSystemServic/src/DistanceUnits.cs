namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// Each factor is the number of metres in one unit, so a length in the unit times the factor
    /// gives metres: 12 ft * 0.3048 = 3.6576 m. Meter is the only entry with factor 1. Only Meter
    /// carries EPSG code 9001; the other metric entries, like Inch, use code -1 with authority
    /// "unknown", and ProjectedDegree uses its own authority and code 1, so none of them can
    /// match an EPSG lookup.
    /// </summary>
    public static class DistanceUnits
    {

        /// <summary>
        /// Defines millimetre distance unit with conversion factor to meter.
        /// One milimetre = 0.001 International metre
        /// International metre support see <see cref="Meter"/>.
        /// </summary>
        public static readonly DistanceUnit Milimeter =
            new DistanceUnit(0.001, 
                new Metadata(
                    name: "milimetre", 
                    authority: "unknown", 
                    code: -1,
                    alias: "mm",
                    description: "Known as International milimetre. SI standard unit.",
                    formula: string.Empty));

        /// <summary>
        /// Defines centimeter distance unit with conversion factor to meter.
        /// One centimeter = 0.01 International metre
        /// International metre support see <see cref="Meter"/>.
        /// </summary>
        public static readonly DistanceUnit Centimeter =
            new DistanceUnit(0.01, 
                new Metadata(
                    name:"centimetre", 
                    authority:"unknown",
                    code: -1, 
                    alias: "cm", 
                    description: "Known as International centimetre. SI standard unit.", 
                    formula: string.Empty));

        /// <summary>
        /// Defines decimeter distance unit with conversion factor to meter.
        /// One decimeter = 0.1 International metre
        /// International metre support see <see cref="Meter"/>.
        /// </summary>
        public static readonly DistanceUnit Decimeter =
            new DistanceUnit(0.1, 
                new Metadata(
                    name: "decimetre", 
                    authority: "unknown", 
                    code: -1,
                    alias: "dm",
                    description: "Known as International decimetre. SI standard unit.",
                    formula: string.Empty));
  
        /// <summary>
        /// Defines meter distance unit with conversion factor to meter
        /// Meter is known as International metre.
        /// </summary>
        public static readonly DistanceUnit Meter = 
            new DistanceUnit(1, 
                new Metadata(
                    name: "metre",
                    authority: "EPSG", 
                    code: 9001,
                    alias: "m",
                    description: "Known as International metre. SI standard unit.",
                    formula: "m"));

        /// <summary>
        /// Defines kilometers distance unit with conversion factor to meter.
        /// One kilometer = 1000 International metres.
        /// </summary>
        public static readonly DistanceUnit Kilometer =
            new DistanceUnit(1000, 
                new Metadata(
                    name: "kilometre",
                    authority: "unknown",
                    code: -1,
                    alias: "km", 
                    description: "Known as International kilometre. SI standard unit.", 
                    formula: string.Empty));


        /// <summary>
        /// Used in OziExplorer tool.
        /// </summary>
        public static readonly DistanceUnit ProjectedDegree =
            new DistanceUnit(116600,
                new Metadata(
                    name: "projdegree",
                    authority: "asida",
                    code: 1,
                    alias:"pd",
                    description: "Special map unit for world projections such as Mercator or Equrectangular where lat/lon is converted to x,y map space. This unit is not angular but has meaning of angle in degrees, On equator has this unit following size: 1 unit = 116600 m.",
                    formula: "pd"));

        /// <summary>
        /// Defines inch distance unit with conversion factor to meters
        /// One inch = 0.0254 meter
        /// </summary>
        public static readonly DistanceUnit Inch =
            new DistanceUnit(0.025400000000000002,
                new Metadata(
                    name: "inch",
                    authority: "unknown",
                    code: -1,
                    alias: "in",
                    description: string.Empty,
                    formula: string.Empty));

        /// <summary>
        /// Defines foot distance unit with conversion factor to meters
        /// One foot = 0.3048 m
        /// </summary>
        public static readonly DistanceUnit Foot =
            new DistanceUnit(0.3048,
                new Metadata(
                    name: "foot",
                    authority: "EPSG",
                    code: 9002,
                    alias: "ft",
                    description: string.Empty,
                    formula: string.Empty));

        /// <summary>
        /// Defines US foot, also known as American foot. Distance unit conversion factor to meters.
        /// One American foot = 0.30480060960121920243 (or 1200⁄3937) m
        /// Used in US states.
        /// </summary>
        public static readonly DistanceUnit USSurveyFoot =
            new DistanceUnit(
                0.304800609601219,
                new Metadata(
                    name: "US survey foot",
                    authority: "EPSG",
                    code: 9003,
                    alias: "American foot",
                    description: "Used in USA.",
                    formula: "ftUS"));

        /// <summary>
        /// Defines nautical mile and conversion factor to meters.
        /// </summary>
        public static readonly DistanceUnit NauticalMile =
            new DistanceUnit(
                1852,
                new Metadata(
                    name: "nautical mile",
                    authority: "EPSG",
                    code: 9030,
                    alias: "NM",
                    description: string.Empty,
                    formula: string.Empty));

        /// <summary>
        /// Clarke's foot conversion factor to meters
        /// </summary>
        public static readonly DistanceUnit ClarkesFoot =
            new DistanceUnit(
                0.3047972654,
                new Metadata(
                    name: "Clarke's foot",
                    authority: "EPSG",
                    code: 9005,
                    alias: "Clarke's foot",
                description: "Assumes Clarke's 1865 ratio " +
                               "of 1 British foot = 0.3047972654 French legal metres applies to the " +
                               "international metre. Used in older Australian, southern African & " +
                               "British West Indian mapping.",
                formula: string.Empty));
    }
}
