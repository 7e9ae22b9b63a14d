/*
 * Reads and writes string values in an existing INI file through the Win32 private-profile
 * functions, with the file path fixed when the object is built.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Agilent.Licop {
    internal class IniFile {
        private readonly String mPath;

        [DllImport("kernel32")]
        private static extern Int64 WritePrivateProfileString(String section, String key, String value, String path);
        [DllImport("kernel32")]
        private static extern Int32 GetPrivateProfileString(String section, String key, String defaultValue, StringBuilder returnValue, Int32 size, String path);

        /// <summary>
        /// Fails early when the file is missing, so every later read or write targets a file that
        /// existed at construction.
        /// </summary>
        public IniFile(String path) {
            if (!File.Exists(path)) { throw new FileNotFoundException("The file specified could not be found.", path); }
            mPath = path;
        }

        public Boolean WriteValue(String section, String key, String value) {
            // The native BOOL is 32 bits wide; only the low half of the result is defined.
            return (((WritePrivateProfileString(section, key, value, mPath) & 0xFFFFFFFF) == 0) ? false : true);
        }

        public String ReadValue(String section, String key, String defaultValue) {
            StringBuilder value = new StringBuilder(255);
            // An empty native default makes an absent key and an empty value both come back as an
            // empty buffer, which then selects defaultValue; values longer than the 255-character
            // buffer come back cut short.
            Int32 length = GetPrivateProfileString(section, key, "", value, 255, mPath);

            return ((value.Length > 0) ? value.ToString() : defaultValue);
        }
    }
}
