/*
 * Renders small maps and checks pixel colours. Some tests write polygon shapefiles (.shp, .shx,
 * .dbf) into a fresh temporary folder and add them as legend layers through a ShpConnection and
 * ShpSelectCommand. Others bind a renderer with Ready and hand it geometries directly. Either way
 * the picture comes from MemGridMap.Draw and is sampled with AssertColor's small tolerance. A
 * layer's files must be written before AddLayer opens its connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.DataServices.SHP;
using Tordaria.Gis.Drawing.GDIPlus;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.RenderingServices.PlanarBase;
using Xunit;
using Path = System.IO.Path;
using Point = Tordaria.Gis.Geometry.Point;

namespace Tordaria.Gis.Tests
{
    /// <summary>
    /// Map rendering (RenderingServices.PlanarBase, Drawing.GDIPlus) as testGridMap draws: shapefile layers
    /// through the legend, and the renderers driven with geometries for the rules. The rule maps are
    /// 200 x 100 px over INGR 49 (0,0)-(200,100), so pixel (x, y) is the point (x, 100 - y).
    /// </summary>
    public class RenderingTests
    {
        #region helpers
        /// <summary>
        /// A closed ring of five x, y pairs going up, right, down and back to the start. Square(20,
        /// 20, 30) spans 20..50 on both axes, which is pixels 20..50 across and 50..80 down.
        /// </summary>
        static double[] Square(double x, double y, double size)
        {
            return new[] { x, y, x, y + size, x + size, y + size, x + size, y, x, y };
        }

        /// <summary>
        /// Big-endian int, for the shapefile's big-endian header and record-header fields;
        /// BinaryWriter writes everything else little-endian.
        /// </summary>
        static byte[] BE(int v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        /// <summary>
        /// The 100-byte header: file code and zero padding, the file length in 16-bit words,
        /// version and shape type 5 little-endian, then a zeroed bounding box. It serves both .shp
        /// and .shx, each with its own length; two records make a 116-byte .shx, written as 58.
        /// </summary>
        static byte[] ShpHeader(int lengthBytes)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(BE(9994)); w.Write(new byte[20]); w.Write(BE(lengthBytes / 2)); w.Write(1000); w.Write(5);
            w.Write(new byte[64]);
            return ms.ToArray();
        }

        // polygon shapefile: one clockwise ring a record, and a numeric field KOD
        static void WritePolygons(string folder, string name, double[][] rings, params double[] kod)
        {
            var shp = new MemoryStream();
            var shx = new MemoryStream();
            // Counts bytes from the end of the 100-byte header; after the loop it is the whole
            // .shp length.
            int offset = 100;
            for (int i = 0; i < rings.Length; i++)
            {
                var ms = new MemoryStream();
                var w = new BinaryWriter(ms);
                // A null shape is only its type 0: a 4-byte record of 2 words.
                if (rings[i] == null) w.Write(0);   // a null shape
                else
                {
                var xs = rings[i].Where((v, k) => k % 2 == 0); var ys = rings[i].Where((v, k) => k % 2 == 1);
                // Polygon record: type, box, one part, the point count and that part's start index
                // 0, then the points. A Square takes 4 + 32 + 12 + 80 = 128 bytes, so its header
                // says 64 words and the next record starts 136 bytes on.
                w.Write(5); w.Write(xs.Min()); w.Write(ys.Min()); w.Write(xs.Max()); w.Write(ys.Max());
                w.Write(1); w.Write(rings[i].Length / 2); w.Write(0);
                foreach (double v in rings[i]) w.Write(v);
                }
                byte[] rec = ms.ToArray();
                // Each index entry holds the record's offset and content length, both in 16-bit
                // words.
                shx.Write(BE(offset / 2), 0, 4); shx.Write(BE(rec.Length / 2), 0, 4);
                shp.Write(BE(i + 1), 0, 4); shp.Write(BE(rec.Length / 2), 0, 4); shp.Write(rec, 0, rec.Length);
                offset += 8 + rec.Length;
            }
            File.WriteAllBytes(Path.Combine(folder, name + ".shp"), ShpHeader(offset).Concat(shp.ToArray()).ToArray());
            File.WriteAllBytes(Path.Combine(folder, name + ".shx"), ShpHeader(100 + 8 * rings.Length).Concat(shx.ToArray()).ToArray());

            var dbf = new BinaryWriter(new MemoryStream());
            // dBASE header: version 3, a zero date and the record count. The header length is 65
            // (32-byte header + one 32-byte field descriptor + the 0x0D terminator). The record
            // length is 9 (deletion flag + 8-character field).
            dbf.Write((byte)3); dbf.Write(new byte[3]); dbf.Write(kod.Length); dbf.Write((short)65); dbf.Write((short)9);
            dbf.Write(new byte[20]);
            var field = new byte[32];
            System.Text.Encoding.ASCII.GetBytes("KOD").CopyTo(field, 0);
            // A numeric field 8 characters wide, with the decimal count left at 0.
            field[11] = (byte)'N'; field[16] = 8;
            dbf.Write(field); dbf.Write((byte)0x0D);
            foreach (double k in kod)
                dbf.Write(System.Text.Encoding.ASCII.GetBytes(" " + k.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(8)));
            dbf.Write((byte)0x1A);
            File.WriteAllBytes(Path.Combine(folder, name + ".dbf"), ((MemoryStream)dbf.BaseStream).ToArray());
        }

        static string NewFolder()
        {
            // A new GUID-named folder on each call, so tests do not share shapefiles.
            string dir = Path.Combine(Path.GetTempPath(), "render-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static MemGridMap NewMap()
        {
            // 200 × 100 px over a 200 × 100 m extent, one pixel per metre.
            var map = new MemGridMap { Width = 200, Height = 100 };
            map.ProjectedCoordinateSystem = (ProjectedCoordinateSystem)SearchCoordinateSystem.ByAuthorityAndCode("INGR", "49", "metre");
            map.ProjectionExtent = new BoundingBox(0, 0, 200, 100);
            // On for every map here; the null-shape test turns it off.
            map.ApplyMapRangeAsSpatialFilter = true;
            return map;
        }

        // a shapefile layer the way testGridMap adds one
        static void AddLayer(MemGridMap map, string folder, string name, RendererBase renderer)
        {
            var conn = new ShpConnection { Name = folder };
            // Shapefiles are read from folder in INGR 49 metres with code page 1252; CommandText
            // names the table by its file name without extension.
            conn.ConnectionString = "Data Source=" + folder + " ;CoordinateSystemAuthority=INGR ;CoordinateSystemCode = 49 ;" +
                                    "CoordinateStorageUnits = metre ;TextEncoding = 1252";
            conn.Open();
            var cmd = new ShpSelectCommand { Connection = conn, CommandType = CommandType.TableDirect, CommandText = name };
            map.Legend.InsertNode(map.Legend.CreateLegendNode(cmd, renderer));
        }

        // a renderer bound to a field in the map's own system, as CommandLegendNode binds it
        static T Ready<T>(T renderer, MemGridMap map) where T : RendererBase
        {
            // The field metadata, carrying the map's own system, is set before PrepareToRender
            // runs.
            renderer.SpatialFieldMetadata = new SpatialFieldMetadata { Name = "Geometry", SRS = map.ProjectedCoordinateSystem };
            renderer.PrepareToRender();
            return renderer;
        }

        static Style SurfaceStyle(object fill)
        {
            // fill may be a Color, a ColorByCategory or a ColorByQuantities, as the tests pass it,
            // over a 1 px black outline.
            var s = new Style();
            s.Components.Add("Color", Color.Black);
            s.Components.Add("LineWidth", 1);
            s.Components.Add("FillColor", fill);
            return s;
        }

        static Polygon PixelPolygon(params double[] px)
        {
            var xy = new double[px.Length];
            // Flips each pixel y into a map y, so pixel (20, −50) becomes point (20, 150), then
            // repeats the first pair to close the ring.
            for (int i = 0; i < px.Length; i += 2) { xy[i] = px[i]; xy[i + 1] = 100 - px[i + 1]; }
            var ring = new LineRing { coordList = new CoordinateList(Dimension.dim2D, xy.Concat(xy.Take(2)).ToArray()) };
            var p = new Polygon();
            p.Add(ring);
            return p;
        }

        static void AssertColor(Color expected, Color actual)
        {
            // Passes when R, G and B each differ by at most 3; alpha is not compared.
            Assert.True(Math.Abs(expected.R - actual.R) <= 3 && Math.Abs(expected.G - actual.G) <= 3 && Math.Abs(expected.B - actual.B) <= 3,
                "expected " + expected + " got " + actual);
        }
        #endregion

        [Fact]
        public void TestGridMap_testSHP_DrawsTheFilledPolygonsOfLonbpolcr()
        {
            string dir = NewFolder();
            // Path.Combine returns this path unchanged where it counts as rooted; elsewhere it
            // nests the path inside dir.
            string geofond = Path.Combine(dir, @"C:\temp\GRDS_LCR\geofond");
            Directory.CreateDirectory(geofond);
            // 1:150000 on 800 x 600 px at 120 ppi: 25.4 km wide around (-777500, -977500), 0.0315 px a metre
            WritePolygons(geofond, "lonbpolcr", new[] { Square(-780000, -980000, 5000), Square(-770000, -975000, 2000) }, 1, 2);

            string cwd = System.Environment.CurrentDirectory;
            try
            {
                // testSHP is found by name through reflection and run with dir as the current
                // directory, which finally restores even if the call throws.
                System.Environment.CurrentDirectory = dir;
                Type program = Type.GetType("testGridMap.Program, testGridMap", true);
                program.GetMethod("testSHP", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            finally { System.Environment.CurrentDirectory = cwd; }

            using (var bm = new Bitmap(Path.Combine(dir, @"c:\temp\shp.png")))
            {
                Color fill = Color.FromArgb(152, 255, 152);   // green at alpha 128 over white
                // Pixel (400, 300) is the view centre (−777500, −977500), the middle of the first
                // square. (668, 190) is 268 px right and 110 px up, about 8500 m east and 3490 m
                // north, inside the second square. (400, 200) lies 3175 m north, above the first
                // square and west of the second.
                AssertColor(fill, bm.GetPixel(400, 300));
                AssertColor(fill, bm.GetPixel(668, 190));
                AssertColor(Color.White, bm.GetPixel(400, 200));
                AssertColor(Color.White, bm.GetPixel(100, 500));
            }
        }

        [Fact]
        public void LabelLayer_DrawsTheTextAtItsPoint()
        {
            MemGridMap map = NewMap();
            var s = new Style();
            s.Components.Add("FontFamilyName", "Arial");
            s.Components.Add("FontSize", 10);
            s.Components.Add("FontStyle", FontStyle.Regular);
            s.Components.Add("GraphicsUnit", GraphicsUnit.Point);
            s.Components.Add("FontColor", Color.Black);
            // The label anchors at point (60, 60), which is pixel (60, 40).
            Ready(new LabelGridRenderer(map, s), map).RenderGeometry(new Label(60, 60, 0, "Ab"));

            Bitmap bm = map.Draw();
            var dark = new List<System.Drawing.Point>();
            // Any pixel with red below 128 counts as text; every one must lie within 40 px right
            // of and 25 px below the anchor.
            for (int x = 0; x < bm.Width; x++)
                for (int y = 0; y < bm.Height; y++)
                    if (bm.GetPixel(x, y).R < 128) dark.Add(new System.Drawing.Point(x, y));
            Assert.NotEmpty(dark);
            Assert.All(dark, p => Assert.True(p.X >= 60 && p.X < 100 && p.Y >= 40 && p.Y < 65, p.ToString()));
        }

        [Fact]
        public void LineAndPointLayers_DrawAlongTheLineAndAtThePoint()
        {
            MemGridMap map = NewMap();
            var ls = new Style();
            // The line colour is given as an ARGB int and the point colour as a Color; the test
            // expects both forms to draw.
            ls.Components.Add("Color", Color.Red.ToArgb());
            ls.Components.Add("LineWidth", 3);
            Ready(new LinearGridRenderer(map, ls), map)
                .RenderGeometry(new LineString { coordList = new CoordinateList(Dimension.dim2D, 20, 50, 300, 50) });
            var ps = new Style();
            ps.Components.Add("Color", Color.Blue);
            ps.Components.Add("PointSize", 6);
            // Point (100, 80) lands on pixel (100, 20); drawn at size 6, it does not reach pixel
            // (120, 20).
            Ready(new SimplePointGridRenderer(map, ps), map).RenderGeometry(new Point(100, 80, 0));

            Bitmap bm = map.Draw();
            AssertColor(Color.Red, bm.GetPixel(60, 50));
            AssertColor(Color.White, bm.GetPixel(60, 40));
            AssertColor(Color.Blue, bm.GetPixel(100, 20));
            AssertColor(Color.White, bm.GetPixel(120, 20));
        }

        // polygons in pixels (clip window -10..210, -10..110) and a pixel inside each
        [Theory]
        [InlineData(new double[] { -50, 20, 20, -50, 150, 90 }, 1, 1)]       // left to top, outside the corner
        [InlineData(new double[] { -50, -50, 300, 0, 100, 90 }, 100, 1)]     // left to right, above the view
        [InlineData(new double[] { 190, -50, 400, 200, 100, 50 }, 195, 5)]   // top to bottom, right of the view
        [InlineData(new double[] { -50, 20, 100, 20, 100, 90 }, 95, 25)]     // back into the view at a vertex
        [InlineData(new double[] { 100, 50, -50, -50, -50, 150 }, 3, 10)]    // down the left side, outside the view
        [InlineData(new double[] { 100, 50, -50, 450, 450, -50 }, 197, 97)]  // corner to opposite corner, past the third
        public void SurfaceClipping_FillsWhatLiesInTheView(double[] pixels, int x, int y)
        {
            MemGridMap map = NewMap();
            // Each polygon is drawn alone and only its sample pixel is checked. In the first case
            // the edge from (−50, 20) to (20, −50) lies on x + y = −30, outside the top-left
            // corner, so pixel (1, 1) is still inside the triangle.
            Ready(new SurfaceGridRenderer(map, SurfaceStyle(Color.Red)), map).RenderGeometry(PixelPolygon(pixels));
            AssertColor(Color.Red, map.Draw().GetPixel(x, y));
        }

        [Fact]
        public void DisplayTransform_FitsTheExtentWidth_NorthUp()
        {
            MemGridMap map = NewMap();
            // Scale read before any set (as GridGridRenderer reads it) is the denominator, and
            // the value it caches leaves the extent as it was.
            Assert.Equal(200 / (200 * 0.0254 / map.Resolution), map.Scale, 6);
            // Setting Height to its current value leaves the extent width at 200.
            map.Height = 100;
            Assert.Equal(200, map.ProjectionExtent.Width, 6);
            // 400 m over 200 px is 2 m per pixel, so the 100 px height covers 200 m, centred on y
            // 2050.
            map.ProjectionExtent = new BoundingBox(1000, 2000, 1400, 2100);   // grows to 1950..2150 to fit 2:1
            // The grown extent's top-left and bottom-right corners map to the view's corners.
            Assert.Equal(new System.Drawing.Point(0, 0), map.RenderTransform.ProjectionToMap(1000, 2150));
            Assert.Equal(new System.Drawing.Point(200, 100), map.RenderTransform.ProjectionToMap(1400, 1950));
        }

        [Fact]
        public void ShapefileLayer_ColourByCategory_EachFeatureItsColour()
        {
            string dir = NewFolder();
            // KOD values 11 and 12.5; the category keys below are doubles with the same values.
            WritePolygons(dir, "kat", new[] { Square(20, 20, 30), Square(120, 20, 30) }, 11, 12.5);
            MemGridMap map = NewMap();
            var byKod = new ColorByCategory { SourceAttributeName = "KOD" };
            byKod.Definitions.Add(11.0, Color.Red);
            byKod.Definitions.Add(12.5, Color.Blue);
            AddLayer(map, dir, "kat", new SurfaceGridRenderer(map, SurfaceStyle(byKod)));

            Bitmap bm = map.Draw();
            // The square centres (35, 35) and (135, 35) are pixels (35, 65) and (135, 65).
            AssertColor(Color.Red, bm.GetPixel(35, 65));
            AssertColor(Color.Blue, bm.GetPixel(135, 65));
            // the layer's reader is closed after drawing, so its files are free again
            using (File.Open(Path.Combine(dir, "kat.shp"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        [Fact]
        public void ShapefileLayer_NullShapeIsSkipped_WithoutTheMapRangeFilter()
        {
            string dir = NewFolder();
            // The first record is a null shape; a filled second square shows the reading went on
            // past it.
            WritePolygons(dir, "nul", new[] { null, Square(20, 20, 30) }, 1, 2);
            MemGridMap map = NewMap();
            map.ApplyMapRangeAsSpatialFilter = false;
            AddLayer(map, dir, "nul", new SurfaceGridRenderer(map, SurfaceStyle(Color.Red)));
            AssertColor(Color.Red, map.Draw().GetPixel(35, 65));
        }

        [Fact]
        public void ShapefileLayer_ColourByQuantities_BlendsByModel()
        {
            string dir = NewFolder();
            WritePolygons(dir, "kvant", new[] { Square(20, 20, 30), Square(120, 20, 30) }, 11, 12.5);
            MemGridMap map = NewMap();
            var q = new ColorByQuantities { SourceAttributeName = "KOD", LowValue = 10, HighValue = 15, LowColor = Color.Black, HighColor = Color.FromArgb(250, 0, 0) };
            AddLayer(map, dir, "kvant", new SurfaceGridRenderer(map, SurfaceStyle(q)));

            Bitmap bm = map.Draw();
            // Linear model: 11 is (11 − 10) / (15 − 10) = 0.2 of the way, and 0.2 × 250 = 50 red;
            // 12.5 is 0.5, giving 125.
            AssertColor(Color.FromArgb(50, 0, 0), bm.GetPixel(35, 65));
            AssertColor(Color.FromArgb(125, 0, 0), bm.GetPixel(135, 65));
            // GetComponentByValue follows the model change without a redraw. 11 gives 10 red under
            // Exponential. Over 0..100 up to 200 red, 10 gives 100 under Logarithmic. A value
            // above HighValue gives Transparent.
            q.QuantificationType = QuantificationModelType.Exponential;
            Assert.Equal(Color.FromArgb(10, 0, 0).ToArgb(), ((Color)q.GetComponentByValue(11)).ToArgb());
            q.LowValue = 0; q.HighValue = 100; q.HighColor = Color.FromArgb(200, 0, 0);
            q.QuantificationType = QuantificationModelType.Logarithmic;
            Assert.Equal(Color.FromArgb(100, 0, 0).ToArgb(), ((Color)q.GetComponentByValue(10)).ToArgb());
            Assert.Equal(Color.Transparent, q.GetComponentByValue(101));
        }

        [Fact]
        public void Legend_ALayerInsertedLaterDrawsOverTheEarlierOne()
        {
            string dir = NewFolder();
            WritePolygons(dir, "spodni", new[] { Square(20, 20, 60) }, 1);
            WritePolygons(dir, "horni", new[] { Square(40, 40, 20) }, 1);
            MemGridMap map = NewMap();
            AddLayer(map, dir, "spodni", new SurfaceGridRenderer(map, SurfaceStyle(Color.Red)));
            AddLayer(map, dir, "horni", new SurfaceGridRenderer(map, SurfaceStyle(Color.Blue)));

            // The layer inserted last comes first and draws on top. (50, 50) is inside the blue
            // 40..60 square. (25, 75), point (25, 25), is inside only the red 20..80 one.
            Assert.Equal("horni", map.Legend.DisplayOrder[0].Title);
            Bitmap bm = map.Draw();
            AssertColor(Color.Blue, bm.GetPixel(50, 50));
            AssertColor(Color.Red, bm.GetPixel(25, 75));
        }

        [Fact]
        public void Legend_ALayerInsertedAgainOrMovedIntoAGroupIsListedOnce()
        {
            string dir = NewFolder();
            WritePolygons(dir, "vrstva", new[] { Square(20, 20, 60) }, 1);
            MemGridMap map = NewMap();
            AddLayer(map, dir, "vrstva", new SurfaceGridRenderer(map, SurfaceStyle(Color.Red)));
            LegendNode layer = map.Legend.DisplayOrder[0];
            // Inserting a node already in the legend adds no second entry.
            map.Legend.InsertNode(layer);
            Assert.Single(map.Legend.DisplayOrder);
            var group = (LeafLegendNode)map.Legend.InsertNode(map.Legend.CreateLegendNode("skupina"));
            // Inserting into the group moves the layer: its parent becomes the group and it leaves
            // the root's ChildNodes, while DisplayOrder then holds two entries.
            group.InsertNode(layer);
            Assert.Same(group, layer.ParentNode());
            Assert.Equal(2, map.Legend.DisplayOrder.Count);
            Assert.DoesNotContain(layer, map.Legend.ChildNodes);
            // The moved layer still draws.
            AssertColor(Color.Red, map.Draw().GetPixel(50, 50));
        }
    }
}
