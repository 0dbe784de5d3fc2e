namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// holds info on spatialData object qualifier  for example USERS.USERS
    /// this class is a wrapper for hierarchical feature's qualifiers as
    /// catalog schema name and alias , alias can be set to "" (empty)  value , it is up to ORDBMS
    /// implementation to resolve it. Usually feature qualifier is build using following parameters:
    /// catalog,schema,name and alias
    /// </summary>
    public class FeatureQualifier
    {
        #region Data Members

        /// <summary>
        /// top level feature's qualifier
        /// </summary>
        public string Catalog;

        /// <summary>
        /// feature's level qualifier
        /// </summary>
        public string Schema;

        /// <summary>
        /// feature's name qualifier
        /// </summary>
        public string Name;


        /// <summary>
        /// name alias can use quoted identifier escaped special characters   " , dot ,@ , slash .
        /// </summary>
        public string Alias = "";

        #endregion 

    }
}
