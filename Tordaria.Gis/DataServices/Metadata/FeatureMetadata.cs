using System;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;
using Tordaria.Gis.ReferenceSystemServices;

namespace Tordaria.Gis.DataServices.Metadata
{
    public class ContactInfo
    {
        public string email { get; set; }
        public static ContactInfo Parse(string input)
        {
            // Always returns null for any input, so callers must handle a null result.
            return null;
        }

    }
    public class SpatialFieldMetadata
    {
        public string Name { get; set; }

        /// <summary>
        /// Each geometry field carries its own coordinate system, so fields of one feature may
        /// differ.
        /// </summary>
        public CoordinateSystem SRS { get; set; }

        public DomainGeometryType DomainType { get; set; }
        public string Abstract { get; set; }
    }

    /// <summary>
    /// Represents a metadata object
    /// </summary>
    public class FeatureMetadata
    {
        private string m_catalog;
        private string m_schema;
        private string m_name;
        private string m_alias = "";

        /// <summary>
        /// Catalog, Schema and Name stay null until set; only Alias starts as an empty string.
        /// </summary>
        public FeatureMetadata()
        {
        }

        /// <summary>
        /// Name of the catalog in which the features belong
        /// </summary>
        public string Catalog
        {
            get { return m_catalog; }
            set
            {
                // Both null and empty are rejected, so once assigned the value is always
                // non-empty; whitespace still passes.
                if (value == null || value == "")
                {
                    throw new ArgumentException("null catalog not allowed");
                }
                m_catalog = value;
            }
        }

        /// <summary>
        /// Name of the schema in the catalog
        /// </summary>
        public string Schema
        {
            get { return m_schema; }
            set
            {
                if (value == null || value == "")
                {
                    throw new ArgumentException("null schema not allowed");
                }
                m_schema = value;
            }
        }

        /// <summary>
        /// Name of feature
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set
            {
                if (value == null || value == "")
                {
                    throw new ArgumentException("null name not allowed");
                }
                m_name = value;
            }
        }

        /// <summary>
        /// An alias for the feature name
        /// </summary>
        public string Alias
        {
            get { return m_alias; }
            set
            {
                // Empty is refused here, so the initial empty alias can never be restored once
                // replaced.
                if (value == null || value == "")
                {
                    throw new ArgumentException("null alias not allowed");
                }
                m_alias = value;
            }
        }

        /// <summary>
        /// Unlike the identifier properties above, the descriptive ones accept null and empty.
        /// </summary>
        public string Title { get; set; }
        public string Abstract { get; set; }

        /// <summary>
        /// a identificacao da entidade que registra o metadados deste produto (por exemplo)
        /// </summary>
        public string Authority { get; set; }
        /// <summary>
        /// Georeferenced bounds, the maximum rectangular area of feature
        /// </summary>
        public BoundingBox Bounds { get; set; }

        /// <summary>
        /// Metadata for a geometry field
        /// </summary>
        public SpatialFieldMetadata[] GeometryFieldsMetadata { get; set; }

        public string[] KeyWords { get; set; }
        public ContactInfo ContactInfo { get; set; }
        

    }

}
