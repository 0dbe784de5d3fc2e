namespace Tordaria.Gis.Drawing.GDIPlus
{
    using System.Collections.Generic;
    using System.Drawing;

    using Tordaria.Gis.RenderingServices.PlanarBase;

    /// <summary>
    /// Smart Style component to color values by category
    /// </summary>
    public class ColorByCategory : SmartStyleComponent
    {
        /// <summary>
        /// Definitions for color by category
        /// </summary>
        protected Dictionary<object, Color> _definitions;

        /// <summary>
        /// Initializes a new instance of the ColorByCategory class.
        /// </summary>
        public ColorByCategory()
        {
            // Starts empty, so every value maps to transparent until definitions are added.
            _definitions = new Dictionary<object, Color>();
        }

        /// <summary>
        /// Gets or sets the definitions for colors by category
        /// </summary>
        public Dictionary<object, Color> Definitions
        {
            get { return _definitions; }
            set { _definitions = value; }
        }

        /// <summary>
        /// Gets a color given a value
        /// </summary>
        /// <param name="value">given a value</param>
        /// <returns>a color</returns>
        public override object GetComponentByValue(object value)
        {
            // Lookup uses the dictionary's default equality, so a boxed 3 (int) and a boxed 3.0
            // (double) are different keys. Missing categories come back transparent rather than
            // throwing, but a null value makes ContainsKey throw.
            if (Definitions.ContainsKey(value))
                return Definitions[value];
            else
                return Color.Transparent;
        }
    }
}
