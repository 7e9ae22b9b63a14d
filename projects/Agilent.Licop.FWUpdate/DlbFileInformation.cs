using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// What a firmware file (.dlb) offers. The file begins with a text header of "Key: Value"
    /// lines ended by an empty line; the firmware image follows, and the whole file is what goes
    /// to the module. Keys: Modules (the module types the file fits, comma separated), System
    /// (Main, Resident or Specific; Main when absent), Revision, Build, Target (the module target
    /// it needs; any when absent), Features (board features the module must list, comma
    /// separated) and SpecificVersion (x.y.z, for specific files).
    /// </summary>
    public class DlbFileInformation
    {
        public enum SystemType
        {
            Main,
            Resident,
            Specific
        }

        private const int MaximumHeaderLength = 4096;

        private DlbFileInformation(string fullFileName)
        {
            FullFileName = fullFileName;
            ModuleTypes = new List<string>();
            Features = new List<string>();
            Revision = string.Empty;
            BuildNumber = string.Empty;
            Target = string.Empty;
            SpecificVersion = new WebAPIVersion();
        }

        public string FullFileName { get; private set; }
        public string FileName { get { return Path.GetFileName(FullFileName); } }
        public List<string> ModuleTypes { get; private set; }
        public SystemType SystemKind { get; private set; }
        public string Revision { get; private set; }
        public string BuildNumber { get; private set; }
        public string Target { get; private set; }
        public List<string> Features { get; private set; }
        public WebAPIVersion SpecificVersion { get; private set; }

        public bool IsMain { get { return SystemKind == SystemType.Main; } }
        public bool IsResident { get { return SystemKind == SystemType.Resident; } }
        public bool IsSpecific { get { return SystemKind == SystemType.Specific; } }

        public FirmwareVersion FirmwareVersion
        {
            get { return new FirmwareVersion(Revision, BuildNumber); }
        }

        /// <summary>
        /// Reads the header of a firmware file; null when the file has none (no Modules or no
        /// Revision) or cannot be read.
        /// </summary>
        public static DlbFileInformation Read(string fullFileName)
        {
            DlbFileInformation information = new DlbFileInformation(fullFileName);
            try
            {
                byte[] buffer = new byte[MaximumHeaderLength];
                int length;
                using (FileStream stream = new FileStream(fullFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    length = stream.Read(buffer, 0, buffer.Length);
                }

                foreach (string line in Encoding.ASCII.GetString(buffer, 0, length).Split('\n'))
                {
                    string text = line.TrimEnd('\r');
                    if (text.Length == 0)
                    {
                        break;
                    }

                    int colon = text.IndexOf(':');
                    if (colon < 0)
                    {
                        return null;
                    }
                    information.Apply(text.Substring(0, colon).Trim(), text.Substring(colon + 1).Trim());
                }
            }
            catch (Exception)
            {
                return null;
            }

            return (information.ModuleTypes.Count == 0 || string.IsNullOrEmpty(information.Revision)) ? null : information;
        }

        private void Apply(string key, string value)
        {
            switch (key.ToUpperInvariant())
            {
                case "MODULES":
                    ModuleTypes.AddRange(Split(value));
                    break;
                case "SYSTEM":
                    SystemKind = (SystemType)Enum.Parse(typeof(SystemType), value, true);
                    break;
                case "REVISION":
                    Revision = value;
                    break;
                case "BUILD":
                    BuildNumber = value;
                    break;
                case "TARGET":
                    Target = value.ToUpperInvariant();
                    break;
                case "FEATURES":
                    Features.AddRange(Split(value));
                    break;
                case "SPECIFICVERSION":
                    SpecificVersion.TryApplyVersion(value);
                    break;
            }
        }

        private static IEnumerable<string> Split(string value)
        {
            return value.Split(',').Select(item => item.Trim().ToUpperInvariant()).Where(item => item.Length > 0);
        }

        /// <summary>
        /// True when the file is made for the module type, its target (if the file names one) and
        /// the features of the system it replaces (if the file names any).
        /// </summary>
        public bool FitsTo(string moduleType, string target, List<string> mainFeatures, List<string> residentFeatures)
        {
            if (string.IsNullOrEmpty(moduleType) || !ModuleTypes.Contains(moduleType.ToUpperInvariant()))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(Target) && Target != (target ?? string.Empty).ToUpperInvariant())
            {
                return false;
            }

            List<string> moduleFeatures = ((IsResident ? residentFeatures : mainFeatures) ?? new List<string>()).Select(item => item.ToUpperInvariant()).ToList();
            return Features.All(moduleFeatures.Contains);
        }

        /// <summary>
        /// The offered version, for example "B.06.50 [0050]".
        /// </summary>
        public override string ToString()
        {
            return IsSpecific ? SpecificVersion.ToString() : FirmwareVersion.ToString();
        }
    }
}
