using System;
using System.Collections.Generic;
using System.IO;
using Tordaria.Gis.DocumentServices;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using Tordaria.Gis.Support;
using System.Reflection;
using System.Windows.Markup;
using System.Runtime.Serialization.Json;

namespace Tordaria.Gis
{
    /// <summary>
    /// Adapter class for user environment and data classes and multiple library repository
    /// </summary>
    public static class Environment
    {
        // Environment data
        private static EnvironmentPersistablesBase _EP;
        private static bool _settingsChanged = true;
        private static bool _componentsChanged = true;
        private static bool _librariesChanged = true;
        private static GisSettings _settings;
        private static CustomComponents _components;
        private static GisLibraries _libraries;

        // Environment Objects loaded
        private static Project _project;

        /// <summary>
        /// Search in ALL srs libraries and DBs by authority and code. Return 'null' if nothing found.
        /// </summary>
        /// <param name="authority">Authority of csd, e.g. 'EPSG', 'WTK'</param>
        /// <param name="code">Code of csd, e.g. : '32630'</param>
        /// <param name="storageUnitName">Storage unit name, e.g. : 'kilometer', 'nautical mile'. Specify "" if not needed to resolve</param>
        /// <returns>matching csd or 'null' if no match</returns>
        public static CoordinateSystem SearchSrsBy(string authority, string code, string storageUnitName)
        {
            CoordinateSystem _cs;
            _cs = Libraries.SRSLibrary.SearchBy(authority, code);
            if (_cs != null)
            {
                return _resolveNamedCsStorageUnits(_cs, storageUnitName);
            }
            return null;
        }

        /// <summary>
        /// Try to resolve a storage unit for named csd, e.g. 'dd', 'kilometer', etc...
        /// IF constraint fail, return 'null'
        /// </summary>
        /// <param name="cs">csd to check</param>
        /// <param name="inputStorageUnitName">storage unit's name </param>
        /// <returns>adjusted csd or 'null' if constraint can't be resolved</returns>
        private static CoordinateSystem _resolveNamedCsStorageUnits(CoordinateSystem cs, string inputStorageUnitName)
        {
            if (inputStorageUnitName == "")
            {
                return cs;
            }

            MeasureUnit measureUnit = SearchCoordinateSystem.parseUnit(inputStorageUnitName);
            if (measureUnit == null)
            {
                return null;
            }
            if (cs.Unit.GetType() != measureUnit.GetType()) // IF . Quantity mismatch 
            {
                return null;
            }

            if (cs.Unit.EqualParams(measureUnit) == false) // IF . change storage unit if neccessary
            {
                CoordinateSystem csClone = cs.Clone();
                csClone.Unit = measureUnit;
                csClone.DefaultEnvelope = new MeasureUnitTransform(cs, csClone).TransformBox(cs.DefaultEnvelope);
                return csClone;
            }

            return cs;
        }

        /// <summary>
        /// class constructor : load all system persistables from appdata into the EP root
        /// </summary>
        static Environment()
        {
            _EP = new FixedSystemEnvironmentPersistables(); // always root
            // Load system persistables
            _loadSystemPersistables();
        }

        /// <summary>
        /// Merged user settings sequence of environment persistables, from not-associated ep to fixed ep
        /// </summary>
        public static GisSettings Settings
        {
            get
            {
                if (_settingsChanged == false)
                {
                    return _settings;
                }

                _settings = new GisSettings();
                for(EnvironmentPersistablesBase ep = _EP; ep!=null; ep = ep.ParentPersistable)
                {
                    foreach(KeyValuePair<string, string> _kvp in ep.Settings )
                    {
                        if (_settings.ContainsKey(_kvp.Key)==false)
                        {
                            _settings.Add(_kvp);
                        }
                    }
                }

                _settingsChanged = false;
                return _settings;
            }
        }

        /// <summary>
        /// Merged user components sequence of environment persistables, from not-associated ep to fixed ep
        /// </summary>
        public static CustomComponents Components
        {
            get
            {
                if (_componentsChanged == false)
                {
                    return _components;
                }

                _components = new CustomComponents();
                for (EnvironmentPersistablesBase ep = _EP; ep != null; ep = ep.ParentPersistable)
                {
                    foreach (KeyValuePair<String, CustomComponentSet > _kvp in ep.Components)
                    {
                        if (_components.ContainsKey(_kvp.Key) == false)
                        {
                            _components.Add(_kvp.Key, new CustomComponentSet());
                        }
                        if (_kvp.Value != null)
                        {
                            _components[_kvp.Key].Add(_kvp.Value);
                        }
                    }
                }

                _componentsChanged = false;
                return _components;
            }
        }

        /// <summary>
        /// Merged user libraries sequence of environment persistables, from not-associated ep to fixed ep
        /// </summary>
        public static GisLibraries Libraries
        {
            get
            {
                if (_librariesChanged == false)
                {
                    return _libraries;
                }

                _libraries = new GisLibraries();
                for (EnvironmentPersistablesBase ep = _EP; ep != null; ep = ep.ParentPersistable)
                {
                    _libraries.SRSLibrary.Add(ep.Libraries.SRSLibrary.CoordinateSystems);
                    _libraries.SRSTransformLibrary.Add(ep.Libraries.SRSTransformLibrary.Transformations);
                }

                _librariesChanged = false;
                return _libraries;
            }
        }

        /// <summary>
        /// Active project in Environment. May be 'null'
        /// </summary>
        public static Project ActiveProject
        {
            get { return _project; }
        }

        /// <summary>
        /// Create new empty project and save binding with environment
        /// </summary>
        /// <param name="projectName">Name of NEW project</param>
        public static void CreateProject(string projectName)
        {
            _project = new Project();
            _project.Metadata.Name = projectName;
        }

        /// <summary>
        /// Read projectstram and create project with in- and output. NO projection is read or create
        /// </summary>
        /// <param name="docStr">Deserializing data-stream</param>
        /// <returns>Project saved in current stream. Error throw if data may not be loaded</returns>
        public static bool OpenProject(Stream docStr)
        {
            try
            {
                _project = (Project)DocumentService.LoadPersisted(docStr);
                _project.ProjectPersistables.ParentPersistable = _EP;
                _EP = _project.ProjectPersistables;
                _settingsChanged = _componentsChanged = _librariesChanged = true;
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Write current project into Xml-document
        /// </summary>
        /// <param name="docStr">Serializing output-stream</param>
        public static void SaveProject(Stream docStr)
        {
            XamlWriter.Save(_project, docStr);
        }

        /// <summary>
        /// Open library from stream. Loading libraries is not supported
        /// </summary>
        /// <param name="docStr">Deserializing data-stream</param>
        /// <returns>always 'false'</returns>
        public static bool OpenLibrary(Stream docStr)
        {
            return false;
        }

        /// <summary>
        /// Load all system persistables (settings, components and libraries), into the persistables root from JSON appdata file if file exists.
        /// Nothing is done if no file found
        /// </summary>
        private static void _loadSystemPersistables()
        {
            String systemPath = GetSystemPath();
            if (systemPath == null || !File.Exists(systemPath))
            {// No file found
                return;
            } 
            FileStream fs = new FileStream(systemPath, FileMode.Open, FileAccess.Read); // filestream
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SystemEnvironmentPersistables)); //serializer
            SystemEnvironmentPersistables newSystemPersistables = (SystemEnvironmentPersistables)serializer.ReadObject(fs);

            newSystemPersistables.ParentPersistable = _EP;
            _EP = newSystemPersistables;

            _settingsChanged = true;
            _componentsChanged = true;
            _librariesChanged = true;

            // ready
            fs.Close();
        }

        /// <summary>
        /// Save all system persistables. If file exists, file is overwritten
        /// </summary>
        /// <returns>'true' if save complete. 'false' in all other cases</returns>
        private static Boolean _saveSystemPersistables()
        {
            String systemPath = GetSystemPath();
            if (systemPath == null)
            {// No file found
                return false;
            } 

            EnvironmentPersistablesBase enp = _EP;
            for (; enp != null; enp = enp.ParentPersistable)
            {
                if (enp.GetType() == typeof(SystemEnvironmentPersistables))
                {
                    break;
                }
            }
            if (enp == null)
            {
                return false;
            }

            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SystemEnvironmentPersistables)); //serializer
            serializer.WriteObject(ms, (SystemEnvironmentPersistables)enp);

            FileStream fs = new FileStream(systemPath, FileMode.Create, FileAccess.Write); // filestream
            fs.Write(ms.ToArray(), 0, (Int32)ms.Length);
            fs.Close();

            return true;
        }

        /// <summary>
        /// Get full file- and pathname for JSON appdata file
        /// </summary>
        /// <returns>path beside the library, whether the file exists or not</returns>
        public static String GetSystemPath()
        {
            SystemEnvironmentPersistables sep = new SystemEnvironmentPersistables();

            Assembly assembly = Assembly.GetAssembly(sep.GetType());
            FileInfo fileInfo = new FileInfo(assembly.Location);
            String fileName = Path.Combine(fileInfo.DirectoryName, "Tordaria.Gis.Environment.json");
            return fileName;
        }

        /// <summary>
        /// Search for transformation by source and target coordinate systems.<br />
        /// implement main transformation search algorithm
        /// </summary>
        /// <param name="sourceCS">Source csd</param>
        /// <param name="targetCS">Target csd</param>
        /// <returns>Spherical transformation. 'null' if no transformation found</returns>
        /// <example>
        /// UTM_10N -> UTM_10N : VoidTransform
        /// Geogr_WGS84 -> UTM_10N : CoordinateProjection
        /// Geogr_WGS84 -> Geogr_NAD27 : GeographicOffsetTransform
        /// Geogr_NA83 -> DMS : MeasureUnitTransform
        /// UTM_10N -> UTM_10N (different Datum) : ChainedTransform + related. This call MUST be implements internal
        /// </example>
        public static SRSTransform SearchTransformationBy(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            TransformList sbttl = _byCoordinateSystems(sourceCS, targetCS);

            //----- Did we find anything?
            if (sbttl == null)
            {
                return null;
            }

            if (sbttl.Count == 1)
            {
                return sbttl[0];
            }
            else
            {
                return new ChainedTransform(sbttl);
            }
        }

        // Cache source CS in Searching 
        private static CoordinateSystem _rSourceCS;
        // Cache target CS in Searching 
        private static CoordinateSystem _rTargetCS;
        // Root node in Searching 
        private static CSTPNode root;
        // Successes node in Searching 
        private static List<CSTPNode> _successes;

        private static TransformList _byCoordinateSystems(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            TransformList ttl;

            if (sourceCS.EqualParams(targetCS, CsCompareType.SkipStorageUnits))
            {// 1 Different only by storage units
                ttl = new TransformList();
                if (sourceCS.EqualParams(targetCS, CsCompareType.CompareAllParams))
                {
                    ttl.Add(new VoidTransform(sourceCS, targetCS));
                }
                else
                {
                    ttl.Add(new MeasureUnitTransform(sourceCS, targetCS));
                }
                return ttl;
            }

            // 1.1 both are projected & known Datum & axes orientations are different
            if (sourceCS is ProjectedCoordinateSystem && targetCS is ProjectedCoordinateSystem &&
                sourceCS.EqualParams(targetCS, CsCompareType.SkipProjectionAxesOrientation | CsCompareType.SkipStorageUnits))
            {
                ttl = _resolveStorageUnitsAndAxes(sourceCS, targetCS);
                if (ttl != null)
                {
                    return ttl;
                }
            }

            ttl = searchDirectTransform(sourceCS, targetCS);
            if (ttl != null)
            {
                return ttl;
            }

            // 1.2 Same Datum but different projection
            if (sourceCS is ProjectedCoordinateSystem && targetCS.EqualParams(((ProjectedCoordinateSystem)sourceCS).GeographicCoordinateSystem, CsCompareType.SkipStorageUnits))
            {
                SRSTransform transform = getProjection((ProjectedCoordinateSystem)sourceCS, false);
                if (transform != null)
                {
                    ttl = searchDirectTransform(((ProjectedCoordinateSystem)sourceCS).GeographicCoordinateSystem, targetCS);
                    if (ttl != null)
                    {
                        if (transform is ChainedTransform)
                        {
                            ttl.InsertRange(0, ((ChainedTransform)transform).CoordinateTransformList);
                        }
                        else
                        {
                            ttl.Insert(0, transform);
                        }

                        return ttl;
                    }
                }
            }

            if (targetCS is ProjectedCoordinateSystem && sourceCS.EqualParams(((ProjectedCoordinateSystem)targetCS).GeographicCoordinateSystem, CsCompareType.SkipStorageUnits))
            {
                SRSTransform transform = getProjection((ProjectedCoordinateSystem)targetCS, true);
                if (transform != null)
                {
                    ttl = searchDirectTransform(sourceCS, ((ProjectedCoordinateSystem)targetCS).GeographicCoordinateSystem);
                    if (ttl != null)
                    {
                        if (transform is ChainedTransform)
                        {
                            foreach (SRSTransform s in ((ChainedTransform)transform).CoordinateTransformList)
                            {
                                ttl.Add(s);
                            }
                        }
                        else
                        {
                            ttl.Add(transform);
                        }
                        return ttl;
                    }
                }
            }

            //1.3 projected to projected
            if (sourceCS is ProjectedCoordinateSystem && targetCS is ProjectedCoordinateSystem)
            {
                SRSTransform transform1 = getProjection((ProjectedCoordinateSystem)sourceCS, false);
                SRSTransform transform2 = getProjection((ProjectedCoordinateSystem)targetCS, true);
                if ((transform1 != null) && (transform2 != null))
                {
                    ttl = searchDirectTransform(((ProjectedCoordinateSystem)sourceCS).GeographicCoordinateSystem, ((ProjectedCoordinateSystem)targetCS).GeographicCoordinateSystem);
                    if (ttl != null)
                    {
                        if (transform1 is ChainedTransform)
                        {
                            ttl.InsertRange(0, ((ChainedTransform)transform1).CoordinateTransformList);
                        }
                        else
                        {
                            ttl.Insert(0, transform1);
                        }

                        if (transform2 is ChainedTransform)
                        {
                            foreach (SRSTransform s in ((ChainedTransform)transform2).CoordinateTransformList)
                            {
                                ttl.Add(s);
                            }
                        }
                        else
                        {
                            ttl.Add(transform2);
                        }

                        return ttl;
                    }
                }
            }

            // 2 Transformation is not direct (not found in Direct search) : try indirect (not easy!)
            // For now: indirect = chained
            // Parameterously all is good but ...
            // Some problems with source = target. The most logically way is direct, not indirect.
            // Another problems
            //   - If Indirect not found but exists, search algorithm will be extremal
            //   - If Exists more than one indirect then Is need a priority criteria

            // I. Search and create tree between currentCS from sourceCS and certainly targetCS
            _successes = new List<CSTPNode>();

            // No sense to use generic here, because tree can have different transformation type

            // ...but namely code not change tree, but make it just invert source and target
            CoordinateSystem tmpCS = sourceCS;
            _rSourceCS = targetCS; _rTargetCS = tmpCS;

            // create the tree
            root = new CSTPNode(null, null);
            // search for successes
            treeSearchTransform(root, null);

            // I.1 Did we find anything?
            if (_successes.Count == 0)
            {
                return null;
            }

            // II. Create ordered by cost transform array from all successes
            CSTPNode[] sc = _successes.ToArray();
            Array.Sort(sc);

            // III Fill ttl and resolve units formats
            // because we make inverse csd, we need to fill ttl from transform 0 from succes [0]
            ttl = new TransformList();
            for (CSTPNode n = sc[0]; n.Parent != null; n = n.Parent)
            {
                ttl.Add(n.transform); // Inverse!!
            }

            // and resolve units formats if needed: sourceCS & targetCS
            if (ttl[0].Source.EqualParams(sourceCS, CsCompareType.CompareAllParams) == false)
            {
                // Tootorial rule : CrdSourceTransformed in Cs(Geographic.Unit, GeographicAxes);			
                ttl.Insert(0, new MeasureUnitTransform(ttl[0].Source, sourceCS));
            }
            if (ttl[ttl.Count - 1].Target.EqualParams(targetCS, CsCompareType.CompareAllParams) == false)
            {
                ttl.Add(new MeasureUnitTransform(ttl[ttl.Count - 1].Target, targetCS));
            }

            return ttl;
        }

        private static void treeSearchTransform(CSTPNode current, CoordinateSystem currentCS)
        {
            if (currentCS != null)
            {
                if (currentCS == _rSourceCS)
                {
                    return; // coordinate system loop is detected and no handling needed
                }
            }
            else
            {
                currentCS = _rSourceCS; // Initialize
            }

            foreach (SRSTransform t in Libraries.SRSTransformLibrary.Transformations)
            {
                if (t.Target.EqualParams(currentCS, CsCompareType.SkipStorageUnits))
                {
                    if (_csExistInTreeAsSource(current, t.Source))
                    {
                        continue; // because detected csd has already existed
                    }
                    CSTPNode n = new CSTPNode(current, t);
                    current.childs.Add(n);
                    if (t.Source.EqualParams(_rTargetCS, CsCompareType.SkipStorageUnits))
                    {
                        _successes.Add(n); // Found!
                        return; // no need to search deep
                    }
                }
            }

            if (current.childs.Count > 0)
            {
                foreach (CSTPNode c in current.childs)
                {
                    treeSearchTransform(c, c.transform.Source);
                }
            }
        }

        private static Boolean _csExistInTreeAsSource(CSTPNode node, CoordinateSystem asSource)
        {
            foreach (CSTPNode c in node.childs)
            {
                if (c.transform.Source.EqualParams(asSource, CsCompareType.SkipStorageUnits))
                {
                    return true;
                }
            }

            if (node.Parent != null)
            {
                return _csExistInTreeAsSource(node.Parent, asSource);
            }

            return false;
        }

        private static TransformList searchDirectTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            TransformList ttl;
            // I. Direct search
            foreach (SRSTransform t in Libraries.SRSTransformLibrary.Transformations)
            {
                // 1. Search transformation with all same params
                if (t.Source.EqualParams(sourceCS, CsCompareType.CompareAllParams) &&
                    t.Target.EqualParams(targetCS, CsCompareType.CompareAllParams))
                {
                    ttl = new TransformList();
                    ttl.Add(t);
                    return ttl;
                }

                // 2. Search for inversible transformation
                if (t.IsInversible == true &&
                    t.Source.EqualParams(targetCS, CsCompareType.CompareAllParams) &&
                    t.Target.EqualParams(sourceCS, CsCompareType.CompareAllParams))
                {
                    ttl = new TransformList();
                    ttl.Add(t.Inverse());
                    return ttl;
                }
            }

            // II. Search with limitations on source storage units
            foreach (SRSTransform t in Libraries.SRSTransformLibrary.Transformations)
            {
                // 1. direct
                if (t.Source.EqualParams(sourceCS, CsCompareType.SkipStorageUnits) &&
                    t.Target.EqualParams(targetCS, CsCompareType.SkipStorageUnits))
                {
                    ttl = new TransformList();
                    // is need to convert source or target?
                    if (!t.Source.EqualParams(sourceCS, CsCompareType.CompareAllParams))
                    {
                        ttl.Add(new MeasureUnitTransform(sourceCS, t.Source));
                    }

                    ttl.Add(t);

                    // is need to convert source or target?
                    if (!t.Target.EqualParams(targetCS, CsCompareType.CompareAllParams))
                    {
                        ttl.Add(new MeasureUnitTransform(t.Target, targetCS));
                    }

                    return ttl;
                }
            }

            // III. Search with limitations on axis orientation
            foreach (SRSTransform t in Libraries.SRSTransformLibrary.Transformations)
            {
                // 1. direct
                if (t.Source.EqualParams(sourceCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation) &&
                    t.Target.EqualParams(targetCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation))
                {
                    return _resolveStorageUnitsAndAxes(t, sourceCS, targetCS);
                }

                // 2. inverse
                if (t.IsInversible == true &&
                    t.Source.EqualParams(targetCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation) &&
                    t.Target.EqualParams(sourceCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation))
                {
                    // built in t's stored direction, from targetCS to sourceCS, then inverted
                    TransformList reverse = _resolveStorageUnitsAndAxes(t, targetCS, sourceCS);
                    if (reverse == null)
                    {
                        return null;
                    }
                    return ((ChainedTransform)new ChainedTransform(targetCS, sourceCS, reverse).Inverse()).CoordinateTransformList;
                }
            }
            return null;
        }

        private static TransformList _resolveStorageUnitsAndAxes(SRSTransform t, CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            if (t.Source.EqualParams(sourceCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation) &&
                t.Target.EqualParams(targetCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation))
            {
                TransformList ttl = new TransformList();
                //1. Is need check source axes
                if (!t.Source.EqualParams(sourceCS, CsCompareType.SkipProjectionAxesOrientation))
                {
                    ttl.Add(new MeasureUnitTransform(sourceCS, t.Source));
                }
                if (!t.Source.EqualParams(sourceCS, CsCompareType.SkipStorageUnits) && t.Source is ProjectedCoordinateSystem)
                {
                    SRSTransform transform = XYQuadrantTransform.Create((ProjectedCoordinateSystem)sourceCS, (ProjectedCoordinateSystem)t.Source);
                    if (transform != null)
                    {
                        ttl.Add(transform);
                    }
                    else
                    {
                        return null;
                    }
                }

                //2. Add found convertations
                ttl.Add(t);

                //3. Is need check target axes at end?
                if (!t.Target.EqualParams(targetCS, CsCompareType.SkipStorageUnits) && t.Target is ProjectedCoordinateSystem)
                {
                    SRSTransform transform = XYQuadrantTransform.Create((ProjectedCoordinateSystem)t.Target, (ProjectedCoordinateSystem)targetCS);
                    if (transform != null)
                    {
                        ttl.Add(transform);
                    }
                    else
                    {
                        return null;
                    }
                }
                if (!t.Target.EqualParams(targetCS, CsCompareType.SkipProjectionAxesOrientation))
                {
                    ttl.Add(new MeasureUnitTransform(t.Target, targetCS));
                }

                return ttl;
            }

            return null;
        }

        private static TransformList _resolveStorageUnitsAndAxes(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            if (sourceCS.EqualParams(targetCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation))
            {
                TransformList ttl = new TransformList();

                //1. not same axes
                if (!sourceCS.EqualParams(targetCS, CsCompareType.SkipProjectionAxesOrientation))
                {
                    ttl.Add(new MeasureUnitTransform(sourceCS, targetCS));
                }

                //2. not same storageunits
                if (!targetCS.EqualParams(sourceCS, CsCompareType.SkipStorageUnits) &&
                    targetCS is ProjectedCoordinateSystem && sourceCS is ProjectedCoordinateSystem)
                {
                    SRSTransform transform = XYQuadrantTransform.Create((ProjectedCoordinateSystem)sourceCS, (ProjectedCoordinateSystem)targetCS);
                    if (transform != null)
                    {
                        ttl.Add(transform);
                    }
                    else
                    {
                        return null;
                    }
                }

                return ttl;
            }

            return null;
        }

        private static SRSTransform getProjection(ProjectedCoordinateSystem pcs, bool getAsInverse)
        {
            ProjectionTransform transform = null;
            foreach (KeyValuePair<String, CustomComponent> kv in Environment.Components["ProjectionTransforms"])
            {
                if (kv.Key.ToLower() == pcs.Projection.ClassName.ToLower())
                {
                    transform = (ProjectionTransform)kv.Value.CreateInstance(new object[] { pcs, getAsInverse });
                }
            }
            if (transform == null)
            {
                throw new System.ArgumentException("Could not create projection transform for : " + pcs.Projection.ClassName);
            }

            if (transform.Axes.EqualParams(pcs.Axes, CsCompareType.CompareAllParams))
            {
                return transform;
            }
            else
            {
                if (!transform.Axes.EqualParams(pcs.Axes, CsCompareType.SkipProjectionAxesOrientation))
                {
                    throw new System.ArgumentException("invalid cs def");
                }

                ProjectedCoordinateSystem pcs1 = (ProjectedCoordinateSystem)pcs.Clone();
                pcs1.Axes = transform.Axes;
                XYQuadrantTransform axesTransform = XYQuadrantTransform.Create(pcs, pcs1);
                if (axesTransform == null)
                {
                    throw new System.ArgumentException("invalid axis def");
                }

                TransformList ttl = new TransformList();
                ttl.Add(transform);
                if (getAsInverse)
                {
                    ttl.Add(axesTransform);
                }
                else
                {
                    ttl.Insert(0, axesTransform);
                }
                ChainedTransform chainedTransform = new ChainedTransform();
                chainedTransform.CoordinateTransformList = ttl;
                return chainedTransform;
            }

        }

    }
}
