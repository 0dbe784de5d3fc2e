/*
 * Exercises the vector angle calculation on two summed vector pairs, builds a bounding box from
 * four edge values, and adds an empty polygon to a new collection. No result is checked or kept.
 */
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Utils;

namespace testGeometryServices {

    class testGeomElements {
        public static void testMe()
        {
            Vector v1 = new Vector(0.99, +0.1, 0);
            Vector v2 = new Vector(-0.1, -0.99, 0);
            // Sums v1 and v2 component-wise: (0.99 - 0.1, 0.1 - 0.99) = (0.89, -0.89).
            Vector v3 = new Vector(v1.I + v2.I, v1.J + v2.J, 0);
            GridMath.GetVectorCcwAngle(v3);    // should be greater than 90 degrees

            v1 = new Vector(-0.99, -0.1, 0);
            v2 = new Vector(+0.1, -0.99, 0);
            // Here the sum is (-0.99 + 0.1, -0.1 - 0.99) = (-0.89, -1.09).
            v3 = new Vector(v1.I + v2.I, v1.J + v2.J, 0);
            GridMath.GetVectorCcwAngle(v3);    // should be greater than 90 degrees

            BoundingBox bbox = new BoundingBox();
            bbox.Left = -1138794.16;
            bbox.Bottom = -1163534.63;
            bbox.Top = -603055.58;
            bbox.Right= -578334.19;

            GeometryCollection gc;
            Polygon p;
            gc = new GeometryCollection();
            p = new Polygon();
            gc.Add(p);
        }
    }
}
