/*
 * Parameter collection for spatial commands that keeps SptlDbParameter objects in the public
 * XCommandParameters dictionary xparams, keyed by ParameterName. Name-based calls go straight to
 * the dictionary. Index-based calls walk its enumeration and count positions, so an index means a
 * position in that order. Insert and SetParameter ignore the index and store by name, replacing
 * any parameter with the same name; AddRange and CopyTo throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Tordaria.Gis.DataServices
{
    public abstract class SptlDbParameterCollection : DbParameterCollection
    {
        #region constructors
        protected SptlDbParameterCollection() : base()
        {
            xparams = new XCommandParameters();
        }
        #endregion constructors

        #region implementing methods DbParameterCollection
        /// <summary>
        /// Only SptlDbParameter is accepted; a second parameter with an existing name makes
        /// Dictionary.Add throw ArgumentException. Returns Count - 1 as the new item's position.
        /// </summary>
        public override int Add(object value)
        {
            if (!(value is SptlDbParameter))
                throw new ArgumentException("invalid input of type " + value.GetType().ToString());

            xparams.Add(((SptlDbParameter)value).ParameterName, value);

            return xparams.Count - 1;
        }

        public override void Clear()
        {
            xparams.Clear();
        }

        /// <summary>
        /// Scans every entry with object.Equals and keeps the last match, returning -1 when none
        /// matches.
        /// </summary>
        public override int IndexOf(object value)
        {
            int i = 0,
                ixOfVal = -1;

            foreach (KeyValuePair<string, object> p in xparams)
            {
                if (object.Equals(p.Value, value))
                    ixOfVal = i;

                i++;
            }

            return ixOfVal;
        }

        public override int Count
        {
            get { return xparams.Count; }
        }

        public override bool Contains(string value)
        {
            return xparams.ContainsKey(value);
        }

        /// <summary>
        /// Searches values, so this checks for the parameter object, while the string overload
        /// checks names.
        /// </summary>
        public override bool Contains(object value)
        {
            return xparams.ContainsValue(value);
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return xparams.Values.GetEnumerator();
        }
        #endregion implementing methods DbParameterCollection

        #region members and overrides more of implementing methods DbParameterCollection
        public XCommandParameters xparams;

        /// <summary>
        /// Walks all entries counting positions; an index outside 0..Count-1 returns null rather
        /// than throwing.
        /// </summary>
        protected override DbParameter GetParameter(int index)
        {
            int i = 0;

            SptlDbParameter p = null;

            foreach (KeyValuePair<string, object> pr in xparams)
            {
                if (index == i)
                    p = (SptlDbParameter)pr.Value;

                i++;
            }

            return p;
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown name.
            return (SptlDbParameter)xparams[parameterName];
        }

        /// <summary>
        /// The index is ignored: the parameter is stored under its own name, replacing one with the
        /// same name or being added.
        /// </summary>
        public override void Insert(int index, object value)
        {
            if (!(value is SptlDbParameter))
                throw new ArgumentException("invalid parameter " + value.GetType().ToString());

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
            // Removes by the parameter's name; a name not present leaves the collection unchanged.
            xparams.Remove(((SptlDbParameter)value).ParameterName);
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            SetParameter(value.ParameterName, value);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // Keeps a parameter from being filed under a key other than its own name, which name
            // lookups rely on.
            if (parameterName != value.ParameterName)
                throw new ArgumentException("parameterName != value.ParameterName");

            xparams[parameterName] = value;
        }

        public override void RemoveAt(string parameterName)
        {
            xparams.Remove(parameterName);
        }

        public override void RemoveAt(int index)
        {
            RemoveAt(this.GetParameter(index).ParameterName);
        }

        /// <summary>
        /// Gives the name's position in enumeration order, matching GetParameter(int), or -1 when
        /// absent.
        /// </summary>
        public override int IndexOf(string parameterName)
        {
            int i = 0,
                ixOfKey = -1;

            foreach (KeyValuePair<string, object> p in xparams)
            {
                if (parameterName == p.Key)
                    ixOfKey = i;

                i++;
            }

            return ixOfKey;
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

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
            get { return null; }
        }
        #endregion members and overrides more of implementing methods DbParameterCollection
    }
}
