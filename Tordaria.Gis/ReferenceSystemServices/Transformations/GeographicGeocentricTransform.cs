/*
 * Converts between geographic coordinates (two angles plus a height in Z) and geocentric Cartesian
 * X, Y, Z, using the ellipsoid of the geographic system's datum. updateTransform checks that one
 * system is geographic and the other geocentric. It then caches the units, the semi-major axis in
 * meters and the eccentricity terms, so it must run before transform; the parameterised
 * constructor calls it. transform uses fields as scratch space (W, N, outP, tmpP), so concurrent
 * calls on one instance would overwrite each other's values.
 */
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    public class GeographicGeocentricTransform : SRSTransform
    {

        /// <summary>
        /// Semi-major axis, always held in meters.
        /// </summary>
        private double a;
        private double e2;
        /// <summary>
        /// Read from the ellipsoid's eII2 and used only for the first latitude guess in the
        /// geocentric-to-geographic branch.
        /// </summary>
        private double e22;
        private Coordinate outP;
        private Coordinate tmpP;
        /// <summary>
        /// Substituted wherever Z is 0. Because it stays 0, the sums give the same result as using
        /// Z directly.
        /// </summary>
        private double h = 0d;
        private AngularUnit angularCsUnit;
        private DistanceUnit distanceCsUnit;
        /// <summary>
        /// Prime-vertical radius N = a / W, with W = sqrt(1 - e2 sin² of the angle). At an angle of
        /// 0, W is 1 and N equals a.
        /// </summary>
        private double N;
        private double W;

        public GeographicGeocentricTransform() : base()
        {
            this.Metadata = new Metadata("Geographic-Geocentric transformation",
                                              "none",
                                              -1,
                                              "",
                                              "",
                                              "transforms geog space lat, lon into 3D (x,y,z) geocentric space");
            
           
        }
        public GeographicGeocentricTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS, bool createInverse)
            : base(sourceCS, targetCS)
        {
            this.IsInverse = createInverse;

            this.Metadata = new Metadata("Geographic-Geocentric transformation",
                                              "none",
                                              -1,
                                              "",
                                              "",
                                              "transforms geog space lat, lon into 3D (x,y,z) geocentric space");
            
            
            this.UpdateTransform();
        }

        public override bool IsInversible
        {
            get { return true; }
        }


        protected override bool graphCompleted()
        {
            return true;
        }

        protected override void updateTransform()
        {
            GeographicCoordinateSystem geoCs;

            // Accepts only geographic→geocentric or geocentric→geographic. Any other pairing
            // throws ArgumentException.
            if (!((this.Source is GeographicCoordinateSystem) && (this.Target is GeocentricCoordinateSystem)) && !((this.Source is GeocentricCoordinateSystem) && (this.Target is GeographicCoordinateSystem)))
                throw new System.ArgumentException("source and target cs for " + this.GetType().ToString() + " transform must be one geographic and one geocentric cs");

            if (this.Source is GeographicCoordinateSystem)
                geoCs = (GeographicCoordinateSystem)this.Source;
            else
                geoCs = (GeographicCoordinateSystem)this.Target;



            this.angularCsUnit = (AngularUnit)geoCs.Unit;
            // The angular unit comes from the geographic system and the distance unit from the
            // geocentric one.
            this.distanceCsUnit = (DistanceUnit)((GeocentricCoordinateSystem)((this.Source is GeocentricCoordinateSystem) ? this.Source : this.Target)).Unit;

            // Scaling the axis to meters makes every internal distance meters; results are divided
            // by the geocentric unit at the end.
            this.a = geoCs.Datum.Ellipsoid.SemiMajorAxis * geoCs.Datum.Ellipsoid.AxisUnit.MetersPerUnit;
            this.e2 = geoCs.Datum.Ellipsoid.e2;
            this.e22 = geoCs.Datum.Ellipsoid.eII2;

            this.outP = new Coordinate(0d, 0d, 0d);
            this.tmpP = new Coordinate(0d, 0d, 0d);
            
        }

        protected override void transform(ICoordinate P)
        {

            // True when the work is geographic→geocentric. Source geographic with IsInverse false
            // gives true, and so does Source geocentric with IsInverse true.
            if ((this.Source is GeographicCoordinateSystem) != this.IsInverse)
            {
                //geodetical radians
                P.lon *= this.angularCsUnit.RadiansPerUnit;
                P.lat *= this.angularCsUnit.RadiansPerUnit;


                // Here lon is the angle whose sine sets the curvature, and lat is the angle around
                // the axis in the X-Y plane.
                this.W = System.Math.Sqrt(1 - this.e2 * System.Math.Pow(System.Math.Sin(P.lon),2d));
                this.N = this.a / W;

                //geocentric cartesian coordinates in geocentric cs unit
                this.outP.X = (N + (P.Z == 0d ? this.h : P.Z)) * System.Math.Cos(P.lon) * System.Math.Cos(P.lat);
                this.outP.Y = (N + (P.Z == 0d ? this.h : P.Z)) * System.Math.Cos(P.lon) * System.Math.Sin(P.lat);

                if(P.Z==0d)
                    this.outP.Z = (N * (1 - this.e2) + this.h) * System.Math.Sin(P.lon);
                else
                    this.outP.Z = (N * (1 - this.e2) + P.Z) * System.Math.Sin(P.lon);

                // Outputs are converted from meters into the geocentric system's distance unit.
                P.X = outP.X / this.distanceCsUnit.MetersPerUnit;
                P.Y = outP.Y / this.distanceCsUnit.MetersPerUnit;
                P.Z = outP.Z / this.distanceCsUnit.MetersPerUnit;
                return;

            }
            else
            {
                //cartesian
                P.X *= this.distanceCsUnit.MetersPerUnit;
                P.Y *= this.distanceCsUnit.MetersPerUnit;
                P.Z *= this.distanceCsUnit.MetersPerUnit;

                // Two-argument arctangent covers the full circle, including X of 0.
                outP.lat = System.Math.Atan2(P.Y, P.X);
                outP.lon = System.Math.Atan((P.Z * (1.0d + this.e22)) / System.Math.Sqrt(P.X * P.X + P.Y * P.Y));
				
				this.W = System.Math.Sqrt(1 - this.e2 * System.Math.Pow(System.Math.Sin(outP.lon),2d));
                this.N = this.a / this.W;

                // Runs a fixed six refinements of the angle with no convergence test. When X and Y
                // are both 0, the denominator is 0: a nonzero Z makes Atan return ±π/2, while Z of
                // 0 yields NaN.
                for (int i = 0; i <= 5; i++)
                {
                    outP.lon = System.Math.Atan((P.Z + N * this.e2 * System.Math.Sin(outP.lon)) / System.Math.Sqrt(P.X * P.X + P.Y * P.Y));

                    this.W = System.Math.Sqrt(1 - this.e2 * System.Math.Pow(System.Math.Sin(outP.lon),2d));
                    this.N = this.a / this.W;
                }


                this.W = System.Math.Sqrt(1 - this.e2 * System.Math.Pow(System.Math.Sin(outP.lon),2d));
                this.N = this.a / this.W; ;

                // Foot point on the ellipsoid surface (height 0) below the solved angles.
                this.tmpP.X = (N + this.h) * System.Math.Cos(outP.lon) * System.Math.Cos(outP.lat);
                this.tmpP.Y = (N + this.h) * System.Math.Cos(outP.lon) * System.Math.Sin(outP.lat);
                this.tmpP.Z = (N * (1 - this.e2)) * System.Math.Sin(outP.lon);

                //normal height
                outP.Z = System.Math.Sqrt(System.Math.Pow((P.X - this.tmpP.X), 2.0d) + System.Math.Pow((P.Y - this.tmpP.Y), 2.0d) + System.Math.Pow((P.Z - this.tmpP.Z), 2.0d));
                // The difference vector is projected onto the surface normal (cos·cos, cos·sin,
                // sin). A negative projection means the point lies below the ellipsoid, so the
                // height becomes negative.
                if ((P.X - this.tmpP.X) * System.Math.Cos(outP.lon) * System.Math.Cos(outP.lat) + (P.Y - this.tmpP.Y) * System.Math.Cos(outP.lon) * System.Math.Sin(outP.lat) + (P.Z - this.tmpP.Z) * System.Math.Sin(outP.lon) < 0d)
                    outP.Z = -outP.Z;

                P.lon = outP.lon / this.angularCsUnit.RadiansPerUnit;
                P.lat = outP.lat / this.angularCsUnit.RadiansPerUnit;
                // The height is left in meters, not converted to any unit.
                P.Z= outP.Z;

            }
        }

        /// <summary>
        /// Keeps the same Source and Target and flips only the direction flag.
        /// </summary>
        public override SRSTransform Inverse()
        {
            return new GeographicGeocentricTransform(this.Source,this.Target, !this.IsInverse);
        }

        
        public override Tordaria.Gis.Geometry.Support.Dimension TransformDimension
        {
            get
            {
                return Tordaria.Gis.Geometry.Support.Dimension.dim3D;
            }
        }
    }
}
