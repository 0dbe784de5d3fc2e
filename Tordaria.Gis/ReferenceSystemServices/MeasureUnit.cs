using System;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>Metric system </summary>
	[System.Runtime.Serialization.DataContractAttribute(Name = "UNIT")]
	public abstract class MeasureUnit
	{
	  public abstract bool EqualParams(object obj);

	  protected MeasureUnit()
	  {
	  }

	  protected MeasureUnit(Metadata metadata)
	  {
		this.Metadata = metadata;
	  }

	  /// <summary>
	  /// System identification info
	  /// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name = "INFO")]
	  public Metadata Metadata { get; set; }

	  /// <summary>
	  /// Casting to object compares references without re-entering this operator. Two nulls are
	  /// equal, one null is not, otherwise the left operand's EqualParams decides.
	  /// </summary>
	  public static bool operator ==(MeasureUnit left, MeasureUnit right)
	  {
		if(((object)left == null) && ((object)right == null))
		  return true;
		if(((object)left == null) || ((object)right == null))
		  return false;
		return left.EqualParams(right);
	  }
	  /// <summary>
	  /// Gives the negation of == in each of the three cases.
	  /// </summary>
	  public static bool operator !=(MeasureUnit left, MeasureUnit right)
	  {
		if(((object)left == null) && ((object)right == null))
		  return false;
		if(((object)left == null) || ((object)right == null))
		  return true;
		return !left.EqualParams(right);
	  }

	  /// <summary>Parse the "JSON" formatted string</summary>
	  ///<param name="strUTF8Json">JSON input string</param>
	  ///<returns>MeasureUnit object</returns>
	  /// <remarks>Try to parse the input JSON string to all MeasureUnit subtypes
	  ///          If a subtype is successfully deserialized, then return the new MeasureUnit object
	  ///</remarks>
	  public static MeasureUnit Parse(string strUTF8Json)
	  {
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		System.IO.MemoryStream stream = new System.IO.MemoryStream(encoding.GetBytes(strUTF8Json));

		// DistanceUnit is tried before AngularUnit and the first that reads without throwing wins.
		// Null input throws from GetBytes; no fit returns null.
		try
		{
		  var jsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(DistanceUnit));
		  return (DistanceUnit)jsonSerializer.ReadObject(stream);
		}
		catch (Exception)
		{ }
	  
		try
		{
		  // Rewind after the failed first read.
		  stream.Position = 0;
		  var jsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(AngularUnit));
		  return (AngularUnit)jsonSerializer.ReadObject(stream);
		}
		catch (Exception)
		{ }
		return null;
	  }
	}
}
