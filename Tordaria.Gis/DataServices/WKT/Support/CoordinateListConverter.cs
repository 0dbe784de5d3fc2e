/*
 * Converts between CoordinateList and WKT coordinate text using en-US number formatting, so the
 * decimal separator is a period whatever the thread culture.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.DataServices.WKT.Support
{
    internal static class CoordinateListConverter
    {
        /// <summary>
        /// Writes X and Y of each coordinate joined by a space, with commas between coordinates:
        /// (1.5,2),(3,4) gives "1.5 2,3 4", and an empty list gives an empty string.
        /// </summary>
        internal static string ToString(CoordinateList Coords, Dimension dim)
        {
            String Retval = "";
            String Divider="";
            CultureInfo ci = new CultureInfo("en-US");

            foreach (ICoordinate Coord in Coords)
			{
			    // CoordianteList ovvero la lista delle coordinate	
                Retval += Divider + Coord.X.ToString(ci) + " " + Coord.Y.ToString(ci);
                Divider = ",";
			}

            return Retval;
        }

        internal static CoordinateList ToCoordinateList(
                        RegexGeometry rg,
                        int startPos, int lenght,
                        Dimension dim)
        {
            int numOfCoords = lenght;
            int cnt = startPos;


            CoordinateList cl = new CoordinateList(numOfCoords, dim);
            CaptureCollection cc = rg.parser.regexMatch.Groups[rg.groupName].Captures;

            CultureInfo ci = new CultureInfo("en-US");

            // Each coordinate consumes (int)dim consecutive captures, and Z is taken only for
            // dim3D; Double.Parse throws FormatException on text it cannot read.
            for (int i = 0; i < numOfCoords; ++i)
            {
                cl[i].X = Double.Parse(cc[cnt].Value,ci);
                cl[i].Y = Double.Parse(cc[cnt + 1].Value, ci);
                if (dim == Dimension.dim3D) cl[i].Z = Double.Parse(cc[cnt + 2].Value, ci);
                cnt += (int)dim;
            }

            return cl;
        }
        internal static CoordinateList ToCoordinateList(RegexGeometry rg,Dimension dim)
        {
            if (rg.nodeType != RegexGeometry.NodeType.Coordlist)
                throw new System.ArgumentException("invalid RegexGeometry nodeType", "rg");

            // Captures startIndex to endIndex are inclusive: start 4 and end 9 with (int)dim of 2
            // give 6 captures and 3 coordinates.
            int numOfCoords = (rg.endIndex - rg.startIndex+1) / (int)dim;
            int cnt = rg.startIndex;

            return ToCoordinateList(rg, cnt, numOfCoords, dim);

        }
    }
}
