/*
 * Defines five geometry categories with fixed values one to five.
 */
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.DataServices
{
    public enum DomainGeometryType
    {
        /// <summary>
        /// No member is zero, so a default value names none.
        /// </summary>
        Point = 1, Line = 2, Surface = 3, Label = 4, Mixed = 5
    }
}
