/*
 * Declares a contact data contract whose Parse yields null for every input.
 */
using System.Runtime.Serialization;

namespace Tordaria.Gis.Support
{
   [DataContract(Name = "CONTACT_INFO")]
   public class ContactInfo
   {
      public static ContactInfo Parse(string input)
      {
         return null;
      }
   }
}
