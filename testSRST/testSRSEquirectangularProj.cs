/*
 * Builds two WGS84 reference system descriptions as object initializers: a projected system
 * carrying EPSG code 32662 with its own nested geographic system, and a standalone EPSG 4326
 * geographic system. The two factories share no objects, and each call constructs new instances.
 */
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.ReferenceSystemServices;
namespace testSRST
{
    public class testSRSEquirectangularProj
    {

        /// <summary>
        /// DefaultEnvelope uses the same -180..180 and -90..90 ranges as longitude and latitude,
        /// measured in DistanceUnit.ProjectedDegree; code 32662 appears on both the system and its
        /// Projection metadata.
        /// </summary>
        public static ProjectedCoordinateSystem createProjection_32662()
        {
            ProjectedCoordinateSystem srs;
            // The nested geographic system repeats the 4326 metadata but, unlike
            // createGeogCS_4326, sets no Unit, so editing one factory does not change the other.
            srs = new ProjectedCoordinateSystem {
                Axes = new AxisList {
                    new Axis {Name = "X", Orientation = Axis.East},
                    new Axis {Name = "Y", Orientation = Axis.North}
                },
                Metadata = new Metadata {
                    Name = "Equirectangular projection",
                    Authority = "EPSG",
                    AuthorityCode = 32662,
                    Abbreviation = "Plate Caree, Cylindrical equirectangular",
                    Alias = "Equirectangular",
                    Remarks = "simple world projection based on WGS84 ellipsoid"
                },
                DefaultEnvelope = new BoundingBox {
                    Left =- 180,
                    Bottom =- 90,
                    Right = 180,
                    Top = 90
                },
                Unit = DistanceUnit.ProjectedDegree,
                Projection = new Projection {
                    ClassName = "Equirectangular",
                    Metadata = new Metadata {
                        Name = "Equirectangular projection",
                        Authority = "EPSG",
                        AuthorityCode = 32662,
                        Abbreviation = "Equirectangular",
                        Remarks = "Equirectangular"
                    }
                },
                GeographicCoordinateSystem = new GeographicCoordinateSystem {
                    Datum = HorizontalDatum.Wgs1984,
                    Axes = new AxisList {
                        new Axis {Name = "E", Orientation = Axis.East},
                        new Axis {Name = "N", Orientation = Axis.North}
                    },
                    PrimeMeridian = PrimeMeridians.Greenwich,
                    Metadata = new Metadata {
                        Name = "WGS84 geographics coordinate system",
                        Authority = "EPSG",
                        AuthorityCode = 4326
                    }
                }
            };
            return srs;
        }

        /// <summary>
        /// Called from Main and used as the Target of the transform in testBursaWolfTransform; here
        /// Unit is set to AngularUnit.Degrees.
        /// </summary>
        public static GeographicCoordinateSystem createGeogCS_4326()
        {
            // The E axis is listed first with East orientation, then N with North.
            GeographicCoordinateSystem result = new GeographicCoordinateSystem {
                Unit = AngularUnit.Degrees,
                Datum = HorizontalDatum.Wgs1984,
                Axes = new AxisList {
                    new Axis {Name = "E", Orientation = Axis.East},
                    new Axis {Name = "N", Orientation = Axis.North}
                },
                PrimeMeridian = PrimeMeridians.Greenwich,
                Metadata = new Metadata {
                    Name = "WGS84 geographics coordinate system",
                    Authority = "EPSG",
                    AuthorityCode = 4326
                }
            };
            return result;
        }
        
}
}
