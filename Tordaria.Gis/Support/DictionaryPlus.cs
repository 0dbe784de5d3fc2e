using System.Collections.Generic;

namespace Tordaria.Gis.Support
{
   /// <summary>
   /// Dictionary whose Add can be overridden (the pools open a connection as it is added) and
   /// that also takes a whole KeyValuePair (the level merges).
   /// </summary>
   public class DictionaryPlus<TKey, TValue> : Dictionary<TKey, TValue>
   {
      public DictionaryPlus()
      {
      }

      public new virtual void Add(TKey key, TValue value)
      {
         base.Add(key, value);
      }

      public void Add(KeyValuePair<TKey, TValue> kvp)
      {
         this.Add(kvp.Key, kvp.Value);
      }
   }
}
