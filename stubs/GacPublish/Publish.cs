// Stand-in for System.EnterpriseServices.Internal.Publish.GacInstall/GacRemove, which Mono leaves
// unimplemented. It installs into and removes from Mono's global assembly cache with Mono's gacutil.
// As the cache keeps an assembly that another installer put there, GacRemove takes out only what
// this class installed.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace System.EnterpriseServices.Internal
{
    /// <summary>Installs assemblies into the global assembly cache and removes them.</summary>
    public class Publish
    {
        private static readonly List<string> installedHere = new List<string>();

        /// <summary>Installs the assembly file into the global assembly cache.</summary>
        public void GacInstall(string AssemblyPath)
        {
            AssemblyName name = AssemblyName.GetAssemblyName(AssemblyPath);
            if (File.Exists(CachePath(name)))
            {
                return;
            }
            Gacutil("-i \"" + AssemblyPath + "\"");
            lock (installedHere)
            {
                installedHere.Add(name.FullName);
            }
        }

        /// <summary>Removes the assembly of the file from the global assembly cache.</summary>
        public void GacRemove(string AssemblyPath)
        {
            string fullName = AssemblyName.GetAssemblyName(AssemblyPath).FullName;
            lock (installedHere)
            {
                if (!installedHere.Remove(fullName))
                {
                    return;
                }
            }
            Gacutil("-u \"" + fullName.Replace(" ", string.Empty) + "\"");
        }

        /// <summary>Where Mono's cache keeps an assembly: gac/Name/Version_Culture_Token/Name.dll.</summary>
        private static string CachePath(AssemblyName name)
        {
            string gac = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(object).Assembly.Location)), "gac");
            byte[] token = name.GetPublicKeyToken() ?? new byte[0];
            string folder = name.Version + "_" + name.CultureName + "_" + BitConverter.ToString(token).Replace("-", string.Empty).ToLowerInvariant();
            return Path.Combine(Path.Combine(Path.Combine(gac, name.Name), folder), name.Name + ".dll");
        }

        private static void Gacutil(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("gacutil", arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("gacutil " + arguments + ": " + output.Trim());
                }
            }
        }
    }
}
