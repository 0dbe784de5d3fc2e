using System;
using System.Windows.Markup;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices
{
	/// <summary>CoordinateSystem - common abstract system class </summary>
    [System.Runtime.Serialization.DataContract]
    public abstract class CoordinateSystem
    {
        /// <summary>
        /// compareType holds CsCompareType flags such as SkipStorageUnits; == on it is true when
        /// the two flag sets share a bit.
        /// </summary>
        public abstract bool EqualParams(CoordinateSystem obj, Tordaria.Gis.ReferenceSystemServices.CsCompareType compareType);

        /// <summary>
        /// DataContractJsonSerializer does not run constructors, so an instance read by Parse gets
        /// Axes only from an AXES member in the JSON. Without that member Axes is null and
        /// Dimension throws.
        /// </summary>
        protected CoordinateSystem()
        {
            Axes = new AxisList();
        }
        /// <summary>
        /// The axis list is stored as given; a null list makes Dimension throw.
        /// </summary>
        protected CoordinateSystem(MeasureUnit storageUnit, AxisList axis, Metadata metadata)
        {
            Unit = storageUnit;
            Axes = axis;
            this.Metadata = metadata;
        }
        protected CoordinateSystem(MeasureUnit storageUnit, AxisList axis, Metadata metadata, BoundingBox bounds)
            : this(storageUnit, axis, metadata)
        {
            DefaultEnvelope = bounds;
        }
        /// <summary>
        /// Only the name is filled in the metadata; the other fields get empty strings and -1.
        /// </summary>
        protected CoordinateSystem(string name, MeasureUnit storageUnit, AxisList axis)
            : this(storageUnit, axis, new Metadata(name, "", -1, "", "", ""))
        { }

        /// <summary>System dimension - number of axes </summary>
        ///<returns>Number of axes in the axis list</returns>
        public int Dimension
        {
            get { return Axes.Count; }
        }

        /// <summary>Gets the axis list</summary>
        [System.Runtime.Serialization.DataMember(Name = "AXES")]
        public AxisList       Axes { get; set; }

        /// <summary>Gets the default envelope</summary>
        [System.Runtime.Serialization.DataMember(Name = "BBOX")]
        public BoundingBox    DefaultEnvelope { get; set; }

        /// <summary>Gets the metadata info associated with the system.</summary>
        [System.Runtime.Serialization.DataMember(Name = "INFO")]
        public Metadata       Metadata { get; set; }

        /// <summary>Gets coordinate system storage unit</summary>
        [System.Runtime.Serialization.DataMember(Name = "UNIT")]
        public virtual MeasureUnit Unit { get; set; }

        /// <summary>Creates new coordinate system that is a copy of the current coordinate system</summary>
        public CoordinateSystem Clone()
        {
            // The copy goes through XAML, so only state that XamlWriter writes (public settable
            // properties) reaches it, and the runtime subtype must be one XamlReader can
            // construct.
            string xmlString = XamlWriter.Save(this);

            CoordinateSystem csClone = (CoordinateSystem)(XamlReader.Parse(xmlString));
            return csClone;
        }

        /// <summary>Parse the "JSON" formatted string</summary>
        ///<param name="strUTF8Json">JSON input string</param>
        ///<returns>CoordinateSystem object</returns>
        /// <remarks>Try to parse the input JSON string to all CS subtypes
        ///          If a subtype is successfully deserialized, then return the new CS object
        ///</remarks>
        public static CoordinateSystem Parse(string strUTF8Json)
        {
            // A null input throws from GetBytes here, outside the try blocks; input that no
            // subtype accepts ends in null instead.
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            System.IO.MemoryStream stream = new System.IO.MemoryStream(encoding.GetBytes(strUTF8Json));

            // Order matters: the first type that reads without throwing wins, and unknown members
            // are ignored, so JSON that fits ProjectedCoordinateSystem is never tried as another
            // type.
            try
            {
                var jsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ProjectedCoordinateSystem));
                return (ProjectedCoordinateSystem)jsonSerializer.ReadObject(stream);
            }
            catch (Exception)
            { }
            try
            {
                // Rewind, since the failed read above may have consumed the stream.
                stream.Position = 0;
                var jsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(GeographicCoordinateSystem));
                return (GeographicCoordinateSystem)jsonSerializer.ReadObject(stream);
            }
            catch (Exception)
            { }
            try
            {
                stream.Position = 0;
                var jsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(GeocentricCoordinateSystem));
                return (GeocentricCoordinateSystem)jsonSerializer.ReadObject(stream);
            }
            catch (Exception)
            { }
            // Every parse error is swallowed, so callers see only null.
            return null;
        }
    }
}
