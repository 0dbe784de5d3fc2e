/*
 * Holds named custom components and merges other sets into it by key.
 */
using System;
using System.Collections.Generic;
using Tordaria.Gis.Support;

namespace Tordaria.Gis
{
   public class CustomComponentSet : DictionaryPlus<String, CustomComponent>
   {
      public void Add(CustomComponentSet anotherSet)
      {
         foreach (KeyValuePair<String, CustomComponent> kvp in anotherSet)
         {
            // On a duplicate key the existing entry is kept.
            if (!this.ContainsKey(kvp.Key))
               this.Add(kvp);
         }
      }
   }

}
