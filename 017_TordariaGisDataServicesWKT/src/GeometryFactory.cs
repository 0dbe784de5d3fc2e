/*
 * Converts between WKT text and geometry objects: a keyword table identifies the geometry type at
 * the start of the input, and a second table maps that type to a parser that runs
 * RegexGeometryParser and builds points, lines, polygons, their multi forms or a collection from
 * the parsed ranges. Writing goes the other way through a third table keyed by the exact runtime
 * type, each writer emitting the keyword, parentheses and comma-separated coordinate text from
 * CoordinateListConverter. All three tables are filled in the static constructor before any use.
 * Nested parts are handled by overloads that take an already parsed RegexGeometry and, on output,
 * a parent type that decides whether the keyword is written again.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.DataServices.WKT;
using Tordaria.Gis.DataServices.WKT.Support;

namespace Tordaria.Gis.DataServices.WKT
{
    /// <summary>
    /// Instances hold no state of their own; each public member forwards to the static tables, so
    /// one instance behaves like any other.
    /// </summary>
    public class GeometryFactory : IGeometryFactory
    {
        #region Fundamental "types"
        /// <summary>
        /// Keyword text for each WKT type, used both to write the leading name and, in
        /// getGeometryName, to recognise it at the start of the input.
        /// </summary>
        internal static Dictionary<WKTGeometryType, string> getWktName;
        #endregion
        #region Supported conversion delegates

        /// <summary>
        /// Parser for each WKT type, chosen by createGeometry once getGeometryName has identified
        /// the keyword.
        /// </summary>
        private static Dictionary<WKTGeometryType, CreateGeometryFn> storageToGeometry;
        /// <summary>
        /// Writer for each exact runtime type; a subclass of a registered type has no entry, so
        /// canSave returns false for it and saveGeometryBlob throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<Type, SaveGeometryFn> geometryToStorage;

        #endregion
        #region static constructor
        /// <summary>
        /// No keyword is a prefix of another (POINT vs MULTIPOINT, POLYGON vs MULTIPOLYGON differ
        /// from the first letter), so at most one entry can match in getGeometryName and insertion
        /// order does not change detection.
        /// </summary>
        static GeometryFactory()
        {
            getWktName = new Dictionary<WKTGeometryType, string>();

            getWktName.Add(WKTGeometryType.GeometryCollection, "GEOMETRYCOLLECTION");
            getWktName.Add(WKTGeometryType.Point, "POINT");
            getWktName.Add(WKTGeometryType.LineString, "LINESTRING");
            getWktName.Add(WKTGeometryType.Polygon, "POLYGON");
            getWktName.Add(WKTGeometryType.MultiPoint, "MULTIPOINT");
            getWktName.Add(WKTGeometryType.MultiLineString, "MULTILINESTRING");
            getWktName.Add(WKTGeometryType.MultiPolygon, "MULTIPOLYGON");

            storageToGeometry = new Dictionary<WKTGeometryType, CreateGeometryFn>();

            // These method groups bind to the ref string overloads because only those match
            // CreateGeometryFn; the RegexGeometry overloads serve nested parts.
            storageToGeometry.Add(WKTGeometryType.Point, ToPoint);
            storageToGeometry.Add(WKTGeometryType.LineString, ToLineString);
            storageToGeometry.Add(WKTGeometryType.Polygon, ToPolygon);
            storageToGeometry.Add(WKTGeometryType.GeometryCollection, ToGeometryCollection);
            storageToGeometry.Add(WKTGeometryType.MultiPoint, ToMultiPoint);
            storageToGeometry.Add(WKTGeometryType.MultiLineString, ToMultiLine);
            storageToGeometry.Add(WKTGeometryType.MultiPolygon, ToMultiPolygon);

            geometryToStorage = new Dictionary<Type, SaveGeometryFn>();

            geometryToStorage.Add(typeof(Point), PointToString);
            geometryToStorage.Add(typeof(LineString), LineStringToString);
            geometryToStorage.Add(typeof(Polygon), PolygonToString);
            geometryToStorage.Add(typeof(GeometryCollection), GeometryCollectionToString); // eucledan collection of geometries of any form
            geometryToStorage.Add(typeof(MultiPoint), MultiPointToString);
            // MultiLine and MultiArea are written under the MULTILINESTRING and MULTIPOLYGON
            // keywords.
            geometryToStorage.Add(typeof(MultiLine), MultiLineToString);
            geometryToStorage.Add(typeof(MultiArea), MultiPolygonToString);
        }
        #endregion
        #region WKT To Geometry concrete conversion function sets

        /// <summary>
        /// Parses the whole input as a single line and reads every parsed coordinate as 2D into one
        /// list.
        /// </summary>
        private static GeometryBase ToLineString(ref string inputStr, Type parentGeomType)
        {
            RegexGeometryParser regGeomParser = new RegexGeometryParser(WKTGeometryType.LineString);
            RegexGeometry rg = regGeomParser.ParseGeometry(ref inputStr);

            CoordinateList cl = CoordinateListConverter.ToCoordinateList(rg, Dimension.dim2D);

            LineString l = new LineString();
            l.coordList = cl;

            return l;
        }

        /// <summary>
        /// Builds a line from a range the caller has already parsed, as used for each member of a
        /// multiline or a collection.
        /// </summary>
        private static LineString ToLineString(RegexGeometry rg, WKTGeometryType parentGeomType)
        {
            CoordinateList cl = CoordinateListConverter.ToCoordinateList(rg, Dimension.dim2D);

            LineString l = new LineString();
            l.coordList = cl;

            return l;
        }

        /// <summary>
        /// Produces the keyword, then the coordinate text in one pair of parentheses, e.g.
        /// "LINESTRING(" + coordinates + ")".
        /// </summary>
        private static string LineStringToString(GeometryBase geometry)
        {
            LineString line = (LineString)geometry;

            StringWriter sw = new StringWriter();

            sw.Write(getWktName[WKTGeometryType.LineString]);
            sw.Write("(");

            sw.Write(CoordinateListConverter.ToString(line.coordList, Dimension.dim2D));

            sw.Write(")");

            return sw.ToString();
        }

        /// <summary>
        /// Each parsed range becomes one LineString, added in the order the parser yields them.
        /// </summary>
        private static GeometryBase ToMultiLine(ref string inputStr, Type parentGeomType)
        {
            RegexGeometryParser regGeomParser = new RegexGeometryParser(WKTGeometryType.MultiLineString);
            RegexGeometry rg = regGeomParser.ParseGeometry(ref inputStr);

            MultiLine l = new MultiLine();

            foreach (RegexGeometry actualRange in rg)
            {
                LineString cs = ToLineString(actualRange, WKTGeometryType.MultiLineString);
                l.Add(cs);
            }

            return l;
        }

        /// <summary>
        /// Each line gets its own parentheses and commas go only between lines, so two lines give
        /// "MULTILINESTRING((a),(b))" and an empty MultiLine gives "MULTILINESTRING()".
        /// </summary>
        private static string MultiLineToString(GeometryBase geometry)
        {
            MultiLine line = (MultiLine)geometry;

            StringWriter sw = new StringWriter();

            sw.Write(getWktName[WKTGeometryType.MultiLineString]);
            sw.Write("(");

            LineString l;
            string delim = "";

            foreach (GeometryBase g in line)
            {
                l = (LineString)g;
                sw.Write(delim);

                sw.Write("(");
                sw.Write(CoordinateListConverter.ToString(l.coordList, Dimension.dim2D));

                sw.Write(")");

                delim = ",";
            }

            sw.Write(")");

            return sw.ToString();
        }

        /// <summary>
        /// Each parsed range becomes one ring, added in parse order, so the first ring written in
        /// the text is the first ring of the polygon.
        /// </summary>
        private static GeometryBase ToPolygon(ref string inputStr, Type parentGeomType)
        {
            RegexGeometryParser regGeomParser = new RegexGeometryParser(WKTGeometryType.Polygon);
            RegexGeometry rg = regGeomParser.ParseGeometry(ref inputStr);

            Polygon p = new Polygon();

            foreach (RegexGeometry actualRange in rg)
            {
                LineRing lr = ToLineRing(actualRange, WKTGeometryType.Polygon);
                p.Add(lr);
            }

            return p;
        }

        /// <summary>
        /// Same ring-building loop as the ref string overload, but for a polygon already isolated
        /// inside a multipolygon or collection parse.
        /// </summary>
        private static Polygon ToPolygon(RegexGeometry rg, WKTGeometryType parentGeomType)
        {
            Polygon p = new Polygon();

            foreach (RegexGeometry actualRange in rg)
            {
                LineRing lr = ToLineRing(actualRange, WKTGeometryType.Polygon);
                p.Add(lr);
            }

            return p;
        }

        /// <summary>
        /// Top-level form: a two-ring polygon yields "POLYGON((ring1),(ring2))", each ring wrapped
        /// by LineRingToString.
        /// </summary>
        private static string PolygonToString(GeometryBase geometry)
        {
            Polygon poly = (Polygon)geometry;

            StringWriter sw = new StringWriter();

            sw.Write(getWktName[WKTGeometryType.Polygon]);
            sw.Write("(");

            LineRing lr;
            string delim = "";

            foreach (GeometryBase g in poly)
            {
                lr = (LineRing)g;
                sw.Write(delim);
                sw.Write(LineRingToString(lr, WKTGeometryType.Polygon));
                delim = ",";
            }

            sw.Write(")");

            return sw.ToString();
        }

        /// <summary>
        /// Inside a MultiPolygon or GeometryCollection parent the keyword is left out, so the
        /// nested polygon is only "((ring1),(ring2))"; any other parent gets the full POLYGON
        /// prefix.
        /// </summary>
        private static string PolygonToString(Polygon geometry, WKTGeometryType parentGeometryType)
        {
            Polygon poly = (Polygon)geometry;

            StringWriter sw = new StringWriter();
            if (parentGeometryType != WKTGeometryType.MultiPolygon &&
                    parentGeometryType != WKTGeometryType.GeometryCollection)
                sw.Write(getWktName[WKTGeometryType.Polygon]);

            sw.Write("(");

            LineRing lr;
            string delim = "";
            foreach (GeometryBase g in poly)
            {
                lr = (LineRing)g;
                sw.Write(delim);
                sw.Write(LineRingToString(lr, WKTGeometryType.Polygon));
                delim = ",";
            }

            sw.Write(")");

            return sw.ToString();
        }
        #endregion

        /// <summary>
        /// The parser signature takes the input by ref so RegexGeometryParser.ParseGeometry can
        /// receive it by ref; the writer signature takes the base type and each writer casts to its
        /// own concrete type.
        /// </summary>
        private delegate GeometryBase CreateGeometryFn(ref string inputStr, Type memberOf);
        private delegate string SaveGeometryFn(GeometryBase geometry);

        #region IGeometryFactory Member

        /// <summary>
        /// Both overloads cast the argument to string, so any other type throws
        /// InvalidCastException before parsing starts.
        /// </summary>
        public GeometryBase createGeometry(ref object vData)
        {
            string vDataStr = (string)vData;

            return createGeometry(ref vDataStr, null);
        }

        public GeometryBase createGeometry(object vData)
        {
            string vDataStr = (string)vData;

            return createGeometry(ref vDataStr, null);
        }

        public object saveGeometry(GeometryBase oGeom)
        {
            return saveGeometryBlob(oGeom);
        }

        /// <summary>
        /// The indexer throws when no writer is registered for the exact runtime type, and a null
        /// geometry throws at GetType; both land in the catch and yield false, while the ToString
        /// call only forces the lookup.
        /// </summary>
        public bool canSave(GeometryBase geometry)
        {
            try
            {
                geometryToStorage[geometry.GetType()].ToString();
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Detection must run first: the keyword decides which parser gets the input, and an
        /// unknown keyword ends in the ArgumentException from getGeometryName.
        /// </summary>
        private static GeometryBase createGeometry(ref string inputStr, Type parentGeomType)
        {
            WKTGeometryType type = getGeometryName(ref inputStr);

            return storageToGeometry[type](ref inputStr, parentGeomType);
        }

        /// <summary>
        /// Dispatches on the exact runtime type; an unregistered type throws KeyNotFoundException
        /// from the indexer.
        /// </summary>
        private static string saveGeometryBlob(GeometryBase geometry)
        {
            return geometryToStorage[geometry.GetType()](geometry);
        }

        /// <summary>
        /// The pattern is anchored at the start, allows leading whitespace, is case-sensitive and
        /// has no boundary after the name, so "point(1 2)" is rejected while "POINTX" is taken as a
        /// point; a new Regex is built per keyword on every call.
        /// </summary>
        private static WKTGeometryType getGeometryName(ref string inputStr)
        {
            string regExp;
            foreach (KeyValuePair<WKTGeometryType, string> pair in getWktName)
            {
                regExp = @"^(?<whitespace>\s*)(?<geometryname>" + pair.Value + @")";
                Regex regexpr = new Regex(regExp);

                if (regexpr.IsMatch(inputStr))
                    return pair.Key;
            }

            throw new ArgumentException("invalid input string, not a WKB text", "inputStr");
        }

        /// <summary>
        /// Each parsed range is one polygon, built with MultiPolygon as parent and added in parse
        /// order.
        /// </summary>
        private static GeometryBase ToMultiPolygon(ref string inputStr, Type parentGeomType)
        {
            RegexGeometryParser regGeomParser = new RegexGeometryParser(WKTGeometryType.MultiPolygon);
            RegexGeometry rg = regGeomParser.ParseGeometry(ref inputStr);

            MultiArea a = new MultiArea();

            foreach (RegexGeometry actualRange in rg)
            {
                Polygon p = ToPolygon(actualRange, WKTGeometryType.MultiPolygon);
                a.Add(p);
            }

            return a;
        }

        /// <summary>
        /// Each polygon supplies its own parentheses, and polygons are separated by commas.
        /// </summary>
        private static string MultiPolygonToString(GeometryBase geometry)
        {
            MultiArea area = (MultiArea)geometry;

            StringWriter sw = new StringWriter();

            sw.Write(getWktName[WKTGeometryType.MultiPolygon]);
            sw.Write("(");

            Polygon p;
            string delim = "";

            foreach (GeometryBase g in area)
            {
                p = (Polygon)g;

                sw.Write(delim);
                // Passing MultiPolygon as parent drops the inner keyword, giving e.g.
                // "MULTIPOLYGON(((a)),((b)))".
                sw.Write(PolygonToString(p, WKTGeometryType.MultiPolygon));
                delim = ",";
            }

            sw.Write(")");

            return sw.ToString();
        }

        private static GeometryBase ToMultiPoint(ref string inputStr, Type parentGeomType)
        {
            RegexGeometryParser regGeomParser = new RegexGeometryParser(WKTGeometryType.MultiPoint);
            RegexGeometry rg = regGeomParser.ParseGeometry(ref inputStr);

            MultiPoint l = new MultiPoint();

            Point p;

            // Each point takes two consecutive entries, so startIndex 0 and endIndex 5 give
            // (5-0+1)/2 = 3 points read at indexes 0, 2 and 4; an odd trailing entry is dropped by
            // the integer division.
            int l1 = (rg.endIndex - rg.startIndex + 1) / 2;
            int currIndex = rg.startIndex;

            // sudarom tasku geometrija i priskiriam jos rezi jas bendram geomtrijos konteineriui
            for (int i = 0; i < l1; i++)
            {
                p = ToPoint(rg, currIndex, WKTGeometryType.MultiPoint);
                l.Add(p);
                currIndex += 2;
            }

            return l;
        }

        private static string MultiPointToString(GeometryBase geometry)
        {
            MultiPoint collection = (MultiPoint)geometry;

            StringWriter sw = new StringWriter();

            sw.Write(getWktName[WKTGeometryType.MultiPoint]);
            sw.Write("(");

            Point l;

            string delim = "";

            foreach (GeometryBase g in collection)
            {
                l = (Point)g;

                sw.Write(delim);
                // Points are written without their own parentheses, giving "MULTIPOINT(x1 y1,x2
                // y2)"-style text, with commas only between points.
                sw.Write(CoordinateListConverter.ToString(l.Origin, Dimension.dim2D));

                delim = ",";
            }

            sw.Write(")");

            return sw.ToString();
        }

        /// <summary>
        /// Parses the whole input as a single point and stores all its 2D coordinates as the
        /// origin.
        /// </summary>
        private static GeometryBase ToPoint(ref string inputStr, Type parentGeomType)
        {
            RegexGeometryParser regGeomParser = new RegexGeometryParser(WKTGeometryType.Point);
            RegexGeometry rg = regGeomParser.ParseGeometry(ref inputStr);

            CoordinateList cl = CoordinateListConverter.ToCoordinateList(rg, Dimension.dim2D);

            Point p = new Point();
            p.Origin = cl;

            return p;
        }

        /// <summary>
        /// Reads exactly one 2D coordinate beginning at start, the form ToMultiPoint and
        /// ToGeometryCollection need for a single point.
        /// </summary>
        private static Point ToPoint(RegexGeometry rg, int start, WKTGeometryType parentGeomType)
        {
            Point p = new Point();
            CoordinateList cl = CoordinateListConverter.ToCoordinateList(rg, start, 1, Dimension.dim2D);
            p.Origin = cl;

            return p;
        }

        private static string PointToString(GeometryBase geometry)
        {
            Point point = (Point)geometry;

            StringWriter sw = new StringWriter();
            sw.Write(getWktName[WKTGeometryType.Point]);
            sw.Write("(");

            sw.Write(CoordinateListConverter.ToString(point.Origin, Dimension.dim2D));

            sw.Write(")");

            return sw.ToString();
        }

        /// <summary>
        /// A ring keeps the parsed coordinates as they are; nothing here checks that it closes.
        /// </summary>
        private static LineRing ToLineRing(RegexGeometry rg, WKTGeometryType parentGeomType)
        {
            CoordinateList cl = CoordinateListConverter.ToCoordinateList(rg, Dimension.dim2D);

            LineRing l = new LineRing();
            l.coordList = cl;

            return l;
        }

        /// <summary>
        /// Wraps the coordinate text in one pair of parentheses, the ring form shared by both
        /// PolygonToString overloads.
        /// </summary>
        internal static string LineRingToString(LineRing geom, WKTGeometryType parentGeometryType)
        {
            StringWriter sw = new StringWriter();

            sw.Write("(");

            sw.Write(CoordinateListConverter.ToString(geom.coordList, Dimension.dim2D));

            sw.Write(")");

            return sw.ToString();
        }

        private static GeometryBase ToGeometryCollection(ref string inputStr, Type parentGeomType)
        {
            RegexGeometryParser regGeomParser = new RegexGeometryParser(WKTGeometryType.GeometryCollection);
            RegexGeometry rg = regGeomParser.ParseGeometry(ref inputStr);

            GeometryCollection coll = new GeometryCollection();

            string geomName;
            GeometryBase geom = null;

            // One element is built for each geometry name the parser captured inside the
            // collection. Capture 0 is the outer GEOMETRYCOLLECTION keyword, so members start at 1.
            var members = rg.GetEnumerator();
            // The members enumerator advances once per pass, so the i-th captured name is paired
            // with the next parsed member in order.
            for (int i = 1; i < rg.parser.regexMatch.Groups["geometryname"].Captures.Count; i++)
            {
                geom = null;
                members.MoveNext();
                RegexGeometry member = members.Current;

                // Trim removes the whitespace captured before the name so getGeometryName sees it
                // at the start.
                geomName = rg.parser.regexMatch.Groups["geometryname"].Captures[i].ToString().Trim();

                // Only Point, LineString and Polygon members are built; any other recognised name
                // leaves geom null and reaches the exception below.
                if (getGeometryName(ref geomName) == WKTGeometryType.Point)
                    geom = ToPoint(member, member.startIndex, WKTGeometryType.GeometryCollection);

                if (getGeometryName(ref geomName) == WKTGeometryType.LineString)
                    geom = ToLineString(member, WKTGeometryType.GeometryCollection);

                if (getGeometryName(ref geomName) == WKTGeometryType.Polygon)
                    geom = ToPolygon(member, WKTGeometryType.GeometryCollection);

                if (geom == null)
                    throw new ArgumentException("invalid invalid invalid ;-)", "ble ble");

                coll.Add(geom);
            }

            return coll;
        }

        private static string GeometryCollectionToString(GeometryBase geometry)
        {
            GeometryCollection collection = (GeometryCollection)geometry;

            StringWriter sw = new StringWriter();

            sw.Write(getWktName[WKTGeometryType.GeometryCollection]);
            sw.Write("(");

            string delim = "";

            foreach (GeometryBase g in collection)
            {
                sw.Write(delim);
                // Each member goes through the full type dispatch, so it keeps its own keyword and
                // nested collections are written recursively, e.g.
                // "GEOMETRYCOLLECTION(POINT(a),LINESTRING(b))".
                sw.Write(saveGeometryBlob(g));

                delim = ",";
            }

            sw.Write(")");

            return sw.ToString();
        }
    }
}
