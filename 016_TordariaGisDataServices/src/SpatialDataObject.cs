using System;
using System.Collections;
using Tordaria.Gis.DataServices.Metadata;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// provides a contract for all spatial data
    /// </summary>
    public abstract class SpatialDataObject
    {
        /// <summary>
        /// provides descriptive information for the associated feature
        /// </summary>
        protected FeatureMetadata _metadata;

        /// <summary>
        /// returns an enumerable collection of all spatial data
        /// </summary>
        protected abstract IEnumerable spatialData { get; }

        /// <summary>
        /// returns a converter between acceptable interal and extnernal geometry formats
        /// </summary>
        protected abstract IGeometryConverter spatialConverter { get; }

        /// <summary>
        /// returns the geometry, attribute, and topology relationships which describe the spatial data
        /// </summary>
        public virtual FeatureMetadata Metadata
        {
            // returns null until metadata is assigned
            get { return _metadata; }

            // metadata may be assigned at any time; null metadata is rejected
            set
            {
                // the check is on value, so a null value is never stored
                if (value == null)
                    throw (new ArgumentException("invalid null metadata"));

                _metadata = value;
            }
        }
    }
}
