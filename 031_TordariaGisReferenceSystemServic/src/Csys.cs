/*
 * Models coordinate reference systems, together with their measure units, axes, datums, spheroids
 * and projections, as data contracts whose JSON member names fix the serialized shape. On first
 * use, the static constructor loads a shared cache of known systems from a JSON file in the
 * directory of the assembly that defines Axis. SearchBy looks a system up by authority and code,
 * first in that cache and then among the source and target systems of SRSTransform.Transforms. It
 * can hand back a clone whose storage unit and envelope are converted. Parse tries each concrete
 * JSON type in turn, Clone copies through a XAML round trip, and equality is tested by comparing
 * parameters in EqualParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

using System.IO;

using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using Tordaria.Gis.Geometry;
using Tordaria.Gis.Geometry.Support;

namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// The DataMember names below (AXES, BBOX, INFO, UNIT and those in the derived classes) are the
    /// keys that the JSON in CoordinateSystemCache.json must use, so renaming one stops existing
    /// cache files from filling that member.
    /// </summary>
    [DataContract]
    public abstract class CoordinateSystem
    {
        #region statics
        /// <summary>
        /// Shared by every SearchBy call and filled once, in the static constructor; if the cache
        /// file does not exist it stays a new, empty CoordinateSystemCache, and lookups then fall
        /// through to the transforms.
        /// </summary>
        private static CoordinateSystemCache _CrsCache;
        /// <summary>
        /// static constructor
        /// Coordinate systems database should be stored in same directory as this class assembly
        /// cache file name: CoordinateSystemCache.json
        /// </summary>
        static CoordinateSystem()
        {
            // build default cache file full path
            Axis axisInstance = new Axis();
            // The Axis instance only supplies a type, so that GetAssembly returns the assembly
            // defining these classes, whose Location gives the folder the cache file is looked for
            // in.
            var asm = System.Reflection.Assembly.GetAssembly(axisInstance.GetType());
            FileInfo info = new FileInfo(asm.Location);
            // create or deserialize coordinate system cache
            _CrsCache = new CoordinateSystemCache();

            // The path is built by string concatenation with a backslash separator, next to the
            // assembly file itself.
            string csCacheFile = info.Directory + @"\CoordinateSystemCache.json";


            // A missing file is not an error: the empty cache created above remains in place.
            if (!File.Exists(csCacheFile))
                return;
            // deserialize serialized file
            FileStream fs = new FileStream(csCacheFile, FileMode.Open, FileAccess.Read);
            // The whole file is read as one CoordinateSystemCache, so its JSON root must match
            // that contract.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(CoordinateSystemCache));
            // Replaces the empty cache with the loaded one; any exception from reading or parsing
            // escapes the type initializer.
            _CrsCache = (CoordinateSystemCache)ser.ReadObject(fs);
            // The stream is closed only when ReadObject returns normally.
            fs.Close();
        }
        /// <summary>
        /// Search for coordinate sstem by authority, code and unit name
        /// </summary>
        /// <returns>if search was successful returns non null cs object</returns>
        /// authority: name of CRS authority, like EPSG, OGP, IAU, OGC etc.
        /// code: code of crs authority
        /// if input storage unit has different name then search result unit, search result cs object will be automatically converted
        /// in input storage unit, if units has another type the retuen will be null
        /// example:
        /// Search CoordinateSystem cs = CoordinateSystem.SearchBy("EPSG","3845","m");
        /// Search CoordinateSystem cs = CoordinateSystem.SearchBy("EPSG","3845",""); no unit conversion
        public static CoordinateSystem SearchBy(string authority, string code, string storageUnitName)
        {
            // search within all systems
            foreach (CoordinateSystem cs in _CrsCache.CoordinateSystems)
                if (cs.Metadata.Authority == authority && cs.Metadata.AuthorityCode.ToString() == code)
                    return _resolveNamedCsStorageUnits(cs, storageUnitName);
            // search within target and source types
            foreach (SRSTransform t in SRSTransform.Transforms)
            {
                // The code is matched as text against AuthorityCode.ToString(), so "3845" matches
                // code 3845 but "03845" does not; the first match in cache order, then transform
                // order, wins, and each transform's Source is checked before its Target.
                if (t.Source.Metadata.Authority == authority && t.Source.Metadata.AuthorityCode.ToString() == code)
                    return _resolveNamedCsStorageUnits(t.Source, storageUnitName);
                // A system used as a target is found here even if no cache entry or earlier source
                // has the same authority and code.
                if (t.Target.Metadata.Authority == authority && t.Target.Metadata.AuthorityCode.ToString() == code)
                    return _resolveNamedCsStorageUnits(t.Target, storageUnitName);
            }
            // Null when no cache entry and no transform endpoint carries this authority and code.
            return null;
        }
        /// <summary>
        /// auxilary method resolves storage units for search routine
        /// </summary>
        /// <param name="cs"></param>
        /// <param name="inputStorageUnitName"></param>
        /// <returns>
        /// cs with converted storage units, null if search can't be resolved
        /// </returns>
        private static CoordinateSystem _resolveNamedCsStorageUnits(CoordinateSystem cs, string inputStorageUnitName)
        {
            // An empty unit string means "keep the stored unit" and returns the found instance
            // itself, not a copy. A null string does not take this path and matches no unit.
            if (inputStorageUnitName == "")  // search cs with cs storage units
                return cs;
            // The unit is one of the units defined below, found by its name, alias or abbreviation
            // ("metre" or "m"); any other name makes the search return null.
            MeasureUnit unit = typeof(DistanceUnit).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Concat(typeof(AngularUnit).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                .Select(field => field.GetValue(null) as MeasureUnit)
                .FirstOrDefault(u => (object)u != null && (u.Metadata.Name == inputStorageUnitName || u.Metadata.Alias == inputStorageUnitName || u.Metadata.Abbreviation == inputStorageUnitName));
            // Uses the overloaded MeasureUnit == operator, which treats a null right side as a
            // plain null check, so an unknown unit name ends the search with null.
            if (unit == null)
                return null;
            // A distance unit can't replace an angular one or the reverse: asking for "m" on a
            // system stored in degrees gives null rather than a conversion.
            if (cs.Unit.GetType() != unit.GetType())
                return null;
            // resolve measure unit means
            if (!cs.Unit.EqualParams(unit))
            {
                // Conversion is needed only when the scale differs. For example, a cached system
                // in metres searched with "ft" has MetersPerUnit 1.0 against 0.3048, so a
                // converted copy is built.
                var ncs = cs.Clone();
                // The projections read the storage unit; the envelope is rescaled into it here.
                ncs.Unit = unit; // use ncs measure unit since "cs" can be cached in _coordinates list and we should not to modify it
                ncs.DefaultEnvelope = new MeasureUnitTransform(cs, ncs).TransformBox(cs.DefaultEnvelope);
                return ncs;
            }
            // The unit has equal parameters, even if it was found under another name, so the
            // cached instance itself is returned and shared with every later search that reaches
            // it.
            return cs;
        }
        #endregion
        #region instance methods
        /// <summary>
        /// Leaves Unit, Metadata and DefaultEnvelope null and starts with an empty axis list;
        /// derived parameterless constructors chain here, which is what XamlReader.Parse in Clone
        /// relies on to rebuild instances.
        /// </summary>
        protected CoordinateSystem()
        {
            Axes = new AxisList();
        }
        /// <summary>
        /// Stores the given references as they are, with no validation; the DefaultEnvelope stays
        /// null unless the bounds overload is used.
        /// </summary>
        protected CoordinateSystem(MeasureUnit storageUnit, AxisList axis, Metadata metadata)
        {
            Unit = storageUnit;
            Axes = axis;
            Metadata = metadata;
        }
        protected CoordinateSystem(MeasureUnit storageUnit, AxisList axis, Metadata metadata, BoundingBox bounds) : this(storageUnit, axis, metadata)
        {
            DefaultEnvelope = bounds;
        }
        /// <summary>
        /// Wraps the name in a Metadata with empty authority and code -1, the defaults of that
        /// constructor.
        /// </summary>
        protected CoordinateSystem(string name, MeasureUnit storageUnit, AxisList axis) : this(storageUnit, axis, new Metadata(name)) { }
        /// <summary>
        /// Counted from Axes on every call, so it is 2 for any horizontal system built through its
        /// checking constructor.
        /// </summary>
        public int Dimension { get { return this.Axes.Count; } }
        [DataMember(Name = "AXES")]
        public AxisList Axes { get; set; }
        /// <summary>
        /// returns envelope in cs storage units
        /// </summary>
        [DataMember(Name = "BBOX")]
        public BoundingBox DefaultEnvelope { get; set; }
        /// <summary>
        /// Authority and AuthorityCode on this object are the keys that SearchBy matches.
        /// </summary>
        [DataMember(Name = "INFO")]
        public Metadata Metadata { get; set; }
        /// <summary>
        /// Virtual so that derived systems can narrow the unit type; _resolveNamedCsStorageUnits
        /// sets it on clones to change the storage unit.
        /// </summary>
        [DataMember(Name = "UNIT")]
        public virtual MeasureUnit Unit { get; set; }

        /// <summary>
        /// XamlWriter.Save writes the public read/write properties, and XamlReader.Parse builds a
        /// fresh object graph from that text, so changing the copy's Unit or envelope leaves the
        /// original and the cache untouched.
        /// </summary>
        public CoordinateSystem Clone()
        {
            // use serialization method, simple and works
            string xaml = XamlWriter.Save(this);
            return (CoordinateSystem)XamlReader.Parse(xaml);
        }
        #endregion
        #region userfull methods
        /// <summary>
        /// Tries ProjectedCoordinateSystem, then GeographicCoordinateSystem, then
        /// GeocentricCoordinateSystem, and returns the first that deserializes without an
        /// exception; any failure is swallowed, and null comes back only when all three throw.
        /// </summary>
        public static CoordinateSystem Parse(string strUTF8Json)
        {
            // The string is turned into UTF-8 bytes because the JSON serializer reads from a
            // stream.
            var encoding = new System.Text.UTF8Encoding();
            MemoryStream ms = new MemoryStream(encoding.GetBytes(strUTF8Json));
            try
            {
                var projCsSerializer = new DataContractJsonSerializer(typeof(ProjectedCoordinateSystem));
                return (ProjectedCoordinateSystem)projCsSerializer.ReadObject(ms);
            }
            catch (Exception)
            {
            }
            try
            {
                // Rewinds the stream, because the failed projected attempt may have consumed part
                // of it.
                ms.Position = 0;
                var geogCsSerializer = new DataContractJsonSerializer(typeof(GeographicCoordinateSystem));
                return (GeographicCoordinateSystem)geogCsSerializer.ReadObject(ms);
            }
            catch (Exception)
            {
            }
            try
            {
                // Rewinds again so the geocentric attempt also starts from the first byte.
                ms.Position = 0;
                var geocCsSerializer = new DataContractJsonSerializer(typeof(GeocentricCoordinateSystem));
                return (GeocentricCoordinateSystem)geocCsSerializer.ReadObject(ms);
            }
            catch (Exception)
            {
            }
            // Null for any input that none of the three contracts can read, including text that is
            // not JSON at all.
            return null;
        }
        #endregion
        #region abstract methods
        /// <summary>
        /// Coordinate systems equality routine
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="compareType">
        /// ioObjects parameters needed for comparison control
        /// You can combine comparison between coordinate systems: 
        /// Example: 
        /// CsCompareType.Prepare(CsCompareType.SkipStorageUnits, CsCompareType.SkipProjectionAxesOrientation)
        /// will compare only final coordinates of coordinate systems (like coordinate system "MSK77 zone 1" between Russian ioObjects and EPSG),
        /// it will skip storage units comparison (because storage units of "MSK77 zone 1" ellipsoid is '(6378137.0,6356752.298160862 m)' when EPSG
        /// has semi-minor axis value 6356752.3141 m)
        /// It also will skip projection axes unit orientation comparison
        /// </param>
        /// <returns>
        /// true if coordinate systems are matching by compareType definitions
        /// </returns>
        public abstract bool EqualParams(CoordinateSystem obj, CsCompareType compareType);
        #endregion
    }
    /// <summary>
    /// Both horizontal kinds share the two-axis rule and an optional vertical datum, which is
    /// serialized as VDATUM.
    /// </summary>
    [DataContract]
    public abstract class HorizontalCoordinateSystem : CoordinateSystem
    {
        protected HorizontalCoordinateSystem() : base() { }
        /// <summary>
        /// The base constructor has already stored the axes when this check runs, so a list with
        /// other than two entries throws after assignment and no instance is returned.
        /// </summary>
        protected HorizontalCoordinateSystem(MeasureUnit storageUnits, AxisList axes, Metadata metadata) :base(storageUnits, axes, metadata)
        {
            if (axes.Count != 2)
                throw new ArgumentException("Axis info should contain two axes for horizontal coordinate systems");
        }
        [DataMember(Name = "VDATUM", Order = 3)]
        public VerticalDatum VerticalDatum { get; set; }
    }
    /// <summary>
    /// KnownType lets the serializer accept a DistanceUnit where the inherited Unit property is
    /// declared as the abstract MeasureUnit.
    /// </summary>
    [KnownType(typeof(DistanceUnit))]
    [DataContract(Name = "PROJCS")]
    public class ProjectedCoordinateSystem : HorizontalCoordinateSystem
    {
        /// <summary>
        /// Used by XAML cloning and plain construction; it leaves GeographicCoordinateSystem and
        /// Projection null.
        /// </summary>
        public ProjectedCoordinateSystem() : base() { }
        /// <summary>
        /// The base receives storageUnit, so a new projected
        /// system starts in that unit.
        /// </summary>
        public ProjectedCoordinateSystem(GeographicCoordinateSystem geographicCoordinateSystem, DistanceUnit storageUnit, Projection projection, AxisList axes, Metadata metadata) :
            base(storageUnit, axes, metadata)
        {
            // The geographic system and projection are stored by reference, not copied.
            GeographicCoordinateSystem = geographicCoordinateSystem;
            Projection = projection;
        }
        [DataMember(Name = "GEOGCS", Order = 2)]
        public GeographicCoordinateSystem GeographicCoordinateSystem { get; set; }
        [DataMember(Name = "PROJECTION", Order = 1)]
        public Projection Projection { get; set; }
        /// <summary>
        /// Checks run in a fixed order, and the first mismatch returns false: type, dimension,
        /// axes, storage unit, geographic system, datum, then projection parameters.
        /// </summary>
        public override bool EqualParams(CoordinateSystem obj, CsCompareType compareType)
        {
            // The type test also returns false for a null argument, before any member is read.
            if (!(obj is ProjectedCoordinateSystem))
                return false;
            var pobj = obj as ProjectedCoordinateSystem;
            // dimension check
            if (pobj.Dimension != this.Dimension)
                return false;
            // The axis comparison receives compareType, so axis-related skip flags act only there.
            if (!pobj.Axes.EqualParams(this.Axes, compareType))
                return false;
            // A unit mismatch is forgiven only when compareType shares the SkipStorageUnits bit.
            // For example, Prepare(SkipStorageUnits, SkipProjectionAxesOrientation) has mask 5,
            // and 5 & 1 is not 0, so != is false and the check passes.
            if (!pobj.Unit.EqualParams(this.Unit))
                if (compareType != CsCompareType.SkipStorageUnits)
                    return false;
            // The geographic systems are always compared with CompareAllParams, whatever flags the
            // caller passed.
            if (!pobj.GeographicCoordinateSystem.EqualParams(this.GeographicCoordinateSystem, CsCompareType.CompareAllParams))
                return false;
            // The base Datum comparison shown below matches datums by Metadata.Name alone.
            if (!pobj.GeographicCoordinateSystem.Datum.EqualParams(this.GeographicCoordinateSystem.Datum))
                return false;
            // Projection comparison looks only at the parameter dictionaries, not at ClassName or
            // Metadata.
            if (!pobj.Projection.EqualParams(this.Projection))
                return false;
            return true;
        }
    }
    /// <summary>
    /// Shared descriptive record for systems, units, datums, spheroids and projections; the unit
    /// lookup matches Name, Alias or Abbreviation exactly.
    /// </summary>
    [DataContract(Name = "INFO")]
    public class Metadata
    {
        /// <summary>
        /// Leaves every string null and AuthorityCode 0, unlike the other constructor, whose
        /// defaults are empty strings and -1.
        /// </summary>
        public Metadata() { }
        /// <summary>
        /// authority code of coordinate system, declared in IAGOGRP structure
        /// </summary>
        /// Name = "name of crs object"
        public Metadata(string name, string authority = "", Int64 code = -1, string alias = "", string abbreviation = "", string remarks="")
        {
            // The fourth and fifth arguments are stored as Alias and Abbreviation in that order,
            // which the unit definitions below depend on, such as "ft" being the alias of Foot.
            Name = name;
            Authority = authority;
            AuthorityCode = code;
            Alias = alias;
            Abbreviation = abbreviation;
            Remarks = remarks;
        }
        [DataMember (Name = "NAME", Order = 1)]
        public string Name { get; set; }
        [DataMember(Name = "AUTHORITY", Order = 2)]
        public string Authority { get; set; }
        [DataMember(Name = "CODE", Order = 3)]
        public Int64 AuthorityCode { get; set; }
        [DataMember(Name = "ALIAS", Order = 4)]
        public string Alias { get; set; }
        [DataMember(Name = "ABBREV", Order = 5)]
        public string Abbreviation { get; set; }
        [DataMember(Name = "NOTE", Order = 6)]
        public string Remarks { get; set; }
    }
    [DataContract(Name = "UNIT")]
    public abstract class MeasureUnit
    {
        /// <summary>
        /// The parameterless constructor leaves Metadata null; the unit lookup reads Metadata on
        /// every candidate, so a unit found there needs it set.
        /// </summary>
        protected MeasureUnit()
        { }
        protected MeasureUnit(Metadata metadata)
        {
            this.Metadata = metadata;
        }
        [DataMember(Name = "INFO")]
        public Metadata Metadata { get; set; }
        // common methods
        public static bool operator ==(MeasureUnit left, MeasureUnit right)
        {
            // Two nulls are equal; this has to be tested through object casts so the operator does
            // not call itself.
            if ((object)left == null && (object)right == null)
                return true;
            // Exactly one null is unequal; this test guards the EqualParams call from a null left
            // side.
            if ((object)left == null || (object)right == null)
                return false;
            // Equality is by parameters, so two units with different names but the same scale
            // compare equal.
            return left.EqualParams(right);
        }
        /// <summary>
        /// The exact mirror of ==, with the same null rules.
        /// </summary>
        public static bool operator !=(MeasureUnit left, MeasureUnit right)
        {
            if ((object)left == null && (object)right == null)
                return false;
            if ((object)left == null || (object)right == null)
                return true;

            return !(left.EqualParams(right));
        }
        /// <summary>
        /// Routine parses serialized found and returns 
        /// </summary>
        /// <param name="strUTF8Json"></param>
        /// <returns></returns>
        public static MeasureUnit Parse(string strUTF8Json)
        {
            // Same trial order as the coordinate system Parse: DistanceUnit first, then
            // AngularUnit, and null if both throw.
            var encoding = new System.Text.UTF8Encoding();
            MemoryStream ms = new MemoryStream(encoding.GetBytes(strUTF8Json));
            try
            {
                var distUnit = new DataContractJsonSerializer(typeof(DistanceUnit));
                return (DistanceUnit)distUnit.ReadObject(ms);
            }
            catch (Exception)
            {
            }
            try
            {
                // Rewinds the stream after the failed distance attempt.
                ms.Position = 0;
                var angUnit = new DataContractJsonSerializer(typeof(AngularUnit));
                return (AngularUnit)angUnit.ReadObject(ms);
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Each subclass compares only its own scale factor and returns false for any other unit
        /// type.
        /// </summary>
        public abstract bool EqualParams(Object obj);
    }
    [DataContract]
    public class AngularUnit : MeasureUnit
    {
        // constructor
        public AngularUnit() : base() { }
        /// <summary>
        /// RadiansPerUnit is the factor that turns one of this unit into radians, such as 1 for
        /// Radian.
        /// </summary>
        public AngularUnit(double radiansPerUnit, Metadata metadata) : base(metadata)
        {
            RadiansPerUnit = radiansPerUnit;
        }
        // properties
        [DataMember(Name = "RADSPERUNIT")]
        public double RadiansPerUnit { get; set; }
        // methods
        public override bool EqualParams(object obj)
        {
            // Also returns false for null, since is fails on null.
            if (!(obj is AngularUnit))
                return false;
            // The comparison uses exact double equality: Grad and Gon hold the same factor, so
            // they compare equal despite different names and codes.
            return (obj as AngularUnit).RadiansPerUnit == this.RadiansPerUnit;
        }
        // angular units
        public static readonly AngularUnit Degrees =
            new AngularUnit(0.017453292519943295, new Metadata("degree", "EPSG", 9102, "deg", remarks: "=pi/180 radians"));
        /// <summary>
        /// Like the other static units, it is found by the reflection lookup in
        /// _resolveNamedCsStorageUnits through its name, alias or abbreviation.
        /// </summary>
        public static readonly AngularUnit Minutes =
            new AngularUnit(0.0002908882086657216, new Metadata("minutes", "EPSG", 9103, "min", remarks:"=2.9089402642989491058587154036923E-4 radians"));
        public static readonly AngularUnit Seconds =
            new AngularUnit(0.00000484813681109536, new Metadata("seconds", "EPSG", 9104, "sec", remarks:" = 1 / 3600 / 180 * PI radians"));
        /// <summary>
        /// The SI base for angles, with a factor of exactly 1.
        /// </summary>
        public static readonly AngularUnit Radian = 
            new AngularUnit(1, new Metadata("radian", "EPSG", 9101, "rad", remarks:"SI standard unit."));
        /// <summary>
        /// Shares its factor with Gon; a search on "gr" or "g" yields units that are equal under
        /// EqualParams.
        /// </summary>
        public static readonly AngularUnit Grad = new AngularUnit(0.015707963267948967, new Metadata("grad", "EPSG", 9105, "gr", remarks:"=pi/200 radians."));
        public static readonly AngularUnit Gon = new AngularUnit(0.015707963267948967, new Metadata("gon", "EPSG", 9106, "g", remarks:"=pi/200 radians."));
    }
    /// <summary>
    /// Orientation is written to JSON only through its string form, so the file holds names such as
    /// "North" rather than numbers.
    /// </summary>
    [DataContract(Name = "AXIS")]
    public class Axis
    {
        [DataContract]
        public enum OrientationType : short
        {
            [EnumMember(Value = "Other")]
            Other,
            [EnumMember(Value = "North")]
            North,
            [EnumMember(Value = "South")]
            South,
            [EnumMember(Value = "East")]
            East,
            [EnumMember(Value = "West")]
            West,
            [EnumMember(Value = "Up")]
            Up,
            [EnumMember(Value = "Down")]
            Down
        }
        /// <summary>
        /// The static fields give the enum members shorter names on Axis.
        /// </summary>
        public static readonly OrientationType East = OrientationType.East;
        public static readonly OrientationType West = OrientationType.West;
        public static readonly OrientationType North = OrientationType.North;
        public static readonly OrientationType South = OrientationType.South;
        public static readonly OrientationType Up = OrientationType.Up;
        public static readonly OrientationType Down = OrientationType.Down;
        public static readonly OrientationType Other = OrientationType.Other;
        /// <summary>
        /// Leaves Name null and Orientation at Other, the enum's zero value.
        /// </summary>
        public Axis() : base() { }
        public Axis(string name, OrientationType orientation) : base()
        {
            this.Name = name;
            this.Orientation = orientation;
        }
        [DataMember(Name = "NAME", Order = 1)]
        public string Name { get; set; }
        /// <summary>
        /// Not a data member itself; strOrientation below carries it to and from JSON.
        /// </summary>
        public OrientationType Orientation {get;set;}
        [DataMember(Name = "ORIENTATION", Order = 2)]
        public string strOrientation
        {
            get
            {
                // Enum.GetName gives null for a value outside the declared members.
                return Enum.GetName(typeof(OrientationType), this.Orientation);
            }
            set
            {
                // Enum.Parse is case-sensitive here, so "north" throws while "North" sets the
                // value.
                this.Orientation = (OrientationType)Enum.Parse(typeof(OrientationType), value);
            }
        }
    }
    [DataContract(Name = "PROJECTION")]
    public class Projection
    {
        /// <summary>
        /// Starts with an empty parameter set so that EqualParams can read Count without a null
        /// check.
        /// </summary>
        public Projection() : base()
        {
            Parameters = new ProjectionParamaters();
        }
        /// <summary>
        /// Stores the given parameter collection by reference, with no copy.
        /// </summary>
        public Projection(string className, ProjectionParamaters parameters, Metadata metadata)
        {
            Metadata = metadata;
            Parameters = parameters;
            ClassName = className;
        }
        [DataMember(Name = "PARAMS", Order = 2)]
        public ProjectionParamaters Parameters { get; set; }
        [DataMember(Name = "INFO", Order = 3)]
        public Metadata Metadata { get; set; }
        [DataMember(Name = "NAME", Order = 1)]
        public string ClassName { get; set; }
        public bool EqualParams(object obj)
        {
            if (!(obj is Projection))
                return false;
            var cobj = obj as Projection;
            // Because dictionary keys are unique, equal counts plus every key of this found in the
            // other means both hold the same key set, so one direction of the loop is enough.
            if (cobj.Parameters.Count != this.Parameters.Count)
                return false;
            foreach (KeyValuePair<string, double> pair in Parameters)
            {
                if (!cobj.Parameters.ContainsKey(pair.Key))
                    return false;
                // Values must be exactly equal doubles, with no tolerance, so 0.9996 and
                // 0.99960000001 differ.
                if (pair.Value != cobj.Parameters[pair.Key])
                    return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Convinient access for operator parameters
    /// Use CsCompareType comparison masks with operator s == and !=
    /// you can merge cs combine diffent comparison types
    /// like CsCompareType.Prepare(CsCompareType.CompareAllParams, CsCompareType.SkipProjectionAxesOrientation);
    /// 
    /// </summary>
    public class CsCompareType
    {
        // integer masks
        public static readonly CsCompareType CompareAllParams =
            new CsCompareType(0);
        /// <summary>
        /// Each flag is a single bit (1, 2, 4), so flags can be combined without overlap.
        /// </summary>
        public static readonly CsCompareType SkipStorageUnits = 
            new CsCompareType(1);
        public static readonly CsCompareType SkipMeridian =
            new CsCompareType(2);
        public static readonly CsCompareType SkipProjectionAxesOrientation =
            new CsCompareType(4);
        // attributes
        private int _compareMask;
        // constructor
        private CsCompareType(params CsCompareType[] cmask)
        {
            // The masks are added together; for distinct single-bit flags the sum equals their
            // bitwise OR, so SkipStorageUnits plus SkipProjectionAxesOrientation gives 1 + 4 = 5.
            foreach (var mask in cmask)
                _compareMask += mask._compareMask;
        }
        private CsCompareType(int mask)
        {
            _compareMask = mask;
        }
        /// <summary>
        /// Builds the combined mask from any number of flags; with no flags it gives mask 0, the
        /// same value as CompareAllParams.
        /// </summary>
        public static CsCompareType Prepare(params CsCompareType[] ctypes)
        {
            return new CsCompareType(ctypes);
        }
        public static bool operator ==(CsCompareType left, CsCompareType right)
        {
            // Equal here means the masks share at least one set bit: mask 3 == SkipStorageUnits is
            // true since 3 & 1 = 1, while anything == CompareAllParams is false because its mask
            // is 0.
            return ((left._compareMask & right._compareMask) != 0);
        }
        public static bool operator !=(CsCompareType left, CsCompareType right)
        {
            // The exact negation of ==, so it is true whenever no bit is shared, including every
            // comparison with mask 0.
            return ((left._compareMask & right._compareMask) == 0);

        }
        /// <summary>
        /// Same result as Prepare with the two operands.
        /// </summary>
        public static CsCompareType operator |(CsCompareType left, CsCompareType right)
        {
            return new CsCompareType(left, right);
        }
        /// <summary>
        /// Equals and GetHashCode keep reference identity, so they do not follow the bit-sharing
        /// rule of == and !=.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
    }
    /// <summary>
    /// MetersPerUnit is the length of one unit in metres; the unit lookup and storage-unit
    /// conversion compare it to decide whether a converted clone is needed.
    /// </summary>
    [DataContract]
    public class DistanceUnit : MeasureUnit
    {
        /// <summary>
        /// MetersPerUnit stays 0 until it is set or deserialized.
        /// </summary>
        public DistanceUnit() : base() { }
        public DistanceUnit(double metersPerUnit, Metadata metadata) : base(metadata) {
            MetersPerUnit = metersPerUnit;
        }
        [DataMember(Name = "METERSPERUNIT")]
        public double MetersPerUnit { get; set; }
        // methods
        public override bool EqualParams(object obj)
        {
            // Returns false for null and for angular units.
            if (!(obj is DistanceUnit))
                return false;
            // Exact double equality, so Foot (0.3048) and USSurveyFoot (0.304800609601219) count
            // as different units.
            return ((obj as DistanceUnit).MetersPerUnit == this.MetersPerUnit);
        }
        // distance units
        public static readonly DistanceUnit Milimeter =
            new DistanceUnit(0.001, new Metadata("milimetre", "unknown", -1, "mm", remarks:"Known as International milimetre. SI standard unit."));
        public static readonly DistanceUnit Centimeter =
            new DistanceUnit(0.01, new Metadata("centimetre", "unknown", -1, "cm", remarks:"Known as International centimetre. SI standard unit."));
        public static readonly DistanceUnit Decimeter =
            new DistanceUnit(0.1, new Metadata("decimetre", "unknown", -1, "dm", remarks:"Known as International decimetre. SI standard unit."));
        /// <summary>
        /// Alias and abbreviation are both "m", so a search with "m" or "metre" picks this unit.
        /// </summary>
        public static readonly DistanceUnit Meter =
            new DistanceUnit(1.0, new Metadata("metre", "EPSG", 9001, "m", "m", "Known as International metre. SI standard unit."));
        public static readonly DistanceUnit Kilometer =
            new DistanceUnit(1000, new Metadata("kilometre", "unknown", -1, "km", remarks:"Known as International kilometre. SI standard unit."));
        /// <summary>
        /// Only the alias "in" is set; its abbreviation stays an empty string.
        /// </summary>
        public static readonly DistanceUnit Inch = new DistanceUnit(0.025400000000000002, new Metadata("inch", "unknown", -1, "in"));
        public static readonly DistanceUnit Foot = new DistanceUnit(0.30480, new Metadata("foot", "EPSG", 9002, "ft"));
        /// <summary>
        /// "American foot" is stored as Alias and "ftUS" as Abbreviation, so either string finds
        /// this unit.
        /// </summary>
        public static readonly DistanceUnit USSurveyFoot = new DistanceUnit(0.304800609601219, 
            new Metadata("US survey foot", "EPSG", 9003, "American foot", "ftUS", "Used in USA."));
        /// <summary>
        /// Found by "nautical mile" or its alias "NM".
        /// </summary>
        public static readonly DistanceUnit NauticalMile = new DistanceUnit(1852.0, new Metadata("nautical mile", "EPSG", 9030,"NM"));
        public static readonly DistanceUnit ClarkesFoot = new DistanceUnit(0.3047972654, 
            new Metadata("Clarke's foot", "EPSG", 9005, "Clarke's foot", remarks:"Assumes Clarke's 1865 ratio of 1 British foot = 0.3047972654 French legal metres applies to the international metre. Used in older Australian, southern African & British West Indian mapping."));
        /// <summary>
        /// A distance unit, not an angular one, so a projected system can be converted to it with a
        /// distance-unit storage name.
        /// </summary>
        public static readonly DistanceUnit ProjectedDegree = new DistanceUnit(
            116600.0,
            new Metadata("projdegree", "asida", 1, "pd", "pd", 
                "Special map unit for world projections such as Mercator or Equrectangular where lat/lon is converted to x,y map space. This unit is not angular but has meaning of angle in degrees, On equator has this unit following size: 1 unit = 116600 m.")
            );
    }
    // datum definitions
    [DataContract(Name = "DATUM")]
    public abstract class Datum
    {
        /// <summary>
        /// Leaves Metadata null, which the name comparison in EqualParams reads.
        /// </summary>
        protected Datum() { }
        protected Datum(Metadata metadata)
        {
            Metadata = metadata;
        }
        [DataMember(Name = "INFO")]
        public Metadata Metadata { get; set; }
        /// <summary>
        /// The base comparison ignores everything except Metadata.Name; derived datums may override
        /// it.
        /// </summary>
        public virtual bool EqualParams(Object obj)
        {
            if (!(obj is Datum))
                return false;
            // Exact string comparison; two datums with null names also compare equal.
            return (obj as Datum).Metadata.Name == this.Metadata.Name; // compare datums by name
        }

    }
    /// <summary>
    /// Adds a height unit and a datum kind to the base name-only datum; the comparison stays the
    /// inherited one unless overridden.
    /// </summary>
    [DataContract(Name="VDATUM")]
    public class VerticalDatum : Datum
    {
        public enum VerticalDatumType
        {
            Unspecified = 2000,	// Used with all vertical (1-dimensional) cs.
            Orthometric = 2001,	// Vertical datum using geoid models as datum.
            Ellipsoidal = 2002,	// Vertical datum using ellipsoidal surface as datum.
            AltitudeBarometric = 2003,	// Vertical datum using barometric pressure as datum.
            Normal = 2004,	// Vertical height using the actual gravity potential
            GeoidModelDerived = 2005,	// Vertical height based on a geoid model.
            Depth = 2006,	// Vertical depth, in contrast to height.
            SeaLevel = 2007
        }
        /// <summary>
        /// The static fields expose the enum members on VerticalDatum itself.
        /// </summary>
        public static readonly VerticalDatumType AltitudeBarometric = VerticalDatumType.AltitudeBarometric;
        public static readonly VerticalDatumType Depth = VerticalDatumType.Depth;
        public static readonly VerticalDatumType Ellipsoidal = VerticalDatumType.Ellipsoidal;
        public static readonly VerticalDatumType GeoidModelDerived = VerticalDatumType.GeoidModelDerived;
        public static readonly VerticalDatumType Normal = VerticalDatumType.Normal;
        public static readonly VerticalDatumType Orthometric = VerticalDatumType.Orthometric;
        public static readonly VerticalDatumType SeaLevel = VerticalDatumType.SeaLevel;
        public static readonly VerticalDatumType Unspecified = VerticalDatumType.Unspecified;
        /// <summary>
        /// Leaves Type at its default value 0, which is not a declared member, so strType reads
        /// null until Type is set.
        /// </summary>
        public VerticalDatum() : base() { }
        public VerticalDatum(VerticalDatumType type, DistanceUnit verticalDatumUnit, Metadata metadata) : base(metadata)
        {
            VerticalUnit = verticalDatumUnit;
            Type = type;
        }
        [DataMember(Name = "UNIT", Order = 2)]
        public DistanceUnit VerticalUnit { get; set; }
        /// <summary>
        /// Not serialized directly; strType carries it to and from JSON by name.
        /// </summary>
        public VerticalDatumType Type { get; set; }
        [DataMember(Name = "TYPE", Order = 1)]
        public string strType
        {
            get
            {
                return Enum.GetName(typeof(VerticalDatumType), this.Type);
            }
            set
            {
                // Enum.Parse throws on an unknown or wrongly cased name.
                this.Type = (VerticalDatumType)Enum.Parse(typeof(VerticalDatumType), value);
            }
        }
    }
    [DataContract(Name="SPHEROID")]
    public class Spheroid
    {
        /// <summary>
        /// Only the name-based constructor fills this, through updateParameters; the metadata
        /// constructor and deserialization leave it 0.
        /// </summary>
        protected double _eccentricitySquared;
        public Spheroid() : base() { }
        public Spheroid(double semiMajorAxis, double semiMinorAxis, DistanceUnit axisUnit, Metadata metadata)
        {
            // Throws for null metadata; this overload does not call updateParameters.
            if (metadata == null)
                throw new ArgumentException("invalid metadata");
            Metadata = metadata;
            SemiMajorAxis = semiMajorAxis;
            SemiMinorAxis = semiMinorAxis;
            AxisUnit = axisUnit;
        }
        public Spheroid(string name,
            double equatorialRadius, double polarRadius,
            bool isIvfDefinitive,
            DistanceUnit axisUnit)
            : base()
        {
            // The name serves as both Name and Abbreviation; isIvfDefinitive takes no part in the
            // stored values.
            Metadata = new Metadata(name, abbreviation: name);
            SemiMajorAxis = equatorialRadius;
            SemiMinorAxis = polarRadius;
            AxisUnit = axisUnit;
            updateParameters();
        }
        /// <summary>
        /// Both axes share AxisUnit, metres for every predefined spheroid below.
        /// </summary>
        [DataMember (Name = "SEMIMAJOR", Order = 1)]
        public double SemiMajorAxis { get; set; }
        [DataMember(Name = "SEMIMINOR", Order = 2)]
        public double SemiMinorAxis { get; set; }
        [DataMember(Name = "UNIT", Order = 3)]
        public DistanceUnit AxisUnit { get; set; }
        [DataMember(Name = "INFO", Order = 4)]
        public Metadata Metadata { get; set; }
        // Calculated properties
        public double InverseFlattening { get { return SemiMajorAxis / (SemiMajorAxis - SemiMinorAxis); } }
        /// <summary>
        /// All derived values are recomputed from the two axes on each call. For WGS 1984, a − b =
        /// 21384.685755, so InverseFlattening is 6378137 / 21384.685755 ≈ 298.2572; for
        /// NormalSphere a = b, giving Flattening 0 and an infinite InverseFlattening.
        /// </summary>
        public double Flattening { get { return (SemiMajorAxis - SemiMinorAxis) / SemiMajorAxis; } }
        /// <summary>
        /// First eccentricity, sqrt(1 − (b/a)²); e2 below is its square without the root.
        /// </summary>
        public double Eccentricity { get { return Math.Sqrt(1.0 - Math.Pow(SemiMinorAxis / SemiMajorAxis, 2.0)); } }
        public double e2 { get { return 1.0 - Math.Pow(SemiMinorAxis / SemiMajorAxis, 2.0); } }
        /// <summary>
        /// Equals (a² − b²)/b², the square of the second eccentricity; the absolute value keeps it
        /// non-negative.
        /// </summary>
        public double eII2 { get { return (Math.Abs(1.0 - Math.Pow(SemiMajorAxis / SemiMinorAxis, 2.0))); } }
        public double SecondEccentricity { get { return Math.Sqrt((Math.Pow(SemiMajorAxis, 2.0) - Math.Pow(SemiMinorAxis, 2.0)) / Math.Pow(SemiMinorAxis, 2.0)); } }

        /// <summary>
        /// Requires exact equality of inverse flattening, both axes and the axis unit; for spheres
        /// both infinite values compare equal.
        /// </summary>
        public bool EqualParams(Object obj)
        {
            if (!(obj is Spheroid))
                return false;
            var sobj = obj as Spheroid;
            return (sobj.InverseFlattening == this.InverseFlattening &&
                sobj.SemiMajorAxis == this.SemiMajorAxis &&
                sobj.SemiMinorAxis == this.SemiMinorAxis &&
                sobj.AxisUnit.EqualParams(this.AxisUnit));
        }
        /// <summary>
        /// Caches the square of Eccentricity; for the sphere this is 0.
        /// </summary>
        private void updateParameters()
        {
            _eccentricitySquared = Math.Pow(Eccentricity, 2);
        }
        // default ellipsoids
        public static readonly Spheroid Airy1830 =
            new Spheroid("Airy 1830", 6377563.396, 6356256.910, false, DistanceUnit.Meter);
        public static readonly Spheroid Ats1977 =
            new Spheroid("ATS77", 6378135.000, 6356750.304922, false, DistanceUnit.Meter);
        public static readonly Spheroid AustralianNational1965 =
            new Spheroid("Australian National 1965", 6378160.000, 6356774.719, false, DistanceUnit.Meter);
        public static readonly Spheroid Bessel1841 = 
            new Spheroid("Bessel 1841", 6377397.15508, 6356078.96284, false, DistanceUnit.Meter);
        public static readonly Spheroid Bessel1841Japan = 
            new Spheroid("Bessel 1841 (Japan)", 6377397.15508, 6356078.963, false, DistanceUnit.Meter);
        public static readonly Spheroid Bessel1841Namibia =
            new Spheroid("Bessel 1841 (Namibia)",6377483.865, 6356165.382966, false, DistanceUnit.Meter);
        public static readonly Spheroid Clarke1866 =
            new Spheroid("Clarke 1866", 6378206.4, 6356583.8, false, DistanceUnit.Meter);
        public static readonly Spheroid Clarke1880 =
            new Spheroid("Clarke 1880", 6378249.145, 6356514.869550, false, DistanceUnit.Meter);
        public static readonly Spheroid Everest =
            new Spheroid("Everest", 6377298.556, 6356097.550301, false, DistanceUnit.Meter);
        public static readonly Spheroid Everest1948 =
            new Spheroid("Everest 1948", 6.3773040630000e+006, 6.3561030390000e+006, false, DistanceUnit.Meter);
        public static readonly Spheroid Everest1956 =
            new Spheroid("Everest 1956", 6377301.243, 6356100.228368, false, DistanceUnit.Meter);
        public static readonly Spheroid Everest1969 =
            new Spheroid("Everest 1969", 6.3772956640000e+006, 6.3560946679150e+006, false, DistanceUnit.Meter);
        public static readonly Spheroid EverestIndia1830 =
            new Spheroid("Everest (India 1830)", 6377276.3452, 6356075.4133, false, DistanceUnit.Meter);
        public static readonly Spheroid EverestPakistan =
            new Spheroid("Everest (Pakistan)", 6377309.613, 6356108.570542, false, DistanceUnit.Meter);
        public static readonly Spheroid Fischer1960 =
            new Spheroid("Fisher 1960", 6378166.000, 6356784.283666, false, DistanceUnit.Meter);
        public static readonly Spheroid Fischer1968 =
            new Spheroid("Fisher 1968", 6378150.000, 6356768.337303, false, DistanceUnit.Meter);
        public static readonly Spheroid Grs80 =
            new Spheroid("GRS 1980", 6378137.000, 6356752.314140, false, DistanceUnit.Meter);
        public static readonly Spheroid Helmert1906 =
            new Spheroid("Helmert 1906", 6378200.000, 6356818.169628, false, DistanceUnit.Meter);
        public static readonly Spheroid Hough1960 =
            new Spheroid("Hough 1960", 6378270.000, 6356794.343479, false, DistanceUnit.Meter);
        public static readonly Spheroid Indonesian1974 =
            new Spheroid("Indonesian 1974", 6378160.000, 6356774.504086, false, DistanceUnit.Meter);
        public static readonly Spheroid International1924 =
            new Spheroid("International 1924", 6378388.000, 6356911.946130, false, DistanceUnit.Meter);
        public static readonly Spheroid Krassovsky1940 =
            new Spheroid("Krassovsky 1940", 6378245.000, 6356863.018800, false, DistanceUnit.Meter);
        public static readonly Spheroid ModifiedAiry =
            new Spheroid("Modified Airy", 6377340.189, 6356034.448, false, DistanceUnit.Meter);
        public static readonly Spheroid ModifiedFischer1960 =
            new Spheroid("Modified Fisher 1960", 6378155.000, 6356773.320500, false, DistanceUnit.Meter);
        public static readonly Spheroid NewInternational1967 =
            new Spheroid("New International 1967", 6378157.500, 6356772.200000, false, DistanceUnit.Meter);
        public static readonly Spheroid NormalSphere =
            new Spheroid("Normal Sphere", 6370997.000, 6370997.000, false, DistanceUnit.Meter);
        public static readonly Spheroid Sgs1985 =
            new Spheroid("SGS 85", 6378136.000, 6356751.301569, false, DistanceUnit.Meter);
        public static readonly Spheroid SouthAmerican1969 =
            new Spheroid("South American 1969", 6378160.000, 6356774.719, false, DistanceUnit.Meter);
        public static readonly Spheroid Wgs1960 =
            new Spheroid("WGS 60", 6378165.000, 6356783.286959, false, DistanceUnit.Meter);
        public static readonly Spheroid Wgs1966 =
            new Spheroid("WGS 1966", 6378145.000, 6356759.769356, false, DistanceUnit.Meter);
        public static readonly Spheroid Wgs1972 =
            new Spheroid("WGS 1972", 6378135.000, 6356750.519915, false, DistanceUnit.Meter);
        /// <summary>
        /// GRS 1980 above differs from this one only in the semi-minor axis, so the two are unequal
        /// under EqualParams.
        /// </summary>
        public static readonly Spheroid Wgs1984 =
            new Spheroid("WGS 1984", 6378137.000, 6356752.314245, false, DistanceUnit.Meter);
    }
}
