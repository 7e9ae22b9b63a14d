/*
 * Builds a plain-text report from the process environment, the local drives, the network adapters
 * and the machine-wide Uninstall registry key. The public Read writes each requested section under
 * its bracketed name and fills it from the private Read iterator. That iterator is lazy, so its
 * exceptions occur while its lines are being enumerated inside the try. A failing section
 * therefore ends with a "Not available" line instead of stopping the whole report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using Microsoft.Win32;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// Reads what the export trace tells of this computer, section by section: the operating
    /// system, the hardware, the network and the installed programs.
    /// </summary>
    public static class SystemInformationReader
    {
        /// <summary>
        /// The declaration order of these members sets the order of the sections in the report.
        /// </summary>
        public enum InformationType
        {
            OperatingSystem,
            Hardware,
            Network,
            InstalledSoftware
        }

        /// <summary>
        /// The text of the given sections, each under its name.
        /// </summary>
        public static string Read(IEnumerable<InformationType> types)
        {
            StringBuilder text = new StringBuilder();
            // Distinct drops repeated types and OrderBy sorts by enum value, e.g. {Network,
            // OperatingSystem, Network} gives [OperatingSystem] followed by [Network].
            foreach (InformationType type in types.Distinct().OrderBy(t => t))
            {
                text.AppendLine("[" + type + "]");
                try
                {
                    foreach (string line in Read(type))
                    {
                        text.AppendLine(line);
                    }
                }
                catch (Exception ex)
                {
                    // Lines that were written before the exception stay in the text, and this line
                    // follows them.
                    text.AppendLine("Not available: " + ex.Message);
                }
                // An empty line separates each section from the next.
                text.AppendLine();
            }
            return text.ToString();
        }

        private static IEnumerable<string> Read(InformationType type)
        {
            switch (type)
            {
                case InformationType.OperatingSystem:
                    yield return "Version: " + Environment.OSVersion.VersionString;
                    yield return "64-bit: " + Environment.Is64BitOperatingSystem;
                    yield return "Runtime: " + Environment.Version;
                    yield return "Machine: " + Environment.MachineName;
                    yield return "User: " + Environment.UserName;
                    yield return "Culture: " + System.Globalization.CultureInfo.CurrentCulture.Name;
                    break;
                case InformationType.Hardware:
                    yield return "Processors: " + Environment.ProcessorCount;
                    // Only ready fixed drives are listed, because reading the sizes of a drive
                    // that is not ready throws.
                    foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == DriveType.Fixed))
                    {
                        // Bytes are converted to MB by integer division by 1048576, so the result
                        // is truncated, e.g. 1572864 bytes shows as 1 MB.
                        yield return string.Format("Drive {0}: {1} MB free of {2} MB", drive.Name, drive.AvailableFreeSpace / (1024 * 1024), drive.TotalSize / (1024 * 1024));
                    }
                    break;
                case InformationType.Network:
                    yield return "Host: " + Dns.GetHostName();
                    foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // All unicast addresses of the adapter, IPv4 and IPv6, are joined with
                        // commas. An adapter without any address shows nothing after the colon.
                        string addresses = string.Join(", ", adapter.GetIPProperties().UnicastAddresses.Select(a => a.Address.ToString()));
                        yield return string.Format("{0} ({1}, {2}): {3}", adapter.Name, adapter.NetworkInterfaceType, adapter.OperationalStatus, addresses);
                    }
                    break;
                case InformationType.InstalledSoftware:
                    using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
                    {
                        // A missing Uninstall key gives an empty section instead of an error.
                        foreach (string name in uninstall == null ? new string[0] : uninstall.GetSubKeyNames())
                        {
                            using (RegistryKey program = uninstall.OpenSubKey(name))
                            {
                                // Sub-keys that cannot be opened, or that have no DisplayName, are
                                // skipped.
                                object displayName = program?.GetValue("DisplayName");
                                if (displayName != null)
                                {
                                    // A missing DisplayVersion adds nothing after the space.
                                    yield return displayName + " " + program.GetValue("DisplayVersion");
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }
}
