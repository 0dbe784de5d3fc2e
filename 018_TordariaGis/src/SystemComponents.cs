/*
 * Data contract for the component registry read from JSON: named Components for grid data decoders
 * and for custom transforms. Library is empty, and its type only locates the assembly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Tordaria.Gis
{
    [DataContract()]
    public class SystemComponents
    {
        /// <summary>
        /// DataContractJsonSerializer skips this constructor, so a dictionary missing from the JSON
        /// stays null.
        /// </summary>
        public SystemComponents()
        {
            GridDataDecoders = new Dictionary<string, Component>();
            CustomTransforms = new Dictionary<string, Component>();
        }
        [DataMember()]
        public Dictionary<string, Component> GridDataDecoders { get; set; }
        [DataMember()]
        public Dictionary<string, Component> CustomTransforms { get; set; }
    }
	public class Library
	{

		public Library()
		{
		}
	}
}
