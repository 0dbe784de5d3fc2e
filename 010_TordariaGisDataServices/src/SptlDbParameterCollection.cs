/*
 * Parameter collection that stores SptlDbParameter objects in an XCommandParameters dictionary
 * keyed by parameter name, so names must be unique. Positional members such as IndexOf,
 * GetParameter(int) and RemoveAt(int) walk the dictionary in its enumeration order and count up to
 * the position, while name-based members use the dictionary directly. Insert and both SetParameter
 * overloads ignore the index and store by name, replacing any parameter of the same name.
 */
using System;
using System.Collections.Generic;

using System.Data.Common;

namespace Tordaria.Gis.DataServices
{
    /// <summary>
    /// shall store an XCommandParameter's set
    /// </summary>
    public class XCommandParameters : Dictionary<string, object>
    {
        public XCommandParameters() : base() { }
    }

	public abstract class SptlDbParameterCollection : DbParameterCollection
    {
        /// <summary>
        /// SBASE syntax compatibility parameter storage
        /// </summary>
        public XCommandParameters xparams;

        protected SptlDbParameterCollection() : base()
        {
            xparams = new XCommandParameters();
        }
        /// <summary>
        /// Only SptlDbParameter values are accepted, and a duplicate name throws ArgumentException
        /// from Dictionary.Add. The return value is the new count minus one.
        /// </summary>
        public override int Add(object value)
        {
            if (!(value is SptlDbParameter))
            {
                throw new ArgumentException("invalid input of type " + value.GetType());
            }
            xparams.Add(((SptlDbParameter)value).ParameterName, value);
            return xparams.Count - 1;
        }

        public override void Clear()
        {
            xparams.Clear();
        }

        /// <summary>
        /// Compares with object.Equals and returns the position of the last match in enumeration
        /// order, or -1 when there is none.
        /// </summary>
        public override int IndexOf(object value)
        {
            int count = 0; int index = -1;
            foreach (KeyValuePair<string, object> xc in xparams)
            {
                if (object.Equals(xc.Value, value))
                {
                    index = count;
                }
                count++;
            }
            return index;
        }

        public override int Count
        {
            get { return xparams.Count; }
        }

        public override bool Contains(string value)
        {
            return xparams.ContainsKey(value);
        }

        public override bool Contains(object value)
        {
            // Searches the values, so this is a linear scan for the parameter object.
            return xparams.ContainsValue(value);
        }
        /// <summary>
        /// Enumerates the parameter objects, not the name/value pairs.
        /// </summary>
        public override System.Collections.IEnumerator GetEnumerator()
        {
            return xparams.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns null when index is negative or not less than Count, since no position matches.
        /// </summary>
        protected override DbParameter GetParameter(int index)
        {
            int count = 0; SptlDbParameter sptlParam = null;
            foreach (KeyValuePair<string, object> xc in xparams)
            {
                if (index == count)
                {
                    sptlParam = (SptlDbParameter)xc.Value;
                }
                count++;
            }
            return sptlParam;
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            // An unknown name throws KeyNotFoundException from the dictionary indexer.
            SptlDbParameter sptlParam = (SptlDbParameter)xparams[parameterName];
            return sptlParam;
        }

        public override void Insert(int index, object value)
        {
            if (!(value is SptlDbParameter))
            {
                throw new ArgumentException("invalid parameter " + value.GetType());
            }
            // The index argument is not used; the parameter is stored under its own name.
            SetParameter(((SptlDbParameter)value).ParameterName, ((SptlDbParameter)value));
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
            // Removes by the parameter's name, and an absent name leaves the collection unchanged.
            xparams.Remove(((SptlDbParameter)value).ParameterName);
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            SetParameter(value.ParameterName, value);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // The key must equal the parameter's own name so that lookups by ParameterName stay
            // consistent.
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
            // An out-of-range index makes GetParameter return null, so reading ParameterName
            // throws NullReferenceException.
            RemoveAt(GetParameter(index).ParameterName);
        }

        public override int IndexOf(string parameterName)
        {
            int count = 0; int index = -1;
            foreach (KeyValuePair<string, object> xc in xparams)
            {
                if (parameterName == xc.Key)
                {
                    index = count;
                }
                count++;
            }
            return index;
        }

        public override bool IsReadOnly { get { return false; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsSynchronized { get { return false; } }

        /// <summary>
        /// No synchronization object is offered, and IsSynchronized is false.
        /// </summary>
        public override object SyncRoot { get { return null; } }


    }
}
