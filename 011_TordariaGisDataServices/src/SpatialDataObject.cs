/*
 * Pairs a feature's metadata with data and a geometry converter, both of which subclasses supply
 * as read-only abstract properties. The metadata field is the only state held here; it is null
 * after construction until first set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tordaria.Gis.DataServices.Metadata;

using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// base class for spatialData objects, holds data and metadata pair
    /// </summary>
    public abstract class SpatialDataObject
    {
        
    
        /// <summary>
        /// has state of currently loaded feature's metadata
        /// </summary>
        protected FeatureMetadata _metadata;

        protected abstract System.Collections.IEnumerable spatialData
        {
            get;

        }
        protected abstract IGeometryConverter spatialConverter
        {
            get;
        }


        #region Constructors,Accessors & Mutators
        protected SpatialDataObject()
        {
        }

        public virtual FeatureMetadata Metadata
        {
            get
            {
                return _metadata;
            }
            set
            {
                // Null is refused with an ArgumentException, and the metadata already held is
                // kept, so once assigned it never goes back to null.
                if (value == null)
                {
                    throw new ArgumentException("invalid null metadata");
                }
                _metadata = value;
            }
        }


        #endregion
        

    }
}
