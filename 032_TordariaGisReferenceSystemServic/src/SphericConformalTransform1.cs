/*
 * Maps ellipsoidal geographic coordinates onto an oblique conformal sphere defined by a centre
 * point and an azimuth, producing (u, v) values, and maps them back. updateTransform derives the
 * constants B, A and E, the angle gamma0 and the central meridian from latitude_of_center,
 * lontitude_of_center and azimuth, and caches ratios that transform reuses for every point.
 * transform converts the input from the source unit to radians and runs the forward or inverse
 * formulas chosen by IsInverse. It then divides the result by the target unit. The standard
 * parallel only shapes the sphere system passed to the base class, while the formulas read the
 * three centre parameters.
 */
using System;
using System.Runtime.Serialization;
using System.Linq;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    [DataContract]
    public class SphericConformalTransform1 : InversibleParametricTransform
    {
        private double centralMeridian;
        /// <summary>
        /// B and A are sphere constants and E fixes the isometric scale at the centre. ArB, AB and
        /// BrA are their cached ratios, and v_pole_n and v_pole_s are the v values returned for
        /// points at the north and south poles.
        /// </summary>
        private double B, A, E, ArB, AB, BrA, v_pole_n,v_pole_s;
        private double latitudeOfCentre;
        private double longitudeOfCentre;
        private double azimuth;
        private double gamma0, cosgamma0, singamma0;

        private double e, e2;
        private double u_c;

        /// <summary>
        /// hotine makes updateTransform set u_c = 0; the other branch measures u from the centre.
        /// </summary>
        private bool hotine = true, isOblique = false; //new GEO specific variables

        /// <summary>
        /// Scratch values for transform are kept as fields, so each call overwrites them.
        /// </summary>
        private double Q, S, V, U, Qp, Sp, Vp, Up, tmp, u, v; //local variables
        private AngularUnit srcUnit, trgtUnit; //let's keep inside for sake of performance

        public SphericConformalTransform1()
        {
            Metadata = new Metadata("SphericConformalTransform", "none", -1, "", "",
                "provides transformation between Geographics Coordinate systems and gauss sphere");
        }

        public SphericConformalTransform1(GeographicCoordinateSystem targetCS, double obliqueStandardParallel, AngularUnit angularParamUnit, bool isInverse)
            : this(targetCS, angularParamUnit, isInverse, new TransformParameters(new XParam("oblique_standard_parallel", obliqueStandardParallel)))
        {
        }

        /// <summary>
        /// Like the other constructors, it builds the Gauss sphere from oblique_standard_parallel,
        /// so that parameter is read here even though the formulas use the centre parameters.
        /// </summary>
        protected SphericConformalTransform1(GeographicCoordinateSystem targetCS, AngularUnit angularParamUnit, bool createInverse, TransformParameters parameters)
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
            srcUnit = (AngularUnit)Source.Unit;
            trgtUnit = (AngularUnit)Target.Unit;
            //latitude of center specifies central point of conformal sphere system
            latitudeOfCentre = Parameters["latitude_of_center"]*AngularParameterUnit.RadiansPerUnit;
            //lontitude of center specifies shift of central meridian relative to Greenwich
            longitudeOfCentre = Parameters["lontitude_of_center"]*AngularParameterUnit.RadiansPerUnit;

            // Eccentricity and its square come from the target ellipsoid, the one the non-sphere
            // coordinates lie on.
            e = Target.Datum.Ellipsoid.Eccentricity;
            e2 = Target.Datum.Ellipsoid.e2;

            //computing auxiliary values for conformal sphere that is fit to Geographic CS
            double es1 = Math.Sqrt(1.0 - e2); 
            double s1 = Math.Sin(latitudeOfCentre);
            double tmpCos = Math.Cos(latitudeOfCentre);
            double tmpCos2 = tmpCos*tmpCos;
            double tmp = 1 - e2*s1*s1;
            
            // Worked example at latitudeOfCentre = 0: s1 = 0, tmpCos = 1 and tmp = 1, so B =
            // 1/sqrt(1 − e2), A = B·sqrt(1 − e2) = 1 and I = 1.
            B = Math.Sqrt(1.0 + (e2 * (tmpCos2 * tmpCos2)) / (1.0 - e2));
            A = B * es1 / tmp;
            double I = B * es1 / (tmpCos * Math.Sqrt(tmp));
            double J = I * I - 1.0;
            if (J < 0.0) J = 0;
            else
            {
                J = Math.Sqrt(J);
                if (latitudeOfCentre < 0.0) J = -J;
            }

            J = J + I;
            // E is chosen so that the forward step evaluated at the centre latitude gives Q = J,
            // because E / Tsfnz^B cancels the same Tsfnz^B.
            E = J * Math.Pow(ProjMath.Tsfnz(e, latitudeOfCentre, s1), B);
            azimuth = Parameters["azimuth"]*AngularParameterUnit.RadiansPerUnit;
            // Azimuths strictly between π/2 and 3π/2 in either sign are rejected. For example,
            // 120° (2.094 rad) throws, while 90° and −60° pass.
            if ((azimuth > -3 * ProjMath.HALF_PI && azimuth < -ProjMath.HALF_PI) || (azimuth > ProjMath.HALF_PI && azimuth < 3 * ProjMath.HALF_PI))
                throw new ArgumentOutOfRangeException("azimuth out of range");

            // gamma0 carries the azimuth onto the sphere by dividing its sine by I; with I = 1 it
            // equals the azimuth.
            gamma0 = Math.Asin(Math.Sin(azimuth)/I);
            tmpCos2 = 0.5 * (J - 1.0 / J) * Math.Tan(gamma0);
            // A value past ±1 by no more than EPSLN6 is clamped to ±1 so that Asin stays defined;
            // a larger overshoot throws.
            if (Math.Abs(tmpCos2) > 1.0)
            {
                if (Math.Abs(Math.Abs(tmpCos2) - 1.0) > ProjMath.EPSLN6)
                    throw new ArgumentOutOfRangeException("tolerance exception");
                else
                    tmpCos2 = tmpCos2 > 0.0 ? 1.0 : -1.0;
            }

            // In the centre-latitude-0 example J − 1/J = 0, so tmpCos2 = 0 and the central
            // meridian equals lontitude_of_center.
            centralMeridian = longitudeOfCentre - Math.Asin(tmpCos2) / B;
            
            //for sake of performance, some of the ratios and sines will be reassigned to separate variables
            singamma0 = Math.Sin(gamma0);
            cosgamma0 = Math.Cos(gamma0);
            ArB = A / B;
            AB = A * B;
            BrA = B / A;
            // The pole values depend only on gamma0 and the ratio, so they are computed once here.
            v_pole_n = ArB * Math.Log(Math.Tan(0.5*(ProjMath.HALF_PI - gamma0)));
            v_pole_s = ArB * Math.Log(Math.Tan(0.5 * (ProjMath.HALF_PI + gamma0)));
            // hotine starts as true, so u_c is 0 and the forward u is not shifted.
            if (hotine) u_c = 0.0; //if hotine is true (Format B)
            else
            {
                if (Math.Abs(Math.Abs(azimuth) - ProjMath.HALF_PI) < ProjMath.EPSLN)
                    u_c = A * (longitudeOfCentre - centralMeridian);
                else
                {
                    double tmp2 = Math.Abs(ArB*Math.Atan2(Math.Sqrt(I*I - 1), Math.Cos(azimuth)));
                    if (latitudeOfCentre < 0) tmp2 = -tmp2;
                    u_c = tmp2;
                }
            }
        }

        protected override void transform(ICoordinate coord)
        {
            // Both directions read input in the source unit and write output in the target unit.
            coord.lon *= srcUnit.RadiansPerUnit;
            coord.lat *= srcUnit.RadiansPerUnit;

            if (!IsInverse)
            {
                // Forward longitudes are measured from the derived central meridian.
                coord.lon -= centralMeridian;
                // Points within EPSLN6 of a pole skip equations 1-6 and take the precomputed pole
                // values instead.
                if (Math.Abs(Math.Abs(coord.lat) - ProjMath.HALF_PI) > ProjMath.EPSLN6)
                {
                    //Calculation thrue equations (1-6)
                    Q = E/Math.Pow(ProjMath.Tsfnz(e, coord.lat, Math.Sin(coord.lat)), B); //calculation (1)
                    
                    // With tmp = 1/Q, S and 0.5·(Q + 1/Q) are the hyperbolic sine and cosine of ln
                    // Q.
                    tmp = 1 / Q;
                    S = 0.5 * (Q - tmp);
                    V = Math.Sin(B * coord.lon);
                    // U is the sine of the rotated latitude; |U| near 1 would make the log in v
                    // unbounded, so that case throws.
                    U = (S * singamma0 - V * cosgamma0) / (0.5 * (Q + tmp));
                    
                    if (Math.Abs(Math.Abs(U) - 1.0) < ProjMath.EPSLN6)
                        throw new ApplicationException();

                    // v = (A/B)·½·ln((1−U)/(1+U)); for U = 0 it is 0.
                    v = 0.5*ArB * Math.Log((1-U)/(1+U)); //calculation (3)
                    tmp = Math.Cos(B*coord.lon);
                    // When cos(B·lon) is nearly 0, the Atan2 form is replaced by the direct
                    // product A·B·lon.
                    if (Math.Abs(tmp) < ProjMath.EPSLN)
                        u = AB * coord.lon;
                    else
                        u = ArB*Math.Atan2((S*cosgamma0 + V*singamma0), tmp);

                }
                else
                {
                    // The sign of the latitude chooses between the north and south pole values.
                    v = coord.lat > 0 ? v_pole_n : v_pole_s;
                    u = ArB * coord.lat;
                }

                // With hotine set, u_c is 0 and this subtraction leaves u unchanged.
                u -= u_c; 

                coord.lon = u;
                coord.lat = v;

                
            }
            else //inverse
            {
                // Qp, Sp, Vp and Up mirror Q, S, V and U of the forward branch, rebuilt from v
                // (held in lat) and u (held in lon).
                Qp = Math.Exp(-BrA*coord.lat);
                tmp = 1/Qp;
                Sp = 0.5*(Qp-tmp);
                Vp = Math.Sin(BrA*coord.lon);
                Up = (Vp*cosgamma0 + Sp*singamma0)/(0.5*(Qp + tmp));

                // A point whose rotated sine is ±1 is placed at the matching pole with longitude
                // 0.
                if (Math.Abs(Math.Abs(Up) - 1.0) < ProjMath.EPSLN6)
                {
                    coord.lon = 0.0;
                    coord.lat = Up < 0.0 ? -ProjMath.HALF_PI : ProjMath.HALF_PI;
                }
                else
                {
                    // Undoes the forward Q step to get back the value that Cphi2 then turns into
                    // geodetic latitude using e.
                    coord.lat = Math.Pow(E/Math.Sqrt((1+ Up)/(1-Up)), 1/B);
                    coord.lat = ProjMath.Cphi2(coord.lat, e);
                    // Longitude is rebuilt relative to the central meridian by dividing the sphere
                    // angle by B.
                    coord.lon = centralMeridian - Math.Atan2((Sp*cosgamma0 - Vp*singamma0), Math.Cos(BrA*coord.lon))/B;
                }

            }

            coord.lon /= trgtUnit.RadiansPerUnit;
            coord.lat /= trgtUnit.RadiansPerUnit;
        }

        protected override bool parametersValid() //only set of paramters will be available, no need to check its validity
        {
            //now check if all required parameters are there
            return Parameters.ContainsKey("latitude_of_center") && Parameters.ContainsKey("lontitude_of_center") &&
                Parameters.ContainsKey("azimuth");
        }

        protected override bool graphCompleted()
        {
            return AngularParameterUnit != null && parametersValid();
        }

        public override SRSTransform Inverse()
        {
            // The direction is flipped, and the parameters and target system are reused.
            return new SphericConformalTransform1((GeographicCoordinateSystem)Target, AngularParameterUnit, !IsInverse, Parameters);
        }

        public override Dimension TransformDimension
        {
            get
            {
                return Dimension.Dimension2;
            }
        }
    }
}
