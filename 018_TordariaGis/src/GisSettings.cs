/*
 * Settings stored as string values under string keys and persisted through
 * EnvironmentPersistables.
 */
using Tordaria.Gis.Support;

namespace Tordaria.Gis
{
	public class GisSettings : DictionaryPlus<string, string>
	{
		public GisSettings()
		{
		}
	}
}
