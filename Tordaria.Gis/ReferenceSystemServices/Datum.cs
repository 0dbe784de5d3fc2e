using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>
	/// Base datum model class. Defines the origin, scale, and orientation of a coordinate system.
	/// </summary>
	[DataContract(Name = "DATUM")]
	public abstract class Datum
	{
		#region [protected constructors]
		/// <summary> Creates default instance of this datum object. </summary>
		protected Datum() { }

		/// <summary> Creates instance of this datum object. </summary>
		/// <param name="metadata">Datum's Metadata</param>
		protected Datum(Metadata metadata)
		{
			// The metadata object is stored as given, and the same instance stays shared with the
			// caller.
			Metadata = metadata;
		}
		#endregion
		#region [ props ]
		/// <summary> Gets or sets the metadata (special information) for this datum object </summary>
		[DataMember(Name = "INFO")]
		public Metadata Metadata { get; set; }
		#endregion
		#region [ methods ]

		/// <summary>
		/// Datum equality rests on the metadata name alone, not on any other datum parameters.
		/// </summary>
		public virtual bool EqualParams(object obj)
		{
			if (!(obj is Datum))
				return false;

			// The == comparison is ordinal and case-sensitive, so "WGS84" and "wgs84" differ. A
			// null Metadata on either side throws.
			return (obj as Datum).Metadata.Name == Metadata.Name;
		}
		#endregion
	}

}
