/*
 * String-keyed dictionary of arbitrary objects, using the default case-sensitive ordinal key
 * comparison.
 */
using System;
using System.Collections.Generic;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    public class StyleComponents : System.Collections.Generic.Dictionary<String, Object>
    {
        public StyleComponents() : base() { }
    }

 } 
