/*
 * JSON data contract carrying the environment's three persisted parts. Libraries defaults to an
 * empty GisLibraries, while Settings and Components start null.
 */
using System.Runtime.Serialization;

namespace Tordaria.Gis.Support
{
	[DataContract]
	public class EnvironmentPersistables
	{
		public EnvironmentPersistables()
		{
			Libraries = new GisLibraries();
		}

		[DataMember] public GisSettings Settings { get; set; }
		[DataMember] public CustomComponents Components { get; set; }
		[DataMember] public GisLibraries Libraries { get; set; }
	}
}
