/*
 * Converts WKT text to geometry objects and geometry objects back to WKT. To read, GeometryFactory
 * finds the leading keyword and uses storageToGeometry to pick a reader. That reader builds a
 * RegexGeometryParser for the type, matches the text against its pattern, and turns the
 * RegexGeometry result into points, lines, rings, polygons, and their multi and collection forms
 * through CoordinateListConverter. To write, geometryToStorage picks a writer by the object's
 * exact runtime type, and each writer nests its members' text inside brackets. The parser's
 * patterns are built from GeometryFactory.getWktName, so reading that field makes
 * GeometryFactory's static constructor run first.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;

using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.Geometry;

using Tordaria.Gis.DataServices.WKT.Support;

namespace Tordaria.Gis.DataServices.WKT
{
    /// <summary>
    /// Provides the means to parser various geometric single and collection 
    /// types and provides the grouped results as <see cref="RegexGeometry"/>. 
    /// Is primarily used by the GeometryFactory but might also be used to 
    /// parse a WKT stream to check if it is valid. 
    /// </summary>
    public class RegexGeometryParser
    {

        /// <summary>
        /// Keyed by geometry type; filled once by the static constructor and only read after that.
        /// </summary>
        private static System.Collections.Generic.Dictionary<WKTGeometryType, string> getRegex;
        static RegexGeometryParser()
        {
            #region regex initialization
            getRegex = new System.Collections.Generic.Dictionary<WKTGeometryType, string>();
            
            // Exactly two numbers, each capture holding its own leading whitespace, with no comma
            // allowed between them. A number may carry a sign, omit the digits on one side of the
            // point, or add an exponent, as in -.5, 3. or 1e-3. A third number makes the closing
            // bracket fail, so only 2D points are read.
            var regex =
                @"(?<whitespace>\s*)" +
                @"(?<geometryname>" + GeometryFactory.getWktName[WKTGeometryType.Point] + @")" +
                @"(?<geometry>\s*\()" +
                @"(?<coordlist>(\s*|\s+)\-?(\d*\.?\d+|\d+\.?\d*)([eE][+-]?\d+)?){2}" +
                @"(?<geometry>\s*\))";
            getRegex.Add(WKTGeometryType.Point, regex);

            // Every number is its own coordlist capture; pairs are not grouped here and are formed
            // later by counting. The separator accepts whitespace, one comma with optional
            // whitespace, or nothing, so commas are optional and may even stand between the two
            // numbers of a pair.
            regex =
                @"(?<whitespace>\s*)" +
                @"(?<geometryname>" + GeometryFactory.getWktName[WKTGeometryType.LineString] + @")" +
                @"(?<geometry>\s*\()" +
                @"((?<separator>\s*|\s*\,{1}\s*|\s+)(?<coordlist>(\-?\d*\.?\d+|\d+\.?\d*)([eE][+-]?\d+)?))+" +
                @"(?<geometry>\s*\))";
            getRegex.Add(WKTGeometryType.LineString, regex);

            // Each ring is a bracketed number list. A ring's opening and closing brackets share
            // the name geometry1, and the outer brackets share geometry. Each name therefore
            // collects its brackets as captures in text order, and getStartByCapture and
            // getEndByCapture compare those positions with a coordinate's position.
            regex =
                @"(?<whitespace>\s*)" +
                @"(?<geometryname>" + GeometryFactory.getWktName[WKTGeometryType.Polygon] + @")" +
                @"(?<geometry>\s*\()" +
                @"((?<rseparator>\s*|\s*\,{1}\s*|\s+)(?<geometry1>\()((?<separator>\s*|\s*\,{1}\s*|\s+)(?<coordlist>(\-?\d*\.?\d+|\d+\.?\d*)([eE][+-]?\d+)?))+(?<geometry1>\s*\)))+" + 
                @"(?<geometry>\s*\))";
            getRegex.Add(WKTGeometryType.Polygon, regex);

            // The same flat number list as LINESTRING, with no brackets per point. MULTIPOINT(1 2,
            // 3 4) is read, MULTIPOINT((1 2),(3 4)) is not, and MultiPointToString writes the flat
            // form.
            regex =
                @"(?<whitespace>\s*)" +
                @"(?<geometryname>" + GeometryFactory.getWktName[WKTGeometryType.MultiPoint] + @")" +
                @"(?<geometry>\s*\({1})" +
                @"((?<separator>\s*|\s*\,{1}\s*|\s+)(?<coordlist>(\-?\d*\.?\d+|\d+\.?\d*)([eE][+-]?\d+)?))+" +
                @"(?<geometry>\s*\){1})";
            getRegex.Add(WKTGeometryType.MultiPoint, regex);

            // Same shape as the polygon pattern: each member line is a bracketed number list
            // marked by geometry1.
            regex =
                @"(?<whitespace>\s*)" +
                @"(?<geometryname>" + GeometryFactory.getWktName[WKTGeometryType.MultiLineString] + @")" +
                @"(?<geometry>\s*\()" +
                @"((?<sseparator>\s*|\s*\,{1}\s*|\s+)(?<geometry1>\()((?<separator>\s*|\s*\,{1}\s*|\s+)(?<coordlist>(\-?\d*\.?\d+|\d+\.?\d*)([eE][+-]?\d+)?))+(?<geometry1>\s*\)))+" +
                @"(?<geometry>\s*\))";
            getRegex.Add(WKTGeometryType.MultiLineString, regex);

            // Three bracket levels: geometry for the outer pair, geometry1 for each polygon and
            // geometry2 for each ring in it, as in MULTIPOLYGON(((0 0,1 0,1 1,0 0)),((5 5,6 5,6
            // 6,5 5))).
            regex =
                @"(?<whitespace>\s*)" +
                @"(?<geometryname>" + GeometryFactory.getWktName[WKTGeometryType.MultiPolygon] + @")" +
                @"(?<geometry>\s*\()" +
                @"((?<pseparator>\s*|\s*\,{1}\s*|\s+)(?<geometry1>\()((?<rseparator>\s*|\s*\,{1}\s*|\s+)(?<geometry2>\()((?<separator>\s*|\s*\,{1}\s*|\s+)(?<coordlist>(\-?\d*\.?\d+|\d+\.?\d*)([eE][+-]?\d+)?))+(?<geometry2>\s*\)))+(?<geometry1>\s*\)))+" +
                @"(?<geometry>\s*\))";
            getRegex.Add(WKTGeometryType.MultiPolygon, regex);

            // Members come from one repeated alternation: POINT or LINESTRING with a single
            // bracket level, or POLYGON with its rings under geometry2. Only these three keywords
            // are admitted as members. Each member keyword is added to geometryname after the
            // outer keyword, so capture 0 is GEOMETRYCOLLECTION and member names start at capture
            // 1. A member POINT here takes any count of numbers, unlike the standalone point
            // pattern.
            regex =
                @"(?<whitespace>\s*)" +
                @"(?<geometryname>" + GeometryFactory.getWktName[WKTGeometryType.GeometryCollection] + @")" +
                @"(?<geometry>\s*\()" +
                @"((?<gseparator>\s*|\s*\,{1}\s*|\s+)(?<geometryname>\s*" + GeometryFactory.getWktName[WKTGeometryType.Point] +
                    @"|\s*" + GeometryFactory.getWktName[WKTGeometryType.LineString] + @")(?<geometry1>\s*\()((?<separator>\s*|\s*\,{1}\s*|\s+)(?<coordlist>(\-?\d*\.?\d+|\d+\.?\d*)([eE][+-]?\d+)?))+(?<geometry1>\s*\))" +
                    @"|(?<gseparator>\s*|\s*\,{1}\s*|\s+)(?<geometryname>\s*" + GeometryFactory.getWktName[WKTGeometryType.Polygon] + @")(?<geometry1>\s*\()((?<rseparator>\s*|\s*\,{1}\s*|\s+)(?<geometry2>\()((?<separator>\s*|\s*\,{1}\s*|\s+)(?<coordlist>(\-?\d*\.?\d+|\d+\.?\d*)([eE][+-]?\d+)?))+(?<geometry2>\s*\)))+(?<geometry1>\s*\)))+" +
                @"(?<geometry>\s*\))";
            getRegex.Add(WKTGeometryType.GeometryCollection, regex);
            #endregion
        }

        /// <summary>
        /// Initializes the regular expression for the parser to match 
        /// the geometry given in <paramref name="geomType"/>.
        /// </summary>
        /// <param name="geomType">Defines which regular expression 
        /// to use for matching</param>
        public RegexGeometryParser(WKTGeometryType geomType)
        {
            // A type with no pattern throws KeyNotFoundException here; each instance compiles its
            // own Regex from the shared pattern string.
            string reg = getRegex[geomType];
            r = new System.Text.RegularExpressions.Regex(reg);
        }

        /// <summary>
        /// Per-group cursor into the current match's capture lists, shared by getStartByCapture and
        /// getEndByCapture so that lookups resume where the last one stopped. ParseGeometry creates
        /// it, so both lookup methods need a parse first.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> _GroupPositions;

        // the regex instance
        Regex r;
        // the match result
        Match m;

        /// <summary>
        /// The match is not anchored: it is the first place in the text where the pattern succeeds,
        /// and text after the matched geometry is not examined.
        /// </summary>
        public RegexGeometry ParseGeometry(ref string inputStr)
        {

            // reset match results
            m = r.Match(inputStr);

            // A failed Match has length 0, which is how text the pattern rejects is turned into
            // ArgumentException.
            if (m.Length < 1)
                throw new System.ArgumentException("invalid input string for wkt", "inputStr");

            // num coordinates is even - geometry is valid
            if (m.Groups["coordinates"].Captures.Count % 2 != 0)
                throw new System.ArgumentException("invalid input string for wkt", "inputStr");

            // Cursors must start at zero for the new match; positions left from an earlier parse
            // would skip captures.
            _GroupPositions = new System.Collections.Generic.Dictionary<string, int>();

            // The result keeps a reference to this parser, reachable as parser, so the parser's
            // match and cursors stay in use while the result is read.
            RegexGeometry ret = new RegexGeometry(this);
            return ret;
        }

        /// <summary>
        /// Provides access to the regular expression <see cref="Match"/> 
        /// result. 
        /// </summary>
        public System.Text.RegularExpressions.Match regexMatch { get { return m; } }

        /// <summary>
        /// Get the group index which contains the Capture c, so we find the 
        /// some bracket grouping position for example.
        /// </summary>
        /// <param name="GroupName">The name of the group to check.</param>
        /// <param name="c">The capture to match.</param>
        /// <returns>The index of the first capture in the group that starts
        /// after the capture c, or the number of captures if there is none.</returns>
        public int getStartByCapture(string GroupName, System.Text.RegularExpressions.Capture c)
        {
            int start;
            try
            {
                // A missing key throws KeyNotFoundException, and the catch turns that into a new
                // cursor at 0 for this group.
                start = _GroupPositions[GroupName];
            }
            catch
            {
                _GroupPositions.Add(GroupName, 0);
                start = 0;
            }

            System.Text.RegularExpressions.CaptureCollection a = m.Groups[GroupName].Captures;
            // start new at beginning (faster than MatchCollection.NextMatch())
            int i;
            // Scans forward from the cursor to the first capture that starts after c. With
            // captures at 5, 12 and 20 and c at 10 it returns 1; a following call with c at 15
            // resumes at 1 and returns 2. The scan never moves back, so a c lying before the
            // cursor's capture returns the cursor unchanged; if no capture starts after c, the
            // result is the capture count.
            for (i = start; i < a.Count; i++)
            {
                if (c.Index < a[i].Index)
                    break;
            }
            // Saving the position lets the next call for this group go on from here instead of
            // rescanning from the start.
            _GroupPositions[GroupName] = i;
            return i;
        }
        /// <summary>
        /// Get the group index which contains the Capture c, so we find the 
        /// some bracket grouping position for example.
        /// </summary>
        /// <param name="GroupName">The name of the group to check.</param>
        /// <param name="c">The capture to match.</param>
        /// <returns>The index of the last capture in the group that starts
        /// at or before the capture c.</returns>
        public int getEndByCapture(string GroupName, System.Text.RegularExpressions.Capture c)
        {
            int start;
            try
            {
                // Both lookup methods share this table, so calls for one group name must follow
                // text order across both methods.
                start = _GroupPositions[GroupName];
            }
            catch
            {
                _GroupPositions.Add(GroupName, 0);
                start = 0;
            }

            System.Text.RegularExpressions.CaptureCollection a = m.Groups[GroupName].Captures;

            // start new at beginning (faster than MatchCollection.NextMatch())
            int i;
            // Same forward scan, then a step back, so the result is the last capture starting at
            // or before c. With captures at 5, 12 and 20 and c at 12, the loop stops at 2 and 1 is
            // returned. If the first capture scanned already starts after c, the result is one
            // less than the cursor, which is -1 on a fresh cursor.
            for (i = start; i < a.Count; i++)
            {
                if (c.Index < a[i].Index)
                    break;
            }
            i--;
            // The stepped-back index becomes the shared cursor, so a following getStartByCapture
            // on the same group starts its scan at this capture.
            _GroupPositions[GroupName] = i;
            return i;
        }
    }

    /// <summary>
    /// Creates a geometry for output in geometry column.
    /// </summary>
    public class GeometryFactory : IGeometryFactory
    {    
        /// <summary>
        /// Upper-case WKT keyword per type; used to write keywords, to build the parser patterns,
        /// and to detect the keyword in _getGeometryName.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<WKTGeometryType, string> getWktName;

        // geometry factory member functions
        private delegate GeometryBase CreateGeometryFn(ref string inputStr, System.Type memberOf);
        /// <summary>
        /// Readers are keyed by the type of the detected keyword, and writers by the geometry's
        /// exact runtime type, in the two tables below.
        /// </summary>
        private delegate string SaveGeometryFn(GeometryBase geometry);

        // map CreateGeometryFn to the WKB type
        private static System.Collections.Generic.Dictionary<WKTGeometryType, CreateGeometryFn> storageToGeometry; private static Dictionary<System.Type, SaveGeometryFn> geometryToStorage;

        // serializing from WKT to Geometry
        private static GeometryBase ToMultiPolygon(ref string inputStr, System.Type parentGeomType)
        {
            // Each item from enumerating the parse result becomes one polygon, and ToPolygon turns
            // that item's own items into its rings.
            RegexGeometryParser r = new RegexGeometryParser(WKTGeometryType.MultiPolygon);
            RegexGeometry g = r.ParseGeometry(ref inputStr);

            MultiArea mg = new MultiArea();
            Polygon p;
            foreach (RegexGeometry item in g)
            {
                p = ToPolygon(item, WKTGeometryType.MultiPolygon);
                mg.Add(p);
            }
            return mg;
        }
        /// <summary>
        /// Polygons go through the PolygonToString overload without the keyword, so two single-ring
        /// polygons give MULTIPOLYGON(((c)),((c))), where c is a coordinate list: the three bracket
        /// levels the MultiPolygon pattern expects.
        /// </summary>
        private static string MultiPolygonToString(GeometryBase geometry)
        {
            string separator = "";

            MultiArea mg = (MultiArea)geometry;
            System.IO.StringWriter result = new System.IO.StringWriter();

            result.Write(getWktName[WKTGeometryType.MultiPolygon]);
            result.Write("(");
            Polygon p;
            foreach (var item in mg)
            {
                p = (Polygon)item;
                result.Write(separator);
                result.Write(PolygonToString(p, WKTGeometryType.MultiPolygon));
                separator = ",";
            }
            result.Write(")");
            return result.ToString();
        }


        /// <summary>
        /// Each item of the parse result is read as one line string.
        /// </summary>
        private static GeometryBase ToMultiLine(ref string inputStr, System.Type parentGeomType)
        {
            RegexGeometryParser r = new RegexGeometryParser(WKTGeometryType.MultiLineString);
            RegexGeometry g = r.ParseGeometry(ref inputStr);

            MultiLine mg = new MultiLine();
            LineString l;
            foreach (RegexGeometry item in g)
            {
                l = ToLineString(item, WKTGeometryType.MultiLineString);
                mg.Add(l);
            }
            return mg;
        }
        /// <summary>
        /// Members get no LINESTRING keyword, which matches the bracket-only members of the
        /// MultiLineString pattern.
        /// </summary>
        private static string MultiLineToString(GeometryBase geometry)
        {
            MultiLine mg = (MultiLine)geometry;
            System.IO.StringWriter result = new System.IO.StringWriter();

            result.Write(getWktName[WKTGeometryType.MultiLineString]);
            result.Write("(");
            LineString l;
            string separator = "";
            foreach (var item in mg)
            {
                l = (LineString)item;
                // The comma is written before the opening bracket of the next member, which
                // produces "((a),(b))".
                result.Write(separator);
                result.Write("(");
                result.Write(CoordinateListConverter.ToString(l.coordList, Dimension.dim2D));
                result.Write(")");

                separator = ",";
            }
            result.Write(")");
            return result.ToString();
        }


        /// <summary>
        /// The whole parse result becomes one coordinate list set as the origin; the pattern has
        /// already limited it to two numbers.
        /// </summary>
        private static GeometryBase ToPoint(ref string inputStr, System.Type parentGeomType)
        {
            RegexGeometryParser r = new RegexGeometryParser(WKTGeometryType.Point);
            RegexGeometry g = r.ParseGeometry(ref inputStr);

            CoordinateList c = CoordinateListConverter.ToCoordinateList(g, Dimension.dim2D);
            Point o = new Point();
            o.Origin = c;
            return o;
        }
        /// <summary>
        /// Reads from the capture at index start, passing 1 to the converter, so a caller can pick
        /// one point out of a longer number list; ToMultiPoint moves start on by two for each
        /// point.
        /// </summary>
        private static Point ToPoint(RegexGeometry rg, int start, WKTGeometryType parentGeomType)
        {
            Point o = new Point();
            CoordinateList c = CoordinateListConverter.ToCoordinateList(rg, start, 1, Dimension.dim2D);
            o.Origin = c;
            return o;
        }
        /// <summary>
        /// Writes the keyword right before the bracket, as POINT(c); the patterns allow optional
        /// whitespace there, so the text reads back.
        /// </summary>
        private static string PointToString(GeometryBase geometry)
        {
            Point p = (Point)geometry;
            System.IO.StringWriter result = new System.IO.StringWriter();
            result.Write(getWktName[WKTGeometryType.Point]);
            result.Write("(");
            result.Write(CoordinateListConverter.ToString(p.Origin, Dimension.dim2D));
            result.Write(")");
            return result.ToString();
        }


        private static GeometryBase ToLineString(ref string inputStr, System.Type parentGeomType)
        {
            RegexGeometryParser r = new RegexGeometryParser(WKTGeometryType.LineString);
            RegexGeometry g = r.ParseGeometry(ref inputStr);

            CoordinateList c = CoordinateListConverter.ToCoordinateList(g, Dimension.dim2D);
            LineString o = new LineString();
            o.coordList = c;
            return o;
        }
        /// <summary>
        /// Used for parts already isolated by a parent's parse result: multi-line members and
        /// collection members.
        /// </summary>
        private static LineString ToLineString(RegexGeometry rg, WKTGeometryType parentGeomType)
        {
            CoordinateList c = CoordinateListConverter.ToCoordinateList(rg, Dimension.dim2D);
            LineString o = new LineString();
            o.coordList = c;
            return o;
        }
        private static string LineStringToString(GeometryBase geometry)
        {
            LineString l = (LineString)geometry;
            System.IO.StringWriter result = new System.IO.StringWriter();

            result.Write(getWktName[WKTGeometryType.LineString]);
            result.Write("(");
            result.Write(CoordinateListConverter.ToString(l.coordList, Dimension.dim2D));
            result.Write(")");
            return result.ToString();
        }

        /// <summary>
        /// Builds one ring from one parse item; both polygon readers call it once for each ring.
        /// </summary>
        private static LineRing ToLineRing(RegexGeometry rg, WKTGeometryType parentGeomType)
        {
            CoordinateList c = CoordinateListConverter.ToCoordinateList(rg, Dimension.dim2D);
            LineRing o = new LineRing();
            o.coordList = c;
            return o;
        }
        /// <summary>
        /// Writes only (c), without a keyword, for use inside a polygon's brackets.
        /// </summary>
        internal static string LineRingToString(LineRing geom, WKTGeometryType parentGeometryType)
        {
            System.IO.StringWriter result = new System.IO.StringWriter();
            result.Write("(");
            result.Write(CoordinateListConverter.ToString(geom.coordList, Dimension.dim2D));
            result.Write(")");
            return result.ToString();
        }


        /// <summary>
        /// Builds one member per geometryname capture, starting at capture 1.
        /// </summary>
        private static GeometryBase ToGeometryCollection(ref string inputStr, System.Type parentGeomType)
        {
            RegexGeometryParser r = new RegexGeometryParser(WKTGeometryType.GeometryCollection);
            RegexGeometry g = r.ParseGeometry(ref inputStr);

            GeometryCollection geomReturn = new GeometryCollection();
            string name;
            GeometryBase x = null;

            // Capture 0 is the outer GEOMETRYCOLLECTION keyword, so members start at capture 1.
            var members = g.GetEnumerator();
            // The member enumerator moves once per member name, so the k-th name capture after the
            // first is paired with the k-th item of the parse result. For
            // GEOMETRYCOLLECTION(POINT(1 2),LINESTRING(0 0,1 1)) there are three name captures, so
            // the loop runs for i = 1 and 2.
            for (int i = 1; i < g.parser.regexMatch.Groups["geometryname"].Captures.Count; i++)
            {
                x = null;
                members.MoveNext();
                RegexGeometry member = members.Current;
                // The capture includes any whitespace the pattern allows before a member keyword;
                // trimming lets the anchored check in _getGeometryName match.
                name = g.parser.regexMatch.Groups["geometryname"].Captures[i].ToString().Trim();
                // simple geom
                if (_getGeometryName(ref name) == WKTGeometryType.Point)
                    x = ToPoint(member, member.startIndex, WKTGeometryType.GeometryCollection);
                // Each test repeats the keyword detection; a name that matches no keyword has
                // already thrown ArgumentException from the first call.
                if (_getGeometryName(ref name) == WKTGeometryType.LineString)
                    x = ToLineString(member, WKTGeometryType.GeometryCollection);
                if (_getGeometryName(ref name) == WKTGeometryType.Polygon)
                    x = ToPolygon(member, WKTGeometryType.GeometryCollection);
                if (x == null)
                    throw new System.ArgumentException("invalid invalid invalid ;-)", "ble ble");

                geomReturn.Add(x);
            }
            return geomReturn;
        }
        private static string GeometryCollectionToString(GeometryBase geometry)
        {
            // Each member is written by the writer registered for its own type.
            GeometryCollection gc = (GeometryCollection)geometry;
            System.IO.StringWriter result = new System.IO.StringWriter();
            string separator = "";

            result.Write(getWktName[WKTGeometryType.GeometryCollection]);
            result.Write("(");
            foreach (var item in gc)
            {
                result.Write(separator);
                // Goes through the full writer table, so members keep their keywords, as in
                // GEOMETRYCOLLECTION(POINT(c),POLYGON((c))). A member whose type has no writer
                // throws KeyNotFoundException, and the collection pattern reads back only POINT,
                // LINESTRING and POLYGON members.
                result.Write(_saveGeometryBlob(item));
                separator = ",";
            }
            result.Write(")");
            return result.ToString();
        }


        /// <summary>
        /// Each item of the parse result becomes one ring, in the order enumeration yields them.
        /// </summary>
        private static GeometryBase ToPolygon(ref string inputStr, System.Type parentGeomType)
        {
            RegexGeometryParser r = new RegexGeometryParser(WKTGeometryType.Polygon);
            RegexGeometry g = r.ParseGeometry(ref inputStr);

            Polygon p = new Polygon();
            LineRing l;
            foreach (RegexGeometry item in g)
            {
                l = ToLineRing(item, WKTGeometryType.Polygon);
                p.Add(l);
            }
            return p;
        }
        /// <summary>
        /// For a polygon already isolated by a parent's parse result: a MultiPolygon item or a
        /// collection member.
        /// </summary>
        private static Polygon ToPolygon(RegexGeometry rg, WKTGeometryType parentGeomType)
        {
            Polygon p = new Polygon();
            LineRing l;
            foreach (RegexGeometry item in rg)
            {
                l = ToLineRing(item, WKTGeometryType.Polygon);
                p.Add(l);
            }
            return p;
        }
        /// <summary>
        /// Standalone form with the keyword: one ring gives POLYGON((c)), two give
        /// POLYGON((c),(c)).
        /// </summary>
        private static string PolygonToString(GeometryBase geometry)
        {
            string separator = "";

            Polygon p = (Polygon)geometry;
            System.IO.StringWriter result = new System.IO.StringWriter();

            result.Write(getWktName[WKTGeometryType.Polygon]);
            result.Write("(");
            LineRing l;
            foreach (var item in p)
            {
                l = (LineRing)item;
                result.Write(separator);
                result.Write(LineRingToString(l, WKTGeometryType.Polygon));
                separator = ",";
            }
            result.Write(")");
            return result.ToString();
        }
        private static string PolygonToString(Polygon geometry, WKTGeometryType parentGeometryType)
        {
            string separator = "";

            Polygon p = geometry;
            System.IO.StringWriter result = new System.IO.StringWriter();
            LineRing l;

            // Parents MultiPolygon and GeometryCollection get the bare ((c)) form; any other
            // parent type gets POLYGON((c)).
            if (parentGeometryType != WKTGeometryType.MultiPolygon &&
                    parentGeometryType != WKTGeometryType.GeometryCollection)
                result.Write(getWktName[WKTGeometryType.Polygon]);

            result.Write("(");
            foreach (var item in p)
            {
                l = (LineRing)item;
                result.Write(separator);
                result.Write(LineRingToString(l, WKTGeometryType.Polygon));
                separator = ",";
            }
            result.Write(")");
            return result.ToString();
        }


        private static GeometryBase ToMultiPoint(ref string inputStr, System.Type parentGeomType)
        {
            RegexGeometryParser r = new RegexGeometryParser(WKTGeometryType.MultiPoint);
            RegexGeometry g = r.ParseGeometry(ref inputStr);

            MultiPoint mg = new MultiPoint();
            Point p;
            // Points are taken two numbers at a time. If startIndex is 0 and endIndex is 5, count
            // is (5 - 0 + 1) / 2 = 3, and the points start at indices 0, 2 and 4. With an odd
            // number of captures, integer division drops the last one.
            int count = (g.endIndex - g.startIndex + 1) / 2;
            int startIndex = g.startIndex;
            for (int i = 0; i < count; i++)
            {
                p = ToPoint(g, startIndex, WKTGeometryType.MultiPoint);
                mg.Add(p);
                startIndex += 2;
            }
            return mg;
        }
        /// <summary>
        /// Writes each point's coordinates without brackets, separated by commas, as
        /// MULTIPOINT(c,c): the flat form the MultiPoint pattern reads.
        /// </summary>
        private static string MultiPointToString(GeometryBase geometry)
        {
            MultiPoint mp = (MultiPoint)geometry;
            System.IO.StringWriter result = new System.IO.StringWriter();

            result.Write(getWktName[WKTGeometryType.MultiPoint]);
            result.Write("(");
            Point p;
            string separator = "";
            foreach (var item in mp)
            {
                p = (Point)item;
                result.Write(separator);
                result.Write(CoordinateListConverter.ToString(p.Origin, Dimension.dim2D));
                separator = ",";
            }
            result.Write(")");
            return result.ToString();
        }


        // get the serizing mapping for enum WKB_Geometry
        static GeometryFactory()
        {

            // Keywords are upper case, and Regex matching is case sensitive by default, so input
            // must use the same case.
            getWktName = new Dictionary<WKTGeometryType, string>();
            getWktName.Add(WKTGeometryType.GeometryCollection, "GEOMETRYCOLLECTION");
            getWktName.Add(WKTGeometryType.Point, "POINT");
            getWktName.Add(WKTGeometryType.LineString, "LINESTRING");
            getWktName.Add(WKTGeometryType.Polygon, "POLYGON");
            getWktName.Add(WKTGeometryType.MultiPoint, "MULTIPOINT");
            getWktName.Add(WKTGeometryType.MultiLineString, "MULTILINESTRING");
            getWktName.Add(WKTGeometryType.MultiPolygon, "MULTIPOLYGON");

            // Each reader is registered as a method group. For ToPoint, ToLineString and
            // ToPolygon, the overload taking (ref string, Type) is chosen because only it fits
            // CreateGeometryFn.
            storageToGeometry = new Dictionary<WKTGeometryType, CreateGeometryFn>();
            storageToGeometry.Add(WKTGeometryType.Point, ToPoint);
            storageToGeometry.Add(WKTGeometryType.LineString, ToLineString);
            storageToGeometry.Add(WKTGeometryType.Polygon, ToPolygon);
            storageToGeometry.Add(WKTGeometryType.GeometryCollection, ToGeometryCollection);
            storageToGeometry.Add(WKTGeometryType.MultiPoint, ToMultiPoint);
            storageToGeometry.Add(WKTGeometryType.MultiLineString, ToMultiLine);
            storageToGeometry.Add(WKTGeometryType.MultiPolygon, ToMultiPolygon);

            // Keys are exact runtime types, so a subclass, or any type not listed such as
            // LineRing, has no writer.
            geometryToStorage = new Dictionary<System.Type, SaveGeometryFn>();
            geometryToStorage.Add(typeof(Point), PointToString);
            geometryToStorage.Add(typeof(LineString), LineStringToString);
            geometryToStorage.Add(typeof(Polygon), PolygonToString);
            geometryToStorage.Add(typeof(GeometryCollection), GeometryCollectionToString);
            geometryToStorage.Add(typeof(MultiPoint), MultiPointToString);
            geometryToStorage.Add(typeof(MultiLine), MultiLineToString);
            geometryToStorage.Add(typeof(MultiArea), MultiPolygonToString);
      }
        /// <summary>
        /// Create a geometry from a storage WKT. Returns <see cref="Tordaria.Gis.Geometry.GeometryBase"/>
        /// which implements all geometry types.
        /// </summary>
        /// <param name="vData">The result object passed as reference.</param>
        public GeometryBase createGeometry(ref object vData)
        {
            // vData must hold a string or the cast throws InvalidCastException; parsing works on a
            // local copy, so vData itself is never reassigned.
            string output = (string)vData;
            return _createGeometry(ref output, null);
        }
        /// <summary>
        /// Creates a geometry from a storage WKT. Returns <see cref="Tordaria.Gis.Geometry.GeometryBase"/>
        /// which implements all geometry types.
        /// </summary>
        /// <param name="vData">The result object.</param>
        public GeometryBase createGeometry(object vData)
        {
            string output = (string)vData;
            return _createGeometry(ref output, null);
        }

        /// <summary>
        /// Creates a storage object for the storage type from the current geometry.
        /// </summary>
        /// <param name="oGeom">The geometry object to transfom to a WKT.</param>
        public object saveGeometry(GeometryBase oGeom)
        {
            // Returns the WKT string; a type with no writer throws KeyNotFoundException, and
            // callers can test for that first with canSave.
            return _saveGeometryBlob(oGeom);
        }

        /// <summary>
        /// Determines if the given geometry to serialize to WKT is 
        /// supported geometry type. 
        /// </summary>
        public bool canSave(GeometryBase geometry)
        {
            // Probes the writer table with the same exact-type lookup saveGeometry uses; any
            // exception, including one from a null geometry, yields false.
            try
            {
                SaveGeometryFn create = geometryToStorage[geometry.GetType()];
            }
            catch
            {
                return false;
            }
            return true;
        }

        // deserializing from WKT to Geometry
        private static GeometryBase _createGeometry(ref string inputStr, System.Type parentGeomType)
        {
            // The keyword only chooses the reader; that reader then matches the text again with
            // its own full pattern.
            WKTGeometryType name = _getGeometryName(ref inputStr);
            return storageToGeometry[name](ref inputStr, parentGeomType);
        }

        // serialize Geometry to WKT
        private static string _saveGeometryBlob(GeometryBase geometry)
        {
            return geometryToStorage[geometry.GetType()](geometry);
        }

        // parse for WKTGeometrytype name
        private static WKTGeometryType _getGeometryName(ref string inputStr)
        {
            string regex;
            // find the geometry name in the first characters
            foreach (System.Collections.Generic.KeyValuePair<WKTGeometryType, string> item in getWktName)
            {
                // The ^ anchor makes the keyword lead the string, so leading whitespace is
                // rejected here even though the patterns allow it. No keyword is a prefix of
                // another, so at most one matches and the dictionary's order does not change the
                // result: MULTIPOINT(1 2) fails POINT at the M and matches MULTIPOINT.
                regex = @"(?<geometryname>^[w]*" + item.Value + @")";
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex);
                if (r.IsMatch(inputStr))
                    return item.Key;
            }
            // Raised for input that starts with no known keyword, including keywords in lower
            // case.
            throw new System.ArgumentException("invalid input string, not a WKB text", "inputStr");
        }
    }
}
