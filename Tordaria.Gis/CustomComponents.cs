/*
 * A DictionaryPlus keyed by string holding CustomComponentSet values, adding no members.
 */
using Tordaria.Gis.Support;

namespace Tordaria.Gis
{
    public class CustomComponents : DictionaryPlus<string, CustomComponentSet>
    {
    }
}
