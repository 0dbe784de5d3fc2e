namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    /// <summary>
 /// platno jako fyzicky predmet na urcitem materialu
 /// maji da se do nej promitat rozmery mapy a brat mapovy znak
 /// prepocitane na relne pozemske hodnoty a fyzicke jednotky
 /// typty jednotek v jedne z hlavnich skupin dle http://eusoft.co.uk/luadoc/exmat.html
 /// </summary>
    public static class MapPaperUnits
    {
        /// <summary>
        /// Each factor is the unit length in meters, so 1 mm = 0.001 m and 1 ft = 0.3048 m.
        /// </summary>
        public static readonly MapPaperUnit mm = new MapPaperUnit(0.001, "milimeter", "standard SI");
        public static readonly MapPaperUnit cm = new MapPaperUnit(0.01, "centimeter", "standard SI");
        public static readonly MapPaperUnit m = new MapPaperUnit(1, "meter", "standard SI");
        public static readonly MapPaperUnit inch = new MapPaperUnit(0.025400000000000002, "inch", "unknown");
        public static readonly MapPaperUnit ft = new MapPaperUnit(0.3048, "foot", "EPSG");
        /// <summary>
        /// Dot carries a zero factor, so scaling by it always yields zero.
        /// </summary>
        public static readonly MapPaperUnit dt = new MapPaperUnit(0, "dot", "unknown");
        /// <summary>
        /// The pixel factor is 0.0254 / 96, one inch split into 96 pixels.
        /// </summary>
        public static readonly MapPaperUnit px = new MapPaperUnit(0.00026455026455026457, "pixel", "special unit, real size is depended on display device dpi definition");
        public static readonly MapPaperUnit pt = new MapPaperUnit(inch.MetersPerUnit / 72, "point", "typographic point");
    } //class MapPaperUnits
} //ns
