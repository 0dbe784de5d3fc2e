/*
 * Holds the common angular units as static readonly AngularUnit fields, each built from one
 * numeric factor and a Metadata block with EPSG authority and codes 9101 to 9106. The factor is
 * the size of one unit in radians, as the degree, seconds and grad descriptions state. For
 * example, 90 degrees × 0.017453292519943295 ≈ 1.5708 rad. Radian is the only entry with factor 1.
 * Grad and Gon carry the same factor, pi/200, and differ only in name, alias and code (9105 and
 * 9106).
 */
using System.Windows;

namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// The fields are set before first use in textual order, but none refers to another, so
    /// reordering them changes no value. Degrees, Minutes and Seconds step down by 60 each time:
    /// 0.017453292519943295 / 60 = 0.0002908882086657216, and dividing that by 60 again gives
    /// 4.84813681109536E-06.
    /// </summary>
    public static class AngularUnits
    {
        /// <summary>
        /// Defines Degree per radian conversion factor.
        /// </summary>
        public static readonly AngularUnit Degrees = new AngularUnit(
            0.017453292519943295,
            new Metadata(
                name: "degree",
                authority: "EPSG",
                code: 9102,
                alias: "deg",
                description: "=pi/180 radians",
                formula: string.Empty));

        /// <summary>
        /// Defines minutes per radian conversion factor
        /// </summary>
        public static readonly AngularUnit Minutes = new AngularUnit(
            0.0002908882086657216,
            new Metadata(
                name: "minutes",
                authority: "EPSG",
                code: 9103,
                alias: "min",
                description: "=2.9089402642989491058587154036923E-4 radians",
                formula: string.Empty));

        /// <summary>
        /// Defines seconds per radian conversion factor.
        /// </summary>
        public static readonly AngularUnit Seconds = new AngularUnit(
                   4.84813681109536E-06,
                    new Metadata(
                        name: "seconds",
                        authority: "EPSG",
                        code: 9104,
                        alias: "sec",
                        description: " = 1 / 3600 / 180 * PI radians",
                        formula: string.Empty));

        /// <summary>
        /// Defines radians. Radians returns conversion factor of value one.
        /// </summary>
        public static readonly AngularUnit Radian = new AngularUnit(
                    1,
                    new Metadata(
                        name: "radian",
                        authority: "EPSG",
                        code: 9101,
                        alias: "rad",
                        description: "SI standard unit.",
                        formula: string.Empty));

        /// <summary>
        /// Defines grad per radian conversion factor
        /// </summary>
        public static readonly AngularUnit Grad = new AngularUnit(
            0.015707963267948967,
            new Metadata(
                name: "grad",
                authority: "EPSG",
                code: 9105,
                alias: "gr",
                description: "=pi/200 radians.",
                formula: string.Empty));

        /// <summary>
        /// Defines grads (gon) per radian conversion factor.
        /// </summary>
        public static readonly AngularUnit Gon = new AngularUnit(
            0.015707963267948967,
            new Metadata(
                name: "gon",
                authority: "EPSG",
                code: 9106,
                alias: "g",
                description: "=pi/200 radians.",
                formula: string.Empty));
    }
}
