/*
 * Turns a projected coordinate system's named parameters into stored projection constants for a
 * Gauss spheric conformal projection, in either direction. Constructing an instance or calling
 * UpdateTransform validates and reads those parameters, converting the angular ones with the
 * angular parameter unit. GeographicToProjected then keeps its intermediate values in instance
 * fields rather than writing to the coordinate, so those fields are state shared between calls.
 */
using System;
using System.Runtime.Serialization;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.ReferenceSystemServices.Transformations;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    [DataContract]
    class SphericConformalProjection: ProjectionTransform
    {
        private double Phi0;
        private double U0;
        private double alpha;
        private double k;
        private double R;
        private double Vc;
        private double sphereX;
        private double sphereY;
        /// <summary>
        /// Keeps 90.0 only when no "Uc" parameter is supplied; a supplied value is converted to
        /// radians instead.
        /// </summary>
        private double Uc = 90.0;
        private double dfy;
        
        public SphericConformalProjection()
        { }

        public SphericConformalProjection(ProjectedCoordinateSystem proj, bool inverse)
            :base(proj, inverse)
        {
            UpdateTransform(); 
        }

        public override void UpdateTransform()
        {
            base.UpdateTransform();

            // Each required key is checked first, so a missing one raises an ArgumentException
            // that names it instead of the indexer's KeyNotFoundException.
            if (!_parameters.ContainsKey("alpha")) throw new ArgumentException("Missing projection parameter 'alpha'");
            if (!_parameters.ContainsKey("R")) throw new ArgumentException("Missing projection parameter 'R'");
            if (!_parameters.ContainsKey("k")) throw new ArgumentException("Missing projection parameter 'k'");
            if (!_parameters.ContainsKey("standard_parallel_1")) throw new ArgumentException("Missing projection parameter 'standard_parallel_1'");

            alpha = _parameters["alpha"];
            // alpha, R and k are not angles, so they are read without the angular unit.
            R = _parameters["R"];
            k = _parameters["k"];
            // Example: a standard parallel of 45 in degree units, with RadiansPerUnit of π/180,
            // gives Phi0 ≈ 0.7854.
            Phi0 = _parameters["standard_parallel_1"] * AngularParameterUnit.RadiansPerUnit;
            if (_parameters.ContainsKey("Uc")) Uc = _parameters["Uc"] * AngularParameterUnit.RadiansPerUnit;
            // Without a "Vc" parameter, Vc keeps the default of 0.
            if (_parameters.ContainsKey("Vc")) Vc = _parameters["Vc"] * AngularParameterUnit.RadiansPerUnit;

        }

        public override void GeographicToProjected(ICoordinate lonlat)
        {

            // Latitude offset from the standard parallel. It is kept in a field and not written
            // back into lonlat.
            dfy = lonlat.lat - Phi0;

            // alpha is a plain ratio; lon is already in radians here.
            sphereY = alpha * lonlat.lon;
        }

        public override SRSTransform Inverse()
        {
            // The new instance has the direction flag flipped and re-reads the same coordinate
            // system's parameters in its constructor.
            return new SphericConformalProjection(_projCS, !_isInverse);
        }

        public override Dimension TransformDimension
        {
            get { return Dimension.XY; }
            
        }

        public static string[] ProjectionNames
        {
            // A new array is built on each read.
            get { return new string[] { "sc", "gauss spheric conformal", "gauss_spheric_conformal" }; }
        }

        public static SRSTransform Create(ProjectedCoordinateSystem pcs, bool getAsInverse)
        {
            return new SphericConformalProjection(pcs, getAsInverse); 
        }
    }

}
