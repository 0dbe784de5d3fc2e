namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>Enumeration of parameters for vertical datum</summary>
	/// <remarks> <seealso   href="http://www.epsg.org/" cite="Projection Engine"/>
	///	1) Codes for types of vertical datums
	///           vertical datum type is an alternative to the height reference.
	///           They called vertical datum but describe how heights or
	///           depths are measured. </remarks>
	[System.Runtime.Serialization.DataContract(Name = "VDATUM")]
	public class VerticalDatum : Datum
	{
	  /// <summary> Enumeration of parameters for vertical datum  </summary>
	  public enum VerticalDatumType : int
	  {
		/// <summary>
		/// OGC Code Description --------   ----------------------------------------
		/// unspecified (different from unknown) 2000
		/// </summary>
		Unspecified = 2000,

		/// <summary>
		/// independent
		/// heights passed through gravity field (point moves along plumb line). 2001
		/// </summary>
		Orthometric = 2001,

		/// <summary>
		/// independent
		/// heights above or below ellipsoid (point moves along ellipsoid normal). 2002
		/// </summary>
		Ellipsoidal = 2002,

		/// <summary>
		/// derived
		/// heights from atmospheric pressure (value must be transformed before use). 2003
		/// </summary>
		AltitudeBarometric = 2003,

		/// <summary>
		/// normal
		/// heights passed through gravity field (point moves along normal to ellipsoid). 2004
		/// </summary>
		Normal = 2004,

		/// <summary>derived
		/// other derived type, value requires geoid or other model to be used. 2005
		/// </summary>
		GeoidModelDerived = 2005,

		/// <summary>
		/// Z value increases with depth (used for Hydrographic, or in bathymetry). 2006
		/// </summary>
		Depth = 2006,

		/// <summary>
		/// SeaLevel derived Height / depth referenced to sea level. 2007
		/// uses tide gauge record to measure sea level height
		/// </summary>
		SeaLevel = 2007
	  }
      /// <summary>
      /// Type stays 0, which has no named member, so strType returns null until Type is set.
      /// </summary>
      public VerticalDatum()
      { }
	  /// <summary>
	  /// Metadata goes to the Datum base; this class records only the unit and the type.
	  /// </summary>
	  public VerticalDatum(VerticalDatumType type, DistanceUnit verticalDatumUnit , Metadata metadata)
        :base( metadata)
	  {
		VerticalUnit = verticalDatumUnit;
		
		Type = type;
	  }

	  /// <summary>Liner Unit  </summary>
	  [System.Runtime.Serialization.DataMemberAttribute(Name = "UNIT", Order = 2)]
	  public DistanceUnit VerticalUnit { get; set; }

	  /// <summary>
	  /// Gets or sets vertical datum type. 
	  /// </summary>
	  public VerticalDatumType Type { get; set; }

	  /// <summary>Next property for serialization type like a string</summary>
	  [System.Runtime.Serialization.DataMemberAttribute(Name = "TYPE", Order = 1)]
	  public string strType
	  {
		// Type is not a data member, so JSON holds the member name: renaming a member changes
		// stored data, while the codes 2000 to 2007 are never written. GetName returns null for a
		// value with no member, including the default 0.
		get { return System.Enum.GetName(typeof(VerticalDatumType), Type); }
		// Parse is case-sensitive and throws on null or unknown names; numeric strings are
		// accepted, so "2001" gives Orthometric.
		set { this.Type = (VerticalDatumType)System.Enum.Parse(typeof(VerticalDatumType), value); }
	  } 

	  /// <summary>
	  /// Shortcuts such as VerticalDatum.Depth; they hold the same values as the enum members.
	  /// </summary>
	  public static readonly VerticalDatumType AltitudeBarometric = VerticalDatumType.AltitudeBarometric;
	  public static readonly VerticalDatumType Depth = VerticalDatumType.Depth;
	  public static readonly VerticalDatumType Ellipsoidal = VerticalDatumType.Ellipsoidal;
	  public static readonly VerticalDatumType GeoidModelDerived = VerticalDatumType.GeoidModelDerived;
	  public static readonly VerticalDatumType Normal = VerticalDatumType.Normal;
	  public static readonly VerticalDatumType Orthometric = VerticalDatumType.Orthometric;
	  public static readonly VerticalDatumType SeaLevel = VerticalDatumType.SeaLevel;
	  public static readonly VerticalDatumType Unspecified = VerticalDatumType.Unspecified;
	}
}
