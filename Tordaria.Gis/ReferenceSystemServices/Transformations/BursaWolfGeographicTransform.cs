/*
 * Shifts geographic coordinates between two datums through earth-centred Cartesian space, using a
 * seven-parameter Bursa-Wolf model of three translations, three small rotations and a scale term.
 * updateTransform picks the source and target ellipsoids according to IsInverse and converts the
 * parameters to meters and radians. It also negates them for the inverse and precomputes the
 * prime-meridian offset and reusable coordinates. transformN converts a point to Cartesian form on
 * the source ellipsoid, applies the model and converts back to latitude and longitude on the
 * target ellipsoid. When a height is involved, it also recomputes the height.
 */
using System;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    public class BursaWolfGeographicTransform : DatumTransform
    {
        /// <summary>
        /// a and e2 describe the ellipsoid the point comes from, and A, E2 and E22 the one it goes
        /// to. h is the optional fixed height that replaces the point's own Z.
        /// </summary>
        private double a, e2, A, E2,E22, h = 0;
        private Vector pos, rot;
        private double m;
        /// <summary>
        /// Reused by every transformN call, which overwrites them each time.
        /// </summary>
        private Coordinate in3D, out3D, outP;
        private double meridianDifference;
        private double N, W;

        public BursaWolfGeographicTransform()
        {
            this.Metadata = new Metadata("Bursa-Wolf 3d datum transform", "none", -1, "", "",
                "provides transformation between different datums based on parameter matrix");
        }

        public BursaWolfGeographicTransform(GeographicCoordinateSystem sourceCS, GeographicCoordinateSystem targetCS,
            DistanceUnit distanceParamUnit, AngularUnit angularParamUnit, double dx, double dy, double dz,
            double ex, double ey, double ez, double ppm)
            : this(sourceCS, targetCS, distanceParamUnit, angularParamUnit, false, new XParam("TranslationX", dx), new XParam("TranslationY", dy), new XParam("TranslationZ", dz),
                   new XParam("RotationX", ex), new XParam("RotationY", ey), new XParam("RotationZ", ez), new XParam("ScaleFactor", ppm))
        {
        }

        public BursaWolfGeographicTransform(GeographicCoordinateSystem sourceCS, GeographicCoordinateSystem targetCS, DistanceUnit distanceParamUnit,
            AngularUnit angularParamUnit, bool createInverse, params XParam[] parameters)
            : this(sourceCS, targetCS, distanceParamUnit, angularParamUnit, createInverse, new TransformParameters(parameters))
        {
        }

        public BursaWolfGeographicTransform(GeographicCoordinateSystem sourceCS, GeographicCoordinateSystem targetCS,
            DistanceUnit distanceParamUnit, AngularUnit angularParamUnit, bool createInverse, TransformParameters parameters)
            : base(sourceCS, targetCS, distanceParamUnit, angularParamUnit, createInverse, parameters)
        {
            this.Metadata = new Metadata("Bursa-Wolf 3d datum transform", "none", -1, "", "",
                "provides transformation between different datums based on parameter matrix");
        }

        public BursaWolfGeographicTransform(GeographicCoordinateSystem sourceCS, GeographicCoordinateSystem targetCS,
            DistanceUnit distanceParamUnit, AngularUnit angularParamUnit, TransformParameters parameters)
            : this(sourceCS,targetCS,distanceParamUnit,angularParamUnit, false, parameters)
        {
        }

        protected override void updateTransform() //method to be called when parameters change
        {
            GeographicCoordinateSystem srcCS, trgtCS;

            // Both systems are checked here, before any of the casts below.
            if (!(Source is GeographicCoordinateSystem && Target is GeographicCoordinateSystem))
                throw new ArgumentException("source and target cs for bursa-wolf must be geographics cs");

            // In the inverse the two systems swap roles, so the ellipsoid read as the source is
            // the one the point currently lies on.
            if (!IsInverse)
            {
                srcCS = (GeographicCoordinateSystem)Source;
                trgtCS = (GeographicCoordinateSystem)Target;
            }
            else
            {
                srcCS = (GeographicCoordinateSystem)Target;
                trgtCS = (GeographicCoordinateSystem)Source;
            }

            a = srcCS.Datum.Ellipsoid.SemiMajorAxis;
            A = trgtCS.Datum.Ellipsoid.SemiMajorAxis;
            e2 = srcCS.Datum.Ellipsoid.e2;
            E2 = trgtCS.Datum.Ellipsoid.e2;
            E22 = trgtCS.Datum.Ellipsoid.eII2;

            pos = new Vector();
            rot = new Vector();

            rot.I = Parameters["RotationX"];
            rot.J = Parameters["RotationY"];
            rot.K = Parameters["RotationZ"];
            pos.I = Parameters["TranslationX"];
            pos.J = Parameters["TranslationY"];
            pos.K = Parameters["TranslationZ"];

            m = Parameters["ScaleFactor"];

            // DefaultHeight is optional; when it is absent, h stays 0 and each point's own Z is
            // used.
            if (Parameters.ContainsKey("DefaultHeight")) h = Parameters["DefaultHeight"];
            else h = 0;

            // Rotations become radians and translations become meters, so they match the Cartesian
            // coordinates built in transformN.
            rot.I = rot.I * AngularParameterUnit.RadiansPerUnit;
            rot.J = rot.J * AngularParameterUnit.RadiansPerUnit;
            rot.K = rot.K * AngularParameterUnit.RadiansPerUnit;
            pos.I = pos.I * DistanceParameterUnit.MetersPerUnit;
            pos.J = pos.J * DistanceParameterUnit.MetersPerUnit;
            pos.K = pos.K * DistanceParameterUnit.MetersPerUnit;

            // The inverse direction negates all seven parameters; the forward direction applies
            // them as given.
            if (IsInverse)
            {
                pos.I *= -1;
                pos.J *= -1;
                pos.K *= -1;
                rot.I *= -1;
                rot.J *= -1;
                rot.K *= -1;
                m *= -1;
            }

            in3D = new Coordinate();
            out3D = new Coordinate();
            outP = new Coordinate();
            // Example: a source prime meridian of 10° and a target one of 0° give about 0.1745
            // rad, which is added to the longitude before the forward shift or after the inverse
            // one.
            meridianDifference = srcCS.PrimeMeridian.Longitude * srcCS.PrimeMeridian.AngularUnit.RadiansPerUnit -
                                 trgtCS.PrimeMeridian.Longitude * trgtCS.PrimeMeridian.AngularUnit.RadiansPerUnit;
        }

        protected override void transformN(ICoordinate P)
        {
            // P.lat and P.lon go straight into Math.Sin and Math.Cos, so they are taken as radians
            // here.
            if (!IsInverse) P.lon += meridianDifference;

            // N is the prime-vertical radius a/sqrt(1 − e2·sin²φ), and a nonzero DefaultHeight
            // replaces P.Z in all three coordinates.
            W = Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(P.lat), 2));
            N = a / W;
            in3D.X = (N + (h != 0 ? h : P.Z)) * Math.Cos(P.lat) * Math.Cos(P.lon);
            in3D.Y = (N + (h != 0 ? h : P.Z)) * Math.Cos(P.lat) * Math.Sin(P.lon);
            if(h!=0) in3D.Z = (N * (1 - e2) + h) * Math.Sin(P.lat);
            else in3D.Z = (N * (1 - e2) + P.Z) * Math.Sin(P.lat);

            // Small-angle rotation matrix scaled by (1 + m), followed by the translation. For
            // example, m = 0.000002 stretches every vector by a factor of 1.000002 before the
            // shift.
            out3D.X = (1 + m) * (in3D.X + rot.K * in3D.Y - rot.J * in3D.Z) + pos.I;
            out3D.Y = (1 + m) * (-rot.K * in3D.X + in3D.Y + rot.I * in3D.Z) + pos.J;
            out3D.Z = (1 + m) * (rot.J * in3D.X - rot.I * in3D.Y + in3D.Z) + pos.K;

            
            // Atan2 resolves the quadrant so longitudes cover the full range.
            outP.lon = Math.Atan2(out3D.Y, out3D.X);
            // The starting latitude uses Z·(1 + E22) over the distance from the axis, and N is
            // then taken on the target ellipsoid.
            outP.lat = Math.Atan(out3D.Z * (1 + E22) / Math.Sqrt(out3D.X * out3D.X + out3D.Y * out3D.Y));

            W = Math.Sqrt(1 - E2 * Math.Pow(Math.Sin(outP.lat), 2));
            N = A / W;
            
            // Six fixed passes (i = 0 to 5) refine the latitude, each recomputing N from the
            // newest estimate; there is no convergence test.
            for (int i = 0; i <= 5; i++)
            {
                outP.lat = Math.Atan((out3D.Z + N * E2 * Math.Sin(outP.lat)) / Math.Sqrt(out3D.lat * out3D.lat + out3D.lon * out3D.lon));
                
                W = Math.Sqrt(1 - E2 * Math.Pow(Math.Sin(outP.lat), 2));
                N = A / W;
            }

            
            // The height is recomputed only when the point had a height or DefaultHeight is set;
            // otherwise P.Z is left untouched.
            if(P.Z != 0 || h!=0)
            {
                W = Math.Sqrt(1 - E2 * Math.Pow(Math.Sin(outP.lat), 2));
                N = A / W;
                in3D.X = (N + h) * Math.Cos(outP.lat) * Math.Cos(outP.lon);
                in3D.Y = (N + h) * Math.Cos(outP.lat) * Math.Sin(outP.lon);
                in3D.Z = N * (1 - E2) * Math.Sin(outP.lat);
                // The height is the distance between the shifted point and the ellipsoid point. It
                // is signed by the dot product with the normal (cos φ cos λ, cos φ sin λ, sin φ),
                // so points below come out negative.
                outP.Z = Math.Sign((out3D.X - in3D.X) * Math.Cos(outP.lat) * Math.Cos(outP.lon) +
                    (out3D.Y - in3D.Y) * Math.Cos(outP.lat) * Math.Sin(outP.lon) +
                    (out3D.Z - in3D.Z) * Math.Sin(outP.lat)) *
                    Math.Sqrt(Math.Pow(in3D.X - out3D.X, 2) + Math.Pow(in3D.Y - out3D.Y, 2) +
                    Math.Pow(in3D.Z - out3D.Z, 2));
                P.Z = outP.Z;
            }

            // In the inverse, the prime-meridian offset is applied after the shift, mirroring the
            // forward order.
            if (IsInverse) outP.lon += meridianDifference;
            P.lon = outP.lon;
            P.lat = outP.lat;
        }

        protected override bool parametersValid() //only set of paramters will be available, no need to check its validity
        {
            // Only the number of entries is checked, and it must be exactly seven; the names are
            // not inspected.
            return Parameters.Count == 7;
        }

        public override SRSTransform Inverse()
        {
            // Source and target stay in place and only the flag flips; updateTransform swaps the
            // ellipsoids and negates the parameters according to that flag.
            return new BursaWolfGeographicTransform((GeographicCoordinateSystem)Source, (GeographicCoordinateSystem)Target,
                DistanceParameterUnit, AngularParameterUnit, !IsInverse, Parameters);
        }

        public override Dimension TransformDimension
        {
            // Reported as three-dimensional because transformN reads Z and may write it.
            get { return Dimension.dim3D; }
        }
    }
}
