using Agilent.LabDeviceToolkit.Common.Repo.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Agilent.LabDeviceToolkit.Common.Repo
{

    /// <summary>
    /// Finds test classes in DLLs loaded reflection-only, so their code is inspected without being
    /// run. Attribute values have to be rebuilt from CustomAttributeData because reflection-only
    /// types cannot produce live attribute instances.
    /// </summary>
    public class ReflectionOnlyScanner
    {
        /// <summary>
        /// Specifies folders which are scanned for LDT DLLs.
        /// </summary>
        private readonly List<string> folders = new List<string>();

        /// <summary>
        /// Specifies folders which are scanned, when assembly resolving occurs.
        /// </summary>
        private readonly List<string> assemblySearchPaths = new List<string>();

        /// <summary>
        /// Default initializes the assembly resolve behavior to the "reflection-only-load"
        /// current executing assembly. For this reason an ResolveSearchPath can be added while running
        /// in default app domain.
        /// </summary>
        public ReflectionOnlyScanner()
        {
            // The directory of this assembly is searched first when dependencies are resolved;
            // added directories follow in the order they were added.
            assemblySearchPaths.Add(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        }

        /// <summary>
        /// Adds a directory to LDT scan.
        /// </summary>
        /// <param name="directoryPath">Path of the directory which is searched for LDT DLLs.</param>
        /// <exception cref="DirectoryNotFoundException">Thrown when parameter <paramref name="directoryPath"/> does not specify a valid directory.</exception>
        public void AddDirectory(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
                throw new DirectoryNotFoundException($"{directoryPath} is not a valid directory!");

            // Adding the same directory twice scans it twice and yields its tests twice.
            folders.Add(directoryPath);
            assemblySearchPaths.Add(directoryPath);
        }

        /// <summary>
        /// Gets or sets a value indicating whether LDT classes which does not have an Test-Attribute, are
        /// listed nonetheless.
        /// </summary>
        /// <value><c>true</c> if includes tests without TestAttribute; otherwise, <c>false</c>.</value>
        public bool IncludeNoneAttributedTests { get; set; }

        /// <summary>
        /// Gets an enumerable of all LDTs contained in the specified directories.
        /// </summary>
        /// <returns>An enumerable over all LDT DLLs.</returns>
        public IEnumerable<ITestInfo> Tests
        {
            // An iterator: nothing here runs until enumeration starts. The resolve handler is
            // removed when enumeration completes, is stopped early or ends with an exception.
            get
            {
                //A reflection-only assembly can only be loaded, when its dependency are resolvable.
                //Since there is no native function (like with Assembly.LoadFile in non-reflection-only mode)
                //to resolve dependencies, we have to do it manually on an earlier point of time...
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;
                try
                {

                //We have to enable assembly resolving while in reflection-only mode
                //https://msdn.microsoft.com/de-de/library/system.reflection.assembly.reflectiononlyload(v=vs.110).aspx

                //Do a reflection-only load to capture the runtime assembly. It should be already be loaded...
                Assembly.ReflectionOnlyLoad(Assembly.GetExecutingAssembly().FullName);

                foreach (var folder in folders)
                {
                    // Only the top level of each folder is searched, not subfolders.
                    foreach (var dllPath in Directory.GetFiles(folder, "*.dll"))
                    {
                        IEnumerable<Type> exportedTypes;
                        try
                        {
                            // A DLL that cannot be loaded reflection-only, including one whose
                            // dependencies cannot be resolved, is skipped silently.
                            exportedTypes = Assembly.ReflectionOnlyLoadFrom(dllPath).ExportedTypes;
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        // Attribute types seen in the reflection-only context are different Type
                        // objects from typeof(Test), so the comparison must use this one. If it is
                        // not found the result is null and no type matches.
                        var reflectedTestAttribute = Type.ReflectionOnlyGetType(typeof(Attributes.Test).AssemblyQualifiedName, throwIfNotFound: false, ignoreCase: true);

                        foreach (var exportedType in exportedTypes.Where(t => t.IsAbstract == false))
                        {
                            if (exportedType.GetCustomAttributesData().Any(cad => cad.AttributeType == reflectedTestAttribute))
                            {
                                var parameters = new List<Parameter>();
                                var changelog = new List<Change>();
                                var testInfo = new AttributedTestInfo
                                {
                                    DllPath = dllPath,
                                    ClassName = exportedType.Name,
                                    Parameters = parameters,
                                    Changelog = changelog
                                };

                                //Get the "right" attributes ... only the common attributes with runtime specifics...

                                //AUTA-172... If the developer has Attributes and
                                //then he adds and Attribute with a
                                //custom implementation, then a intransparent null-equals
                                //exception is raised. 
                                foreach (var attr in exportedType.GetCustomAttributesData())
                                {
                                    if (attr.AttributeType == reflectedTestAttribute)
                                    {
                                        // Rebuilt from the recorded constructor arguments and
                                        // named property values, since the reflection-only
                                        // attribute cannot be created directly.
                                        testInfo.TestAttribute = (Test)Activator.CreateInstance(typeof(Test), attr.ConstructorArguments.Select(ca => ca.Value).ToArray());

                                        foreach (var namedArg in attr.NamedArguments)
                                        {
                                            testInfo.TestAttribute.GetType().GetProperty(namedArg.MemberName).SetValue(testInfo.TestAttribute, namedArg.TypedValue.Value);
                                        }
                                    }
                                    else if (attr.AttributeType.FullName == typeof(Description).FullName)
                                    {
                                        testInfo.TestDescriptionAttribute = new Description((string)attr.ConstructorArguments[0].Value);
                                    }
                                    else if (attr.AttributeType.FullName == typeof(Parameter).FullName)
                                    {
                                        var parameter = (Parameter)Activator.CreateInstance(typeof(Parameter), attr.ConstructorArguments.Select(ca => ca.Value).ToArray());
                                        // DefaultValue is a field; the other named values are properties.
                                        foreach (var namedArg in attr.NamedArguments)
                                        {
                                            if (namedArg.IsField)
                                                parameter.DefaultValue = namedArg.TypedValue.Value;
                                            else
                                                typeof(Parameter).GetProperty(namedArg.MemberName).SetValue(parameter, namedArg.TypedValue.Value);
                                        }
                                        parameters.Add(parameter);
                                    }
                                    else if (attr.AttributeType.FullName == typeof(Change).FullName)
                                    {
                                        changelog.Add(new Change((int)attr.ConstructorArguments[0].Value, (string)attr.ConstructorArguments[1].Value));
                                    }
                                }

                                // Results are produced one by one while the DLLs are still being
                                // scanned.
                                yield return testInfo;
                            }
                        }
                    }
                }

                }
                finally
                {
                    AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= CurrentDomain_ReflectionOnlyAssemblyResolve;
                }
            }
        }

        /// <summary>
        /// Order: an assembly with the same full name already in the reflection-only context, then
        /// a file named after the simple name in the search paths (first match wins), then
        /// ReflectionOnlyLoad by the full name.
        /// </summary>
        private Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies();
            var dll = AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies().FirstOrDefault(a => a.FullName == args.Name);

            if (dll != null) { return dll; }

            var dllFileName = args.Name.Split(',').First() + ".dll";
            var searchPath = assemblySearchPaths.Where(
                sp => File.Exists(Path.Combine(sp, dllFileName)))
                 .FirstOrDefault();

            if (searchPath != null)
            {
                return Assembly.ReflectionOnlyLoadFrom(Path.Combine(searchPath, dllFileName));
            }

            return Assembly.ReflectionOnlyLoad(args.Name);
        }
    }
}
