using System.Collections.Generic;

namespace Tordaria.Gis.RenderingServices.PlanarBase
{
    /// <summary>
    /// visual attributes descrbes visual appearance of map object as color, size and so on
 /// it is possible to tie some atributes value with visual attributes in rendering style through tragets and values
    /// </summary>
    public class VisualAttributes : System.Collections.Generic.List<string>
    {
        /// <summary>
        /// Plain list of attribute names.
        /// </summary>
        public VisualAttributes() : base() { }
    }
}
