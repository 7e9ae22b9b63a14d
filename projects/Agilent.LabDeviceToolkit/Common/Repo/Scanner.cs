/*
 * Finds test classes in the DLLs of registered directories by loading each assembly into the
 * current domain and reading its attributes. AddDirectory registers a folder for both scanning and
 * dependency lookup. GetTests walks every DLL in every folder, with AssemblyResolve hooked for the
 * scan so dependencies are found in those folders, and returns a filled list. Test-attributed
 * classes give AttributedTestInfo entries, and other classes assignable to LdtBase give
 * StaticTestInfo entries only when IncludeNoneAttributedTests is set.
 */
using Agilent.LabDeviceToolkit.Common.Repo.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Agilent.LabDeviceToolkit.Common.Repo
{
    public class Scanner
    {
        private List<string> folders = new List<string>();
        private List<string> assemblySearchPaths = new List<string>();

        /// <summary>
        /// The executing assembly's directory is searched for dependencies before any added
        /// directory.
        /// </summary>
        public Scanner()
        {
            assemblySearchPaths.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

        }

        /// <summary>
        /// There is no duplicate check, so adding a folder twice scans it twice and lists its tests
        /// twice.
        /// </summary>
        public void AddDirectory(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
                throw new DirectoryNotFoundException(directoryPath + " is not a valid directory!");

            folders.Add(directoryPath);
            assemblySearchPaths.Add(directoryPath);
        }

        public bool IncludeNoneAttributedTests { get; set; }

        public IEnumerable<ITestInfo> GetTests()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            var ldtInfos = new List<ITestInfo>();

            try
            {

            foreach (var folder in folders)
            {
                foreach (var dllPath in Directory.GetFiles(folder, "*.dll"))
                {
                    IEnumerable<Type> exportedTypes;

                    try
                    {
                        // Any failure to load the file or read its exported types skips that DLL,
                        // so one unloadable DLL does not stop the scan.
                        exportedTypes = Assembly.LoadFile(dllPath).ExportedTypes;
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    foreach (var exportedType in exportedTypes.Where(t => t.IsAbstract == false))
                    {
                        if (exportedType.GetCustomAttributesData().Any(cad => cad.AttributeType == typeof(Attributes.Test)))
                        {
                            // The check above guarantees TestAttribute is non-null here, which the
                            // AttributedTestInfo properties rely on.
                            var testInfo = new AttributedTestInfo
                            {
                                DllPath = dllPath,
                                ClassName = exportedType.Name,
                                TestAttribute = exportedType.GetCustomAttribute<Test>(),
                                TestDescriptionAttribute = exportedType.GetCustomAttribute<Description>(),
                                Parameters = exportedType.GetCustomAttributes<Parameter>(),
                                Changelog = exportedType.GetCustomAttributes<Change>()
                            };

                            ldtInfos.Add(testInfo);
                        }
                        else if (IncludeNoneAttributedTests && typeof(LdtBase).IsAssignableFrom(exportedType))
                        {
                            // A class Lab.Checks.PumpCheck gets the name
                            // Class:Lab.Checks.PumpCheck, a default UUID and version, no
                            // parameters and zero runtime.
                            var staticInfo = new StaticTestInfo
                            {
                                Name = $"Class:{exportedType.FullName}",
                                Description = "Autoextracted test from not attributed LdtBase extending class",
                                RunTime = TimeSpan.Zero,
                                DllPath = dllPath,
                                ClassName = exportedType.Name
                            };

                            ldtInfos.Add(staticInfo);
                        }
                    }
                }
            }

            }
            finally
            {
                // Removed in finally so the handler does not outlive the scan, even when reading
                // attributes throws.
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }

            return ldtInfos;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Console.WriteLine("LOAD:" + args.Name);
            AppDomain.CurrentDomain.GetAssemblies();
            var dll = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == args.Name);

            if (dll != null) { return dll; }

            var dllFileName = args.Name.Split(',').First() + ".dll";
            var searchPath = assemblySearchPaths.Where(
                sp => File.Exists(Path.Combine(sp, dllFileName)))
                 .FirstOrDefault();

            if (searchPath != null)
            {
                return Assembly.LoadFrom(Path.Combine(searchPath, dllFileName));
            }

            return null;
        }
    }
}
