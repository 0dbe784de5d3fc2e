/*
 * Abstract base for parameter-driven transforms: it holds named numeric parameters plus the
 * distance and angular units they are given in. Each constructor fills the parameters, sets both
 * units, and then calls the virtual UpdateTransform. Because the units are set before that call,
 * an override can convert values with them. Replacing Parameters also calls UpdateTransform, which
 * recomputes whatever a subclass derives from them.
 */
using System.Runtime.Serialization;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    [DataContract(Name = "TRANSFORM")]
    public abstract class MathTransform : SRSTransform
    {
        #region Protected fields
        protected TransformParameters _parameters;
        #endregion
        #region Protected constructors
        protected MathTransform()
        {
            _parameters = new TransformParameters();
        }

        protected MathTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, TransformParameters parameters, DistanceUnit distanceParamUnit, AngularUnit angularParamUnit)
            :base(sourceCS, targetCS)
        {
            // Entries are copied into a new dictionary, so later edits to the caller's object do
            // not reach this transform.
            _parameters = new TransformParameters();
            foreach (var item in parameters)
                if (!_parameters.ContainsKey(item.Key))
                    _parameters.Add(item.Key, item.Value);
            DistanceParameterUnit = distanceParamUnit;
            AngularParameterUnit = angularParamUnit;

            // The call is virtual, so a subclass override runs here, before that subclass's own
            // constructor body.
            UpdateTransform();
        }

        protected MathTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, DistanceUnit distanceParamUnit, AngularUnit angularParamUnit, params XParam[] parameters)
            : base(sourceCS, targetCS)
        {
           _parameters = new TransformParameters(parameters.Length);
           foreach (var item in parameters)
                _parameters.Add(item.Key, item.Value);
            DistanceParameterUnit = distanceParamUnit;
            AngularParameterUnit = angularParamUnit;

            UpdateTransform();
        }
        #endregion
        #region Public properties
        [DataMember(Name = "PARAMS")]
        public TransformParameters Parameters
        {
            get { return _parameters;}
            // A null value is ignored without error. A non-null dictionary is kept by reference,
            // so later edits to it are seen but do not trigger a recompute.
            set { if (value != null)
            {
                _parameters = value; 
                UpdateTransform();
            } }
        }

        [DataMember(Name = "PARAM_DIST_UNIT")]
        public DistanceUnit DistanceParameterUnit { get; set; }

        [DataMember(Name = "PARAM_ANGULAR_UNIT")]
        public AngularUnit AngularParameterUnit { get; set; }

        public override bool IsInversible
        {
            get { return true; }
        }
        #endregion
    }
}
