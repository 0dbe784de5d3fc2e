namespace Tordaria.Gis.RenderingServices.PlanarBase {
    using Tordaria.Gis.DataServices.Metadata;

    /// <summary>
    /// Base class all smartstyle related components (SmartStyle aware color ranges or value classes)
    /// </summary>
    public abstract class SmartStyleComponent {
        protected string _sourceAttributeName;

        /// <summary>
        /// Name of attribute (column in tables etc.)
        /// in renderer's data.  its value is then passed
        /// to internal style
        /// </summary>
        public string SourceAttributeName {
            get {
                return _sourceAttributeName;
            }
            set {
                // No check on the name; null or empty is stored as given.
                _sourceAttributeName = value;
            }
        }
        /// <summary>
        /// Returns a property from a list as defined in metada from a
        /// value of an attribute. This handles a list of styles, sized etc. depending on 
        /// the value of some column in database (normally).
        /// </summary>
        /// <param name="value">Value of attribute that denotes the property we want to return</param>
        /// <returns>a property from a classification values list.</returns>
        public abstract object GetComponentByValue(object value);
      protected SmartStyleComponent() {
      }
    }
}
