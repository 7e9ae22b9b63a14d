using Microsoft.Win32;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Finds the program that the shell associates with a file extension.
    /// </summary>
    public static class FileExtensionMapper
    {
        /// <summary>
        /// The executable of the extension's open command, or null when none is registered.
        /// </summary>
        public static string GetAssociatedExecutable(string extension)
        {
            using (RegistryKey extKey = Registry.ClassesRoot.OpenSubKey(extension))
            {
                string progId = extKey?.GetValue(string.Empty) as string;
                if (string.IsNullOrEmpty(progId))
                    return null;
                using (RegistryKey cmdKey = Registry.ClassesRoot.OpenSubKey(progId + @"\shell\open\command"))
                {
                    string command = (cmdKey?.GetValue(string.Empty) as string)?.Trim();
                    if (string.IsNullOrEmpty(command))
                        return null;
                    if (command.StartsWith("\""))
                        return command.Substring(1, command.IndexOf('"', 1) - 1);
                    int space = command.IndexOf(' ');
                    return space < 0 ? command : command.Substring(0, space);
                }
            }
        }
    }
}
