/*
 * Equirectangular projection: X and Y are longitude and latitude multiplied by one constant ratio,
 * and the way back divides by it. The ratio turns the geographic unit into degrees and then
 * projected degrees into the projected distance unit. Inverse returns a new projection on the same
 * system with the opposite direction.
 */
using System;
using System.Runtime.Serialization;

using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    /// <summary>
    /// Plate carree: longitude and latitude in degrees become X and Y in projected degrees
    /// (DistanceUnit.ProjectedDegree), so in that unit degrees map 1:1; any other distance unit
    /// is scaled from it.
    /// </summary>
    [DataContract(Name = "TRANSFORM")]
    public class EquirectangularProjection : ProjectionTransform
    {
        public static string[] ProjectionNames { get { return new[] { "equirectangular" }; } }

        public EquirectangularProjection()
        {
        }

        public EquirectangularProjection(ProjectedCoordinateSystem proj)
            : this(proj, false)
        {
        }

        public EquirectangularProjection(ProjectedCoordinateSystem proj, bool isInverse)
            : base(proj, isInverse)
        {
            UpdateTransform();
        }

        public override void UpdateTransform()
        {
            base.UpdateTransform();
            // Without a projected system nothing is set up here.
            if (_projCS == null)
                return;
            // The projected unit is required, because both directions divide by its MetersPerUnit.
            if (_projectedUnit == null)
                throw new ArgumentException("equirectangular projected coordinate system must have DistanceUnit");
            this.Metadata = this._projCS.Projection.Metadata;
        }

        public override void GeographicToProjected(ICoordinate lonlat)
        {
            // Example: with the geographic unit in degrees, RadiansPerUnit / D2R is 1, and with
            // ProjectedDegree as the projected unit the ratio is 1. Longitude 15 then gives X 15.
            double ratio = _geographicUnit.RadiansPerUnit / D2R * DistanceUnit.ProjectedDegree.MetersPerUnit / _projectedUnit.MetersPerUnit;
            lonlat.X = lonlat.lon * ratio;
            lonlat.Y = lonlat.lat * ratio;
        }

        public override void ProjectedToGeographic(ICoordinate coord)
        {
            double ratio = _geographicUnit.RadiansPerUnit / D2R * DistanceUnit.ProjectedDegree.MetersPerUnit / _projectedUnit.MetersPerUnit;
            coord.lon = coord.X / ratio;
            coord.lat = coord.Y / ratio;
        }

        public override SRSTransform Inverse()
        {
            // The inverse is built on the same projected system with the direction flipped, so
            // taking Inverse twice gives the original direction again.
            return new EquirectangularProjection(this._projCS, !this._isInverse);
        }

        public override Dimension TransformDimension
        {
            get { return Dimension.dim2D; }
        }
    }
}
