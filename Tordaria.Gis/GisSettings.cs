/*
 * A DictionaryPlus of string keys to string values; its constructor adds nothing.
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
