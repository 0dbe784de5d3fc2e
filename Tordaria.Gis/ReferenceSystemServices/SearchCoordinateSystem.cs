using System;

namespace Tordaria.Gis.ReferenceSystemServices
{
    /// <summary>
    /// Holds the list loaded from CoordinateSystemCache.xcs. The static constructor runs on first
    /// use; if the file is missing or cannot be read, the exception becomes a
    /// TypeInitializationException and every later use of this class fails as well.
    /// </summary>
    public static class SearchCoordinateSystem
    {
        /// <summary>
        /// Set only by the static constructor, but the field is public and writable, so outside
        /// code can replace it.
        /// </summary>
        public static CoordinateSystemList CoordinateSystems;

        /// <summary>
        /// Runs once per application domain, before the first member of the class is used.
        /// </summary>
        static SearchCoordinateSystem()
        {
            CoordinateSystemCache coordinateSystemCache;
            string pathString;
            // The Axis instance serves only to get a type from this library's assembly, so the
            // cache file is found beside the library and not beside the calling program.
            Axis axis = new Axis();
            System.Reflection.Assembly asm;
            // Load a file stream for binary xml datum cache
            Type t = axis.GetType();
            asm = System.Reflection.Assembly.GetAssembly(t);
            System.IO.FileInfo fi = new System.IO.FileInfo(asm.Location);
            // The file must sit in the same directory as the library assembly and be named exactly
            // CoordinateSystemCache.xcs.
            pathString = System.IO.Path.Combine(fi.DirectoryName, "CoordinateSystemCache.xcs");
            // Opened read-only, and FileMode.Open does not create the file. The stream is not
            // wrapped in using, so if XamlReader.Load throws, the stream stays open until it is
            // finalized.
            System.IO.FileStream fs = new System.IO.FileStream(pathString, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            // We need to fill Coordinate reference system datum cache object from file.
            coordinateSystemCache = (CoordinateSystemCache)
                System.Windows.Markup.XamlReader.Load(fs);

            // The cast above throws InvalidCastException if the root element of the XAML is not a
            // CoordinateSystemCache.
            CoordinateSystems = coordinateSystemCache.CoordinateSystems;

            // close the filestream
            fs.Close();
        }

        /// <summary>
        /// Searches for a CS by given EPSG authority and
        /// resolves storage unit to that one returned from named storage unit.
        /// </summary>
        /// <param name="authority">EPSG</param>
        /// <param name="code">CS code, for example 2081</param>
        /// <param name="storageUnitName">Resolve supported Unit as string, for example Meters, or Feet</param>
        /// <returns>resolved CS or null</returns>
        public static CoordinateSystem ByAuthorityAndCode(string authority, string code, string storageUnitName)
        {
            // Stays null unless a transformation endpoint matches.
            CoordinateSystem output = null;

            // search in CS cache
            foreach (CoordinateSystem cs in CoordinateSystems)
            {
                // Authority is compared with ordinal ==, so "epsg" does not match "EPSG".
                if (cs.Metadata.Authority == authority)
                {
                    // The code is compared as text after ToString, so "02081" or " 2081" does not
                    // match 2081.
                    if (cs.Metadata.AuthorityCode.ToString() == code)
                    {
                        // The first cache match wins, even if unit resolution then returns null;
                        // the transformations are not searched in that case.
                        CoordinateSystem outputCs = resolveNamedCsStorageUnits(cs, storageUnitName);
                        return outputCs; // resolve storage units requested on user input
                    }
                }
            }

            // search in transformation CS
            foreach (Transformations.SRSTransform transform in Transformations.SearchTransform.Transforms)
            {
                // A match on Source skips the Target check for the same transform.
                if (transform.Source.Metadata.Authority == authority)
                {
                    if (transform.Source.Metadata.AuthorityCode.ToString() == code)
                    {
                        // The loop keeps going, so the last matching transform found wins, not the
                        // first.
                        output = transform.Source;
                        continue;
                    }
                }
                if (transform.Target.Metadata.Authority == authority)
                {
                    if (transform.Target.Metadata.AuthorityCode.ToString() == code)
                    {
                        output = transform.Target;
                    }
                }
            }


            // Only a match from the transformations reaches this point; a cache match has already
            // returned.
            if (output != null)
            {
                return resolveNamedCsStorageUnits(output, storageUnitName); // resolve storage units requested on user input
            }


            // nothing found
            return output;
        }

        /// <summary>
        /// Sets distance unit to coordinate system input object
        /// resolved from distance unit storage name
        /// The unit is resolved by name from the common units of DistanceUnit and AngularUnit.
        /// </summary>
        /// <param name="cs">output coordinate system after new distance was set</param>
        /// <param name="inputStorageUnitName">string name of distance unit, for example feet, meters</param>
        /// <returns></returns>
        private static CoordinateSystem resolveNamedCsStorageUnits(CoordinateSystem cs, string inputStorageUnitName)
        {
            // An empty name keeps the system's own unit.
            if (String.IsNullOrEmpty(inputStorageUnitName))
                return cs;

            // The name is compared with the names of the common units, ignoring case, so "metre"
            // matches but "m" or "meters" does not. A name that is not found gives null.
            MeasureUnit inputUnits = parseUnit(inputStorageUnitName);
            if ((object)inputUnits == null)
                return null;

            // An angular unit cannot replace a distance unit, or the other way round; the result
            // for such a request is null, not the unchanged system.
            if (cs.Unit.GetType() != inputUnits.GetType())
            {
                // this will happen if user tries to adjust angular unit to distance unit.
                return null;
            }

            // Units with equal parameters leave the system untouched.
            if (cs.Unit.EqualParams(inputUnits))
            {
                // all equal just return
                return cs;
            }
            else
            {
                // adjust unit and envelope on a copy and return it, so the cached system keeps its unit
                CoordinateSystem output = cs.Clone();
                output.Unit = inputUnits;
                output.DefaultEnvelope = new Transformations.MeasureUnitTransform(cs, output).TransformBox(cs.DefaultEnvelope);
                return output;
            }
        }

        /// <summary>
        /// Finds the common unit (a static field of DistanceUnit or AngularUnit) by its name.
        /// </summary>
        internal static MeasureUnit parseUnit(string unitName)
        {
            foreach (Type unitType in new Type[] { typeof(DistanceUnit), typeof(AngularUnit) })
            {
                foreach (System.Reflection.FieldInfo field in unitType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                {
                    MeasureUnit unit = field.GetValue(null) as MeasureUnit;
                    if ((object)unit != null && String.Equals(unit.Metadata.Name, unitName, StringComparison.OrdinalIgnoreCase))
                        return unit;
                }
            }
            return null;
        }
    }
}
