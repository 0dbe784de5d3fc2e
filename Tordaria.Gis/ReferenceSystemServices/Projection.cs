using System.Collections.Generic;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>Projection coordinate transformation approach</summary>
	/// <remarks>
	/// 1) The class name should be described in the "ClassName" field
	/// according the the OGC Coordinate Transformation (CT) Specification [P1]
	/// 2) Identification info should be  contained in the "Metadata" field
	/// 3) The transformation parameters should be contained in the "Parameters" field
	/// 4) Items are keys in "Parameters" collection in the form: paramName("param1"), paramValue(123.45)
	/// as examples:	"semi_major", "9.681221611793E+006",
	///				"semi_minor", "9.671755048794E+006",
	///				"unit", "0.0174532925199433",
	///				"latitude_of_center", "-34.629269456472","
	///				longitude_of_center", "-58.4633331307221",
	///				"azimuth", "49.9795887995333",
	///				"rectified_grid_angle", "74.9635765459979",
	///				"scale_factor", "0.99993",
	///				"false_easting", "5055551.25900486",
	///				"false_northing", "2525961.12086204"
	/// </remarks>
	[System.Runtime.Serialization.DataContract(Name = "PROJECTION")]
	public class Projection
	{  
	  /// <summary>
	  /// Deserialization skips this constructor, so Parameters is null unless PARAMS is present in
	  /// the JSON.
	  /// </summary>
	  public Projection()
	  {
	 	Parameters = new TransformParameters();
	  }

	  public Projection(string className, TransformParameters parameters, Metadata metadata)
	  {
		this.Metadata = metadata;
		
		Parameters = parameters;

		ClassName = className;
	  }

	  /// <summary>Transformation parameters list in format "name", "value"</summary>
	  [System.Runtime.Serialization.DataMember(Name = "PARAMS", Order = 2)]
	  public TransformParameters  Parameters { get; set; }

	  /// <summary>
	  /// No Order is set, so by DataContract ordering the two unit members are written before the
	  /// ordered NAME, PARAMS and INFO.
	  /// </summary>
	  [System.Runtime.Serialization.DataMember(Name = "PARAM_DIST_UNIT")]
	  public DistanceUnit DistanceParameterUnit { get; set; }
	  [System.Runtime.Serialization.DataMember(Name = "PARAM_ANGULAR_UNIT")]
	  public AngularUnit AngularParameterUnit { get; set; }

	  /// <summary>
	  /// Projection identification info
	  /// </summary>
	  [System.Runtime.Serialization.DataMember(Name = "INFO", Order = 3)]
	  public Metadata Metadata { get; set; }

	  /// <summary>
	  /// The name of the projection.
	  /// </summary>
	  [System.Runtime.Serialization.DataMember(Name = "NAME", Order = 1)]
	  public string ClassName { get; set; }

	  /// <summary>
	  /// Compares only parameter names and values; ClassName, Metadata and the parameter units are
	  /// ignored. Null or non-Projection input gives false.
	  /// </summary>
	  public bool EqualParams(object obj)
	  {
		if(!(obj is Projection))
		  return false;
		Projection proj = obj as Projection;
		// Equal counts plus every key of this one present in the other mean the key sets match.
		if(proj.Parameters.Count != Parameters.Count)
		  return false;
		foreach(KeyValuePair<string, double> item in Parameters)
		{
		  if(!proj.Parameters.ContainsKey(item.Key))
			return false;
		  // Exact double comparison, so 0.99993 and 0.9999300001 differ.
		  if(item.Value != proj.Parameters[item.Key])
			return false;
		}
		return true;
	  }
	}
}
