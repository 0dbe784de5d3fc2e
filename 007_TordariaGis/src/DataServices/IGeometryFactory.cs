/*
 * Converts a stored value to a GeometryBase and back; CanSave tells whether a given geometry can
 * be saved.
 */
using System;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
namespace Tordaria.Gis.DataServices
{
   public interface IGeometryFactory
   {
      GeometryBase CreateGeometry(object vdata);
      Object SaveGeometry(GeometryBase geometry);
      bool CanSave(GeometryBase geometry);
   }
}
