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
            // returns null until a derived class assigns _metadata
            get { return _metadata; }

            // metadata can only be replaced once some is present; the field must be set from a
            // derived class first
            set
            {
                // the check is on the current field, not on value, so a null value is stored when
                // metadata already exists, and any assignment throws while the field is still null
                if (_metadata == null)
                    throw (new ArgumentException("invalid null metadata"));

                _metadata = value;
            }
        }
    }
}
