/*
 * Converts geographic coordinates between an ellipsoid and a conformal (Gauss) sphere fitted at a
 * chosen standard parallel, and can also rotate them onto an oblique pole. The constructor builds
 * the sphere coordinate system from the target system and the standard parallel, and hands both to
 * the base class. updateTransform then derives the sphere constants alpha, k and ka and the pole
 * rotation, and transform applies them to each coordinate. The non-inverse direction reads
 * ellipsoidal angles in the target unit and writes sphere angles in the source unit. The inverse
 * reads and writes the other way and solves the latitude iteratively.
 */
using System;
using System.Runtime.Serialization;
using System.Linq;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    [DataContract]
    public class SphericConformalTransform : InversibleParametricTransform
    {
        /// <summary>
        /// Sphere constants computed once in updateTransform from the standard parallel and the
        /// ellipsoid; alpha scales longitude, and k and ka scale the latitude term in the two
        /// directions.
        /// </summary>
        private double Phi0, alpha, k, ka;
        private double e, eHalf;
        /// <summary>
        /// Scratch values for transform are kept as fields, so each call overwrites them.
        /// </summary>
        private double tmpLat, sinPhi, cosPhi, esf, fi1, kaU;
        private double dV;
        /// <summary>
        /// Largest change in latitude, in radians, between two inverse iterations that still counts
        /// as converged.
        /// </summary>
        private const double ITERATION_TOLERANCE = 1.0E-11;

        /// <summary>
        /// Set by updateTransform when the pole differs from the geographic north pole; the
        /// rotation is applied only when this is true.
        /// </summary>
        private bool isOblique = false; //new GEO specific variables
        private double Uc, Vc;
        private double sinUc, cosUc;

        private AngularUnit srcUnit, trgtUnit; //let's keep inside for sake of performance

        public SphericConformalTransform()
        {
            Metadata = new Metadata("SphericConformalTransform", "none", -1, "", "",
                "provides transformation between Geographics Coordinate systems and gauss sphere");
        }

        public SphericConformalTransform(GeographicCoordinateSystem targetCS, double obliqueStandardParallel, AngularUnit angularParamUnit, bool isInverse)
            : this(targetCS, angularParamUnit, isInverse, new TransformParameters(new XParam("oblique_standard_parallel", obliqueStandardParallel)))
        {
        }

        /// <summary>
        /// The standard parallel is converted to radians before the sphere system is built, so the
        /// base class receives source = sphere and target = ellipsoid. The argument checks below
        /// run after the base constructor has already read the parameters.
        /// </summary>
        protected SphericConformalTransform(GeographicCoordinateSystem targetCS, AngularUnit angularParamUnit, bool createInverse, TransformParameters parameters)
            : base(GeographicCoordinateSystem.CreateGaussSphereCS(targetCS, parameters["oblique_standard_parallel"]*angularParamUnit.RadiansPerUnit), targetCS,
                null,
                angularParamUnit, createInverse, parameters)
        {
            if (Parameters.Count < 1)
                throw new ArgumentException("SphericConformalTransform requires at least 1 parameter");

            if(targetCS.Unit==null)
                throw new ArgumentException("coordinate system must have unit defined");

            Metadata = new Metadata("SphericConformalTransform", "none", -1, "", "",
                "provides transformation between Geographics Coordinate systems and gauss sphere");
        }

        protected override void updateTransform() //method to be called when parameters change
        {
            // Units are cached here so transform does not cast on every coordinate; both systems
            // must carry AngularUnit instances.
            srcUnit = (AngularUnit)Source.Unit;
            trgtUnit = (AngularUnit)Target.Unit;
            //oblique_standard_parallel specifies standard parallel on which projection of conformal sphere touches the ellipsoid

            Phi0 = Parameters["oblique_standard_parallel"] * AngularParameterUnit.RadiansPerUnit;

            // When the pole parameters are absent, the pole defaults to 90 degrees latitude and
            // longitude zero.
            if (Parameters.ContainsKey("oblique_pole_latitude")) Uc = Parameters["oblique_pole_latitude"]*AngularParameterUnit.RadiansPerUnit;
            else Uc = ProjMath.HALF_PI;
            if (Parameters.ContainsKey("oblique_pole_longitude")) Vc = Parameters["oblique_pole_longitude"]*AngularParameterUnit.RadiansPerUnit;
            else Vc = 0;

            e = Target.Datum.Ellipsoid.Eccentricity;
            eHalf = e/2;

            double es = Target.Datum.Ellipsoid.e2;
            // Worked example for Phi0 = 0: alpha = sqrt(1 + es/(1 - es)) = 1/sqrt(1 - es), c =
            // asin(0) = 0, both tangents are tan(45°) = 1 and the eccentricity factor is 1, so k =
            // 1 and ka = 1.
            alpha = Math.Sqrt(1+es*Math.Pow(Math.Cos(Phi0), 4)/(1-es));
            double c = Math.Asin(Math.Sin(Phi0)/alpha);
            k = Math.Pow(Math.Tan(Phi0/2+ProjMath.S45), alpha) *
                Math.Pow( (1-e*Math.Sin(Phi0))/(1+e*Math.Sin(Phi0)),alpha*e/2) /
                Math.Tan(c/2+ProjMath.S45);
            // (1/k)^(-1/alpha) equals k^(1/alpha); the inverse multiplies by it to undo the
            // forward division by k.
            ka = Math.Pow(1/k, -1/alpha);
                
            // With the default pole (Uc = π/2, Vc = 0) the test is false and no rotation is done;
            // a pole latitude within EPSLN of π/2 with zero longitude is treated the same way.
            if(Math.Abs(Uc - ProjMath.HALF_PI) > ProjMath.EPSLN || Vc!=0)
            {
                sinUc = Math.Sin(Uc);
                cosUc = Math.Cos(Uc);
                isOblique = true;
            }
            else isOblique = false;
        }

        protected override void transform(ICoordinate coord)
        {
            if (!IsInverse)
            {
                // Non-inverse input is ellipsoidal, so it is scaled to radians with the target
                // unit.
                coord.lon *= trgtUnit.RadiansPerUnit;
                coord.lat *= trgtUnit.RadiansPerUnit;

                //forward sphere mapping
                sinPhi = Math.Sin(coord.lat);
                // Conformal latitude: sqrt((1+sinφ)/(1−sinφ)) times the eccentricity correction,
                // raised to alpha, divided by k, then mapped back through 2·atan − π/2.
                coord.lat = 2 * Math.Atan(1 / k * Math.Pow(
                    Math.Sqrt((1 + sinPhi) / (1 - sinPhi)) * Math.Pow((1 - e * sinPhi) / (1 + e * sinPhi), eHalf), alpha)) -
                            ProjMath.HALF_PI;
                // Longitude on the sphere is the ellipsoidal longitude multiplied by alpha,
                // measured from the same meridian.
                coord.lon = coord.lon * alpha;

                if (isOblique)
                {
                    // Rotates the point so that (Uc, Vc) becomes the pole: the new latitude comes
                    // from the spherical cosine formula and the new longitude from the sine rule.
                    // Both use the unrotated latitude, which is replaced only afterwards.
                    tmpLat = Math.Asin(sinUc * Math.Sin(coord.lat) + cosUc * Math.Cos(coord.lat) * Math.Cos(Vc - coord.lon));
                    coord.lon = Math.Asin(Math.Sin(Vc - coord.lon) * Math.Cos(coord.lat) / Math.Cos(tmpLat));
                    coord.lat = tmpLat;
                }

                // Output is on the sphere, so it is expressed in the source unit.
                coord.lon /= srcUnit.RadiansPerUnit;
                coord.lat /= srcUnit.RadiansPerUnit;
            }
            else
            {
                //inverse sphere mapping
                coord.lon *= srcUnit.RadiansPerUnit;
                coord.lat *= srcUnit.RadiansPerUnit;

                if (isOblique)
                {
                    // Reverse rotation about the same pole, again reading the old latitude before
                    // it is overwritten.
                    tmpLat = Math.Asin(Math.Sin(coord.lat) * sinUc - Math.Cos(coord.lat) * cosUc * Math.Cos(coord.lon));
                    coord.lon = Vc - Math.Asin(Math.Cos(coord.lat) * Math.Sin(coord.lon) / Math.Cos(tmpLat));
                    coord.lat = tmpLat;
                }

                cosPhi = Math.Cos(coord.lat);
                // kaU is the sphere's isometric term multiplied by ka; the loop below searches for
                // the ellipsoidal latitude whose term matches it.
                kaU = ka * Math.Pow(Math.Tan(coord.lat / 2 + ProjMath.S45), 1 / alpha);
                dV = Math.Asin(cosPhi * Math.Sin(coord.lon) / Math.Cos(coord.lat));
                // Dividing by alpha undoes the forward longitude scaling.
                coord.lon = dV / alpha;

                // The first estimate is latitude 0, and each pass feeds the previous estimate into
                // the eccentricity correction.
                tmpLat=0;
                fi1 = coord.lat;

                for (int i = ProjMath.MAX_ITERATIONS; true; --i)
                {
                    fi1 = tmpLat;
                    esf = e * Math.Sin(fi1);     
                    tmpLat = 2*(Math.Atan(kaU * Math.Pow((1 + esf) / (1 - esf), eHalf)) - ProjMath.S45);

                    if (Math.Abs(fi1 - tmpLat) <= ITERATION_TOLERANCE)
                        break;
                    // If MAX_ITERATIONS passes go by without the change dropping to
                    // ITERATION_TOLERANCE, the loop throws rather than return a rough latitude.
                    if (i <= 0) throw new ApplicationException();
                }

                coord.lat = tmpLat;

                // Inverse output is ellipsoidal, so it goes back to the target unit.
                coord.lon /= trgtUnit.RadiansPerUnit;
                coord.lat /= trgtUnit.RadiansPerUnit;
            }
        }

        protected override bool parametersValid() //only set of paramters will be available, no need to check its validity
        {
            //now check if all required parameters are there
            return Parameters.ContainsKey("oblique_standard_parallel");
        }

        protected override bool graphCompleted()
        {
            // Both the angular unit and the standard parallel must be present before the transform
            // counts as complete.
            return AngularParameterUnit != null && parametersValid();
        }

        public override SRSTransform Inverse()
        {
            // The same parameters and target system are reused with the direction flipped, and the
            // base constructor rebuilds the sphere system from them.
            return new SphericConformalTransform((GeographicCoordinateSystem)Target, AngularParameterUnit, !IsInverse, Parameters);
        }

        public override Dimension TransformDimension
        {
            get
            {
                return Dimension.Dimension2;
            }
        }

        public static SphericConformalTransform Create(GeographicCoordinateSystem gcs, AngularUnit angParamUnit,
                                                       bool createInverse, TransformParameters parameters)
        {
            // Rejects a pole latitude greater than π/2 radians after conversion with the parameter
            // unit, then defers to the protected constructor.
            if (parameters["oblique_pole_latitude"]*angParamUnit.RadiansPerUnit > ProjMath.HALF_PI)
                throw new ArgumentOutOfRangeException("latitude must be in 0 - 90 deg range");

            return new SphericConformalTransform(gcs, angParamUnit, createInverse, parameters);
        }
    }
}
