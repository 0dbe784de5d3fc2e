/*
 * Tests the static environment, the document service, the connection, command and transform pools,
 * and component creation. A test that needs a system level first writes a
 * SystemEnvironmentPersistables as JSON to SystemFile. It then passes a static body method to
 * InNewDomain and deletes the file in a finally block. Each body reads Environment or
 * DocumentService only inside that domain, so state changed in one test stays out of the next.
 * WithoutFileOnlyTheFixedLevelIsThere depends on that cleanup, because it requires the file to be
 * absent. The pool and component tests use plain instances and stay in the current domain.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using Tordaria.Gis.DataServices;
using Tordaria.Gis.DataServices.GDO.Sqlserver;
using Tordaria.Gis.ReferenceSystemServices;
using Tordaria.Gis.ReferenceSystemServices.Transformations;
using Tordaria.Gis.Support;
using Xunit;

namespace Tordaria.Gis.Tests
{
    /// <summary>
    /// A type from outside the library, named in XAML: it counts its instances.
    /// </summary>
    public class Marker
    {
        /// <summary>
        /// Static fields exist once per application domain, so this count only covers instances
        /// made in the domain that reads it.
        /// </summary>
        public static int Made;
        public Marker() { Made++; }
    }

    public class EnvironmentTests
    {
        /// <summary>
        /// The file sits next to the assembly holding GisSettings, and Environment.GetSystemPath
        /// must report this path. Writing the file before a new domain starts gives that domain a
        /// system level. A file left behind would make WithoutFileOnlyTheFixedLevelIsThere fail.
        /// </summary>
        static readonly string SystemFile = Path.Combine(Path.GetDirectoryName(typeof(GisSettings).Assembly.Location), "Tordaria.Gis.Environment.json");

        // Environment and DocumentService are static and load once, so each case runs in a new application domain.
        internal static void InNewDomain(CrossAppDomainDelegate body)
        {
            // The new domain reuses this domain's base directory and configuration file, so it
            // resolves the same assemblies and settings.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            AppDomain domain = AppDomain.CreateDomain("environment", null, setup);
            // Each body passed here is a static method, so no test instance has to cross into the
            // domain. Unloading in finally drops that domain's static state even when an assertion
            // throws.
            try { domain.DoCallBack(body); }
            finally { AppDomain.Unload(domain); }
        }

        /// <summary>
        /// The class name must be the full type name; ComponentIsCreatedByFullClassNameOnly shows
        /// that a short name creates nothing.
        /// </summary>
        static CustomComponent Component(string className)
        {
            return new CustomComponent { AssemblyName = "Tordaria.Gis", ClassName = className };
        }

        [Fact]
        public void DocumentServicesProgramBuildsItsConfiguration()
        {
            // Starts the separate testDocumentServices program from the test output directory
            // under the mono runtime. The path is quoted so spaces in it survive, and standard
            // output is redirected so its text can be checked.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "testDocumentServices.exe") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(start))
            {
                // All output is read before WaitForExit, which keeps the child from blocking on a
                // full output pipe.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // The child passes only if it prints exactly "child ok", ignoring surrounding
                // whitespace, and exits with code 0.
                Assert.Equal("child ok", output.Trim());
                Assert.Equal(0, p.ExitCode);
            }
        }

        [Fact]
        public void SystemLevelLoadsFromFileAndProjectLevelMergesOverIt()
        {
            // The system level on disk holds two settings and a GridDataDecoders set with two
            // extensions. It also holds a ProjectionTransforms entry with no set, two coordinate
            // systems and one library transformation.
            var system = new SystemEnvironmentPersistables();
            system.Settings.Add("Version", "system");
            system.Settings.Add("Units", "metre");
            system.Components.Add("GridDataDecoders", new CustomComponentSet { { ".tst", Component("Tordaria.Gis.GisSettings") }, { ".tsu", Component("Tordaria.Gis.CustomComponentSet") } });
            // A null set is stored deliberately; LoadedLevelsMerge expects it to read back as an
            // empty set.
            system.Components.Add("ProjectionTransforms", null);
            system.Libraries.SRSLibrary.CoordinateSystems.Add(SearchCoordinateSystem.ByAuthorityAndCode("EPSG", "4326", ""));
            system.Libraries.SRSLibrary.CoordinateSystems.Add(SearchCoordinateSystem.ByAuthorityAndCode("INGR", "49", ""));
            system.Libraries.SRSTransformLibrary.Transformations.Add(SearchTransform.Transforms[0]);
            // FileMode.Create replaces any earlier file. The file must be complete before
            // InNewDomain, because the environment built in that domain reads it.
            using (FileStream fs = new FileStream(SystemFile, FileMode.Create))
                new DataContractJsonSerializer(typeof(SystemEnvironmentPersistables)).WriteObject(fs, system);
            // Deleting in finally removes the file even when the body fails, so later tests still
            // start without it.
            try { InNewDomain(LoadedLevelsMerge); }
            finally { File.Delete(SystemFile); }
        }

        static void LoadedLevelsMerge()
        {
            // Runs inside the new domain, so every value asserted here has come from the JSON file
            // the caller wrote.
            Assert.Equal(SystemFile, Environment.GetSystemPath());
            Assert.Equal("system", Environment.Settings["Version"]);
            // The stored assembly and class name must produce a real GisSettings instance.
            Assert.IsType<GisSettings>(Environment.Components["GridDataDecoders"][".tst"].CreateInstance());
            // The null set written for ProjectionTransforms comes back as an empty set, not as
            // null.
            Assert.Empty(Environment.Components["ProjectionTransforms"]);
            // The library holds exactly the one transformation that was written.
            Assert.Single(Environment.Libraries.SRSTransformLibrary.Transformations);
            // EPSG 4326 is found through the environment with unit "degree" because the system
            // library lists it.
            Assert.Equal(4326, Environment.SearchSrsBy("EPSG", "4326", "degree").Metadata.AuthorityCode);
            // Asking for INGR 49 in PROJDEGREE gives a system whose default envelope left edge is
            // the metre value -904554 divided by MetersPerUnit, checked to nine decimals.
            Assert.Equal(-904554 / DistanceUnit.ProjectedDegree.MetersPerUnit, Environment.SearchSrsBy("INGR", "49", "PROJDEGREE").DefaultEnvelope.Left, 9);

            // A project saved and opened again becomes the level above the system level: its entries win.
            Environment.CreateProject("merge");
            // Added after CreateProject, so the setting belongs to the project that is saved next.
            Environment.ActiveProject.ProjectPersistables.Settings.Add("Version", "project");
            var ms = new MemoryStream();
            Environment.SaveProject(ms);
            // Rewound so that OpenProject reads the saved bytes from their start.
            ms.Position = 0;
            Assert.True(Environment.OpenProject(ms));
            Assert.Equal("merge", Environment.ActiveProject.Metadata.Name);
            // The project's Version replaces the system one, while Units exists only at the system
            // level and still shows through.
            Assert.Equal("project", Environment.Settings["Version"]);
            Assert.Equal("metre", Environment.Settings["Units"]);
            // Mono's System.Xaml cannot write a dictionary inside a dictionary, so the project's components are set here.
            Environment.ActiveProject.ProjectPersistables.Components.Add("GridDataDecoders", new CustomComponentSet { { ".tst", Component("Tordaria.Gis.GisLibraries") } });
            // Components merge per key and then per extension: .tst now comes from the project,
            // .tsu still from the system level.
            CustomComponentSet decoders = Environment.Components["GridDataDecoders"];
            Assert.Equal("Tordaria.Gis.GisLibraries", decoders[".tst"].ClassName);
            Assert.Equal("Tordaria.Gis.CustomComponentSet", decoders[".tsu"].ClassName);
            // Merging does not copy system entries into the project's own set, which keeps its
            // single entry.
            Assert.Single(Environment.ActiveProject.ProjectPersistables.Components["GridDataDecoders"]);
            // The count stays at three, the same keys the fixed level supplies in FixedLevelOnly,
            // so the merge adds no new key.
            Assert.Equal(3, Environment.Components.Count);
        }

        /// <summary>
        /// Clones the WGS84 system and changes only its datum. Each call returns a new object, so
        /// comparisons against it use EqualParams rather than identity.
        /// </summary>
        static GeographicCoordinateSystem Ed50()
        {
            var ed50 = (GeographicCoordinateSystem)SearchCoordinateSystem.ByAuthorityAndCode("EPSG", "4326", "").Clone();
            ed50.Datum = HorizontalDatum.European1950;
            return ed50;
        }

        [Fact]
        public void TransformSearchProjectsIntoTheTargetChainsLibraryStepsAndInvertsAReversedMatch()
        {
            var system = new SystemEnvironmentPersistables();
            // The system level carries components for the Krovak and equirectangular projection
            // classes. These are the projection step types the chains below are expected to
            // contain.
            system.Components.Add("ProjectionTransforms", new CustomComponentSet {
                { "Krovak", Component("Tordaria.Gis.ReferenceSystemServices.Transformations.KrovakProjection") },
                { "Equirectangular", Component("Tordaria.Gis.ReferenceSystemServices.Transformations.EquirectangularProjection") } });
            system.Libraries.SRSTransformLibrary.Transformations.Add(SearchTransform.Transforms[0]);
            // The testSRST Bursa-Wolf transform only serves as an object carrying a WGS84 source
            // and an ED50 target. The assertions check its source and target, never coordinates it
            // produces.
            var toEd50 = (BursaWolfGeographicTransform)testSRST.testBursaWolfTransform.CreateTransform_jtsk_wgs84();
            toEd50.Source = SearchCoordinateSystem.ByAuthorityAndCode("EPSG", "4326", "");
            toEd50.Target = Ed50();
            system.Libraries.SRSTransformLibrary.Transformations.Add(toEd50);
            using (FileStream fs = new FileStream(SystemFile, FileMode.Create))
                new DataContractJsonSerializer(typeof(SystemEnvironmentPersistables)).WriteObject(fs, system);
            try { InNewDomain(TransformSearches); }
            finally { File.Delete(SystemFile); }
        }

        static void TransformSearches()
        {
            CoordinateSystem jtsk = SearchCoordinateSystem.ByAuthorityAndCode("INGR", "49", "metre");
            CoordinateSystem wgs84 = SearchCoordinateSystem.ByAuthorityAndCode("EPSG", "4326", "");
            // Plate carree (projected degrees are WGS84 degrees) to S-JTSK: unprojected, shifted to
            // Bessel, projected into S-JTSK. Prague as in ReferenceSystemTests.
            var c = new Geometry.Support.Coordinate(14.418594084475618, 50.08734669416676, 0);
            // Transform writes into c, which must then equal Prague's S-JTSK easting and northing
            // to whole metres.
            Environment.SearchTransformationBy(SearchCoordinateSystem.ByAuthorityAndCode("EPSG", "32662", ""), jtsk).Transform(c);
            Assert.Equal(-743000, c.X, 0);
            Assert.Equal(-1043000, c.Y, 0);

            // Bessel to ED50 takes two library steps, through WGS84.
            GeographicCoordinateSystem bessel = ((ProjectedCoordinateSystem)jtsk).GeographicCoordinateSystem;
            // No single library entry links Bessel and ED50. The result is the library's Bessel to
            // WGS84 step followed by the WGS84 to ED50 step added by the caller.
            var chain = (ChainedTransform)Environment.SearchTransformationBy(bessel, Ed50());
            Assert.Equal(2, chain.CoordinateTransformList.Count);
            Assert.True(chain.CoordinateTransformList[0].Source.EqualParams(bessel, CsCompareType.CompareAllParams));
            Assert.True(chain.CoordinateTransformList[1].Source.EqualParams(wgs84, CsCompareType.CompareAllParams));
            Assert.True(chain.CoordinateTransformList[1].Target.EqualParams(Ed50(), CsCompareType.CompareAllParams));

            // WGS84 to Bessel in grads matches the library's Bessel to WGS84 only reversed.
            var besselInGrads = (GeographicCoordinateSystem)bessel.Clone();
            besselInGrads.Unit = AngularUnit.Grad;
            c = new Geometry.Support.Coordinate(14.418594084475618, 50.08734669416676, 0);
            Environment.SearchTransformationBy(wgs84, besselInGrads).Transform(c);
            // Prague's Bessel longitude, moved onto Ferro by adding 17°40', and its latitude, each
            // converted to grads by 400/360. For example, 14.41969 + 17.66667 ≈ 32.08635 degrees,
            // which is about 35.6515 grads.
            Assert.Equal((14.419686616816794 + 17 + 40 / 60.0) * 400 / 360, c.X, 6);
            Assert.Equal(50.08812933849475 * 400 / 360, c.Y, 6);

            // With library steps from a geographic system to itself, the projection's own steps
            // come first when unprojecting and last when projecting.
            foreach (GeographicCoordinateSystem g in new[] { bessel, (GeographicCoordinateSystem)wgs84 })
            {
                var shift = testSRST.testBursaWolfTransform.CreateTransform_jtsk_wgs84();
                shift.Source = g;
                shift.Target = g;
                // The shifts go into the live library of this domain, and the searches below see
                // them without any reload.
                Environment.Libraries.SRSTransformLibrary.Transformations.Add(shift);
            }
            // Although a self-shift was added for both Bessel and WGS84, the chain holds only one
            // Bursa-Wolf step, and it comes after the quadrant swap and Krovak.
            Assert.Equal(new[] { typeof(XYQuadrantTransform), typeof(KrovakProjection), typeof(BursaWolfGeographicTransform) },
                ((ChainedTransform)Environment.SearchTransformationBy(jtsk, bessel)).CoordinateTransformList.Select(t => t.GetType()));
            Assert.Equal(new[] { typeof(BursaWolfGeographicTransform), typeof(EquirectangularProjection) },
                ((ChainedTransform)Environment.SearchTransformationBy(wgs84, SearchCoordinateSystem.ByAuthorityAndCode("EPSG", "32662", ""))).CoordinateTransformList.Select(t => t.GetType()));
        }

        [Fact]
        public void WithoutFileOnlyTheFixedLevelIsThere()
        {
            // Passes only if every earlier test removed its file. It is checked before the domain
            // starts, so that domain has no system level.
            Assert.False(File.Exists(SystemFile));
            InNewDomain(FixedLevelOnly);
        }

        static void FixedLevelOnly()
        {
            // The path is still reported even though no file exists there.
            Assert.Equal(SystemFile, Environment.GetSystemPath());
            Assert.Empty(Environment.Settings);
            // The fixed level alone supplies exactly these three component keys, in this order,
            // and no settings.
            Assert.Equal(new[] { "GridDataDecoders", "ProjectionTransforms", "SpatialDataProviders" }, Environment.Components.Keys);
            // With no library loaded, SearchSrsBy returns null for EPSG 4326, which
            // LoadedLevelsMerge finds once the system library lists it.
            Assert.Null(Environment.SearchSrsBy("EPSG", "4326", ""));
        }

        [Fact]
        public void ComponentIsCreatedByFullClassNameOnly()
        {
            Assert.IsType<GisSettings>(Component("Tordaria.Gis.GisSettings").CreateInstance());
            // A class name without its namespace makes CreateInstance return null rather than
            // throw.
            Assert.Null(Component("GisSettings").CreateInstance());
            // The six values are handed over when Metadata is built; the third, given as a long,
            // comes back as AuthorityCode 4326.
            var metadata = (Metadata)Component("Tordaria.Gis.ReferenceSystemServices.Metadata").CreateInstance(new object[] { "WGS 84", "EPSG", 4326L, "", "", "" });
            Assert.Equal(4326, metadata.AuthorityCode);
        }

        [Fact]
        public void DocumentIsSavedAndLoaded()
        {
            // Runs in a new domain because the test replaces the static DocumentService.Document.
            InNewDomain(SaveAndLoadDocument);
        }

        static void SaveAndLoadDocument()
        {
            // GetTempFileName creates the file, so the finally block has a file to delete even if
            // saving fails.
            string file = Path.GetTempFileName();
            try
            {
                const string connection = "Data Source=localhost;Initial Catalog=gis;Integrated Security=True";
                Document saved = DocumentService.Document;
                // The dictionary key and the connection's Name are both "gis", and the loaded
                // document is read back by that key.
                saved.DbConnections.Add("gis", new GdoSqlConnection(connection) { Name = "gis" });
                DocumentService.SaveDocument(file);
                using (FileStream fs = File.OpenRead(file))
                    Assert.True(DocumentService.LoadDocument(fs));
                // Loading replaces the static Document with a new object, so the checks below
                // compare the saved and loaded connections by value.
                Assert.NotSame(saved, DocumentService.Document);
                SpatialDbConnection loaded = DocumentService.Document.DbConnections["gis"];
                Assert.Equal(connection, loaded.ConnectionString);
                // The two connections are different objects, so they are compared with
                // EqualParams.
                Assert.True(loaded.EqualParams(saved.DbConnections["gis"]));
                // Transforms is non-null after loading even though this test never set it.
                Assert.NotNull(DocumentService.Document.Transforms);

                // XAML can name any type: a document or project naming one from elsewhere is refused
                // before anything in it is made.
                byte[] foreign = System.Text.Encoding.UTF8.GetBytes("<Marker xmlns=\"clr-namespace:Tordaria.Gis.Tests;assembly=Tordaria.Gis.Tests\" />");
                // The XAML names Marker by CLR namespace and assembly; both loaders return false
                // instead of throwing.
                Assert.False(DocumentService.LoadDocument(new MemoryStream(foreign)));
                Assert.False(Environment.OpenProject(new MemoryStream(foreign)));
                // Made counts only in this domain, so zero here covers both refused loads.
                Assert.Equal(0, Marker.Made);
            }
            finally { File.Delete(file); }
        }

        /// <summary>
        /// Minimal connection for the pool tests. Open counts its calls in Opened and sets State,
        /// while XState is a plain property the test sets to say what the pool should do. Every
        /// data member returns null or an empty string, since no pool test queries data.
        /// </summary>
        class PoolConnection : SpatialDbConnection
        {
            public int Opened;
            ConnectionState _state;
            public override ConnectionState XState { get; set; }
            public override ConnectionState State { get { return _state; } }
            public override void Open() { Opened++; _state = ConnectionState.Open; }
            public override void Close() { _state = ConnectionState.Closed; }
            public override string ConnectionString { get; set; }
            public override string Database { get { return ""; } }
            public override string DataSource { get { return ""; } }
            public override string ServerVersion { get { return ""; } }
            public override void ChangeDatabase(string databaseName) { }
            protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return null; }
            protected override DbCommand CreateDbCommand() { return null; }
            protected override DataTable getFeaturesInfo(string[] tableRowFilter) { return null; }
            protected override DataTable getFieldsInfo(string[] tableRowFilter) { return null; }
            protected override DataTable getCsInfo(string[] tableRowFilter) { return null; }
            protected override DataTable getSpatialIndexInfo(string[] tableRowFilter) { return null; }
            protected override DataTable getTileSpatialIndexInfo(string[] tableRowFilter) { return null; }
            protected override DataTable getQtreeSpatialIndexInfo(string[] tableRowFilter) { return null; }
        }

        [Fact]
        public void CommandPoolFindsAnEqualCommandNotTheSameOne()
        {
            var connection = new GdoSqlConnection("Data Source=localhost;Initial Catalog=gis;Integrated Security=True") { Name = "gis" };
            var commands = new DbCommandPool { new GdoSqlCommand("roads", connection) };
            // A different command object with the same text and connection is found at index 0, so
            // the pool matches by value; other text gives -1.
            Assert.Equal(0, commands.IndexOf(new GdoSqlCommand("roads", connection)));
            Assert.Equal(-1, commands.IndexOf(new GdoSqlCommand("rivers", connection)));
        }

        [Fact]
        public void ConnectionPoolsOpenWhatShouldBeOpenAsItIsAdded()
        {
            // Both pool types are driven through their DictionaryPlus base, so adding through the
            // base type must still trigger their opening behaviour.
            foreach (DictionaryPlus<string, SpatialDbConnection> pool in new DictionaryPlus<string, SpatialDbConnection>[] { new DbConnectionPool(), new DataConnectionPool() })
            {
                // XState Open asks the pool to open the connection when it is added; Closed asks
                // it to leave the connection alone.
                var toOpen = new PoolConnection { XState = ConnectionState.Open };
                var closed = new PoolConnection { XState = ConnectionState.Closed };
                pool.Add("a", toOpen);
                // The KeyValuePair overload of Add must behave like the overload taking a key and
                // a value.
                pool.Add(new System.Collections.Generic.KeyValuePair<string, SpatialDbConnection>("b", closed));
                Assert.Equal(1, toOpen.Opened);
                Assert.Equal(0, closed.Opened);
                var again = new PoolConnection { XState = ConnectionState.Open };
                // A duplicate key throws ArgumentException and leaves the rejected connection
                // unopened, so the key check comes before any opening.
                Assert.Throws<ArgumentException>(() => pool.Add("a", again));
                Assert.Equal(0, again.Opened);
            }
        }

        [Fact]
        public void TransformPoolCachesFoundTransformsAndNotMissingOnes()
        {
            var pool = new SRSTransformPool();
            CoordinateSystem jtsk = SearchCoordinateSystem.ByAuthorityAndCode("INGR", "49", "metre");
            CoordinateSystem wgs84 = SearchCoordinateSystem.ByAuthorityAndCode("EPSG", "4326", "");
            // The same non-null object is returned by the second call for the same pair, so a
            // found transform is cached.
            SRSTransform found = pool.GetTransform(jtsk, wgs84, false);
            Assert.NotNull(found);
            Assert.Same(found, pool.GetTransform(jtsk, wgs84, false));

            var nowhere = (GeographicCoordinateSystem)wgs84.Clone();
            nowhere.Datum = HorizontalDatum.European1950;
            // The ED50 clone of WGS84 has no path to WGS84, so GetTransform returns null.
            Assert.Null(pool.GetTransform(nowhere, wgs84, false));
            Assert.Null(pool.GetTransform(nowhere, wgs84, false));
            // Asking again still gives null, and the earlier hit still comes back as the same
            // object, so a miss neither throws nor disturbs the cache.
            Assert.Same(found, pool.GetTransform(jtsk, wgs84, false));
        }
    }
}
