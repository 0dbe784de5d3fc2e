/*
 * Root object of the serialized coordinate system cache. It holds one list of coordinate systems
 * whose projected, geographic and geocentric entries the data contract serializer can resolve
 * through the KnownType attributes.
 */
using System;
using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// Root of the coordinate system cache file (CoordinateSystemCache.xcs) that
    /// SearchCoordinateSystem loads.
    /// </summary>
    [DataContract(Name = "GlobalCrsCache")]
    [KnownType(typeof(ProjectedCoordinateSystem))]
    [KnownType(typeof(GeographicCoordinateSystem))]
    [KnownType(typeof(GeocentricCoordinateSystem))]
    public class CoordinateSystemCache
    {
        #region Protected fields
        protected CoordinateSystemList _coordinateSystems;
        #endregion
        #region Public constructors

        public CoordinateSystemCache()
        {
            // The list starts empty instead of null, so a new cache can be filled at once.
            _coordinateSystems = new CoordinateSystemList();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The list is serialized under the name "CrsList". The setter rejects null, so the list is
        /// never null after construction or assignment.
        /// </summary>
        [DataMember(Name = "CrsList")]
        public CoordinateSystemList CoordinateSystems
        {
            get { return _coordinateSystems; }
            set {
                if (value == null)
                    throw new ArgumentException("CoordinateSystems can't be null");
                _coordinateSystems = value; }
        }
        #endregion

    }
}
