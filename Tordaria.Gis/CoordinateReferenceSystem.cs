/*
 * Plain data holders for a reference system's name, id and bounding rectangle of doubles.
 */
namespace Tordaria.Gis
{
    public class CoordinateReferenceSystem
    {
        public string name;
        public string id;
        public RectangleD bounds;
    }

    public class RectangleD
    {
        /// <summary>
        /// Nothing here keeps left below right or bottom below top.
        /// </summary>
        public double left;
        public double bottom;
        public double right;
        public double top;
    }
}
