/*
 * Adds nothing to its base; the internal constructor lets only this assembly create one.
 */
namespace Tordaria.Gis.DataServices.GDO.Sqlserver
{
    /// <summary>
    /// Sql Server SqlParameterCollection 
    /// </summary>
    public class GdoSqlParameterCollection : SptlDbParameterCollection
    {
        internal GdoSqlParameterCollection():base()
        {
        }
    }
}
