/*
 * Implements the Albers conical equal-area projection between geographic coordinates in radians
 * and projected X/Y in meters on the datum's ellipsoid. updateTransform reads the required angles
 * and the optional false offsets from Parameters and converts them to radians and meters. It then
 * stores the cone constant ns0, the constant c, the origin radius rh and const1, so it must run
 * before either conversion. geographicToProjectedN places a point on the cone by radius and angle.
 * projectedToGeographicN reverses that and uses ProjMath.Phi1z to recover the latitude. Inverse
 * returns a new instance over the same projection with the direction flipped.
 */
using System;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry.Unsafe;
using Tordaria.Gis.ReferenceSystemsServices;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
        /// <summary>
        /// Albers Conical Equal Area projection.
        /// </summary>
        public class AlbersProjection : ProjectionTransform
        {

            #region Initialization
            public AlbersProjection()
                : base()
            {
            }

            public AlbersProjection(ProjectedCoordinateSystem proj)
                : this(proj, false)
            {
            }

            public AlbersProjection(ProjectedCoordinateSystem proj, bool isInverse)
                : base(proj, isInverse)
            {
            }
            #endregion

            #region ProjectionTransform
            /// <summary>
            /// Checks if valid parameters are found for current tranformation type
            /// </summary>
            /// <returns></returns>
            protected override bool parametersValid()
            {
                // All four angular parameters are required; false easting and false northing are
                // optional and fall back to zero in updateTransform.
                return (Parameters.ContainsKey("latitude_of_origin") && Parameters.ContainsKey("central_meridian") &&
                            Parameters.ContainsKey("standard_parallel_1") && Parameters.ContainsKey("standard_parallel_2"));
            }

            /// <summary>
            /// Update transform with current Projecction parameters 
            /// </summary>
            protected override void updateTransform()
            {
                double sinphi; double cosphi;
                double m1, m2, qs0, qs1, qs2;

                // Each angle is scaled from the parameter unit to radians before any trigonometry
                // uses it.
                double _latitudeOfOrigin = Parameters["latitude_of_origin"] * AngularParameterUnit.RadiansPerUnit;
                double _centralMeridian = Parameters["central_meridian"] * AngularParameterUnit.RadiansPerUnit;      // Center lambda
                double _standardParallel1 = Parameters["standard_parallel_1"] * AngularParameterUnit.RadiansPerUnit;
                double _standardParallel2 = Parameters["standard_parallel_2"] * AngularParameterUnit.RadiansPerUnit;

                // "false easting" / "false northing" are optional, but have default values
                if (!Parameters.ContainsKey("false_easting")) _falseEasting = 0;
                else _falseEasting = Parameters["false_easting"] * DistanceParameterUnit.MetersPerUnit;
                if (!Parameters.ContainsKey("false_northing")) _falseNorthing = 0;
                else _falseNorthing = Parameters["false_northing"] * DistanceParameterUnit.MetersPerUnit;


                lon_center = _centralMeridian;

                // Parallels symmetric about the equator give m1 equal to m2 and qs2 equal to -qs1.
                // That would make ns0 zero, and later steps divide by it.
                if (Math.Abs(_standardParallel1 + _standardParallel2) < ProjMath.EPSLN)
                {
                    throw new ArgumentException("Equal latitudes for St. Parallels on opposite sides of equator.");
                }
                e = Projection.GeographicCoordinateSystem.Datum.Ellipsoid.Eccentricity;
                es = Projection.GeographicCoordinateSystem.Datum.Ellipsoid.e2;
                // The semi-major axis is scaled to meters, so rh and rh1 come out in meters and
                // match the meter-scaled false offsets.
                _semiMajor = Projection.GeographicCoordinateSystem.Datum.Ellipsoid.SemiMajorAxis * Projection.GeographicCoordinateSystem.Datum.Ellipsoid.AxisUnit.MetersPerUnit;
                // const1 is the value Qsfnz reaches at a pole; the inverse compares qs against it
                // to detect polar points.
                const1 = 1 - 0.5 * (1 - es) * Math.Log((1 - e) / (1 + e)) / e;
                ProjMath.Sincos(_standardParallel1, out sinphi, out cosphi);
                // The sine of the first parallel is kept in con as the cone constant for the case
                // where both parallels coincide.
                con = sinphi;
                m1 = ProjMath.Msfnz(e, sinphi, cosphi);
                qs1 = ProjMath.Qsfnz(e, sinphi, cosphi);
                ProjMath.Sincos(_standardParallel2, out sinphi, out cosphi);
                m2 = ProjMath.Msfnz(e, sinphi, cosphi);
                qs2 = ProjMath.Qsfnz(e, sinphi, cosphi);
                ProjMath.Sincos(_latitudeOfOrigin, out sinphi, out cosphi);
                qs0 = ProjMath.Qsfnz(e, sinphi, cosphi);

                // With two distinct parallels the cone constant comes from both of them; with one
                // parallel it is that parallel's sine.
                if (Math.Abs(_standardParallel1 - _standardParallel2) > ProjMath.EPSLN)
                {
                    ns0 = (m1 * m1 - m2 * m2) / (qs2 - qs1);
                }
                else ns0 = con;
                // c and rh, the radius at the latitude of origin, are fixed per projection and
                // reused by every conversion.
                c = m1 * m1 + ns0 * qs1;
                rh = _semiMajor * Math.Sqrt(c - ns0 * qs0) / ns0;
            }

            /// <summary>
            /// Geographic to projected coordinate conversion
            /// </summary>
            /// <param name="p">[lon/lat] in radians, [X,Y] in map units</param>
            protected override void geographicToProjectedN(ICoordinate p)
            {
                ProjMath.Sincos(p.lat, out sin_phi, out cos_phi);
                qs = ProjMath.Qsfnz(e, sin_phi, cos_phi);
                rh1 = _semiMajor * Math.Sqrt(c - ns0 * qs) / ns0;
                // theta is the angle on the cone: the longitude offset is wrapped first, then
                // scaled by ns0.
                theta = ns0 * ProjMath.AdjustLongitude(p.lon - lon_center);

                // On the central meridian theta is 0, so X equals the false easting. At the
                // latitude of origin rh1 equals rh, so Y equals the false northing.
                p.X = rh1 * Math.Sin(theta) + _falseEasting;
                p.Y = rh - rh1 * Math.Cos(theta) + _falseNorthing;
            }


            protected override void projectedToGeographicN(ICoordinate p)
            {
                // Removes the false offsets and flips Y against rh, undoing the forward Y formula
                // so that Y is measured from the cone apex.
                p.X -= _falseEasting;
                p.Y = rh - p.Y + _falseNorthing;
                bool query;

                // rh1 takes the sign of ns0 and con becomes 1 or -1. For a negative ns0, Atan2
                // therefore still returns the angle in the same quadrant the forward step used.
                if (ns0 >= 0)
                {
                    rh1 = Math.Sqrt(p.X * p.X + p.Y * p.Y);
                    con = 1;
                }
                else
                {
                    rh1 = -Math.Sqrt(p.X * p.X + p.Y * p.Y);
                    con = -1;
                }
                // At the apex rh1 is zero and the angle is undefined, so theta stays 0 and the
                // longitude becomes the central meridian.
                theta = 0;
                query = (rh1 != 0);
                if (query)
                    theta = Math.Atan2(con * p.X, con * p.Y);
                // con is reused as rho times ns0 over the semi-major axis, and qs is found by
                // solving the forward radius formula for it.
                con = rh1 * ns0 / _semiMajor;
                qs = (c - con * con) / ns0;
                // On a non-spherical ellipsoid, a qs within 1e-10 of const1 in magnitude means a
                // pole. The pole's latitude is set from the sign of qs instead of iterating.
                query = (e >= ProjMath.EPSLN);
                if (query)
                {
                    query = (Math.Abs(Math.Abs(const1) - Math.Abs(qs)) > 1e-10);
                    if (query)
                    {
                        // Phi1z reports failure through flag; any nonzero flag aborts with an
                        // ApplicationException.
                        p.lat = ProjMath.Phi1z(e, qs, out flag);
                        query = (flag != 0);
                        if (query)
                            throw new ApplicationException();
                    }
                    else
                    {
                        query = (qs >= 0);
                        if (query)
                            p.lat = ProjMath.HALF_PI;
                        else p.lat = -ProjMath.HALF_PI;
                    }
                }
                else
                {
                    // A near-zero eccentricity skips the pole test and goes straight to Phi1z.
                    p.lat = ProjMath.Phi1z(e, qs, out flag);
                    query = (flag != 0);
                    if (query)
                        throw new ApplicationException();
                }
                // Dividing theta by ns0 undoes the forward scaling; the central meridian is added
                // back and the result wrapped.
                p.lon = ProjMath.AdjustLongitude(theta / ns0 + lon_center);
            }

            #endregion

            #region SRSTransform
            public override SRSTransform Inverse()
            {
                // The new transform shares this Projection and runs in the opposite direction.
                return new AlbersProjection(Projection, !IsInverse);
            }


            public override Dimension TransformDimension
            {
                get
                {
                    return Dimension.two;
                }
            }
            #endregion
            #region SRSTransformFactory

            public static string[] ProjectionNames
            {
                get
                {
                    // Names under which this projection is recognised, including the "alberts"
                    // variants; each get builds a new array.
                    return new string[] { "alberts", 
                                            "alberts projection",
                                            "alberts_projection",
                                            "albers",
                                            "albers projection",
                                            "albers_projection",
                      };
                }
            }

            #endregion
        
            #region private fields

            double _falseEasting;           // Easting applied at end.
            double _falseNorthing;          // Northing applied at end.

            /// <summary>
            /// c, e, rh, ns0, lon_center, const1 and _semiMajor are set by updateTransform and read
            /// by the conversions.
            /// </summary>
            double c;
	        double e;

	        double rh, ns0, lon_center;
	        double const1, _semiMajor;
	        long flag = 0;
             #endregion
        
            #region private variables

	        /// <summary>
	        /// These hold intermediate values for one conversion and are overwritten on each call;
	        /// updateTransform also writes con.
	        /// </summary>
	        double es = 0;

            // Calculate rho'
	        double rh1;

	        // Calculate qs
	        double qs;

	        double con;
	        double theta;

	        double sin_phi, cos_phi;

            #endregion
        
        }//class
    }//namespace
