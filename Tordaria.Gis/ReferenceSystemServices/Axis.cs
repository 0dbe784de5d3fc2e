/*
 * Describes one coordinate-system axis as a name plus an orientation, serialized by data contract
 * as AXIS with NAME first and ORIENTATION second. Orientation itself carries no DataMember, so it
 * travels only as its enum member name through strOrientation. That property turns the enum into
 * its name when writing and parses the name back when reading. The static readonly fields expose
 * each enum member directly on Axis.
 */
using System.Windows.Markup;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary> Axis - coordinate system axis</summary>
	[System.Runtime.Serialization.DataContractAttribute(Name = "AXIS")]
	public class Axis
	{
	  /// <summary>Axis constructor.</summary>
	  public Axis()
	  { }

	  /// <summary>Axis constructor.</summary>
	  ///<param name="name">Axis name</param>
	  ///<param name="orientation">Axis orientation</param>
	  public Axis(string name, OrientationType orientation)
	  {
		Name = name;
		Orientation = orientation;
	  }

	  /// <summary>Gets the axis name</summary>
	  [System.Runtime.Serialization.DataMemberAttribute(Name = "NAME", Order = 1)]
	  public string Name { get; set; }

	  /// <summary>Different Oriontations for the axes</summary>
	  [System.Runtime.Serialization.DataContractAttribute]
	  public enum OrientationType : short
	  {
		[System.Runtime.Serialization.EnumMember(Value = "Other")]
		Other = 0,
		[System.Runtime.Serialization.EnumMember(Value = "North")]
		North = 1,
		[System.Runtime.Serialization.EnumMember(Value = "South")]
		South = 2,
		[System.Runtime.Serialization.EnumMember(Value = "East")]
		East = 3,
		[System.Runtime.Serialization.EnumMember(Value = "West")]
		West = 4,
		[System.Runtime.Serialization.EnumMember(Value = "Up")]
		Up = 5,
		[System.Runtime.Serialization.EnumMember(Value = "Down")]
		Down = 6
	  }

	  /// <summary>Gets or sets the Axis orientation</summary>
	  public OrientationType Orientation { get; set; }

	  /// <summary>Gets or seta the Axix orientation as a string.</summary>
	  [System.Runtime.Serialization.DataMemberAttribute(Name = "ORIENTATION", Order = 2)]
	  public string strOrientation
	  {
		// GetName returns null for a value that is not a defined member, such as
		// (OrientationType)9.
		get { return System.Enum.GetName(typeof(OrientationType), Orientation); }
		// Parse is case-sensitive here and also accepts numeric text, so "3" becomes East. An
		// unknown name throws ArgumentException.
		set { this.Orientation = (OrientationType)System.Enum.Parse(typeof(OrientationType), value); }
	  } 

	  public static readonly OrientationType East = OrientationType.East;
	  public static readonly OrientationType West = OrientationType.West;
	  public static readonly OrientationType North = OrientationType.North;
	  public static readonly OrientationType South = OrientationType.South;
	  public static readonly OrientationType Up = OrientationType.Up;
	  public static readonly OrientationType Down = OrientationType.Down;
	  public static readonly OrientationType Other = OrientationType.Other;
	}
}
