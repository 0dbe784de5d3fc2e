namespace Tordaria.Gis.RenderingServices.PlanarBase {
    using System.Collections.Generic;
    /// <summary>    
    /// Collection of arbitrary attribute values. Key specifies name of the attribute,
    /// value contains value.
    /// </summary>
    public class DataVisualAttributes : Dictionary<string, object>{
    }
}
