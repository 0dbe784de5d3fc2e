/*
 * Converts coordinates in place between geographic longitude/latitude and Krovak projected X/Y.
 * GeographicToProjected brings the input to degrees, maps latitude through a fourth-degree
 * polynomial and scales longitude by alfa, rotates onto an oblique sphere set by Uk and Vk, then
 * applies a cone with radius ro0 and exponent n and turns polar into Cartesian.
 * ProjectedToGeographic runs those steps backwards with an inverse polynomial. Both need the unit
 * fields that an instance built from a projected system sets up, and Create forces the South/West
 * axis order first.
 */
namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
#pragma warning disable 1591

    using System;
    using System.Runtime.Serialization;

    using Tordaria.Gis.Geometry.Support;

    [DataContract(Name = "TRANSFORM")]
    public class KrovakProjection : ProjectionTransform
    {

        #region constants
        /// <summary>
        /// A new array is built on each read, so a caller changing it affects no other caller.
        /// </summary>
        public static string[] ProjectionNames { get { return new[] { "krovak", "s-jtsk", "sjtsk" }; } }
        #endregion

        #region private members

        /// <summary>
        /// alfa, u0 and fi0 are used in degrees, Uk and Vk in radians, and ro0 in metres. They are
        /// read-only properties, so a deserialized instance has them too.
        /// </summary>
        private double alfa { get { return 1.000597498372; } }

        private double u0 { get { return 49.4599572917; } }

        private double fi0 { get { return 49.5; } }

        private double Uk { get { return 1.0421685638532243; } }

        private double Vk { get { return 0.7422081354332598; } }

        private double n { get { return 0.97992470462; } }

        private double ro0 { get { return 1298039.00462; } }
        /// <summary>
        /// Latitude offset from fi0 in degrees, set by GeographicToProjected before the polynomial.
        /// </summary>
        private double dfy;
        /// <summary>
        /// Offset of kouleX from u0 in degrees, set by ProjectedToGeographic before the inverse
        /// polynomial.
        /// </summary>
        private double du;

        /** temp variables begin */
        private double kuzpolX;
        /// <summary>
        /// Scratch state shared by both transform methods; each method assigns every one of these
        /// before reading it, so no value carries over from an earlier call.
        /// </summary>
        private double kuzpolY;
        private double kouleX;
        private double kouleY;
        private double kartX;
        private double kartY;
        private double t;
        private double u;
        private double v;
        #endregion

        #region .ctor
        /// <summary>
        /// Skips UpdateTransform, so no projected system or units are set; Create uses such an
        /// instance only to read Axes.
        /// </summary>
        public KrovakProjection()
        {

        }
        public KrovakProjection(ProjectedCoordinateSystem proj)
            : this(proj, false)
        {

        }
        /// <summary>
        /// The base constructor runs first, then UpdateTransform checks the unit and projection and
        /// copies metadata.
        /// </summary>
        public KrovakProjection(ProjectedCoordinateSystem proj, bool isInverse)
            : base(proj, isInverse)
        {
            UpdateTransform();
        }
        #endregion
        #region properties
        /// <summary>
        /// X points south and Y west; a new list is built on each read, and Create compares
        /// incoming systems against it.
        /// </summary>
        public override AxisList Axes
        {
            get
            {
                AxisList list = new AxisList();
                list.Add(new Axis("X", Axis.South));
                list.Add(new Axis("Y", Axis.West));
                return list;
            }
        }
        public override void UpdateTransform()
        {
            base.UpdateTransform();
            if (!(this._projCS.Unit is DistanceUnit))
            {
                throw new ArgumentException("krovak projected coordinate system must have DistanceUnit");
            }
            this._projectedUnit = (DistanceUnit)this._projCS.Unit;
            // ToLower lets "Krovak" or "KROVAK" pass, but the other entries of ProjectionNames,
            // such as "sjtsk", are rejected here.
            if (this._projCS.Projection.ClassName.ToLower() != "krovak")
            {
                throw new ArgumentException("invalid projected coordinate system, must have Krovak projection");
            }
            this.Metadata = this._projCS.Projection.Metadata;
        }

        #endregion

        #region methods
        public override void GeographicToProjected(ICoordinate lonlat)
        {
            // Input goes to radians through the geographic unit and then to degrees, because the
            // latitude polynomial and the alfa scaling work in degrees.
            lonlat.lon *= this._geographicUnit.RadiansPerUnit;
            lonlat.lat *= this._geographicUnit.RadiansPerUnit;
            lonlat.lon = SRSTransform.radians2Degrees(lonlat.X);
            lonlat.lat = SRSTransform.radians2Degrees(lonlat.Y);
            // For a latitude of 50 degrees, dfy is 50 - 49.5 = 0.5.
            dfy = lonlat.lat - this.fi0;

            /** u hviezdicka */
            kouleX = (this.u0 + (dfy * 0.9985859794959999) + 0.00008650351075D * (dfy * dfy)
                - 0.00000015109099999D * Math.Pow(dfy, 3) - 0.00000001173673D * Math.Pow(dfy, 4))
                * Math.PI / 180;

            /** V hviezdicka */
            kouleY = D2R * (this.alfa * lonlat.lon);
            // Spherical law of cosines: latitude on the sphere rotated about the point (Uk, Vk).
            kartX = Math.Asin(Math.Sin(this.Uk) * Math.Sin(kouleX)
                + Math.Cos(this.Uk) * Math.Cos(kouleX) * Math.Cos(this.Vk
                    - kouleY));

            kartY = Math.Asin(Math.Sin(this.Vk - kouleY) * Math.Cos(kouleX) / Math.Cos(kartX));
            // The cone radius shrinks as kartX grows, raised to the power n.
            kuzpolX = this.ro0 * Math.Pow(Math.Tan(1.4704398948052224)
                / Math.Tan(kartX / 2 + Math.PI / 4), this.n);
            // The angle on the cone is the rotated longitude scaled by n.
            kuzpolY = this.n * kartY;

            // Polar to Cartesian in metres; with a unit of 0.3048 metres per unit the next lines
            // divide both values by 0.3048.
            lonlat.X = kuzpolX * Math.Cos(kuzpolY);
            lonlat.Y = kuzpolX * Math.Sin(kuzpolY);

            lonlat.X /= this._projectedUnit.MetersPerUnit;
            lonlat.Y /= this._projectedUnit.MetersPerUnit;
        }
        public override void ProjectedToGeographic(ICoordinate coord)
        {
            // Back to metres before the inverse steps, undoing the final division of the forward
            // direction.
            coord.X *= this._projectedUnit.MetersPerUnit;
            coord.Y *= this._projectedUnit.MetersPerUnit;
            kuzpolX = Math.Sqrt(coord.X * coord.X + coord.Y * coord.Y);
            // Recovers cone radius and angle from the Cartesian pair.
            kuzpolY = Math.Atan(coord.Y / coord.X);
            this.v = Math.Tan(1.4704398948052224);
            this.t = this.ro0 / kuzpolX;
            // t^(1/n) undoes the power n applied in the forward direction.
            this.u = Math.Pow(this.t, 1 / this.n);

            // Solves tan(kartX/2 + π/4) = v·u for kartX, the inverse of the forward radius
            // formula.
            kartX = 2 * (Math.Atan(this.v * this.u) - Math.PI / 4);
            kartY = kuzpolY / this.n;

            /** u hviezdicka */
            kouleX = Math.Asin(Math.Sin(this.kartX) * Math.Sin(this.Uk)
                    - Math.Cos(this.kartX) * Math.Cos(this.Uk)
                    * Math.Cos(this.kartY));

            /** V hviezdicka */
            kouleY = this.Vk - Math.Asin(Math.Cos(this.kartX) * Math.Sin(this.kartY)
                    / Math.Cos(this.kouleX));

            // du is in degrees, matching the units of the inverse polynomial.
            du = this.kouleX * 180 / Math.PI - this.u0;

            // Inverse polynomial of the forward latitude series, taken about u0 instead of fi0.
            coord.lat = this.fi0 + (1.001416022789D * du) - (0.00008687150417D * (du * du))
                    + 0.0000001670197D * Math.Pow(du, 3) + 0.00000001175089D
                    * Math.Pow(du, 4);

            // Dividing by alfa undoes the longitude scaling of the forward direction.
            coord.lon = kouleY * 180 / Math.PI / this.alfa;

            coord.lon = SRSTransform.degrees2Radians(coord.lon);
            coord.lat = SRSTransform.degrees2Radians(coord.lat);

            // From radians into the geographic system's own angular unit.
            coord.lon /= this._geographicUnit.RadiansPerUnit;
            coord.lat /= this._geographicUnit.RadiansPerUnit;


        }

        public override SRSTransform Inverse()
        {
            // Same projected system with the flag flipped, so calling Inverse twice restores the
            // original direction.
            return new KrovakProjection(this._projCS, !this._isInverse);
        }

        public override Dimension TransformDimension
        {
            get
            {
                return Dimension.dim2D;
            }
        }
        #endregion

        #region static methods

        public static SRSTransform Create(ProjectedCoordinateSystem pcs, bool getAsInverse)
        {
            KrovakProjection temp = new KrovakProjection();
            ProjectedCoordinateSystem projCS;

            // When the axes differ from X South, Y West, a clone of pcs gets those axes and pcs
            // itself is not changed.
            if (!temp.Axes.EqualParams(pcs.Axes, CsCompareType.CompareAllParams))
            {
                projCS = (ProjectedCoordinateSystem)pcs.Clone();
                projCS.Axes = temp.Axes;
            }
            else
            {
                projCS = pcs;
            }
            if (getAsInverse)
            {
                // Builds the forward transform first so the checks run, then flips its direction.
                return new KrovakProjection(projCS).Inverse();
            }
            return new KrovakProjection(projCS);
        }
        #endregion
    }

#pragma warning restore 1591
}
