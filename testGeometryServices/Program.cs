/*
 * Runs the geometry element checks, then the coordinate format round trip; command-line arguments
 * are ignored.
 */
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Utils;

namespace testGeometryServices {
    class Program {
        static void Main(string[] args) {
            testGeomElements.testMe();
            testCoordinateDMSFormat.testMe();
        }
    }
}
