using System;
using System.Collections;
using System.Collections.Generic;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// Spatial data operations related to this Id .... references the raw spatial data for spatial data objects
    /// </summary>
    public abstract class SpatialDataObject
    {
        #region Private member variables
        /// <summary>
        /// Held by the base class so subclasses can set metadata directly, without going through
        /// the public Metadata setter.
        /// </summary>
        protected FeatureMetadata _metadata;
        #endregion

        #region Constructor
        /// <summary>
        /// Protected, so instances exist only through concrete subclasses that supply spatialData
        /// and spatialConverter.
        /// </summary>
        protected SpatialDataObject()
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Geometry metadata needed for decoding the byte data.  For classes that does not contain metadata, 
        /// it needs the same metadata for all instances
        /// </summary>
        public virtual FeatureMetadata Metadata
        {
            get
            {
                return _metadata;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("invalid null metadata");
                }
                _metadata = value;
            }
        }

        #endregion // Public methods

        #region Spatial data
        /// <summary>
        /// Raw spatial records, typed loosely so each subclass can choose its own storage; decoding
        /// them needs Metadata.
        /// </summary>
        protected abstract IEnumerable spatialData { get; }

        /// <summary>
        /// Converter a subclass supplies to turn one item from spatialData into a geometry.
        /// </summary>
        protected abstract IGeometryConverter spatialConverter { get; }
        #endregion 
    }
}
