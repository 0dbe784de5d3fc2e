/*
 * Base for object-backed feature sets: callers assign raw items, metadata and a geometry
 * converter, and the source type is fixed to ObjectDataSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tordaria.Gis.DataServices.Metadata;

namespace Tordaria.Gis.DataServices
{
    public abstract class FeatureSetBase : IFeatureSet
    {
        #region Propriedades

        public void ForceFeatureMetadata(string forceMetadataByFeatureName)
        {
        }
        
        public IEnumerable Data { get; set; }

        private FeatureMetadata _metadata;
        public FeatureMetadata Metadata
        {
            get { return _metadata; }
            set
            {
                // Null is rejected here, but the field stays null until first assigned, so the
                // getter can still return null.
                if (value == null) 
                    throw new ArgumentException("invalid null metadata");

                _metadata = value; 
            }
        }

        public IGeometryConverter GeometryConverter { get; set; }

        /// <summary>
        /// Derived classes can't change this value because the property isn't virtual.
        /// </summary>
        public FeatureDataSourceTypeEnum FeatureDataSourceType { get { return FeatureDataSourceTypeEnum.ObjectDataSource; } }
        #endregion

    }
}
