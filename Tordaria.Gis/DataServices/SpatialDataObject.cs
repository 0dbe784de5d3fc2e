using System;
using System.Collections.Generic;
using Tordaria.Gis.Geometry.Support;
using System.Collections;
using Tordaria.Gis.DataServices.Metadata;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// as dictionary
    /// featureName versus bounding box filter
    /// </summary>
    public class SpatialFilterSet : Dictionary<string, BoundingBox>
    {
        public SpatialFilterSet() : base()
        {
        }
    }

    /// <summary>
    /// base for spatial objects like table, view, spatialview
    /// carries metadata and implements related functionality
    /// </summary>
    public abstract class SpatialDataObject
    {
        #region Protected fields for internal use
        protected FeatureMetadata _metadata = null;
        #endregion Protected fields for internal use

        #region Constructors
        protected SpatialDataObject()
        {
        }
        #endregion Constructors

        #region implementing properties
        //---------------------------------
        // property MetaData
        //---------------------------------

        public virtual FeatureMetadata Metadata
        {
            get { return _metadata; }
            set
            {
                if (value == null)
                    throw new ArgumentException("invalid null metadata");

                _metadata = value;
            }
        }
        #endregion implementing properties

        #region abstract properties
        /// <summary>
        /// returns data of object
        /// </summary>
        protected abstract IEnumerable spatialData
        { get; }

        protected abstract IGeometryConverter spatialConverter { get; }
        #endregion abstract properties
    }
}
