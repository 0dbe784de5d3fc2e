/*
 * Declares the two byte-order choices, LittleIndian and BigIndian, as an enum.
 */
namespace Tordaria.Gis.DataServices
{
    public enum DataEndian
    {
        /// <summary>
        /// Listed first, so this is the default value.
        /// </summary>
        LittleIndian,
        BigIndian
    }
}
