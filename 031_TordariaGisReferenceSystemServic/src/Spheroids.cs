/*
 * Holds each reference ellipsoid as a static readonly Spheroid built from a name, the semi-major
 * axis a and the semi-minor axis b. Every entry passes inverseFlattening as false and
 * DistanceUnits.Meter as its unit, so both axes are in metres. Flattening follows from the pair as
 * (a − b) / a. For WGS 1984, 21384.685755 / 6378137 gives about 1/298.257. HorizontalDatums reads
 * these fields, so they are set up before any datum is built, and their own initializers in turn
 * bring DistanceUnits into use.
 */
namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// List of all implemented ellipsoids or spheroids.
    /// </summary>
    public static class Spheroids
    {
        /// <summary>
        /// Standard International spheroid from 1924. Also known as Hayford
        /// </summary>
        public static readonly Spheroid International1924 = new Spheroid(
            name: "International 1924",
            semiMajorAxis: 6378388.0,
            semiMinorAxis: 6356911.94613,
            inverseFlattening: false,
            units: DistanceUnits.Meter);
           
        /// <summary>
        /// Hough's spheroid from 1960.
        /// </summary>
        public static readonly Spheroid Hough1960 = new Spheroid(
            name: "Hough 1960",
            semiMajorAxis: 6378270.0,
            semiMinorAxis: 6356794.343479,
            inverseFlattening: false,
            units:DistanceUnits.Meter);

        /// <summary>
        /// International spheroid from 1967.
        /// </summary>
        public static readonly Spheroid NewInternational1967 = new Spheroid(
           name: "New International 1967",
            semiMajorAxis: 6378157.5,
            semiMinorAxis: 6356772.2,
            inverseFlattening: false,
            units: DistanceUnits.Meter);
 

        /// <summary>
        /// One Everest spheroid from 1830.
        /// </summary>
        public static readonly Spheroid EverestIndia1830 = new Spheroid(
            name: "Everest (India 1830)",
            semiMajorAxis: 6377276.3452,
            semiMinorAxis: 6356075.4133,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// Second Everest spheroid from 1956.
        /// </summary>
        public static readonly Spheroid Everest1956 = new Spheroid(
            name: "Everest 1956",
            semiMajorAxis: 6377301.243,
            semiMinorAxis: 6356100.2283680,
            inverseFlattening: false,
            units: DistanceUnits.Meter);
   
        /// <summary>
        /// Third Everest spheroid from 1969.
        /// </summary>
        public static readonly Spheroid Everest1969 = new Spheroid(
            name: "Everest 1969",
            semiMajorAxis: 6377295.664,
            semiMinorAxis: 6356094.667915,
            inverseFlattening: false,
            units: DistanceUnits.Meter);
 
        /// <summary>
        /// All six Everest entries work out to an inverse flattening of about 300.8017. They differ
        /// in a, which spans 33.2678 m from EverestIndia1830 (6377276.3452) to EverestPakistan
        /// (6377309.613).
        /// </summary>
        public static readonly Spheroid Everest = new Spheroid(
             name: "Everest",
             semiMajorAxis: 6377298.556,
             semiMinorAxis: 6356097.550301,
             inverseFlattening: false,
             units: DistanceUnits.Meter);
 
        /// <summary>
        /// a − b = 21201.024 m, giving about 1/300.8017, the same shape as Everest but 5.507 m
        /// larger in a.
        /// </summary>
        public static readonly Spheroid Everest1948 = new Spheroid(
            name: "Everest 1948",
            semiMajorAxis: 6377304.063,
            semiMinorAxis: 6356103.039,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// This entry has the largest semi-major axis of the Everest family, 6377309.613 m.
        /// </summary>
        public static readonly Spheroid EverestPakistan = new Spheroid(
            name: "Everest (Pakistan)",
            semiMajorAxis: 6377309.613,
            semiMinorAxis: 6356108.570542,
            inverseFlattening: false,
            units: DistanceUnits.Meter);
        
        /// <summary>
        /// a − b = 21385.281 m, giving an inverse flattening of about 298.25.
        /// </summary>
        public static readonly Spheroid AustralianNational1965 = new Spheroid(
            name: "Australian National 1965",
            semiMajorAxis: 6378160,
            semiMinorAxis: 6356774.719,
            inverseFlattening: false,
            units: DistanceUnits.Meter);


        /// <summary>
        /// Standard WGS84 ellipsoid, (flattening not given) 1984 - Earth ellipsoid.
        /// </summary>
        public static readonly Spheroid Wgs1984 = new Spheroid(
            name: "WGS 1984",
            semiMajorAxis: 6378137, //WGS84 ellipsoid.
            semiMinorAxis: 6356752.314245, //WGS84 -> 6356752.3142451793
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21306.486 m, giving about 1/299.325. ModifiedAiry keeps nearly that shape with a
        /// 223.207 m smaller a.
        /// </summary>
        public static readonly Spheroid Airy1830 = new Spheroid(
            name: "Airy 1830",
            semiMajorAxis: 6377563.396,
            semiMinorAxis: 6356256.91,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21305.741 m, which again gives about 1/299.325.
        /// </summary>
        public static readonly Spheroid ModifiedAiry = new Spheroid(
            name: "Modified Airy",
            semiMajorAxis: 6377340.189,
            semiMinorAxis: 6356034.448,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21622.6 m, giving about 1/294.98, which is flatter than the ellipsoids with
        /// inverse flattening near 298.
        /// </summary>
        public static readonly Spheroid Clarke1866 = new Spheroid(
            name: "Clarke 1866",
            semiMajorAxis: 6378206.4,
            semiMinorAxis: 6356583.8,
            inverseFlattening: false,
            units: DistanceUnits.Meter);
        
        /// <summary>
        /// a − b = 21734.27545 m, giving about 1/293.465. This is the flattest ellipsoid in this
        /// list.
        /// </summary>
        public static readonly Spheroid Clarke1880 = new Spheroid(
            name: "Clarke 1880",
            semiMajorAxis: 6378249.145,
            semiMinorAxis: 6356514.86955,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21381.830372 m, giving about 1/298.3.
        /// </summary>
        public static readonly Spheroid Helmert1906 = new Spheroid(
            name: "Helmert 1906",
            semiMajorAxis: 6378200,
            semiMinorAxis: 6356818.169628,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// The stored name spells Fisher, which differs from the identifier, so name matching must
        /// use the string. Its inverse flattening is about 298.3.
        /// </summary>
        public static readonly Spheroid Fischer1960 = new Spheroid(
            name: "Fisher 1960",
            semiMajorAxis: 6378166,
            semiMinorAxis: 6356784.283666,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21381.662697 m, giving about 1/298.3 with a 16 m smaller a than Fischer1960.
        /// </summary>
        public static readonly Spheroid Fischer1968 = new Spheroid(
            name: "Fisher 1968",
            semiMajorAxis: 6378150,
            semiMinorAxis: 6356768.337303,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// Ats1977 shares a = 6378135.0 with Wgs1972. Its b is 0.214993 m smaller, giving about
        /// 1/298.257.
        /// </summary>
        public static readonly Spheroid Ats1977 = new Spheroid(
           name: "ATS77",
           semiMajorAxis: 6378135.0,//ATS77
           semiMinorAxis: 6356750.304922000, //ATS77
           inverseFlattening: false,
           units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21384.480085 m, giving about 1/298.26.
        /// </summary>
        public static readonly Spheroid Wgs1972 = new Spheroid(
            name: "WGS 1972",
            semiMajorAxis: 6378135.0,
            semiMinorAxis: 6356750.519915,
            inverseFlattening: false,
            units: DistanceUnits.Meter);
 
        /// <summary>
        /// Grs80 differs from Wgs1984 only in b, by 0.000105 m (6356752.314245 − 6356752.31414).
        /// The two are still separate entries.
        /// </summary>
        public static readonly Spheroid Grs80 = new Spheroid(
           name: "GRS 1980",
           semiMajorAxis: 6378137.00,
           semiMinorAxis: 6356752.31414, // GRS -> 6356752.314140347
           inverseFlattening: false,
           units: DistanceUnits.Meter);

        /// <summary>
        /// Grs80 and the other entries from here to 717 have no summary comment. This one has the
        /// same a and b as AustralianNational1965.
        /// </summary>
        public static readonly Spheroid SouthAmerican1969 = new Spheroid(
            name: "South American 1969",
            semiMajorAxis: 6378160,
            semiMinorAxis: 6356774.719,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21381.6795 m, giving about 1/298.3.
        /// </summary>
        public static readonly Spheroid ModifiedFischer1960 = new Spheroid(
            name: "Modified Fisher 1960",
            semiMajorAxis: 6378155,
            semiMinorAxis: 6356773.3205,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a equals b, so flattening is 0, and an inverse flattening computed as a / (a − b) has no
        /// finite value.
        /// </summary>
        public static readonly Spheroid NormalSphere = new Spheroid(
            name: "Normal Sphere",
            semiMajorAxis: 6370997,
            semiMinorAxis: 6370997,
            inverseFlattening: false,
            units: DistanceUnits.Meter);
 
        /// <summary>
        /// Indonesian1974 shares a = 6378160 with AustralianNational1965. Its b is 0.214914 m
        /// smaller.
        /// </summary>
        public static readonly Spheroid Indonesian1974 = new Spheroid(
            name: "Indonesian 1974",
            semiMajorAxis: 6378160,
            semiMinorAxis: 6356774.504086,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21381.9812 m, giving an inverse flattening of about 298.3.
        /// </summary>
        public static readonly Spheroid Krassovsky1940 = new Spheroid(
            name: "Krassovsky 1940",
            semiMajorAxis: 6378245.0,
            semiMinorAxis: 6356863.0188,
            inverseFlattening: false,
            units: DistanceUnits.Meter);


        /// <summary>
        /// a − b = 21384.698431 m, giving about 1/298.257.
        /// </summary>
        public static readonly Spheroid Sgs1985 = new Spheroid(
            name: "SGS 85",
            semiMajorAxis: 6378136.0,
            semiMinorAxis: 6356751.301569,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21381.713041 m, giving about 1/298.3.
        /// </summary>
        public static readonly Spheroid Wgs1960 = new Spheroid(
            name: "WGS 60",
            semiMajorAxis: 6378165.0,
            semiMinorAxis: 6356783.286959,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// a − b = 21385.230644 m, giving about 1/298.25.
        /// </summary>
        public static readonly Spheroid Wgs1966 = new Spheroid(
            name: "WGS 1966",
            semiMajorAxis: 6378145.0,
            semiMinorAxis: 6356759.769356,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// Bessel spheroid from 1841.
        /// </summary>
        public static readonly Spheroid Bessel1841 = new Spheroid(
            name: "Bessel 1841",
            semiMajorAxis: 6377397.1550800,
            semiMinorAxis: 6356078.96284,
            inverseFlattening: false,
            units: DistanceUnits.Meter);

        /// <summary>
        /// spheroid proposed by bessel corrected for Japanese base error.
        /// </summary>
        public static readonly Spheroid Bessel1841Japan = new Spheroid(
           name: "Bessel 1841 (Japan)",
           semiMajorAxis: 6377397.1550800,
           semiMinorAxis: 6356078.963,
           inverseFlattening: false,
           units: DistanceUnits.Meter);

        /// <summary>
        /// Bessel ellipsoid from 1841 - for Namibia (Schwarzeck datum)
        /// </summary>
        public static readonly Spheroid Bessel1841Namibia = new Spheroid(
           name: "Bessel 1841 (Namibia)",
           semiMajorAxis: 6377483.865,
           semiMinorAxis: 6356165.382966,
           inverseFlattening: false,
           units: DistanceUnits.Meter);

    }
}
