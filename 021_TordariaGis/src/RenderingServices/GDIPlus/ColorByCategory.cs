/*
 * Maps category values to colors for style components. GetComponentByValue looks the value up in
 * Definitions by the key's equality and returns Color.Transparent when no entry matches, so a
 * feature whose category has no definition is drawn invisibly rather than failing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Tordaria.Gis.DataServices.Metadata;
using Tordaria.Gis.RenderingServices.PlanarBase;


namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class ColorByCategory : SmartStyleComponent
    {
        protected Dictionary<object, Color> _definitions;


        public ColorByCategory()
        {
            _definitions = new Dictionary<object, Color>();
        }


        public Dictionary<object, Color> Definitions
        {
            get { return _definitions; }
            set { _definitions = value; }
        }


        public override object GetComponentByValue(object value)
        {
            // Dictionary.ContainsKey throws ArgumentNullException for a null key, so a null
            // attribute value does not reach the Transparent branch.
            if (this.Definitions.ContainsKey(value))
            {
                return _definitions[value];
            }
            else
            {
                return Color.Transparent;
            }
        }
    }
}
