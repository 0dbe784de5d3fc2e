/*
 * Holds a project's descriptive metadata for data contract serialization under the contract name
 * INFO, each property written under an upper-case member name such as NAME or EXTENT. Only the
 * name is validated: its setter rejects null and empty strings.
 */
using System.Runtime.Serialization;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.Support
{
    [DataContractAttribute(Name = "INFO")]
    public class ProjectMetadata
    {
        /// <summary>
        /// Stays null until Name is set, since the constructor assigns nothing.
        /// </summary>
        protected string _name;
        public ProjectMetadata() { }

        /// <summary> Project Name </summary>
        [DataMemberAttribute(Name = "NAME")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Whitespace-only names such as " " pass this check.
                if (value == null || value == "")
                {
                    throw new System.ArgumentException("null Name not allowed");
                }
                _name = value;
            }
        }

        [DataMemberAttribute(Name = "TITLE")]
        public string Title { get; set; }
        [DataMemberAttribute(Name = "ABSTRACT")]
        public string Abstract { get; set; }
        /// <summary> Extent of the project, overall, not per layer </summary>
        [DataMemberAttribute(Name = "EXTENT")]
        public BoundingBox Bounds { get; set; }
        [DataMemberAttribute(Name = "KEYWORDS")]
        public string[] KeyWords { get; set; }
        [DataMemberAttribute(Name = "CONTACT")]
        public ContactInfo ContactInfo { get; set; }
    }
}
