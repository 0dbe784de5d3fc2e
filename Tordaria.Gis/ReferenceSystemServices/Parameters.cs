/*
 * Named double parameters travel as serializable key/value pairs and are gathered into a
 * string-keyed dictionary of doubles.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Tordaria.Gis.ReferenceSystemServices
{
    [DataContract]
    public struct XParam
    {
        [DataMember]
        public string Key;

        [DataMember]
        public double Value;

        public XParam(string key, double value)
        {
            Key = key;
            Value = value;
        }
    }

    public class TransformParameters : Dictionary<string, Double>
    {
        public TransformParameters() { }

        /// <summary>
        /// The length only presizes the dictionary's capacity; it still starts empty.
        /// </summary>
        public TransformParameters(int length)
            : base(length) { }

        public TransformParameters(params XParam[] parameters)
        {
            // Add throws on a repeated or null key, so duplicate keys among the arguments make
            // construction fail.
            foreach (XParam p in parameters)
                this.Add(p.Key, p.Value);
        }
    }
}
