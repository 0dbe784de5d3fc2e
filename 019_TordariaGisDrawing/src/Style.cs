/*
 * Declares the drawing contracts. Style is empty. IMap exposes a legend, extent, CRS,
 * transformation and a drawMap entry point. IRenderer draws this library's geometries or SQL
 * Server SqlGeometry and SqlGeography values using a settable Style, and reports the map it
 * belongs to.
 */
using System;
using Microsoft.SqlServer.Types;

namespace Tordaria.Gis.Drawing
{
    public class Style
    {
        public Style () 
        {

        }
    }

    public interface IMap
    {
        Legend legend
        {
            get;
            set;
        }

        Object extent
        {
            get;
            set;
        }

        Object crs
        {
            get;
            set;
        }
        
        Object map
        {
            get;
            set;
        }
        Object transformation
        {
            get;
            set;
        }

        Object drawMap();        
    }
    public interface IRenderer
    {
        void drawGeometry(Tordaria.Gis.Geometry.GeometryBase geometry);
            
        void drawGeometry(SqlGeometry geometry);        
               
        void drawGeometry(SqlGeography geometry);

        IMap map { get;}

        Style style
        {
            get;
            set;
        }
    }   

}
