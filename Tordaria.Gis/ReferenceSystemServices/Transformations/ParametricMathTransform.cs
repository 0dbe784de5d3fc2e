namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
  using System.Runtime.Serialization;

  /// <summary>
  /// Transformation paramétrique mathématique (classe abstraite)
  /// </summary>
  [DataContract(Name = "TRANSFORM")]
  public abstract class ParametricMathTransform : ParametricTransform
  {
    #region Constructors
    /// <summary>
    /// Creates a transform with default parameters.
    /// </summary>
    protected ParametricMathTransform()
    { }

    /// <summary>
    /// Creates a transform with the specified parameters.
    /// </summary>
    /// <param name="sourceCS">Coordinate system for the source points</param>
    /// <param name="targetCS">Coordinate system for the target points</param>
    /// <param name="parameters">Transformation parameters (key value)</param>
    /// <param name="distanceParamUnit">Distance unit for the transform parameters</param>
    /// <param name="angularParamUnit">Angular uni for the transform parameters</param>
    protected ParametricMathTransform(
      CoordinateSystem sourceCS, CoordinateSystem targetCS,
      TransformParameters parameters,
      DistanceUnit distanceParamUnit, AngularUnit angularParamUnit)
      : base(sourceCS, targetCS, distanceParamUnit, angularParamUnit, parameters)
    { }

    /// <summary>
    /// Creates a transform with the specified parameters.
    /// </summary>
    /// <param name="sourceCS">Coordinate system for the source points</param>
    /// <param name="targetCS">Coordinate system for the target points</param>
    /// <param name="parameters">Transformation parameters (key value)</param>
    /// <param name="distanceParamUnit">Distance unit for the transform parameters</param>
    /// <param name="angularParamUnit">Angular uni for the transform parameters</param>
    protected ParametricMathTransform(
      CoordinateSystem sourceCS, CoordinateSystem targetCS,
      DistanceUnit distanceParamUnit, AngularUnit angularParamUnit,
      params XParam[] parameters)
      : base(sourceCS, targetCS, distanceParamUnit, angularParamUnit, new TransformParameters(parameters))
    { }
    #endregion Constructors

    #region Properties
    /// <summary>
    /// Indicates if the tranfomation is inversible or not
    /// </summary>
    public override bool IsInversible { get { return true; } }
    #endregion Properties
  }
}
