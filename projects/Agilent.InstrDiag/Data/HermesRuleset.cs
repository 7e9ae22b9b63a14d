using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.NetServices;
using Agilent.InstrDiag.Ctrl;
using Newtonsoft.Json;
using Microsoft.Win32;

namespace Agilent.InstrDiag.Data
{
    [Serializable]
    public class HermesRuleset
    {
        #region Properties

        /// <summary>
        /// These have no initializer, so SendInstrumentDataRule, DeviceInfoRules and LRSRules stay
        /// null unless the ruleset sets them.
        /// </summary>
        public InstrumentDataRule SendInstrumentDataRule { get; set; }
        public InstalledSoftwareRule SendInstalledSoftwareRule { get; set; } = new InstalledSoftwareRule();
        /// <summary>
        /// This is a public field rather than a property; Newtonsoft.Json serializes both by
        /// default.
        /// </summary>
        public bool SendStatsfile = false;
        public List<DeviceInfoRule> DeviceInfoRules { get; set; }
        public List<LRSRule> LRSRules { get; set; }
        public List<CustomProcessor> CustomProcessors { get; set; } = new List<CustomProcessor>();
        public List<BufferInfo> Buffers { get; set; } = new List<BufferInfo>();
        public DateTime LRSFileReuploadUploadedBefore = DateTime.MinValue;
        #endregion
    }

    //this class is used to store relevant info to a buffer of interest
    [Serializable]
    public class BufferInfo
    {
        #region Properties

        /// <summary>
        /// Built from ModuleUIDRegex on first read and cached, so a later change to ModuleUIDRegex
        /// is not picked up. A null pattern makes the Regex constructor throw.
        /// </summary>
        public Regex ModuleUID
        {
            get
            {
                if (moduleUID == null)
                {
                    moduleUID = new Regex(ModuleUIDRegex,RegexOptions.IgnoreCase);
                }
                return moduleUID;
            }
        }
        private Regex moduleUID = null;

        public string ModuleUIDRegex { get; set; }

        /// <summary>
        /// The buffer or LibObject to collect.
        /// </summary>
        public List<string> Buffers { get; set; } = new List<string>();

        #endregion
    }

    [Serializable]
    public class LRSRule
    {
        #region Properties

        /// <summary>
        /// LibName and ObjectName match case-sensitively, unlike ModuleUID, which ignores case.
        /// Each is compiled once on first read, as in BufferInfo.
        /// </summary>
        public Regex LibName
        {
            get
            {
                if (libName == null)
                {
                    libName = new Regex(LibNameRegex);
                }
                return libName;
            }
        }
        private Regex libName = null;

        public Regex ObjectName
        {
            get
            {
                if (objectName == null)
                {
                    objectName = new Regex(ObjectNameRegex);
                }
                return objectName;
            }
        }
        private Regex objectName = null;

        public Regex ModuleUID
        {
            get
            {
                if (moduleUID == null)
                {
                    moduleUID = new Regex(ModuleUIDRegex, RegexOptions.IgnoreCase);
                }
                return moduleUID;
            }
        }
        private Regex moduleUID = null;

        public string LibNameRegex { get; set; }

        public string ObjectNameRegex { get; set; }

        public string ModuleUIDRegex { get; set; }

        /// <summary>
        /// If sent as part of an instrument diag report, anonymize the individual data readings (objects of LogCount not greater than one).  This does not impact data collection.
        /// </summary>
        public bool Anonymize { get; set; } = false;

        #endregion
    }

    [Serializable]
    public class CustomProcessor
    {
        public string RealativeObjectPath { get; set; }
    }

    [Serializable]
    public class DeviceInfoRule
    {
        #region Properties

        /// <summary>
        /// Uses the same lazy, cached, case-insensitive pattern as BufferInfo.ModuleUID.
        /// </summary>
        public Regex ModuleUID
        {
            get
            {
                if (moduleUID == null)
                {
                    moduleUID = new Regex(ModuleUIDRegex, RegexOptions.IgnoreCase);
                }
                return moduleUID;
            }
        }
        private Regex moduleUID = null;

        public string ModuleUIDRegex { get; set; }

        /// <summary>
        /// If sent as part of an instrument diag report, anonymize the device info.  This does not impact data collection.
        /// </summary>
        public bool Anonymize { get; set; } = false;

        #endregion
    }


    [Serializable]
    public class InstrumentDataRule
    {
        #region Properties

        /// <summary>
        /// Send the instrument data when running and instrument diagnostic
        /// </summary>
        public bool SendData { get; set; } = false;

        /// <summary>
        /// Send anonymized data.  This sanitizes the hermes payload and also impacts and instrument report.
        /// </summary>
        public bool Anonymize { get; set; } = false;

        #endregion
    }

    /// <summary>
    /// DisplayNameRegex defaults to ".*", which matches every display name, so without a rule value
    /// no package is filtered out.
    /// </summary>
    public class InstalledSoftwareRule
    {
        #region Properties

        /// <summary>
        /// Collect all installed software info
        /// </summary>
        public bool DoCollect { get; set; } = false;

        /// <summary>
        /// Only report software packages if its display name matches this regex.
        /// </summary>
        public string DisplayNameRegex { get; set; } = ".*";

        #endregion

    }

    [Serializable]
    class InstalledSoftwarePackage
    {
        #region Properties

        public string KeyName { get; set;}
        public string DisplayName { get; set; }
        public string DisplayVersion { get; set; }
        /// <summary>
        /// Version, VersionMinor and VersionMajor can be set only from within this assembly. They
        /// stay null when unset and are written as null in JSON.
        /// </summary>
        public int? Version { get; internal set; }
        public int? Language { get; set; }
        public int? VersionMinor { get; internal set; }
        public int? VersionMajor { get; internal set; }
        public bool Is32Bit { get; set; }

        #endregion

        /// <summary>
        /// Serializes every public property to JSON, so adding a property changes this text.
        /// </summary>
        override public string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    class InstalledSoftwareReport
    {
        #region Properties

        public Guid IUID { get; set; }
        public DateTime ReportTimeUTC { get; set; }
        public IEnumerable<InstalledSoftwarePackage> Packages { get; set; }

        #endregion
    }

    
}
