using System;
using Microsoft.Win32;

namespace MELDANOWizardManaged
{
    /// <summary>
    /// Reads keys and string values under HKEY_LOCAL_MACHINE for the wizard. Results are Win32
    /// codes: 0 when found, ERROR_FILE_NOT_FOUND (2) when the key or value is absent. On Mono the
    /// keys live in Mono's own registry store, where a key that no installer wrote is absent.
    /// </summary>
    internal static class Registry
    {
        private const int ERROR_SUCCESS = 0;
        private const int ERROR_FILE_NOT_FOUND = 2;

        internal static int CheckIfKeyPresent(string keyPath)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath))
            {
                return key != null ? ERROR_SUCCESS : ERROR_FILE_NOT_FOUND;
            }
        }

        internal static int GetStringValue(string keyPath, string valueName, ref string value)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath))
            {
                string text = key == null ? null : key.GetValue(valueName) as string;
                if (text == null)
                {
                    return ERROR_FILE_NOT_FOUND;
                }
                value = text;
                return ERROR_SUCCESS;
            }
        }
    }
}
