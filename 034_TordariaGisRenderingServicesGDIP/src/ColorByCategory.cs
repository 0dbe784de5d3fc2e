/*
 * Maps category values to colors through a dictionary keyed by the value itself;
 * GetComponentByValue returns the stored Color, or Color.Transparent for an unknown key, so
 * unmatched categories draw invisibly.
 */
using System.Collections.Generic;
using System.Drawing;

using Tordaria.Gis.RenderingServices.PlanarBase;

namespace Tordaria.Gis.RenderingServices.GDIPlus
{
    public class ColorByCategory : SmartStyleComponent
    {
        protected Dictionary<object, Color> _definitions;

        public ColorByCategory()
        {
            this._definitions = new Dictionary<object, System.Drawing.Color>();
        }

        public Dictionary<object, Color> Definitions
        {
            get { return this._definitions; }
            set { this._definitions = value; }
        }

        public override object GetComponentByValue(object value)
        {
            // A null value throws from ContainsKey, because Dictionary rejects null keys.
            if (this.Definitions.ContainsKey(value))
                return this.Definitions[value];
            else
                return Color.Transparent;

        }
    }
}
