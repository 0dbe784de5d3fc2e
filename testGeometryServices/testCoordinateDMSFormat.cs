/*
 * Parses a mixed-notation coordinate, formats it with a pattern string, and parses that output
 * again as a round trip.
 */
using Tordaria.Gis.Geometry.Support;

namespace testGeometryServices {

    class testCoordinateDMSFormat {
        public static void testMe()
        {
            Coordinate testCoord1 = Coordinate.Parse("40°44′55″N, 73 59 11W");
            string added = testCoord1.ToString("deg->ddd:mm:ss|NE");

            testCoord1 = Coordinate.Parse(added);

        }
    }
}
