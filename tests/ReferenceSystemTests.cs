/*
 * Tests coordinate system lookup and transformation search against fixed points: Prague in S-JTSK
 * and WGS84, and the EPSG Krovak example on 2065 axes. The helper apply builds a Coordinate, lets
 * the transform change it in place and returns it, while lookup forwards to
 * SearchCoordinateSystem.ByAuthorityAndCode. Most tests ask SearchTransform.ByCoordinateSystems
 * for a path and check both the step types in the returned chain and the numbers it produces.
 * Builders from testSRST serve as the reference systems and the Bursa-Wolf transform. Tolerances
 * are given in decimal places, six or more for degrees and one to three for metres.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using testSRST;
using Xunit;

namespace Tordaria.Gis.Tests
{
    public class ReferenceSystemTests
    {
        // Prague in S-JTSK, INGR 49 (east, north) and its WGS84 position worked out apart from this
        // code (EPSG Krovak formulas, the testSRST parameters as a coordinate frame rotation).
        private const double PragueEast = -743000, PragueNorth = -1043000;
        private const double PragueLon = 14.418594084475618, PragueLat = 50.08734669416676;

        /// <summary>
        /// Z starts at 0; tests that check height build their own Coordinate instead.
        /// </summary>
        private static ICoordinate apply(SRSTransform t, double x, double y)
        {
            Coordinate c = new Coordinate(x, y, 0);
            t.Transform(c);
            return c;
        }

        private static CoordinateSystem lookup(string authority, string code, string unit)
        {
            return SearchCoordinateSystem.ByAuthorityAndCode(authority, code, unit);
        }

        [Fact]
        public void TestSrstRunsToItsEnd()
        {
            // Builds 2065, 32662 and 4326, then the JSON and XAML round trips of a system and a transform.
            typeof(testSRSJtsk).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        [Fact]
        public void LookupsReturnTheShippedSystemsAndResolveTheUnitByName()
        {
            CoordinateSystem jtsk = lookup("INGR", "49", "metre");
            Assert.IsType<ProjectedCoordinateSystem>(jtsk);
            // The cached INGR 49 system must equal testSRSJtsk.createJTSK_49 in all parameters.
            Assert.True(jtsk.EqualParams(testSRSJtsk.createJTSK_49(), CsCompareType.CompareAllParams));
            CoordinateSystem plate = lookup("EPSG", "32662", "");
            Assert.Equal("Equirectangular", ((ProjectedCoordinateSystem)plate).Projection.ClassName);
            // Plate carree keeps projected degrees as its unit.
            Assert.True(plate.Unit.EqualParams(DistanceUnit.ProjectedDegree));

            // Another unit gives a copy; the cached system keeps its own.
            CoordinateSystem inDegrees = lookup("INGR", "49", "PROJDEGREE");
            Assert.True(inDegrees.Unit.EqualParams(DistanceUnit.ProjectedDegree));
            // The default envelope is converted too: the left edge in metres, -904554, divided by
            // MetersPerUnit.
            Assert.Equal(-904554 / DistanceUnit.ProjectedDegree.MetersPerUnit, inDegrees.DefaultEnvelope.Left, 9);
            // An empty unit name keeps the system's own unit, which is metres here.
            Assert.True(lookup("INGR", "49", "").Unit.EqualParams(DistanceUnit.Meter));
            // An unknown unit name, an angular unit on a projected system and a code unknown under
            // EPSG all give null rather than an exception.
            Assert.Null(lookup("INGR", "49", "furlong"));
            Assert.Null(lookup("INGR", "49", "degree"));
            Assert.Null(lookup("EPSG", "49", "metre"));
        }

        [Fact]
        public void PragueGoesFromSjtskToWgs84AndBack()
        {
            CoordinateSystem jtsk = lookup("INGR", "49", "metre"), wgs = lookup("EPSG", "4326", "");
            // Prague's easting and northing must reach the WGS84 longitude and latitude to six
            // decimals, and the reverse search must come back within one decimal of a metre.
            ICoordinate p = apply(SearchTransform.ByCoordinateSystems(jtsk, wgs), PragueEast, PragueNorth);
            Assert.Equal(PragueLon, p.X, 6);
            Assert.Equal(PragueLat, p.Y, 6);

            p = apply(SearchTransform.ByCoordinateSystems(wgs, jtsk), PragueLon, PragueLat);
            Assert.Equal(PragueEast, p.X, 1);
            Assert.Equal(PragueNorth, p.Y, 1);
        }

        [Fact]
        public void SearchBuildsEachPathInOrder()
        {
            CoordinateSystem jtsk49 = lookup("INGR", "49", "metre"), jtsk2065 = lookup("EPSG", "2065", "");
            CoordinateSystem plate = lookup("EPSG", "32662", "");

            // The same system on both sides gives a VoidTransform.
            Assert.IsType<VoidTransform>(SearchTransform.ByCoordinateSystems(jtsk49, jtsk49));
            // 2065 is X south, Y west: (x, y) -> (-y, -x) either way.
            ICoordinate p = apply(SearchTransform.ByCoordinateSystems(jtsk2065, jtsk49), 3, 5);
            Assert.Equal(new[] { -5.0, -3.0 }, new[] { p.X, p.Y });
            p = apply(SearchTransform.ByCoordinateSystems(jtsk49, jtsk2065), 3, 5);
            Assert.Equal(new[] { -5.0, -3.0 }, new[] { p.X, p.Y });

            ChainedTransform there = (ChainedTransform)SearchTransform.ByCoordinateSystems(jtsk49, plate);
            // Four steps: a swap onto Krovak's axes, Krovak back to Bessel, Bursa-Wolf to WGS84,
            // then the equirectangular projection.
            Assert.Equal(new[] { typeof(XYQuadrantTransform), typeof(KrovakProjection), typeof(BursaWolfGeographicTransform), typeof(EquirectangularProjection) },
                there.CoordinateTransformList.Select(t => t.GetType()));
            // Projected degrees are the WGS84 degrees themselves.
            p = apply(there, PragueEast, PragueNorth);
            Assert.Equal(PragueLon, p.X, 6);
            Assert.Equal(PragueLat, p.Y, 6);

            ChainedTransform back = (ChainedTransform)SearchTransform.ByCoordinateSystems(plate, jtsk49);
            // The reverse path has the same four step types in reverse order.
            Assert.Equal(new[] { typeof(EquirectangularProjection), typeof(BursaWolfGeographicTransform), typeof(KrovakProjection), typeof(XYQuadrantTransform) },
                back.CoordinateTransformList.Select(t => t.GetType()));

            // WGS84 to Bessel in grads matches the cached Bessel (degrees) to WGS84 transform only
            // reversed and with units skipped: its inverse runs first, then the unit change.
            var besselInGrads = (GeographicCoordinateSystem)((ProjectedCoordinateSystem)jtsk49).GeographicCoordinateSystem.Clone();
            besselInGrads.Unit = AngularUnit.Grad;
            p = apply(SearchTransform.ByCoordinateSystems(lookup("EPSG", "4326", ""), besselInGrads), PragueLon, PragueLat);
            // Prague's Bessel longitude on Ferro, 14.41969 + 17.66667 ≈ 32.08635 degrees, times
            // 400/360 ≈ 35.6515 grads.
            Assert.Equal((14.419686616816794 + 17 + 40 / 60.0) * 400 / 360, p.X, 6);
            Assert.Equal(50.08812933849475 * 400 / 360, p.Y, 6);
        }

        [Fact]
        public void SearchGivesNullWhereNoPathExists()
        {
            GeographicCoordinateSystem ed50 = testSRSEquirectangularProj.createGeogCS_4326();
            ed50.Datum = HorizontalDatum.European1950;
            // ED50 here is the WGS84 system with only the datum changed. No transform leads to it,
            // so the direct search and the one starting from S-JTSK both give null.
            Assert.Null(SearchTransform.ByCoordinateSystems(ed50, lookup("EPSG", "4326", "")));
            Assert.Null(SearchTransform.ByCoordinateSystems(lookup("INGR", "49", "metre"), ed50));
        }

        [Fact]
        public void KrovakMeetsTheEpsgExampleBothWaysAndAfterJson()
        {
            // EPSG example: 50°12'32.442"N 16°50'59.179"E of Greenwich (Ferro is 17°40' west of it)
            // is southing 1050538.643, westing 568990.997.
            double lon = 16 + 50 / 60.0 + 59.179 / 3600 + 17 + 40 / 60.0, lat = 50 + 12 / 60.0 + 32.442 / 3600;
            // With true, the projection maps longitude and latitude to the southing and westing
            // expected here. The one-argument form serialized below maps those two values back to
            // longitude and latitude.
            KrovakProjection project = new KrovakProjection(testSRSJtsk.createJTSK_2065(), true);
            ICoordinate p = apply(project, lon, lat);
            Assert.Equal(1050538.643, p.X, 1);
            Assert.Equal(568990.997, p.Y, 1);
            p = apply(project.Inverse(), p.X, p.Y);
            Assert.Equal(lon, p.X, 8);
            Assert.Equal(lat, p.Y, 8);

            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(KrovakProjection));
            MemoryStream stream = new MemoryStream();
            ser.WriteObject(stream, new KrovakProjection(testSRSJtsk.createJTSK_2065()));
            stream.Position = 0;
            // The deserialized projection must still compute correctly, so its parameters survive
            // the JSON round trip.
            p = apply((KrovakProjection)ser.ReadObject(stream), 1050538.643, 568990.997);
            Assert.Equal(lon, p.X, 6);
            Assert.Equal(lat, p.Y, 6);
        }

        [Fact]
        public void BursaWolfShiftsBesselToWgs84AndBack()
        {
            // Built as testSRST builds it (object initializer), with the Bessel point of Prague on Ferro.
            SRSTransform bursaWolf = testBursaWolfTransform.CreateTransform_jtsk_wgs84();
            // Prague on the Bessel ellipsoid, with longitude measured from Ferro, in degrees.
            double lon = 14.419686616816794 + 17 + 40 / 60.0, lat = 50.08812933849475;
            ICoordinate p = apply(bursaWolf, lon, lat);
            Assert.Equal(PragueLon, p.X, 7);
            Assert.Equal(PragueLat, p.Y, 7);
            p = apply(bursaWolf.Inverse(), p.X, p.Y);
            Assert.Equal(lon, p.X, 6);
            Assert.Equal(lat, p.Y, 6);

            // With a Bessel height of 300 m: same position, WGS84 height about 45.84 m more, and back.
            Coordinate h = new Coordinate(lon, lat, 300);
            // Transform changes h in place, Z included; the inverse below must then restore 300 to
            // one decimal.
            bursaWolf.Transform(h);
            Assert.Equal(14.418594123, h.X, 7);
            Assert.Equal(50.087346728, h.Y, 7);
            Assert.Equal(345.842, h.Z, 2);
            bursaWolf.Inverse().Transform(h);
            Assert.Equal(lon, h.X, 6);
            Assert.Equal(lat, h.Y, 6);
            Assert.Equal(300, h.Z, 1);
        }

        [Fact]
        public void ProjectionOnOtherAxesIsChainedWithTheQuadrantSwap()
        {
            // INGR 49 is east/north, Krovak's own axes are south/west: the swap comes first when
            // unprojecting, last when projecting (the chain's inverse).
            SRSTransform unproject = ProjectionTransform.Create(testSRSJtsk.createJTSK_49(), false);
            Assert.Equal(new[] { typeof(XYQuadrantTransform), typeof(KrovakProjection) },
                ((ChainedTransform)unproject).CoordinateTransformList.Select(t => t.GetType()));
            ICoordinate p = apply(unproject, PragueEast, PragueNorth);
            Assert.Equal(14.419686616816794 + 17 + 40 / 60.0, p.X, 7);
            Assert.Equal(50.08812933849475, p.Y, 7);
            p = apply(unproject.Inverse(), p.X, p.Y);
            Assert.Equal(PragueEast, p.X, 3);
            Assert.Equal(PragueNorth, p.Y, 3);
            // A Projection naming class Mercator, with no other parameters set, makes Create
            // return null rather than throw.
            Assert.Null(ProjectionTransform.Create(new ProjectedCoordinateSystem { Projection = new Projection { ClassName = "Mercator" } }, false));
        }
    }
}
