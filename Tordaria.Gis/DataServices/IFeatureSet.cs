/*
 * Defines what a feature set exposes: its metadata, its kind of data source, and a by-name
 * metadata override.
 */
using Tordaria.Gis.DataServices.Metadata;

namespace Tordaria.Gis.DataServices
{
    public enum FeatureDataSourceTypeEnum
    {
        FileBasedDataSource,
        NetworkAndDatabaseDataSource,
        ObjectDataSource
    }
    public interface IFeatureSet
    {
        FeatureMetadata Metadata { get; }
        void ForceFeatureMetadata(string anotherFeatureName);
        FeatureDataSourceTypeEnum FeatureDataSourceType { get; }
        
    }
}
