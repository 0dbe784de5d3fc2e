/*
 * Shifts geographic coordinates between two datums with different ellipsoids using the standard
 * Molodensky formulas and three translation parameters. updateTransform caches the "from" side's
 * ellipsoid constants, the target-minus-source axis and flattening differences, and the
 * translation in meters. transformN relies on those cached values. It computes latitude, longitude
 * and height shifts for one coordinate and writes them back into that coordinate. The
 * trigonometric and radius fields are scratch state that every transformN call overwrites.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
  [DataContract]
  public class StandardMolodenskyTransform : DatumTransform
  {
    /// <summary>
    /// Semi-major axis in meters, flattening and squared eccentricity of the "from" ellipsoid,
    /// which is the target when inverted.
    /// </summary>
    double from_a;
    double from_f;
    double from_esq;
    /// <summary>
    /// Target axis minus source axis, and target flattening minus source flattening.
    /// </summary>
    double da;
    double df;

    /// <summary>
    /// Translation in meters, negated when the transform is inverted.
    /// </summary>
    private Vector pos;

    /// <summary>
    /// Ratio 1/(1-f); for f = 1/298.257223563 this is about 1.0033640.
    /// </summary>
    double adb;
    double slat;
    double clat;
    double slon;
    double clon;
    double ssqlat;
    double dlat;
    double dlon;
    double dh;
    double rn;
    double rm;

    Coordinate out3D;

    public StandardMolodenskyTransform()
    {
      Metadata = new Metadata("StandardMolodenskyTransform", "none", -1, "", "", "provides transformation between 2 Geographics Coordinate systems with different spheriods");
    }

    public StandardMolodenskyTransform(GeographicCoordinateSystem sourceCS,
            GeographicCoordinateSystem targetCS, DistanceUnit distanceParamUnit,
            double dx, double dy, double dz, 
            bool createInverse) : this(sourceCS, targetCS, distanceParamUnit,
            createInverse, new XParam("TranslationX", dx), new XParam("TranslationY", dy), new XParam("TranslationZ", dz))
    {
    }

    public StandardMolodenskyTransform(GeographicCoordinateSystem sourceCS,
           GeographicCoordinateSystem targetCS, DistanceUnit distanceParamUnit,
           bool createInverse, params XParam[] parameters) : this(sourceCS, targetCS, distanceParamUnit, 
           createInverse, new TransformParameters(parameters))
    {
    }


    public StandardMolodenskyTransform(GeographicCoordinateSystem sourceCS,
          GeographicCoordinateSystem targetCS, DistanceUnit distanceParamUnit,
          bool createInverse, TransformParameters parameters) : base (sourceCS, targetCS, 
          distanceParamUnit, null, createInverse, parameters)
    {
      // Only the count is checked here; the names TranslationX/Y/Z are looked up later in
      // updateTransform.
      if (parameters.Count != 3) throw new ArgumentException("StandardMolodenskyTransform requires 3 parematers");

      Metadata = new Metadata("StandardMolodenskyTransform", "none", -1, "", "", "provides transformation between 2 Geographics Coordinate systems with different spheriods");
    }

    //Standard Molodensky transform  

    protected override void transformN(ICoordinate from)
    {

      out3D.lat = from.lat;
      out3D.lon = from.lon;
      out3D.Z = from.Z;
      
      // Latitude and longitude go straight into Math.Sin/Cos, so they must be in radians.
      slat = Math.Sin(out3D.lat);
      clat = Math.Cos(out3D.lat);
      slon = Math.Sin(out3D.lon);
      clon = Math.Cos(out3D.lon);
      ssqlat = slat * slat;
      // rn is the prime vertical radius and rm the meridian radius; at the equator rn = a and rm =
      // a(1 - e²).
      rn = from_a / Math.Sqrt(1.0 - from_esq * ssqlat);
      rm = from_a * (1.0 - from_esq) / Math.Pow((1.0 - from_esq * ssqlat), 1.5);

      // The numerator is a distance in meters; dividing by rm + h turns it into a latitude change
      // in radians.
      dlat = (-pos.I * slat * clon - pos.J * slat * slon + pos.K * clat + da * (rn * from_esq * slat * clat / from_a) + df * (rm * adb + rn / adb) * slat * clat) / (rm + out3D.Z);

      // At a pole clat is 0, so this division yields an infinite or NaN longitude shift.
      dlon = (-pos.I * slon + pos.J * clon) / ((rn + out3D.Z) * clat);

      dh = (pos.I * clat * clon) + (pos.J * clat * slon) + (pos.K * slat) - da * (from_a / rn) + df * rn * ssqlat / adb;

      // The shifts are added only after all three are computed, because each formula uses the
      // unshifted latitude.
      out3D.lon += dlon;
      out3D.lat += dlat;
      out3D.Z += dh;


      // The result is written back into the caller's coordinate in place.
      from.lat = out3D.lat;
      from.lon = out3D.lon;
      from.Z = out3D.Z;

    }

    protected override bool parametersValid()
    {
      return Parameters.Count == 3;
    }

    protected override bool graphCompleted()
    {
      return DistanceParameterUnit != null && parametersValid();
    }

    protected override void updateTransform()
    {

      GeographicCoordinateSystem from;
      GeographicCoordinateSystem to;

      // When inverted, the ellipsoids swap roles, so da and df change sign on their own.
      if (!IsInverse)
      {
        from = (GeographicCoordinateSystem)Source;
        to = (GeographicCoordinateSystem)Target;
      }
      else
      {
        from = (GeographicCoordinateSystem)Target;
        to = (GeographicCoordinateSystem)Source;
      }

      from_a = from.Datum.Ellipsoid.SemiMajorAxis * from.Datum.Ellipsoid.AxisUnit.MetersPerUnit;
      from_f = 1.0 / from.Datum.Ellipsoid.InverseFlattening;
      from_esq = Math.Pow(from.Datum.Ellipsoid.Eccentricity, 2.0);
      double to_a = to.Datum.Ellipsoid.SemiMajorAxis * to.Datum.Ellipsoid.AxisUnit.MetersPerUnit;
      da = to_a - from_a;
      df = 1.0 / to.Datum.Ellipsoid.InverseFlattening - from_f;
      adb = 1.0 / (1.0 - from_f);

      pos = new Vector();

      pos.I = Parameters["TranslationX"];
      pos.J = Parameters["TranslationY"];
      pos.K = Parameters["TranslationZ"];

      //parameters are in original datum units which must be converted in proper meters
      pos.I *= DistanceParameterUnit.MetersPerUnit;
      pos.J *= DistanceParameterUnit.MetersPerUnit;
      pos.K *= DistanceParameterUnit.MetersPerUnit;

      // The translations do not come from the ellipsoids, so inversion must flip their sign
      // explicitly.
      if (IsInverse)
      {
        pos.I *= -1.0;
        pos.J *= -1.0;
        pos.K *= -1.0;
      }

      out3D = new Coordinate();
    }

    /// <summary>
    /// Passes the same Source and Target with the flag toggled, so updateTransform does the
    /// swapping and negation.
    /// </summary>
    public override SRSTransform Inverse()
    {
      return new StandardMolodenskyTransform((GeographicCoordinateSystem)Source, 
        (GeographicCoordinateSystem)Target, 
        DistanceParameterUnit, !IsInverse, Parameters);
    }

    public override Dimension TransformDimension
    {
      // Height is changed by dh, so the transform works in 3D.
      get { return Dimension.dim3D; }
    }
  }
}
