/*
 * Exercises plug-in discovery and the scanners on DLLs compiled into fresh folders. The Handlers
 * source holds three versions of one named handler, two unversioned classes sharing another name,
 * and a class that is no handler. Together they cover choosing the newest version, requests for a
 * minimum or exact version, ambiguity, and filtering by the type passed to PlugInService. Other
 * tests check the cache file the service writes beside the plug-ins, and what each scanner reads
 * from test classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Common.Repo;
using Agilent.LabDeviceToolkit.Data;
using Xunit;

namespace InstrDiag.Tests.TestSet
{
    public class PlugInServiceTests
    {
        /// <summary>
        /// Each Echo class returns its version from ToString, so a test can tell which one was
        /// created.
        /// </summary>
        private const string Handlers = @"
using Agilent.LabDeviceToolkit;
namespace Plugins
{
    [PlugInName(""Echo"")] [PlugInVersion(1, 2)] public class EchoV12 : Agilent.LabDeviceToolkit.Data.CsvDataHandler { public override string ToString() { return ""1.2""; } }
    [PlugInName(""Echo"")] [PlugInVersion(1, 5)] public class EchoV15 : Agilent.LabDeviceToolkit.Data.CsvDataHandler { public override string ToString() { return ""1.5""; } }
    [PlugInName(""Echo"")] [PlugInVersion(2, 0)] public class EchoV20 : Agilent.LabDeviceToolkit.Data.CsvDataHandler { public override string ToString() { return ""2.0""; } }
    [PlugInName(""Twice"")] public class TwiceA : Agilent.LabDeviceToolkit.Data.CsvDataHandler { }
    [PlugInName(""Twice"")] public class TwiceB : Agilent.LabDeviceToolkit.Data.CsvDataHandler { }
    public class NotAHandler { }
}";

        [Fact]
        public void FindsNamedVersionedPlugInsAndCreatesNewestOrRequestedVersion()
        {
            string folder = PlugInBuilder.NewFolder();
            PlugInBuilder.Build(folder, "Handlers.dll", Handlers);
            var service = new PlugInService(new DirectoryInfo(folder), typeof(IDataHandler));

            // With no version the highest, 2.0, is made; a request for 1.3 gives 1.5 rather than
            // 2.0, so the major version is kept; the exact request must match 1.2.0.
            Assert.Equal("2.0", service.CreateInstance("Echo").ToString());
            Assert.Equal("1.5", service.CreateInstance("Echo", 1, 3).ToString());
            Assert.Equal("1.2", service.CreateInstanceExact("Echo", 1, 2, 0).ToString());
            // The first lookup writes a cache file, and the service exposes its path.
            Assert.True(File.Exists(service.CacheFilePath));

            // a second service reads the cache written by the first
            Assert.Equal("2.0", new PlugInService(new DirectoryInfo(folder), typeof(IDataHandler)).CreateInstance("Echo").ToString());
        }

        [Fact]
        public void ACacheFileHoldingAnotherTypeIsTossedAndRebuilt()
        {
            string folder = PlugInBuilder.NewFolder();
            PlugInBuilder.Build(folder, "Handlers.dll", Handlers);
            var service = new PlugInService(new DirectoryInfo(folder), typeof(IDataHandler));
            Assert.Equal("2.0", service.CreateInstance("Echo").ToString());
            // a cache read as written is not stored again
            File.SetLastWriteTimeUtc(service.CacheFilePath, new DateTime(2020, 1, 1));
            Assert.Equal("2.0", new PlugInService(new DirectoryInfo(folder), typeof(IDataHandler)).CreateInstance("Echo").ToString());
            Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTimeUtc(service.CacheFilePath));

            // BinaryFormatter writes a readable object of a type the service does not expect, and
            // the next service must still create the 2.0 handler.
            using (FileStream stream = File.Create(service.CacheFilePath))
                new BinaryFormatter().Serialize(stream, new List<string> { "Echo" });

            Assert.Equal("2.0", new PlugInService(new DirectoryInfo(folder), typeof(IDataHandler)).CreateInstance("Echo").ToString());
        }

        [Fact]
        public void AReflectionOnlyScanReadsDescriptionParametersAndChangelogOfATest()
        {
            string folder = PlugInBuilder.NewFolder();
            PlugInBuilder.Build(folder, "Tests.dll", @"
using Agilent.LabDeviceToolkit.Common.Repo.Attributes;
[Test(UUID = ""6f1c2a8e-3b9d-4c1e-9a57-0d2f4e6b8c10"", Name = ""Leak"")] [Description(""Finds leaks"")]
[Parameter(""Flow"", ""ml/min"", typeof(double), 1.5, Required = true)] [Change(2, ""Faster"")]
public class LeakTest { }");
            // The scanned class has no base type, so everything checked comes from its attributes.
            var scanner = new ReflectionOnlyScanner();
            scanner.AddDirectory(folder);
            var test = (AttributedTestInfo)scanner.Tests.Single();

            Assert.Equal("Finds leaks", test.Description);
            // Each parameter flattens to name, default value and Required flag, so the single Flow
            // parameter gives three items.
            Assert.Equal(new object[] { "Flow", 1.5, true }, test.Parameters.SelectMany(p => new[] { p.Name, p.DefaultValue, p.Required }));
            // Changelog entries are joined as version and message, so one entry gives "2 Faster".
            Assert.Equal("2 Faster", string.Join(";", test.Changelog.Select(c => c.Version + " " + c.Message)));
        }

        [Fact]
        public void AScanWithTestsWithoutAttributeListsOnlyTheTestClasses()
        {
            string folder = PlugInBuilder.NewFolder();
            PlugInBuilder.Build(folder, "Tests.dll", @"
public class LeakTest : Agilent.LabDeviceToolkit.LdtBase { }
public class LeakLimits { }
public enum LeakUnit { Bar }");
            // With attribute-less tests included, only the class deriving from LdtBase is listed;
            // the plain class and the enum are not.
            var scanner = new Scanner { IncludeNoneAttributedTests = true };
            scanner.AddDirectory(folder);

            Assert.Equal(new[] { "LeakTest" }, scanner.GetTests().Select(t => ((TestInfoBase)t).ClassName).ToArray());
        }

        [Fact]
        public void ErrorPathsThrowThePlugInExceptions()
        {
            string folder = PlugInBuilder.NewFolder();
            PlugInBuilder.Build(folder, "Handlers.dll", Handlers);
            var service = new PlugInService(new DirectoryInfo(folder), typeof(IDataHandler));

            Assert.Throws<PlugInNotFoundException>(() => service.CreateInstance("Missing"));
            // Only versions 1.x and 2.0 exist, so a request for major 3 finds nothing.
            Assert.Throws<PlugInNotFoundException>(() => service.CreateInstance("Echo", 3, 0));
            // Two unversioned classes share the name Twice, so neither can be chosen.
            Assert.Throws<PlugInAmbiguousException>(() => service.CreateInstance("Twice"));
            // A plug-in folder that does not exist raises the directory exception.
            Assert.Throws<PlugInDirectoryException>(() => new PlugInService(new DirectoryInfo(Path.Combine(folder, "none")), typeof(IDataHandler)).FindPlugIns());
        }
    }
}
