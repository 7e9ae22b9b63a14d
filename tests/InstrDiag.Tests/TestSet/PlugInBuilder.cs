/*
 * NewFolder gives each caller its own empty directory under the temp path, named by a fresh GUID,
 * so builds never collide. Build compiles source with CodeDOM into a DLL in that folder,
 * referencing the loaded toolkit assembly so plug-ins can use its types.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;

namespace InstrDiag.Tests.TestSet
{
    /// <summary>
    /// Test helper: compiles C# source into a plug-in DLL in a folder, the way test and driver
    /// plug-ins are delivered to the toolkit.
    /// </summary>
    internal static class PlugInBuilder
    {
        internal static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ldt-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        internal static string Build(string folder, string dllName, string source)
        {
            // The reference is taken from the loaded assembly's location, so plug-ins compile
            // against the same toolkit the tests run with.
            string toolkit = typeof(Agilent.LabDeviceToolkit.PlugInService).Assembly.Location;
            var parameters = new CompilerParameters
            {
                OutputAssembly = Path.Combine(folder, dllName),
                GenerateInMemory = false,
            };
            parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll", "System.Xml.dll", "System.Windows.Forms.dll", "System.Drawing.dll", toolkit });
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            // Only errors fail the build, not warnings, and each error becomes one line of the
            // exception message.
            if (results.Errors.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
            return parameters.OutputAssembly;
        }
    }
}
