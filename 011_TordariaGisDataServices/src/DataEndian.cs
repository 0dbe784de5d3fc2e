namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// byte order of binary spatialData, 0 denotes little endian
    /// </summary>
    public enum DataEndian : int
    {
        /// <summary>
        /// little endian byte representation 
        /// </summary>
        LittleIndian = 0,

        /// <summary>
        /// big endian byte representation
        /// </summary>
        BigIndian = 1
    }

}
