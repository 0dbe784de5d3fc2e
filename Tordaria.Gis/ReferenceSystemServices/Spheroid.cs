using System;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>Definition of the spheroid</summary>
	[System.Runtime.Serialization.DataContract(Name = "SPHEROID")]
	public class Spheroid
	{
	  /// <summary>
	  /// Filled only by the name-based constructor through updateParameters; the metadata
	  /// constructor and deserialization leave it at 0.
	  /// </summary>
	  protected double _eccentricitySquared;

      /// <summary>
      /// Both axes stay 0 until set, and the ratio-based properties then divide 0 by 0 and yield
      /// NaN.
      /// </summary>
      public Spheroid()
      { }
		/// <summary>
		/// Null metadata throws ArgumentException. Unlike the name-based constructor, this one does
		/// not call updateParameters.
		/// </summary>
		public Spheroid(double semiMajorAxis, double semiMinorAxis, DistanceUnit axisUnit, Metadata metadata)
		{
			if (metadata == null)
				throw new System.ArgumentException("invalid metadata");

			this.Metadata = metadata;
			SemiMajorAxis = semiMajorAxis;
			SemiMinorAxis = semiMinorAxis;
			AxisUnit = axisUnit;
		}

		/// <summary>
		/// Used by every preset below, each given by its two axes in metres. The name fills both
		/// the first and the fifth metadata field. The presets are shared static instances with
		/// public setters, so assigning to a preset's properties changes it for every holder.
		/// </summary>
		public Spheroid(string name, double equatorialRadius, double polarRadius, bool isIvfDefinitive,  DistanceUnit axisUnit)
		{
			this.Metadata = new Metadata(name, "", -1, "", name, "");
			SemiMajorAxis = equatorialRadius;
            SemiMinorAxis = polarRadius;
			AxisUnit = axisUnit;

			updateParameters();
		}

        /// <summary>Equatorial radius (Semi major axis)</summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "SEMIMAJOR", Order = 1)]
        public double SemiMajorAxis { get; set; }

        /// <summary>Polar radius (Semi minor axis)</summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "SEMIMINOR", Order = 2)]
        public double SemiMinorAxis { get; set; }

		/// <summary>Axis Unit</summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name = "UNIT", Order = 3)]
		public DistanceUnit AxisUnit { get; set; }

		/// <summary>
		/// Spheroid identification
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name = "INFO", Order = 4)]
		public Metadata Metadata { get; set; }
		
		#region Airy 1830 ellipsoid, 1830

		/// <summary>Airy 1830 ellipsoid, 1830.</summary>
		/// <remarks>
		/// A=6,377,563.396 <para/>
		///B=6,356,256.91 
		///</remarks>
		public static readonly Spheroid Airy1830 = new Spheroid("Airy 1830", 6377563.396, 6356256.910, false, DistanceUnit.Meter);
		#endregion

		#region New Zealand Geological Survey's ATS77 ellipsoid
		///
		/// <summary>New Zealand Geological Survey's ATS77 ellipsoid</summary>
		/// <remarks>
		/// a = 6378135 m <para/>
		///1/f = 298.2611405338
		///</remarks>
		public static readonly Spheroid Ats1977 = new Spheroid("ATS77", 6378135.0, 6356750.30492200, false, DistanceUnit.Meter);
		#endregion

		#region Australian National spheroid
		///
		/// <summary>Australian National Ellipsoid (GRS75), 1965.</summary>
		/// <remarks>
		/// a = 6378160 <para/>
		///f = 1/f = 298.250000000
		///</remarks>
		public static readonly Spheroid AustralianNational1965 = new Spheroid("Australian National 1965", 6378160.0, 6356774.71918700, false, DistanceUnit.Meter);
		#endregion

		#region Bessel 1841 ellipsoid, 1841
		///
		/// <summary>Bessel 1841 ellipsoid.</summary>
		/// <remarks>
		/// A=6,377,397.1550000 <para/>
		///B=6,356,078.962840 
		///</remarks>
		public static readonly Spheroid Bessel1841 = new Spheroid("Bessel 1841", 6377397.15508, 6356078.96284, false, DistanceUnit.Meter);
		#endregion

		#region Bessel 1841 (Japan) ellipsoid
		///
		/// <summary>Bessel 1841 (Japan) ellipsoid used by Geographic Survey Institute</summary>
		/// <remarks>
		/// a = 6,377,397.155 <para/>
		/// b = 6,356,078.963
		/// </remarks>
		public static readonly Spheroid Bessel1841Japan = new Spheroid("Bessel 1841 (Japan)", 6377397.15508, 6356078.963, false, DistanceUnit.Meter);
		#endregion

		#region Bessel 1841 (Namibia) ellipsoid
		///
		/// <summary>Bessel 1841 (Namibia) ellipsoid is referenced to the WGS72 ring</summary>
		/// <remarks>
		/// a = 6,377,483.865 <para/>
		///1/f = 299.1528128
		/// </remarks>
		public static readonly Spheroid Bessel1841Namibia = new Spheroid("Bessel 1841 (Namibia)", 6377483.865, 6356165.382966, false, DistanceUnit.Meter);
		#endregion

		#region Clarke 1866 spheroid
		///
		/// <summary>Clarke 1866 spheroid</summary>
		/// <remarks>
		/// A=6,378,206.4000000 <para/>
		///B=6,356,583.800 
		///</remarks>
		public static readonly Spheroid Clarke1866 = new Spheroid("Clarke 1866", 6378206.4, 6356583.8, false, DistanceUnit.Meter);
		#endregion

		#region Clarke 1880 ellipsoid, 1880
		///
		/// <summary>Clarke 1880 ellipsoid, 1880</summary>
		/// <remarks>
		/// A=6,378,249.1450000000 <para/>
		///B=6,356,514.86955 
		///</remarks>
		public static readonly Spheroid Clarke1880 = new Spheroid("Clarke 1880", 6378249.1450000, 6356514.86955, false, DistanceUnit.Meter);
		#endregion

		#region Everest
		///
		/// <summary>Everest spheroid</summary>
		/// <remarks>
		///A=6377298.556 <para/>
		///1/F=300.8017 
		///</remarks>
		public static readonly Spheroid Everest = new Spheroid("Everest", 6377298.556, 6356097.550301, false, DistanceUnit.Meter);
		#endregion

		#region Everest 1948
		///
		/// <summary>Everest 1948 spheroid (OSI)</summary>
		/// <remarks>
		///A=6377304.063 <para/>
		///B=6356103.039 
		///</remarks>
		public static readonly Spheroid Everest1948 = new Spheroid("Everest 1948", 6377304.063, 6356103.039, false, DistanceUnit.Meter);
		#endregion

		#region Everest 1956
		///
		/// <summary>Everest 1956 spheroid</summary>
		/// <remarks>
		/// A=6377301.243 <para/>
		///1/f=300.8017 
		///</remarks>
		public static readonly Spheroid Everest1956 = new Spheroid("Everest 1956", 6377301.243, 6356100.228368, false, DistanceUnit.Meter);
		#endregion
		#region Everest 1969 spheroid
		///
		/// <summary>Everest 1969 spheroid</summary>
		/// <remarks>
		///A=6377295.664 <para/>
		///1/f=300.8017 
		///</remarks>
		public static readonly Spheroid Everest1969 = new Spheroid("Everest 1969", 6377295.664, 6356094.667915, false, DistanceUnit.Meter);
		#endregion

		#region Everest 1830 (India) spheroid
		///
		/// <summary>Everest 1830 (India) spheroid is a variation of the Everest 1830 ellipsoid used by Survey of India</summary>
		/// <remarks>
		/// a = 6,377,276.3452 <para/> 
		///1/f = 300.8017 
		///</remarks>
		public static readonly Spheroid EverestIndia1830 = new Spheroid("Everest (India 1830)", 6377276.3452, 6356075.4133, false, DistanceUnit.Meter);
		#endregion

		#region Everest (Pakistan) spheroid
		/// <summary> Everest (Pakistan) spheroid which is a derivation of 1948 variant of the spheroid</summary>
		/// <remarks>
		/// a = 6,377,309.613 <para/>
		///1/f = 300.8017 
		///</remarks>
		public static readonly Spheroid EverestPakistan = new Spheroid("Everest (Pakistan)", 6377309.613, 6356108.570542, false, DistanceUnit.Meter);
		#endregion

		#region Fischer 1960 spheroid (Mercury)
		///
		/// <summary>Fischer 1960 spheroid (Mercury)</summary>
		/// <remarks>
		/// a = 6,378,166 <para/>
		///1/f = 298.3 
		///</remarks>
		public static readonly Spheroid Fischer1960 = new Spheroid("Fisher 1960", 6378166, 6356784.283666, false, DistanceUnit.Meter);
		#endregion

		#region Fischer 1968 spheroid.
		///
		/// <summary>Fischer 1968 spheroid</summary>
		/// <remarks>
		/// a = 6,378,150 <para />
		///1/f = 298.3 
		///</remarks>
		public static readonly Spheroid Fischer1968 = new Spheroid("Fisher 1968", 6378150, 6356768.337303, false, DistanceUnit.Meter);
		#endregion
		#region GRS 1980 Ellipsoid, 1979

		/// <summary>Geodetic Reference System 1980 (GRS80) ellipsoid, considered the best shape approximation of the Earth.</summary>
		/// <remarks>
		/// A=6,378,137.0000000 <para/>
		///1/F=298.257222101. 
		///</remarks>
		public static readonly Spheroid Grs80 = new Spheroid("GRS 1980", 6378137.0, 6356752.31414, false, DistanceUnit.Meter);
		#endregion GRS 1980 Ellipsoid, 1979

		#region Helmert 1906 spheroid
		///
		/// <summary>Helmert 1906 spheroid</summary>
		/// <remarks>
		/// a = 6,378,200 <para/>
		///1/f = 298.3 
		///</remarks>
		public static readonly Spheroid Helmert1906 = new Spheroid("Helmert 1906", 6378200, 6356818.169628, false, DistanceUnit.Meter);
		#endregion Helmert 1906 spheroid

		#region Hough 1960 (Hough Ceylon) spheroid
		///
		/// <summary>Hough 1960 (Ceylon) spheroid</summary>
		/// <remarks>
		/// a = 6,378,270 <para/>
		///1/f = 297
		///</remarks>
		public static readonly Spheroid Hough1960 = new Spheroid("Hough 1960", 6378270, 6356794.343479, false, DistanceUnit.Meter);
		#endregion

		#region Indonesian National spheroid
		/// <summary>Indonesian National Ellipsoid(refer WGS84 value).</summary>
		/// <remarks>A=6,378,160<para/>
		///1/F=298.25 
		///</remarks>
		public static readonly Spheroid Indonesian1974 = new Spheroid("Indonesian 1974", 6378160, 6356774.504086, false, DistanceUnit.Meter);
		#endregion

		#region International spheroid (Hayford)
		///
		/// <summary>International spheroid (Hayford)</summary>
		/// <remarks>
		/// a = 6378388.000 <para/>
		///1/f = 297.0 
		///</remarks>
		public static readonly Spheroid International1924 = new Spheroid("International 1924", 6378388, 6356911.946130, false, DistanceUnit.Meter);
		#endregion

		#region Krassovsky 1940 spheroid
		///
		/// <summary>Krassovsky 1940 spheroid</summary>
		/// <remarks>
		/// a = 6,378,245.000 <para/>
		/// 1/f = 298.3 
		///</remarks>
		public static readonly Spheroid Krassovsky1940 = new Spheroid("Krassovsky 1940", 6378245, 6356863.0188, false, DistanceUnit.Meter);
		#endregion

		#region Modified Airy spheroid
		///
		/// <summary>Modified Airy spheroid</summary>
		/// <remarks>
		/// a = 6,377,340.189 <para/>
		///1/f = 300 
		///</remarks>
		public static readonly Spheroid ModifiedAiry = new Spheroid("Modified Airy", 6377340.189, 6356034.448, false, DistanceUnit.Meter);
		#endregion

		#region Modified Fischer 1960 spheroid
		///
		/// <summary>Modified Fischer 1960 spheroid</summary>
		/// <remarks>
		/// a = 6,378,155 <para/>
		///1/f = 298.3 
		///</remarks>
		public static readonly Spheroid ModifiedFischer1960 = new Spheroid("Modified Fisher 1960", 6378155, 6356773.3205, false, DistanceUnit.Meter);
		#endregion

		#region New International 1967 spheroid
		///
		/// <summary>New International 1967 spheroid</summary>
		/// <remarks>
		/// Semim Major Axis = 6378157.5 <para/>
		///Semi Minor Axis = 6356772.2 
		///</remarks>
		public static readonly Spheroid NewInternational1967 = new Spheroid("New International 1967", 6378157.5, 6356772.2, false, DistanceUnit.Meter);
		#endregion

		#region Normal Sphere spheroid (For Test Purposes)
		///
		/// <summary>Perfect sphere (for test purposes)</summary>
		/// <remarks>
		/// Radius = 6370997 <para/>
		///1/f = infinite 
		///</remarks>
		public static readonly Spheroid NormalSphere = new Spheroid("Normal Sphere", 6370997, 6370997, false, DistanceUnit.Meter);
		#endregion
		#region SGS 85 Ellipsoid, 1985

		/// <summary>SGS 85 ellipsoid</summary>
		/// <remarks>
		/// Used mainly in the Russian Federation but also for other CIS countries
		/// </remarks>
		public static readonly Spheroid Sgs1985 = new Spheroid("SGS 85", 6378136, 6356751.301569, false, DistanceUnit.Meter);
		#endregion SGS 85 Ellipsoid, 1985

		#region South American spheroid

		///
		/// <summary>South American spheroid</summary>
		/// <remarks>
		/// Equatorial radius (metres) = 6378160 <para/>
		///Inverse f = 298.25 
		///</remarks>
		public static readonly Spheroid SouthAmerican1969 = new Spheroid("South American 1969", 6378160.0, 6356774.719, false, DistanceUnit.Meter);

		#endregion

		///
		/// <summary>WGS 1960 spheroid</summary>
		/// <remarks>
		/// a = 6,378,165 <para/>
		///1/f = 298.3 
		///</remarks>
		public static readonly Spheroid Wgs1960 = new Spheroid("WGS 60", 6378165, 6356783.286959, false, DistanceUnit.Meter);


		///
		/// <summary>WGS 1966 spheroid</summary>
		/// <remarks>
		/// a = 6,378,145 <para/>
		///1/f = 298.25 
		///</remarks>
		public static readonly Spheroid Wgs1966 = new Spheroid("WGS 1966", 6378145, 6356759.769356, false, DistanceUnit.Meter);

		///
		/// <summary>WGS 1972 spheroid</summary>
		/// <remarks>
		/// a = 6,378,135 <para/>
		///1/f = 298.26 
		///</remarks>
		public static readonly Spheroid Wgs1972 = new Spheroid("WGS 1972", 6378135, 6356750.519915, false, DistanceUnit.Meter);
		#region Wgs 1984 spheroid

		/// <summary>WGS 1984 Ellipsoid, mainly used for Cartography, Geodesy, Navigation and GPS.</summary>
		/// <remarks>
		/// A=6,378,137.0 <para/>
		///1/F=298.257223563
		/// </remarks>
		public static readonly Spheroid Wgs1984 = new Spheroid("WGS 1984", 6378137, 6356752.314245, false, DistanceUnit.Meter);
		#endregion
		#region Properties
		#region Inverse Flattening

		/// <summary>Inverse Flattening.</summary>
		/// <remarks>Computed as a / (a - b)</remarks>
		///<returns>Inverse flattening (inverseFlattening)</returns>
		public double InverseFlattening
		{
		  get { return SemiMajorAxis / (SemiMajorAxis - SemiMinorAxis); }
		}
		/// <summary>
		/// For WGS 1984, (6378137 - 6356752.314245) / 6378137 is about 0.0033528, which is
		/// 1/298.257223563 as its remark gives. NormalSphere gives 0.
		/// </summary>
		public double Flattening
		{
		  get { return (SemiMajorAxis - SemiMinorAxis) / SemiMajorAxis; }
		}
		#endregion Inverse Flattening


		#region First Vertical Radius

		/// <summary>First Vertical Radius.</summary>
		/// <remarks>
		/// For a given latitude L, the First Vertical Radius (radius of curvature perpendicular to the meridian) at that latitude is defined as follows:
		/// Where:
		///<para/>
		///N(L) = First Vertical Radius of Curvature perpendicular to meridian at L
		///<para/>
		///a = equatorial radius (m)
		///<para/>
		///e2 = First Eccentricity squared
		///<para/>
		///L = Latitude
		///<para/>
		///sin = Sine function
		///</remarks>
		/// <returns>First Vertical Radius (m)</returns>
		public double FirstVerticalRadius(double latitude)
		{
		  // Latitude is in radians, as Math.Sin expects, and its sign does not matter because the
		  // sine is squared. At the equator the result is the semi-major axis.
		  if (latitude == 0)
			return SemiMajorAxis;
		  if (latitude == (Math.PI / 4))
			return SemiMajorAxis / Math.Sqrt(1 - (e2 / 2));

		  // N = a / sqrt(1 - e2 * sin^2 L). For WGS 1984 at the pole (L = pi/2) this is 6378137 /
		  // sqrt(1 - 0.00669438), about 6399593.6 m, which equals a^2 / b.
		  return SemiMajorAxis / Math.Sqrt(1 - (e2 * Math.Pow(Math.Sin(latitude), 2)));
		}
		#endregion First Vertical Radius


		#region Second Meridian Radius

		/// <summary>Second Meridian Radius.</summary>
		/// <remarks>
		/// The Second Meridian Radius (M(L)) at latitude L is defined as follows:
		///<para/>
		///Where:
		///<para/>
		/// N1(L) = Second Meridian Radius of Curvature parallel to meridian at L 
		///<para/>
		/// N(L) = First Vertical Radius of Curvature perpendicular to meridian at L
		///<para/>
		/// a = equatorial radius (m)
		///<para/>
		/// e2 = First Eccentricity Squared
		///<para/>
		/// L = latitude
		///<para/>
		/// sin = Sine function
		///<para/>
		///</remarks>
		/// <returns>Second Meridian Radius (m)</returns>
		public double SecondMeridianRadius(double latitude)
		{
		  // At the equator the meridian radius is a(1 - e2); for WGS 1984 that is 6378137 *
		  // 0.99330562, about 6335439.3 m.
		  if (latitude == 0)
			return SemiMajorAxis * (1 - e2);
		  if (latitude == (Math.PI / 4))
			return SemiMajorAxis * (1 - e2) / Math.Pow(1 - (e2 / 2), 1.5);

		  return SemiMajorAxis * (1 - e2) / Math.Pow((1 - (e2 * Math.Pow(Math.Sin(latitude), 2))), 1.5);
		}
		#endregion Second Meridian Radius

		/// <summary>
		/// Geometric mean of the two radii. At the equator it is a * sqrt(1 - e2) = b, so WGS 1984
		/// gives 6356752.314 m.
		/// </summary>
		public double MeanCurvatureRadius(double latitude)
		{
		  return Math.Sqrt(FirstVerticalRadius(latitude) * SecondMeridianRadius(latitude));
		}

		#region Eccentricity

		/// <summary>Eccentricity.</summary>
		/// <remarks>The eccentricity (e) of the ellipsoid can be calculated from its axes:</remarks>
		///<returns>Value of Eccentricity (e) </returns>
		public double Eccentricity
		{
		  // Square root of e2, and 0 for a sphere. If SemiMinorAxis exceeds SemiMajorAxis the
		  // argument is negative and the result is NaN. WGS 1984 gives about 0.0818192.
		  get { return Math.Sqrt(1 - Math.Pow((SemiMinorAxis / SemiMajorAxis), 2)); }
		}
		#endregion Eccentricity

		#region E2

		/// <summary>E-Squared.</summary>
		/// <remarks>The First Eccentricity squared is mathematically defined as follows:</remarks>
		///<returns> First Eccentricity squared (e2)</returns>
		public double e2
		{
		  // Only the axis ratio is used, so the axis unit does not matter. For WGS 1984, 1 -
		  // (6356752.314245 / 6378137)^2 is about 0.00669438.
		  get { return 1 - (Math.Pow(SemiMinorAxis / SemiMajorAxis, 2)); }
		}
		/// <summary>
		/// (a/b)^2 - 1 made non-negative by Abs; for a &gt;= b it equals SecondEccentricity
		/// squared. WGS 1984 gives about 0.00673950.
		/// </summary>
		public double eII2
		{
		  get { return Math.Abs(1 - Math.Pow(SemiMajorAxis / SemiMinorAxis, 2)); }
		}
		#endregion E2


		#region Second Eccentricity

		/// <summary>Second Eccentricity.</summary>
		/// <remarks>The second eccentricity squared is mathematically defined as follows:</remarks>
		///<returns>Second Eccentricity</returns>
		public double SecondEccentricity
		{
		  get
		  {
			// sqrt((a^2 - b^2) / b^2); WGS 1984 gives about 0.0820944.
			return Math.Sqrt(((Math.Pow(SemiMajorAxis, 2) - Math.Pow(SemiMinorAxis, 2)) / Math.Pow(SemiMinorAxis, 2)));
		  }
		}
		#endregion Second Eccentricity
		#endregion Properties

		/// <summary>
		/// Axes and unit are compared exactly, while name and metadata are ignored, so two
		/// spheroids with the same axes and unit match whatever they are called. Grs80 and Wgs1984
		/// do not match: their minor axes, 6356752.31414 and 6356752.314245, differ by about 0.0001
		/// m. Null or non-Spheroid input gives false, and a null AxisUnit on the argument throws.
		/// </summary>
		public bool EqualParams(object obj)
		{
		  if (!(obj is Spheroid))
			return false;

		  Spheroid s = obj as Spheroid;
		  // The InverseFlattening term follows from the two axes, so the result is decided by the
		  // axes and the unit.
		  return s.InverseFlattening == InverseFlattening && s.SemiMajorAxis == this.SemiMajorAxis
			&& s.SemiMinorAxis == this.SemiMinorAxis && s.AxisUnit.EqualParams(AxisUnit);
		}
	  private void updateParameters()
		{
		  // Snapshot taken at construction; later changes to SemiMajorAxis or SemiMinorAxis do not
		  // update it.
		  _eccentricitySquared = Math.Pow(Eccentricity, 2);
		}
	}
}
