/*
 * Converts between geographic coordinates and planar Krovak coordinates using built-in constants
 * instead of projection parameters. updateTransform only checks that the projection class is
 * krovak and copies its metadata, and parametersValid accepts any parameters. The forward path
 * maps latitude to a sphere with a polynomial, rotates to an oblique frame, then projects onto a
 * cone. The inverse walks the same chain backwards with a matching polynomial. Intermediate values
 * live in instance fields that each conversion overwrites. Create adjusts the coordinate system's
 * axes before building the transform.
 */
using System;
using System.Runtime.Serialization;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Unsafe;
using Tordaria.Gis.ReferenceSystemsServices;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations 
{ 

        /// <summary>
        /// Serialized under the data contract name TRANSFORM.
        /// </summary>
        [DataContract(Name = "TRANSFORM")]
	public class Krovak : ProjectionTransform
	{

                public Krovak()
                {
                }

                public Krovak(ProjectedCoordinateSystem proj)
                    : this(proj, false)
                {
                }

                public Krovak(ProjectedCoordinateSystem proj, bool isInverse)
                    : base(proj, isInverse)
                {
                 
                    // UpdateTransform is called explicitly once the base constructor has stored
                    // proj.
                    UpdateTransform();
                }

                /// <summary>
                /// These are fixed constants, so values in the projection's Parameters do not
                /// change the result. u0 and fi0 are used in degrees, and Uk and Vk go straight
                /// into sine and cosine.
                /// </summary>
                private double alfa = 1.000597498372;
                private double u0 = 49.4599572917 ;
                private double fi0 = 49.5;
                private double Uk = 1.0421685638532243;
                private double Vk = 0.7422081354332598;
                private double n = 0.97992470462;
                private double ro0 = 1.29803900462e+06;
                
                
                /// <summary>
                /// Scratch values for one conversion, overwritten on every call.
                /// </summary>
                private double kuzpolX;
                private double kuzpolY;
                private double kouleX;
                private double kouleY;
                private double kartX;
                private double kartY;
                private double du;
                private double t, u, v;
                private double dfy;

            #region ProjectionTransform
                /// <summary>
                /// Check projection parameters are valid
                /// </summary>
                /// <returns></returns>
                protected override bool parametersValid()
                {
                   // Always true, because the conversions use only the built-in constants.
                   return true;
                }

                /// <summary>
                /// Update transform based on currnet ProjectedCoordinateSystem
                /// </summary>
                protected override void updateTransform()
                {
                    // Only a projection whose class name is krovak, in any letter case, is
                    // accepted; anything else throws ArgumentException.
                    if (Projection.ProjectionDef.ClassName.ToLower() != "krovak") throw new ArgumentException("invalid projected coordinate system, must have Krovak projection");
                    this.Metadata = Projection.ProjectionDef.Metadata;
                }
            #endregion

            #region SRSTransform
                protected override void geographicToProjectedN(ICoordinate lonlat)
                {
                    // X and Y are read in radians and turned into degrees, because fi0, u0 and the
                    // latitude polynomial work in degrees.
                    lonlat.lon = ProjMath.Radians2Degrees(lonlat.X);
                    lonlat.lat = ProjMath.Radians2Degrees(lonlat.Y);       
                    // dfy is the latitude offset from fi0 in degrees; the polynomial adds a
                    // function of it to u0 and the sum is converted back to radians.
                    dfy = lonlat.lat - fi0;

                    //přepočet zeměpisných souřadnic na křivočaré rovinné souřadnice
                kouleX = (u0 + (dfy * 0.9985859794959999) + (0.00008650351075 * (dfy * dfy)) - (1.5109099999999999e-07 * System.Math.Pow(dfy, 3)) - (1.173673e-08 * System.Math.Pow(dfy, 4))) * System.Math.PI / 180;
                kouleY = 0.01745329251994329500 * (alfa * lonlat.lon);
                // The spherical trigonometry rotates the point into a frame whose pole is at (Uk,
                // Vk), giving kartX and kartY.
                kartX = (System.Math.Asin(System.Math.Sin(Uk) * System.Math.Sin(kouleX) + System.Math.Cos(Uk) * System.Math.Cos(kouleX) * System.Math.Cos(Vk - kouleY)));
                kartY = (System.Math.Asin((System.Math.Sin(Vk - kouleY) * System.Math.Cos(kouleX) / System.Math.Cos(kartX))));
                // tan(45° + 78.5° / 2)
                kuzpolX = (ro0 * System.Math.Pow(System.Math.Tan(1.4704398948052224) / System.Math.Tan(kartX / 2 + System.Math.PI / 4), n));
                kuzpolY = (n * kartY); //Souřadnice rovinné kartézsky v Křovakově zobrazení
                // The cone radius kuzpolX and the angle kuzpolY become X as radius times cosine
                // and Y as radius times sine. When kartX/2 + π/4 equals the constant in the
                // tangent, the ratio is 1 and the radius is exactly ro0. No false offsets are
                // added.
                lonlat.X = kuzpolX * System.Math.Cos(kuzpolY);
                lonlat.Y = kuzpolX * System.Math.Sin(kuzpolY);
                }

                protected override void projectedToGeographicN(ICoordinate coord)
                {
                     // The inverse starts from the radius and angle of X and Y on the cone.
                     kuzpolX = System.Math.Sqrt(coord.X * coord.X + coord.Y * coord.Y);
                     kuzpolY = System.Math.Atan(coord.Y/coord.X);
                     // v, t and u invert the cone radius formula. At a radius of ro0, u is 1, and
                     // kartX returns to the value whose forward ratio was 1.
                     v = System.Math.Tan(1.4704398948052224);
                     t = ro0/kuzpolX;
                     u = System.Math.Pow(t,(1/n));
                     kartX = 2*(System.Math.Atan(v * u)- (System.Math.PI/4));
                     kartY = (kuzpolY / n);
                     // Rotates back from the oblique frame with the same Uk and Vk.
                     kouleX = (System.Math.Asin(System.Math.Sin(kartX) * System.Math.Sin(Uk) - System.Math.Cos(kartX) * System.Math.Cos(Uk) * System.Math.Cos(kartY)));
                     kouleY = (Vk - System.Math.Asin(System.Math.Cos(kartX) * System.Math.Sin(kartY) / System.Math.Cos(kouleX)));
                     // du is the sphere latitude's offset from u0 in degrees. A second polynomial
                     // maps it to latitude around fi0, and dividing by alfa undoes the forward
                     // longitude scaling.
                     du = kouleX * 180 / (System.Math.PI) - u0;
                     coord.lat = (fi0 + (1.001416022789 * du) - (8.687150417e-05 * (du * du)) + (1.670197e-07 * System.Math.Pow(du, 3)) + (1.175089e-08 * System.Math.Pow(du, 4)));
                     coord.lon = (((kouleY * 180) / (System.Math.PI)) / alfa);

                    //převod stupňů na radiány
                    coord.lon = ProjMath.Degrees2Radians(coord.lon);
                    coord.lat = ProjMath.Degrees2Radians(coord.lat);
                }

                public override SRSTransform Inverse()
                {
                    // The new transform shares this Projection and runs in the opposite direction.
                    return new Krovak(Projection, !IsInverse);
                }

                public override Dimension TransformDimension
                {
                    get
                    {
                        return Dimension.two;
                    }
                }
            #endregion

                public static string[] ProjectionNames
                {
                    get
                    {
                        // Lower-case names under which this projection is recognised; each get
                        // builds a new array.
                        return new string[] { "krovak", 
                                              "s-jtsk",  // from EPSG:4156 - S-JTSK (Ferro) / Krovak
                                              "sjtsk",   // from EPSG:4156 - S-JTSK (Ferro) / Krovak
                                              };
                    }
                }

                /// <summary>
                /// A default Krovak instance supplies the required axes. If pcs differs from them
                /// in any compared parameter, a clone of pcs is given those axes and used instead.
                /// With getAsInverse, the forward transform is built first and its Inverse is
                /// returned.
                /// </summary>
                public static SRSTransform Create(ProjectedCoordinateSystem pcs, bool getAsInverse)
                {
                    Krovak test = new Krovak();

                    //check for required axis alignment - set up if needed
                    ProjectedCoordinateSystem npcs;
                    if (!test.Axes.EqualParams(pcs.Axes, CsCompareType.CompareAllParams))
                    {
                        npcs = pcs.Clone() as ProjectedCoordinateSystem;
                        npcs.Axes = test.Axes;
                    }
                    else npcs = pcs;

                    // create transform
                    if (getAsInverse) return new Krovak(npcs).Inverse();
                    else return new Krovak(npcs);
                }
	}
}
