using System;
using System.Reflection;
using System.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    ///     This is an internal class to embed a file in a DLL - Useful for historic reasons (file)
    /// </summary>
    public sealed class EmbeddedResource
    {
        /// <summary>
        ///     Internal.
        /// </summary>
        private EmbeddedResource()
        {
        }

        /// <summary>
        ///     Internal.
        /// </summary>
        /// <param name="fileName"></param>
        public static Stream GetStream(string fileName)
        {
            Assembly a = Assembly.GetExecutingAssembly();
            foreach (string resourceName in a.GetManifestResourceNames())
            {
                // Matches on the name's ending, because manifest names carry the default namespace
                // and folder as a prefix. The first match in manifest order wins, so two files
                // sharing a suffix are ambiguous.
                if (resourceName.EndsWith(fileName))
                    return a.GetManifestResourceStream(resourceName);
            }
            // Callers get null, not an exception, when no resource name ends with fileName.
            return null;
        }
    }
}
