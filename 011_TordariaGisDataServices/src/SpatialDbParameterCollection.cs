using System;

 using System.Data.Common;
 
using System.Collections;
using System.Collections.Generic;


namespace Tordaria.Gis.DataServices
{
     /// <summary>
     /// Parameter store keyed by parameter name, so names must be unique within one collection.
     /// </summary>
     public class XCommandParameters : Dictionary<string, object>
    {
        public XCommandParameters()
            : base()
        {
        
        }
    }

    /// <summary>
    /// Positional access walks dictionary enumeration order, so index lookups cost O(n).
    /// </summary>
    public abstract class SptlDbParameterCollection : DbParameterCollection
    {
        public XCommandParameters xparams = null;

        #region constructor
        protected SptlDbParameterCollection() : base()
        {
            xparams = new XCommandParameters();
        }
        #endregion


        #region collection methods

        /// <summary>
        /// Adds the specified SptlDbParameter to the collection.
        /// </summary>
        /// <param name="value">The SptlDbParameter to add to the collection.</param>
        /// <returns>The index of the new SptlDbParameter.</returns>
        /// <exception cref="ArgumentException">The value does not inherit from SptlDbParameter</exception>
        public override int Add(object value)
        {
            if (!(value is SptlDbParameter))
            {
                throw new ArgumentException("invalid input of type " + value.GetType().ToString());
            }
            // A duplicate name throws ArgumentException from the dictionary, and a null name
            // throws ArgumentNullException. The index returned is Count - 1.
            xparams.Add(((SptlDbParameter)value).ParameterName, value);
            return xparams.Count - 1;
        }

        /// <summary>
        /// Removes all SptlDbParameters from the parameter collection. 
        /// </summary>
        public override void Clear()
        {
            xparams.Clear();
        }

        /// <summary>
        /// Gets the location of the specified SptlDbParameter within the collection.
        /// </summary>
        /// <param name="value">The SptlDbParameter to find. This must be an instance of SptlDbParameter
        ///	</param>
        /// <returns>The zero-based index of the specified SptlDbParameter.</returns>
        public override int IndexOf(object value)
        {
            int cnt = 0;
            int idx = -1;
            // Scans every entry, so the last match wins; returns -1 when the value is absent.
            foreach (KeyValuePair<string, object> kvp in xparams)
            {
                if (object.Equals(kvp.Value, value))
                {
                    idx = cnt;
                }
                cnt++;

            }
            return idx;
        }

        /// <summary>
        /// Gets the number of SptlDbParameters in the collection.
        /// </summary>
        /// <value>
        /// The number of SptlDbParameters in the collection.
        /// </value>
        public override int Count
        {
            get { return xparams.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether a SptlDbParameter
        /// with the specified parameter name exists in the collection.
        /// </summary>
        /// <param name="value">The name of the SptlDbParameter to find.</param>
        /// <returns>
        /// 	<c>true</c> if the collection contains the parameter; otherwise, <c>false</c>.
        /// </returns>
        public override bool Contains(string value)
        {
            return xparams.ContainsKey(value);
        }

        /// <summary>
        /// Determines whether the specified SptlDbParameter is in this collection.
        /// </summary>
        /// <param name="value">The SptlDbParameter</param>
        /// <returns>
        /// 	<c>true</c> if this collection contains the parameter; otherwise, <c>false</c>.
        /// </returns>
        public override bool Contains(object value)
        {
            // Matched with Equals against the stored parameter objects, not by name.
            return xparams.ContainsValue(value);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>
        /// An enumerator over the collection
        /// </returns>
        public override IEnumerator GetEnumerator()
        {
            // Yields parameter objects in dictionary order, not key/value pairs.
            return xparams.Values.GetEnumerator();
        }

        /// <summary>
        /// Gets the SptlDbParameter at the specified index.
        /// </summary>
        /// <value></value>
        protected override DbParameter GetParameter(int index)
        {
            // An index out of range returns null instead of throwing.
            int cnt = 0;
            SptlDbParameter par = null;
            foreach
            (KeyValuePair<string, object> kvp in xparams)
            {
                if (index == cnt)
                {
                    par = (SptlDbParameter)kvp.Value;
                }
                cnt++;
            }
            return par;
        }

        /// <summary>
        /// Gets the SptlDbParameter with the specified name.
        /// </summary>
        /// <value></value>
        protected override DbParameter GetParameter(string parameterName)
        {
            // An unknown name throws KeyNotFoundException from the dictionary indexer.
            return (SptlDbParameter)xparams[parameterName];
        }
        public override void Insert(int index, object value)
        {
            if (!(value is SptlDbParameter))
            {
                throw new ArgumentException("invalid parameter " + value.GetType().ToString());
            }
            // The index is ignored; the parameter is added, or replaces an existing one with the
            // same name.
            SetParameter(((SptlDbParameter)value).ParameterName, (SptlDbParameter)value);
        }
        public override void AddRange(Array values)
        {
            throw new NotSupportedException();
        }

        public override void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        public override void Remove(object value)
        {
            // Removes by the parameter's own name; a value that is not a SptlDbParameter throws
            // InvalidCastException.
            xparams.Remove(((SptlDbParameter)value).ParameterName);
        }

        /// <summary>
        /// The index is ignored; the value is stored under its own ParameterName.
        /// </summary>
        protected override void SetParameter(int index, DbParameter value)
        {
            SetParameter(value.ParameterName, value);
        }


        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // Keeps every dictionary key equal to the stored parameter's ParameterName, which name
            // lookups rely on.
            if (parameterName != value.ParameterName)
            {
                throw new ArgumentException("parameterName != value.ParameterName");
            }
            xparams[parameterName] = value;
        }

        public override void RemoveAt(string parameterName)
        {
            xparams.Remove(parameterName);
        }

        public override void RemoveAt(int index)
        {
            // An out-of-range index makes GetParameter return null, so this throws
            // NullReferenceException.
            RemoveAt(GetParameter(index).ParameterName);
        }

        public override int IndexOf(string parameterName)
        {
            int cnt = 0;
            int idx = -1;
            foreach (KeyValuePair<string, object> kvp in xparams)
            {
                if (parameterName == kvp.Key)
                {
                    idx = cnt;
                }
                cnt++;

            }
            return idx;

        }

        #endregion

        #region implement IList
        public override bool IsReadOnly { get { return false; } }

        public override bool IsFixedSize
        {
            get { return false; }
        }

        public override bool IsSynchronized
        {
            get { return false; }
        }

        public override object SyncRoot
        {
            // Returns null, so callers cannot lock on this collection through SyncRoot.
            get { return null; }
        }

        #endregion

    }
}
