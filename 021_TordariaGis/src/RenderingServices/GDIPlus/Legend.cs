/*
 * A MapLegend built on a BitmapMap, which is passed straight to the MapLegend constructor.
 */
using System;
using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class Legend : MapLegend
    {
         public Legend(BitmapMap map) : base(map) {}
 
         public override void RenderData()
         {
             throw new System.NotImplementedException();
         }
    }
}
