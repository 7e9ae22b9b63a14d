using System;
using System.IO;

namespace Agilent.InstrDiag.Lax.Services
{
    /// <summary>
    /// Questions about the operating system that the installer asks.
    /// </summary>
    public static class OSHelper
    {
        /// <summary>
        /// Tells whether the operating system is a 64-bit one.
        /// </summary>
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Reads the directory once, so that a share asks for its access before the files are used.
        /// </summary>
        /// <returns><c>true</c> if the directory could be read.</returns>
        public static bool TryToAccessDirectory(string path)
        {
            try
            {
                Directory.GetFileSystemEntries(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
