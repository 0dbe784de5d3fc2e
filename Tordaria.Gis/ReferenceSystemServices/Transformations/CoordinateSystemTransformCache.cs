/*
 * Holds a list of coordinate-system transforms that is serialized under data-contract names.
 */
using System;
using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    /// <summary>
    /// The KnownType entries let the data-contract serializer write and read these concrete
    /// transform types through the list's base-typed elements.
    /// </summary>
    [DataContract(Name = "GlobalCrsTransformCache")]
    [KnownType(typeof(BursaWolfGeographicTransform))]
    [KnownType(typeof(MeasureUnitTransform))]
    [KnownType(typeof(ChainedTransform))]
    [KnownType(typeof(StandardMolodenskyTransform))]
    [KnownType(typeof(XYQuadrantTransform))]
    [KnownType(typeof(GeographicGeocentricTransform))]

    public class CoordinateSystemTransformCache
    {
        #region Protected fields
        protected TransformList _transforms;
        #endregion
        #region Public constructors

        public CoordinateSystemTransformCache()
        {
            _transforms = new TransformList();
        }
        #endregion

        #region Public properties
        [DataMember(Name = "CrsTransformList")]
        public TransformList Transforms
        {
            get { return _transforms; }
            set {
                // Assigning null throws. The getter therefore returns either the constructor's
                // empty list or the last list that was assigned.
                if (value == null)
                    throw new ArgumentException("Transforms can't be null");
                _transforms = value; }
        }
        #endregion

    }
}
