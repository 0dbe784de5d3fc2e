using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>
	/// Class represents important information on coordinate system.
	/// </summary>
	[DataContract(Name="INFO")]
	public class Metadata
	{
		#region [ constructors ]
		/// <summary>
		/// No defaults are set. The strings stay null and AuthorityCode stays 0 until assigned.
		/// </summary>
		public Metadata() 
		{	
		}

		/// <summary>
		/// Values are stored exactly as given. The common units below pass -1 as the code and
		/// "unknown" as the authority when no registry code applies.
		/// </summary>
		public Metadata(string name, string authority, long code, string alias, string abbreviation, string remarks)
		{
			Name = name;
			Authority = authority;
			AuthorityCode = code;
			Alias = alias;
			Abbreviation = abbreviation;
			Remarks = remarks;
		}
		#endregion
		#region [ props ]
		/// <summary> Gets or sets name of object </summary>
		[DataMember(Name = "NAME",Order = 1)]
		public string Name { get; set; }

		/// <summary> Gets or sets name of the authority </summary>
		[DataMember(Name = "AUTHORITY",Order = 2)]
		public string Authority {get;set;}

		/// <summary> Gets or sets authority-assigned identifier for coordinate system </summary>
		[DataMember(Name = "CODE", Order = 3)]
		public long AuthorityCode { get; set; }

		/// <summary> Gets or sets the alias of the element/object </summary>
		[DataMember(Name = "ALIAS", Order = 4)]
		public string Alias { get; set; }

		/// <summary> Gets or sets abbreviation of object's name </summary>
		[DataMember(Name = "ABBREV", Order = 5)]
		public string Abbreviation {get; set;}

		/// <summary> Gets or sets additional remarks </summary>
		[DataMember(Name = "NOTE", Order = 6)]
		public string Remarks {get;set;}

		#endregion
	}
}
