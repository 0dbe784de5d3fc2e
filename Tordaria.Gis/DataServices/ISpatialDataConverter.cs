/*
 * Declares a byte order enum and two geometry contracts: IGeometryConverter pulls a GeometryBase
 * out of a data item by geometry field id, and IGeometryFactory creates geometries, saves them and
 * reports whether one can be saved.
 */
using System;
using Tordaria.Gis.Geometry;

namespace Tordaria.Gis.DataServices
{
    #region Enumerators
    public enum DataEndian : int
    {
        LittleIndian = 0,
        BigIndian = 1
    }
    #endregion Enumerators

    #region Interfaces
    public interface IGeometryConverter
    {
        GeometryBase getGeometry(Object dataItem, string idOfGeometryField);
    }

    public interface IGeometryFactory
    {
        GeometryBase createGeometry(object vdata);
        object saveGeometry(GeometryBase geometry);
        bool canSave(GeometryBase geometry);
    }
    #endregion Interfaces
}
