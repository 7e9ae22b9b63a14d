using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// LC1100Module module contains data and operations associated with
    /// one module in the LC 1100/Cluster system.
    /// </summary>
    public class LC1100Module : MarshalByRefObject
    {
        /// <summary>
        /// List of different module series types
        /// </summary>
        public enum SeriesTypes
        {
            /// <summary>
            /// The <Unknown series</see>
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// The <1100 system series</see>
            /// </summary>
            Series1100 = 1,
            /// <summary>
            /// The <1200 system series</see>
            /// </summary>
            Series1200 = 2,
            /// <summary>
            /// The <1120 system series</see>
            /// </summary>
            Series1120 = 3,
            /// <summary>
            /// The <1220 system series</see>
            /// </summary>
            Series1220 = 4,
            /// <summary>
            /// The <1260 system series</see>
            /// </summary>
            Series1260 = 5,
            /// <summary>
            /// The <1290 system series</see>
            /// </summary>
            Series1290 = 6,
        }

        private const string mcstrPNGResNamespace
            = "Agilent.LabDeviceToolkit.IO.Bitmaps.";

        private string                mstrModuleType;
        private string                mstrModuleSerial;
        private int                   mnModuleIndex;
        private bool                  mbCANSlave;

        private bool mbIsSimulator;

        // Module CU strings are subset of system CU strings
        private string                mstrModuleCUNames;

        // module firmware revision
        //   Set to empty rev since module does not implement "REV?" command
        private string                mstrModuleTypeOriginal;
        private string                mstrModuleTypeOriginalFromSN;
        private string                mstrModuleTypeIntegral;
        private string                mstrModuleFWRevision;
        private string                mstrModuleFWRevisionBuild;
        private ModuleOptionsContainer mModuleOptions;

        private string                mstrModuleClassName;
        private string                mstrModuleClassNameUI;
        private string                mstrModuleClassNameLocalized;
        private string                mstrModuleLongName;
        private string                mstrModuleLongNameLocalized;
        private string                mstrModuleLabelName;
        private string                mstrModuleLongNameOrig;
        private string                mstrModuleLongNameOrigLocalized;
        private string                mstrModuleLabelNameOrig;
        private string                mstrModuleLongNameIntegral;
        private string                mstrModuleLongNameIntegralLocalized;
        private string                mstrModuleLabelNameIntegral;
        private string                mstrModuleFamily;
        private string                mstrModulePicID;
        private string                mstrModulePicGenID;
        private LCReportDetails       mModuleDetails;
        private string                mstrModuleEMFCounters;
        private int                   mnModuleMode;
        private string                mstrModuleHostUniqueIdentifier;
        private string                mstrModuleHostRevision;
        private string                mstrModuleHostRevisionBuild;
        private bool                  mbAuxiliaryClusterAccessPoint;

        /// <summary>
        /// Create module that is referenced by used provided unique identifier.
        /// </summary>
        /// <param name="strType">module type</param>
        /// <param name="strSerial">module serial number</param>
        public LC1100Module(
            string        strType,
            string        strSerial)
            :this(strType, strSerial, 0, false, "", false)
        {
        }

        /// <summary>
        /// Create module that is referenced by used provided unique identifier.
        /// </summary>
        /// <param name="strType">module type</param>
        /// <param name="strSerial">module serial number</param>
        /// <param name="strFWRevision">firmware revision string</param>
        /// <param name="strOptions">optional option string</param>
        /// <param name="bCANSlave">true, if module is CAN slave type</param>
        /// <param name="strTypeOriginal">orginal module type</param>
        /// <param name="strTypeIntegral">integral module type</param>
        public LC1100Module(
            string        strType,
            string        strSerial,
            string        strFWRevision,
            string        strFWRevisionBuild,
            string        strOptions,
            bool          bCANSlave,
            string        strTypeOriginal,
            string        strTypeIntegral)
            :this(strType, strSerial, 0, bCANSlave, "", false)
        {
            mstrModuleFWRevision  = strFWRevision;
            mstrModuleFWRevisionBuild = strFWRevisionBuild;
            mstrModuleTypeOriginal = strTypeOriginal;
            mstrModuleTypeIntegral = strTypeIntegral;

            // Load options and EMF counters
            InitializeOptionAndEMF(strOptions, GetTypeWithoutResidentFlag(strType));
        }

        internal LC1100Module(
            string        strType,
            string        strSerial,
            int           nIndex,
            bool          bCANSlave,
            string        strModuleCUNames,
            bool          bAuxCAP)
        {
            mstrModuleType           = strType;
            mstrModuleSerial         = strSerial;
            mnModuleIndex            = nIndex;
            mbCANSlave               = bCANSlave;
            mstrModuleCUNames        = strModuleCUNames;

            string strTypeWithoutResidentFlag = GetTypeWithoutResidentFlag(strType);

            // All table lookups use the type without the "-R" resident suffix, while the stored
            // type keeps it for the unique identifier.
            ModuleAttributes = LC1100ModuleDefinitions.GetAttributes(strTypeWithoutResidentFlag);

            mModuleDetails = LC1100ModuleDefinitions.GetReportDetails(strTypeWithoutResidentFlag);

            mDeviceSeries = LC1100ModuleDefinitions.GetDeviceSeries(strTypeWithoutResidentFlag);

            // Default, all options
            InitializeOptionAndEMF(string.Empty, strTypeWithoutResidentFlag);

            mstrModuleTypeOriginal = string.Empty;
            mstrModuleTypeIntegral = string.Empty;
            // This depends on mstrModuleSerial, so it must stay after the serial field is
            // assigned.
            mstrModuleTypeOriginalFromSN = LC1100ModuleDefinitions.GetTypeFromSNPrefix(this.mstrModuleSerial);

            mstrModuleFWRevision  = string.Empty;
            mstrModuleFWRevisionBuild = string.Empty;

            mstrModuleClassName         = GetModuleClassText(strTypeWithoutResidentFlag, true, true);
            mstrModuleClassNameUI       = GetModuleClassText(strTypeWithoutResidentFlag, false, true);
            mstrModuleClassNameLocalized = GetModuleClassText(strTypeWithoutResidentFlag, false, false);
            mstrModuleLongName          = string.Empty;
            mstrModuleLongNameLocalized = string.Empty;
            mstrModuleLabelName = string.Empty;
            mstrModuleLongNameOrig = string.Empty;
            mstrModuleLongNameOrigLocalized = string.Empty;
            mstrModuleLabelNameOrig = string.Empty;
            mstrModuleLongNameIntegral = string.Empty;
            mstrModuleLongNameIntegralLocalized = string.Empty;
            mstrModuleLabelNameIntegral = string.Empty;
            mstrModuleFamily            = string.Empty;
            mstrModulePicID             = string.Empty;
            mstrModulePicGenID          = string.Empty;
            mnModuleMode                = 0;
            mstrModuleHostUniqueIdentifier = string.Empty;
            mstrModuleHostRevision      = string.Empty;
            mstrModuleHostRevisionBuild = string.Empty;
            mbAuxiliaryClusterAccessPoint = bAuxCAP;
        }

        private void InitializeOptionAndEMF(string option, string strTypeWithoutResidentFlag)
        {
            mModuleOptions = new ModuleOptionsContainer(option);
            mstrModuleEMFCounters = LC1100ModuleDefinitions.GetCounterIDs(strTypeWithoutResidentFlag, mModuleOptions.RawOptions);
        }

        /// <summary>
        /// Get type of the module.
        /// </summary>
        public LCAttributes ModuleAttributes {get; private set;}

        private DeviceSeries mDeviceSeries {get; set;}

        /// <summary>
        /// Get unique identifier for module (for example "G1312A:DE50123456").
        /// </summary>
        public string ModuleUniqueIdentifier
        {
            // The raw type is used here, so a resident module keeps its "-R" suffix in its
            // identifier.
            get {return mstrModuleType + ":" + mstrModuleSerial;}
        }
        /// <summary>
        /// Get module type.
        /// </summary>
        public string ModuleType
        {
            get {return GetTypeWithoutResidentFlag(mstrModuleType);}
        }

        /// <summary>
        /// Get module serial number.
        /// </summary>
        public string ModuleSerial
        {
            get {return mstrModuleSerial;}
        }

        /// <summary>
        /// Get original module type.
        /// </summary>
        public string ModuleTypeOriginal
        {
            get
            {
                if (!string.IsNullOrEmpty(mstrModuleTypeOriginal))
                {
                    return mstrModuleTypeOriginal;
                }
                // Falls back to the type without the resident suffix when no original type was
                // reported.
                return this.ModuleType;
            }
        }

        /// <summary>
        /// Get original module type defined by module serial number.
        /// 
        /// NOTE: This indicator is valid only series 'Infinity ii 1260' up to latest
        /// version of C_Host markets solution by Live SN support for the procedure
        /// which estimate the module type by SN. Starting from 'Infinity III 1290',
        /// this indicator is deprecated and not supported.
        /// </summary>
        [Obsolete("No longer supported for moduels after Infinity II 1260 introduction.")]
        public string ModuleTypeOriginalFromSN
        {
            get { return mstrModuleTypeOriginalFromSN; }
        }

        /// <summary>
        /// Get integral module type.
        /// </summary>
        public string ModuleTypeIntegral
        {
            get {return mstrModuleTypeIntegral;}
        }

        /// <summary>
        /// Get index identifier for module within its cluster.
        /// Active/Master module has index 0.
        /// </summary>
        public int ModuleID
        {
            get {return mnModuleIndex;}
        }

        /// <summary>
        /// Is module CAN Slave (TRUE) or CAN Master (FALSE)
        /// </summary>
        public bool IsCANSlave
        {
            get {return mbCANSlave;}
        }

        /// <summary>
        /// Is module CAP module, that provides CAN communication.
        /// </summary>
        public bool IsClusterAccessPoint
        {
            // Only index 0 counts as the access point, so every module made through the public
            // constructors reports true.
            get { return (mnModuleIndex == 0); }
        }

        /// <summary>
        /// Is module a simulator?
        /// </summary>
        public bool IsSimulator => this.mbIsSimulator;

        /// <summary>
        /// Returns if module is the auxiliare CAP module.
        /// </summary>
        /// <remarks>
        /// The Auxiliary logic is applicable for 1200, 1290 II, 1290 Hybrid, 1260 II hybrid and 1260 Hybrid.
        /// <br/>
        /// On these systems, they have the active and passive versions for the cluster. If idle (passive) module from the second system is turned on,
        /// it doesn't report the auxiliary attributes which were already set for the active master from the another system. 
        /// This info is asked through q-commands by LCClusterConfiguration::IsAuxCAPBoardReported.
        /// <br/>
        /// The modules w/o this logic - 126x, 1290, 1260 II, 1290 II and so on.
        /// </remarks>
        public bool IsAuxiliaryClusterAccessPoint
        {
            get
            {
                return mbAuxiliaryClusterAccessPoint;
            }
        }

        /// <summary>
        /// Is module part of 1200/1290/PAL series
        /// </summary>
        public bool Is1200Module
        {
            get
            {
                // The characters after the first five of the serial must parse as a number of at
                // least 55000. Example: "DE50055001" gives 55001, which is true. A shorter or
                // non-numeric serial gives false.
                if (mstrModuleSerial.Length > 5)
                {
                    int nSerialNo = 0;
                    if (int.TryParse(mstrModuleSerial.Substring(5), out nSerialNo))
                    {
                        return (nSerialNo >= 55000);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Is module part of CE Clinical Edition (GCL modules)?
        /// </summary>
        internal bool IsClinicalEdition
        {
            // True for a type starting with 'K' or a serial whose third character is 'E'.
            get { return ((ModuleType.Length > 0 && ModuleType[0] == 'K') ||
                          (ModuleSerial.Length > 2 && ModuleSerial[2] == 'E')); }
        }

        /// <summary>
        /// Is module an Infinity III module like 1290 or 1260 (serial number check) ?
        /// </summary>
        internal bool IsInfinity3Module
        {
            get { return ModuleSerial.Length > 2 && (ModuleSerial[2] == 'G' || ModuleSerial[2] == 'H' || ModuleSerial[2] == 'J'); }
        }

        /// <summary>
        /// Is module private (belonging to main active instrument)?
        /// </summary>
        public bool IsMainSystemActive { get { return (mstrModuleType.IndexOf("-R") < 0); } }

        /// <summary>
        /// Is module shared (main active)
        /// </summary>
        public bool IsResidentSystemActive { get { return (mstrModuleType.IndexOf("-R") > 0); } }

        /// <summary>
        /// Will module type be mapped to original module if it can.
        /// </summary>
        public bool IsModuleTypeFaked
        {
            get
            {
                if (!string.IsNullOrEmpty(mstrModuleTypeOriginal))
                {
                    //
                    // Use ITYPE if not used
                    //   Infinity 1290/II for exmaple
                    //
                    if (!string.IsNullOrEmpty(mstrModuleTypeIntegral))
                    {
                        // When an integral type is known, the original type is compared with it
                        // instead of the reported type.
                        return !mstrModuleTypeOriginal.Equals(mstrModuleTypeIntegral);
                    }
                    return !mstrModuleTypeOriginal.Equals(this.ModuleType);
                }
                return false;
            }
        }

        /// <summary>
        /// Is module original module type defined.
        /// </summary>
        public bool IsModuleTypeOriginalDefined
        {
            get { return !string.IsNullOrEmpty(mstrModuleTypeOriginal); }
        }

        /// <summary>
        /// If module asked, which CUs are part of module.
        /// </summary>
        public string ModuleCUNames { get { return mstrModuleCUNames; } }

        /// <summary>
        /// Get translated className.
        /// </summary>
        public string ModuleClassName { get { return mstrModuleClassName; } }

        /// <summary>
        /// Return className without translating FractionCollector -> InjectorControl.
        /// This is used for GUI method calls to GetCommands.
        /// </summary>
        public string ModuleClassNameUI { get { return mstrModuleClassNameUI; } }

        /// <summary>
        /// Return localized className.
        /// This is used for GUI method display
        /// </summary>
        public string ModuleClassNameLocalized { get { return mstrModuleClassNameLocalized; } }

        /// <summary>
        /// Get long, localized name (if available).
        /// </summary>
        public string ModuleLongName { get { return mstrModuleLongName; } }

        /// <summary>
        /// Get long, localized name (if available).
        /// </summary>
        public string ModuleLongNameLocalized { get { return mstrModuleLongNameLocalized; } }

        /// <summary>
        /// Get label name (if available).
        /// </summary>
        public string ModuleLabelName
        {
            get
            {
                if (!string.IsNullOrEmpty(mstrModuleLabelName))
                {
                    // G1321B modules whose serial starts with "DEABW" get " Spectra" added to the
                    // label.
                    if (!string.IsNullOrEmpty(this.ModuleType) && this.ModuleType.StartsWith("G1321B")
                        && !string.IsNullOrEmpty(this.ModuleSerial) && this.ModuleSerial.StartsWith("DEABW"))
                    {
                        return mstrModuleLabelName + " Spectra";
                    }
                    return mstrModuleLabelName;
                }

                return "";
            }
        }
        /// <summary>
        /// Get long, localized name (if available) of the original type.
        /// </summary>
        public string ModuleLongNameOriginal { get { return mstrModuleLongNameOrig; } }

        /// <summary>
        /// Get long, localized name (if available).
        /// </summary>
        public string ModuleLongNameOriginalLocalized { get { return mstrModuleLongNameOrigLocalized; } }

        /// <summary>
        /// Get label name (if available) of the original type.
        /// </summary>
        public string ModuleLabelNameOriginal
        {
            get
            {
                if (!string.IsNullOrEmpty(this.mstrModuleLabelNameOrig))
                {
                    return mstrModuleLabelNameOrig;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Get long, localized name (if available) of the integral type.
        /// </summary>
        public string ModuleLongNameIntegral { get { return mstrModuleLongNameIntegral; } }

        /// <summary>
        /// Get long, localized name (if available).
        /// </summary>
        public string ModuleLongNameIntegralLocalized { get { return mstrModuleLongNameIntegralLocalized; } }

        /// <summary>
        /// Get label name (if available) of the integral type.
        /// </summary>
        public string ModuleLabelNameIntegral { get { return mstrModuleLabelNameIntegral; } }

        /// <summary>
        /// Get firmware revision (if avaliable).
        /// </summary>
        public string ModuleFWRevision { get { return mstrModuleFWRevision; } }

        /// <summary>
        /// Get firmware revision build number (if avaliable).
        /// </summary>
        public string ModuleFWRevisionBuild { get { return mstrModuleFWRevisionBuild; } }

        /// <summary>
        /// Get EMF counter ID string (if available) that are supported by this module.
        /// </summary>
        public string ModuleEMFCounters { get { return mstrModuleEMFCounters; } }

        /// <summary>
        /// Get module options object.
        /// </summary>
        internal ModuleOptionsContainer ModuleOptionsContainer { get { return mModuleOptions; } }

        /// <summary>
        /// Get module options (if available).
        /// </summary>
        public string ModuleOptions { get { return mModuleOptions.RawOptions; } }

        /// <summary>
        /// Get module available options as list of strings.
        /// </summary>
        public string[] ModuleOptionsList { get { return mModuleOptions.RawOptionsList.ToArray(); } }

        /// <summary>
        /// Get module available options as indicator whether option is module type itself.
        /// </summary>
        public bool[] ModuleOptionsNamesListIsJustModuleType { get { return mModuleOptions.NameIsJustModuleType; } }

        /// <summary>
        /// Get module available options as list of strings.
        /// </summary>
        public string[] ModuleOptionsNamesList { get { return mModuleOptions.NamesList; } }

        /// <summary>
        /// Get module available options as list of strings.
        /// </summary>
        public string[] ModuleOptionsNamesLocalizedList { get { return mModuleOptions.LocalizedNamesList; } }

        /// <summary>
        /// Get series type of module.
        /// </summary>
        public SeriesTypes ModuleSeriesType { get { return CalculateModuleSeries(); } }

        /// <summary>
        /// Get module image (from resource) that represents module.
        /// </summary>
        public System.Drawing.Image ModuleImage { get { return FindModuleImage(); } }

        /// <summary>
        /// Get generic module image (from resource) that represents
        /// unsupported module.
        /// </summary>
        public System.Drawing.Image ModuleImageGeneric { get { return FindModuleImageGeneric(); } }

        /// <summary>
        /// Get deeply default module image (from resource) that represents
        /// unknown module.
        /// </summary>
        public System.Drawing.Image ModuleImageUnknown { get { return FindModuleImageDefault(); } }

        /// <summary>
        /// Get module mode (devType, integer value)
        /// </summary>
        public int ModuleMode { get { return mnModuleMode; } }

        /// <summary>
        /// If module type is MOMODE=3/4, get host unique identifier (if avaliable).
        /// </summary>
        public string ModuleHostUniqueIdentifier { get { return mstrModuleHostUniqueIdentifier; } }

        /// <summary>
        /// If module type is MOMODE=3/4, get host revision (if avaliable).
        /// </summary>
        public string ModuleHostRevision { get { return mstrModuleHostRevision; } }

        /// <summary>
        /// If module type is MOMODE=3/4, get host revision build number (if avaliable).
        /// </summary>
        public string ModuleHostRevisionBuild { get { return mstrModuleHostRevisionBuild; } }

        /// <summary>
        /// Get module family ('1100','1200','1290' or empty)
        /// </summary>
        public string ModuleFamily
        {
            get
            {
                switch (ModuleSeriesType)
                {
                    case SeriesTypes.Series1100:
                        return "1100";
                    case SeriesTypes.Series1120:
                        return "1120";
                    case SeriesTypes.Series1200:
                        return "1200";
                    case SeriesTypes.Series1220:
                        return "1220";
                    case SeriesTypes.Series1260:
                        return "1260";
                    case SeriesTypes.Series1290:
                        return "1290";
                }
                return string.Empty;
            }
        }      
            
        /// <summary>
        /// Get module image name or "GenericDev.png" if module not found.
        /// </summary>
        public string ModuleImageName
        {
            get
            {
                // The generic image is used when there is no picture ID or no resolved image.
                string strModuleImageName = FindModuleImageName();
                if (string.IsNullOrEmpty(strModuleImageName))
                {
                    // final "safety net"
                    strModuleImageName = mcstrPNGResNamespace + "GenericDev.png";
                }
                return strModuleImageName;
            }
        }

        /// <summary>
        /// Check if module support the CU.
        /// </summary>
        /// <param name="strModuleCUName">CU nickname</param>
        /// <returns></returns>
        public bool HasCU(string strModuleCUName)
        { return ((mstrModuleCUNames + ",").IndexOf(strModuleCUName + ",") >= 0); }

        /// <summary>
        /// Check if module has particular attribute set.
        /// </summary>
        /// <param name="moduleAttributes"></param>
        /// <returns></returns>
        public bool HasAttribute(LCAttributes moduleAttributes)
        { return (moduleAttributes&ModuleAttributes) > 0; }

        /// <summary>
        /// Check if module has particular report detail set.
        /// </summary>
        /// <param name="moduleDetails"></param>
        /// <returns></returns>
        internal bool HasReportDetail(LCReportDetails moduleDetails)
        { return (moduleDetails & mModuleDetails) != 0; }

        /// <summary>
        /// Check if module is part of device series.
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        public bool IsPartOfDeviceSeries(SeriesTypes series)
        {
            switch (series)
            {
                case SeriesTypes.Series1100:
                    return (((int)(mDeviceSeries & DeviceSeries.Series1100)) > 0);
                case SeriesTypes.Series1120:
                    return (((int)(mDeviceSeries & DeviceSeries.Series1120)) > 0);
                case SeriesTypes.Series1200:
                    return (((int)(mDeviceSeries & DeviceSeries.Series1200)) > 0);
                case SeriesTypes.Series1220:
                    return (((int)(mDeviceSeries & DeviceSeries.Series1220)) > 0);
                case SeriesTypes.Series1260:
                    return (((int)(mDeviceSeries & DeviceSeries.Series1260)) > 0);
                case SeriesTypes.Series1290:
                    return (((int)(mDeviceSeries & DeviceSeries.Series1290)) > 0);
            }
            return false;
        }

        /// <summary>
        /// Check if module's FW revision is at least equal to provided major/minor values.
        /// </summary>
        /// <param name="nMajor">major portion (x.) of revision</param>
        /// <param name="nMinor">minor portion (.x.x) of revision</param>
        /// <returns>true, if module revision is at least the specified value</returns>
        public bool IsFWRevisionAtLeast(int nMajor, int nMinor)
        {
            LCFWRevision moduleRevision = new LCFWRevision(mstrModuleFWRevision, mstrModuleFWRevisionBuild);
            // Compares major first, then minor; the build number is ignored. Example: module
            // "B.06.30" against (6, 30) is true, and against (6, 31) is false.
            return ((moduleRevision.FWRevisionMajor > nMajor) || ((moduleRevision.FWRevisionMajor == nMajor) && (moduleRevision.FWRevisionMinor >= nMinor)));
        }

        /// <summary>
        /// Check if module's FW revision is at least equal to provided major/minor values.
        /// </summary>
        /// <param name="strFWRevision">Required FW revision</param>
        /// <returns>true, if module revision is at least the specified value</returns>
        public bool IsFWRevisionAtLeast(string strFWRevision)
        {
            LCFWRevision moduleRevision = new LCFWRevision(mstrModuleFWRevision, mstrModuleFWRevisionBuild);
            LCFWRevision requestedRevision = new LCFWRevision(strFWRevision, "");
            // Both revisions go through the same prefix handling, so "B.06.30" and "06.30" compare
            // as equal.
            return ((moduleRevision.FWRevisionMajor > requestedRevision.FWRevisionMajor) ||
                    ((moduleRevision.FWRevisionMajor == requestedRevision.FWRevisionMajor) &&
                     (moduleRevision.FWRevisionMinor >= requestedRevision.FWRevisionMinor)));
        }

        /// <summary>
        /// Check if module's FW revision is at most equal to provided major/minor values.
        /// </summary>
        /// <param name="nMajor">major portion (x.) of revision</param>
        /// <param name="nMinor">minor portion (.x.x) of revision</param>
        /// <returns>true, if module revision is at most the specified value</returns>
        public bool IsFWRevisionAtMost(int nMajor, int nMinor)
        {
            LCFWRevision moduleRevision = new LCFWRevision(mstrModuleFWRevision, mstrModuleFWRevisionBuild);
            // Unlike the at-least check, equal major with a lower or equal minor passes. Example:
            // "B.06.30" against (6, 30) is true.
            return ((moduleRevision.FWRevisionMajor < nMajor) ||
                ((moduleRevision.FWRevisionMajor == nMajor) && (moduleRevision.FWRevisionMinor <= nMinor)));
        }

        /// <summary>
        /// Check if module's FW revision is at most equal to provided major/minor values.
        /// </summary>
        /// <param name="strFWRevision">required module revision</param>
        /// <returns>true, if module revision is at most the specified value</returns>
        public bool IsFWRevisionAtMost(string strFWRevision)
        {
            LCFWRevision moduleRevision = new LCFWRevision(mstrModuleFWRevision, mstrModuleFWRevisionBuild);
            LCFWRevision requestedRevision = new LCFWRevision(strFWRevision, string.Empty);
            return ((moduleRevision.FWRevisionMajor < requestedRevision.FWRevisionMajor) ||
                     ((moduleRevision.FWRevisionMajor == requestedRevision.FWRevisionMajor) &&
                     (moduleRevision.FWRevisionMinor <= requestedRevision.FWRevisionMinor)));
        }

        /// <summary>
        /// Get text description of the module
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Throws if the long name is null, which only happens when a lookup returns null.
            if (mstrModuleLongName.Length > 0)
            {
                return ModuleUniqueIdentifier + " ["
                    + ModuleLongName + "], " + ModuleCUNames;
            }
            return ModuleUniqueIdentifier + ", " + ModuleCUNames;
        }

        /// <summary>
        /// Query name information for module using global lookup files.
        /// The provided IxteVex diode array object is used for all lookup operations.
        /// This lookup is language sensitive based on CurrentUICulture.
        /// </summary>
        /// <param name="LCDevDrv">name lookup module</param>
        public void QueryLookupDescriptions(IxteVexDevDrv LCDevDrv)
        {
            IxteVexDevDrv devDrv = LCDevDrv;
            if (devDrv == null)
            {
                devDrv = new IxteVexDevDrv();
            }

            // The family comes from the last QueryModuleData call, or is empty if that was never
            // called, so run the query first for family-specific names.
            string moduleFamily = mstrModuleFamily;

            mstrModuleLongName = devDrv.LookupDescription(
                IxteVexDevDrv.LookupTypes.ModuleNames, ModuleType, moduleFamily);
            mstrModuleLongNameLocalized = devDrv.LookupDescriptionLocalized(
                IxteVexDevDrv.LookupTypes.ModuleNames, ModuleType, moduleFamily);
            mstrModuleLabelName = devDrv.LookupDescription(
                IxteVexDevDrv.LookupTypes.ModuleLabelNames, ModuleType, moduleFamily);

            mstrModuleLongNameOrig = devDrv.LookupDescription(
                IxteVexDevDrv.LookupTypes.ModuleNames, ModuleTypeOriginal, moduleFamily);
            mstrModuleLongNameOrigLocalized = devDrv.LookupDescriptionLocalized(
                IxteVexDevDrv.LookupTypes.ModuleNames, ModuleTypeOriginal, moduleFamily);
            mstrModuleLabelNameOrig = devDrv.LookupDescription(
                IxteVexDevDrv.LookupTypes.ModuleLabelNames,  ModuleTypeOriginal, moduleFamily);

            mstrModuleLongNameIntegral = devDrv.LookupDescription(
                IxteVexDevDrv.LookupTypes.ModuleNames,ModuleTypeIntegral, moduleFamily);
            mstrModuleLongNameIntegralLocalized = devDrv.LookupDescriptionLocalized(
                IxteVexDevDrv.LookupTypes.ModuleNames, ModuleTypeIntegral, moduleFamily);
            mstrModuleLabelNameIntegral = devDrv.LookupDescription(
                IxteVexDevDrv.LookupTypes.ModuleLabelNames, ModuleTypeIntegral, moduleFamily);

            // Options are rebuilt every time this method runs.
            if (ModuleOptionsContainer != null)
            {
                ModuleOptionsContainer.Options.Clear();
                foreach (string strOption in ModuleOptionsContainer.RawOptionsList)
                {
                    string strOptionID = strOption.Trim();
                    bool bIsModuleType = false;
                    string strIsModuleType = devDrv.LookupDescription(
                        IxteVexDevDrv.LookupTypes.OptionIsModuleType, strOptionID, string.Empty);
                    if (!string.IsNullOrEmpty(strIsModuleType))
                    {
                        // When parsing fails, bIsModuleType stays false.
                        bool.TryParse(strIsModuleType, out bIsModuleType);
                    }
                    ModuleOptionsContainer.Options.Add(new ModuleOption()
                    {
                        ID = strOptionID,
                        Name = devDrv.LookupDescription(
                            IxteVexDevDrv.LookupTypes.Options, strOptionID, ModuleType),
                        LocalizedName = devDrv.LookupDescriptionLocalized(
                            IxteVexDevDrv.LookupTypes.Options, strOptionID, ModuleType),
                        IsModuleType = bIsModuleType
                    });
                }
            }

            mstrModulePicID = devDrv.LookupDescription(
                IxteVexDevDrv.LookupTypes.ModulePictureID, ModuleType, moduleFamily);
            mstrModulePicGenID = devDrv.LookupDescription(
                IxteVexDevDrv.LookupTypes.ModuleGenericPictureID, ModuleType, moduleFamily);
        }

        /// <summary>
        /// Request module data including firmware revision,
        /// family, and options. Module class must have been initialized with unique identifier
        /// and attribute information (which is set automatically back lookup operations).
        /// </summary>
        /// <param name="LCConnection"></param>
        internal void QueryModuleData(IConnectLICOP LCConnection)
        {
            // query firmware revision and options
            try
            {
                // Query values that are important for visualization of already running instruments
                mstrModuleFWRevision = QueryLiveModule(LCConnection, "REV?", "?.??.??");
                mstrModuleFWRevisionBuild = QueryLiveModule(LCConnection, "BLDN?", "[???]");

                // FAM? is only sent to main-system modules whose firmware is at least 6.30 or that
                // carry the TargetFusion attribute. Otherwise the family stays as it was and the
                // series is derived from type and serial.
                if (IsMainSystemActive && (IsFWRevisionAtLeast(6, 30) || HasAttribute(LCAttributes.TargetFusion)))
                {
                    mstrModuleFamily = QueryLiveModule(LCConnection, "FAM?", string.Empty);
                }

                // This must happen after querying module FW and family
                InitModuleFamily(mstrModuleFamily);

                // Options, original type and integral type are queried only from CAN masters of
                // the main system. Resident modules and CAN slaves keep the constructor values.
                if (!IsCANSlave && IsMainSystemActive)
                {
                    mModuleOptions = new ModuleOptionsContainer(QueryLiveModule(LCConnection, "OPT?", string.Empty));
                    // The EMF counter IDs depend on the options, so they are rebuilt here right
                    // after the options are replaced.
                    mstrModuleEMFCounters = LC1100ModuleDefinitions.GetCounterIDs(this.ModuleType, this.ModuleOptions);
                    mstrModuleTypeOriginal = QueryLiveModule(LCConnection, "OTYP?", string.Empty); //VisualTranslation-Extension
                    mstrModuleTypeIntegral = QueryLiveModule(LCConnection, "ITYP?", string.Empty);
                }
                // The mode is reset before MOMO? so that CAN slaves and unparsable replies leave
                // it at 0.
                mnModuleMode = 0;

                if (!IsCANSlave)
                {
                    string strMOMODevType = QueryLiveModule(LCConnection, "MOMO?", string.Empty);
                    if (int.TryParse(strMOMODevType, out mnModuleMode))
                    {
                        // Host identifier and host revisions are only queried in mode 3. In every
                        // other mode they stay as set in the constructor.
                        if (this.ModuleMode == 3)
                        {
                            mstrModuleHostUniqueIdentifier = QueryLiveModule(LCConnection, "HOST?", string.Empty);
                            mstrModuleHostRevision = QueryLiveModule(LCConnection, "HREV?", string.Empty);
                            mstrModuleHostRevisionBuild = QueryLiveModule(LCConnection, "HBLDN?", string.Empty);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                IxteVexDevDrv.mTracer.WriteWarning(
                    "Exception occured during initial module queries: " + ex.Message);
            }

            // This is a separate try block so that a failure in the data queries above does not
            // skip the simulator detection.
            try
            {
                if (IsMainSystemActive)
                {
                    // Simulator detection only applies to main-system modules that report the
                    // RDSIGMON CU.
                    if (HasCU("RDSIGMON"))
                    {
                        // From firmware 7.33 on, SIM? answers directly, and only a reply of "1"
                        // marks a simulator. The default "nope" therefore counts as not a
                        // simulator.
                        if (IsFWRevisionAtLeast(7, 33))
                        {
                            string strIsSimulator = QueryLiveModule(LCConnection, "SIM?", "nope");
                            mbIsSimulator = strIsSimulator.Equals("1");
                        }
                        else
                        {
                            // 1200 series will respond "N.A." for Boot:Stats? in Nucleus mode
                            // on this FW, we have to use the magic MAC address to detect a simulator
                            bool cbSimulatorFromBootManagerOutput = QueryLiveModule(LCConnection, "BOOT:STAT?", string.Empty).Equals("N.A.");

                            if (this.ModuleMode == 0)
                            {
                                string strMACAddress = QueryLiveModule(LCConnection, "LAN:MAC?", "nope");
                                // In mode 0 only an all-zero MAC reply counts as a simulator. The
                                // default "nope" never matches.
                                this.mbIsSimulator = strMACAddress.Equals("000000000000");
                            }
                            else
                            {
                                mbIsSimulator = cbSimulatorFromBootManagerOutput;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IxteVexDevDrv.mTracer.WriteWarning("Exception while getting simulator status" + ex.Message);
            }
        }

        internal void InitModuleFamily(string family)
        {
            // If G1316C has module option 581, it's in 1200 mode, it doesn't report the 1200 family, also OTYPE:G1316C and ITYPE:G1316A. 
            // It seems that this is the expected behavior for all modules when running in compatibility mode. 
            // Thus, in UI we will show G1316A icon in the fake list, but internally the module is not actually faked (we keep G1316C).
            if (this.ModuleType.Equals("G1316C") && this.Is1200Module)
            {
                family = "1200";
            }

            mstrModuleFamily = family;
        }

        private string GetTypeWithoutResidentFlag(string strType)
        {
            // A resident suffix "-R" is cut off only when it is not at position 0. Example:
            // "G1312A-R" becomes "G1312A".
            int nFlagPos = strType.IndexOf("-R");
            if (nFlagPos > 0)
            {
                return strType.Substring(0, nFlagPos);
            }
            return strType;
        }

        private string QueryLiveModule(IConnectLICOP LCConnection, string strQuery, string strDefault)
        {
            // Every query is routed to the channel returned for this module's type:serial
            // identifier.
            string strCAN = LCConnection.GetSendChannelID(ModuleUniqueIdentifier, string.Empty);
            LCReplyData moduleQuery = (LCReplyData)LCConnection.SendData(strQuery, strCAN);
            if (moduleQuery != null) {
                if (moduleQuery.IsAcceptedCommand)
                {
                    // A rejected command, a null reply object or an empty reply all give the
                    // caller's default.
                    if (moduleQuery.Reply.Length > 0)
                    {
                        return moduleQuery.Reply;
                    }
                }
            }
            return strDefault;
        }

        private SeriesTypes CalculateModuleSeries()
        {
            // A family reported by the module, or forced by InitModuleFamily, takes priority over
            // guessing from type or serial.
            switch (mstrModuleFamily)
            {
                case "1100":
                    return SeriesTypes.Series1100;
                case "1120":
                    return SeriesTypes.Series1120;
                case "1200":
                    return SeriesTypes.Series1200;
                case "1220":
                    return SeriesTypes.Series1220;
                case "1260":
                    return SeriesTypes.Series1260;
                case "1290":
                    return SeriesTypes.Series1290;
            }

            // Not knowing the family try to calculate it from series
            // 1120/1220 might be wrong, since 1200 COMP does not support FAM?
            // Thus, 1220 DAD might be recognized as 1120
            if (mstrModuleType.StartsWith("G428") || mstrModuleType.StartsWith("G429"))
            {
                return SeriesTypes.Series1120;
            }
            else if (this.Is1200Module)
            {
                return SeriesTypes.Series1200;
            }
            else if (mstrModuleType.StartsWith("G4212") || 
                     mstrModuleType.StartsWith("G4220") || 
                     mstrModuleType.StartsWith("G4226") || 
                     mstrModuleType.StartsWith("G4227")  || 
                     mstrModuleType.StartsWith("G1316C"))  // G1316C is auto-faked to 1200 when certain options are set
            {
                return SeriesTypes.Series1290;
            }
            // Any type that no rule matches defaults to 1100, never Unknown.
            return SeriesTypes.Series1100;
        }

        private string FindModuleImageName()
        {
            if (string.IsNullOrEmpty(mstrModulePicID)) return "";

            string strImageName = "";

            string[] images = mstrModulePicID.Split(new char[]{';'});

            // Bracketed entries look like "[option]image". The image for the first option present
            // wins; otherwise the last plain entry is used.
            if (mstrModulePicID.Contains("["))
            {
                // have to calculate from options
                foreach (string image in images)
                {
                    string[] options = image.Split(new char[]{'[',']'});
                    // Splitting "[581]x.png" on the brackets gives "", "581" and "x.png". An empty
                    // first part marks an option-qualified entry.
                    if ((options.Length > 2) && (string.IsNullOrEmpty(options[0])))
                    {
                        if (ModuleOptionsContainer.RawOptionsList.Contains(options[1]))
                            return mcstrPNGResNamespace + options[2];
                    }
                    else
                    {
                        strImageName = mcstrPNGResNamespace + image;
                    }
                }
            }
            else if (this.IsInfinity3Module && mstrModulePicID.Contains("Inf3"))
            {
                // Uses the first entry containing "Inf3", and only for serials whose third
                // character is G, H or J.
                strImageName = mcstrPNGResNamespace + Array.Find(images, x => x.Contains("Inf3"));
            }
            else
            {
                // have to calculate from series (lookup tables needs to be used here)
                string series = "";
                switch (CalculateModuleSeries())
                {
                    case SeriesTypes.Series1100:
                        series = "110";
                        break;
                    case SeriesTypes.Series1200:
                        series = "120";
                        break;
                    case SeriesTypes.Series1120:
                        series = "112";
                        break;
                    // 1220 shares the "112" image prefix with 1120.
                    case SeriesTypes.Series1220:
                        series = "112";
                        break;
                    case SeriesTypes.Series1260:
                        series = "126";
                        break;
                    case SeriesTypes.Series1290:
                        series = "129";
                        break;
                    case SeriesTypes.Unknown:
                    default:
                        series = string.Empty;
                        break;
                }

                Assembly a = Assembly.GetExecutingAssembly();
                string[] res = a.GetManifestResourceNames();

                // Each image is looked up among the resources in order. The search stops at the
                // first image whose name starts with the series prefix. If none does, the last
                // image that was found remains.
                foreach (string image in images)
                {
                    foreach (string resource in res)
                    {
                        if (resource.EndsWith("." + image))
                        {
                            strImageName = resource;
                            break;
                        }
                    }
                    // An empty series prefix matches any name, so for an unknown series the first
                    // image is used.
                    if (image.StartsWith(series))
                    {
                        break;
                    }
                }
            }
            return strImageName;
        }

        private System.Drawing.Image FindModuleImage()
        {
            string strImageName = FindModuleImageName();
            if (!string.IsNullOrEmpty(strImageName))
            {
                Assembly a = Assembly.GetExecutingAssembly();
                // The name comes either from a resource match or from the namespace constant plus
                // a lookup value. If no such resource exists, GetManifestResourceStream returns
                // null.
                return System.Drawing.Image.FromStream(a.GetManifestResourceStream(strImageName));
            }
            return null;
        }

        private System.Drawing.Image FindModuleImageGeneric()
        {
            string pictureFilename = mstrModulePicGenID;
            if (string.IsNullOrEmpty(pictureFilename))
            {
                pictureFilename = "GenericMisc.png";
            }

            Assembly a = Assembly.GetExecutingAssembly();
            string[] res = a.GetManifestResourceNames();

            foreach (string resource in res)
            {
                // Matches on the filename suffix only, so the first resource ending with that name
                // is returned.
                if (resource.EndsWith(pictureFilename))
                {
                    return System.Drawing.Image.FromStream(a.GetManifestResourceStream(resource));
                }
            }
            return null;
        }

        private System.Drawing.Image FindModuleImageDefault()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            string[] res = a.GetManifestResourceNames();

            foreach (string resource in res)
            {
                if (resource.EndsWith("GenericDev.png"))
                {
                    return System.Drawing.Image.FromStream(a.GetManifestResourceStream(resource));
                }
            }
            return null;
        }
        
        private static string GetModuleClassText(string moduleType, bool bInternalCode, bool bDefaultLocale)
        {
            LCAttributes attribs = LC1100ModuleDefinitions.GetAttributes(moduleType);

            // Only the class bits are kept. The switch below matches a single class bit, so a
            // module with no class bit or with several class bits gets an empty text.
            attribs = attribs & (
                LCAttributes.ClassDegasser |
                LCAttributes.ClassPump |
                LCAttributes.ClassSampler |
                LCAttributes.ClassCompartment |
                LCAttributes.ClassDetector |
                LCAttributes.ClassFractionCollector |
                LCAttributes.ClassValve |
                LCAttributes.ClassLocalUI |
                LCAttributes.ClassMisc |
                LCAttributes.ClassSolventCabinet);

            switch (attribs)
            {
                case LCAttributes.ClassDegasser:
                    return bInternalCode ? "Degasser" : GetModuleClassTextFromRes("Degasser", bDefaultLocale);
                case LCAttributes.ClassPump:
                    return bInternalCode ? "Pump" : GetModuleClassTextFromRes("Pump", bDefaultLocale);
                case LCAttributes.ClassSampler:
                    return bInternalCode ? "Sampler" : GetModuleClassTextFromRes("Sampler", bDefaultLocale);
                case LCAttributes.ClassCompartment:
                    return bInternalCode ? "Compartment" : GetModuleClassTextFromRes("Compartment", bDefaultLocale);
                case LCAttributes.ClassDetector:
                    return bInternalCode ? "Detector" : GetModuleClassTextFromRes("Detector", bDefaultLocale);
                case LCAttributes.ClassFractionCollector:
                    return bInternalCode ? "FractionCollector" : GetModuleClassTextFromRes("FractionCollector", bDefaultLocale);
                case LCAttributes.ClassValve:
                    return bInternalCode ? "Valve" : GetModuleClassTextFromRes("Valve", bDefaultLocale);
                case LCAttributes.ClassLocalUI:
                    return bInternalCode ? "LocalUI" : GetModuleClassTextFromRes("LocalUI", bDefaultLocale);
                case LCAttributes.ClassMisc:
                    return bInternalCode ? "Misc" : GetModuleClassTextFromRes("Misc", bDefaultLocale);
                case LCAttributes.ClassSolventCabinet:
                    return bInternalCode ? "SolventCabinet" : GetModuleClassTextFromRes("SolventCabinet", bDefaultLocale);
            }
            return string.Empty;
        }

        private static string GetModuleClassTextFromRes(string moduleClass, bool bDefaultLocale)
        {
            string text = string.Empty;
            // The current UI culture is tried first. If it gives nothing, the invariant resource
            // is used.
            if (!bDefaultLocale)
            {
                text = Strings.ResourceManager.GetString("LCClass" + moduleClass, System.Threading.Thread.CurrentThread.CurrentUICulture);
            }
            if (string.IsNullOrEmpty(text))
            {
                text = Strings.ResourceManager.GetString("LCClass" + moduleClass, System.Globalization.CultureInfo.InvariantCulture);
            }
            return text;
        }
    }

    [Serializable]
    internal class LCFWRevision {

        public enum LCFWRevisionType{
            Unknown = 0,
            Leonardo = 1,
            Nucleus = 2,
            NucleusSlave = 3,
            Fusion = 4,
            NextGenerationFW = 5,
            TestFW = 6
        };

        private string mstrModuleFWRevision;
        private string mstrModuleFWRevisionBuild;

        public LCFWRevision(string strFWRevision, string strFWRevisionBuild)
        {
            // Null inputs become empty so that Trim and Split never see null.
            mstrModuleFWRevision = (strFWRevision != null) ? strFWRevision : string.Empty; 
            mstrModuleFWRevisionBuild = (strFWRevisionBuild != null) ? strFWRevisionBuild : string.Empty;
        }

        public string FWRevision {get {return mstrModuleFWRevision.Trim();}}
        public string FWRevisionBuild {get {return mstrModuleFWRevisionBuild.Trim();}}

        public LCFWRevisionType FWRevisionType {
            get {
                if (this.FWRevision.Length > 0)
                {
                    string upperfirst = this.FWRevision.Substring(0,1).ToUpper();
                    switch (upperfirst)
                    {
                        case "A": return LCFWRevisionType.Leonardo;
                        case "B": return LCFWRevisionType.Nucleus;
                        case "C": return LCFWRevisionType.NucleusSlave;
                        case "D": return LCFWRevisionType.Fusion;
                        /**
                         * test fw type for detection of S
                         * @see  http://en.wikipedia.org/wiki/List_of_UTF-8_characters page 13
                         * @see http://en.wikipedia.org/wiki/Greek_script_in_Unicode
                         */
                        case "S":
                        case "T":  // Alpha
                        case "U":  // Beta
                        case "W":  // Omega
                            return LCFWRevisionType.TestFW;
                    }

                    // Look for first letter capitalized
                    if (upperfirst[0] >= 'A' && upperfirst[0] <= 'Z')
                    {
                        return LCFWRevisionType.NextGenerationFW;
                    }
                }
                return LCFWRevisionType.Unknown;
            }
        }

        public int FWRevisionMajor
        {
            get{
                // When the type is Unknown (no leading letter), the revision has no prefix part,
                // so major is part 0. Example: "B.06.30" gives major 6 and minor 30, while "06.30"
                // also gives major 6 and minor 30.
                int pos = (FWRevisionType == LCFWRevisionType.Unknown)?0:1;
                return GetFWRevPart(pos);
            }
        }

        public int FWRevisionMinor
        {
            // Minor is the part after major, so it is part 2 for a prefixed revision and part 1
            // without a prefix. A missing or non-numeric part yields 0.
            get{ return GetFWRevPart((FWRevisionType != LCFWRevisionType.Unknown)?2:1); }
        }

        public int FWRevisionBuildNo
        {
            get{
                if (this.FWRevisionBuild.Length > 2)
                {
                    // The first and last characters are dropped as brackets. Example: "[012]"
                    // gives 12. The query default "[???]" fails to parse and gives 0.
                    string strBuildNo = this.FWRevisionBuild.Substring(1, this.FWRevisionBuild.Length - 2);
                    int nBuildNo = 0;
                    if (int.TryParse(strBuildNo, out nBuildNo))
                    {
                        return nBuildNo;
                    }
                }
                return 0;
            }
        }

        private int GetFWRevPart(int nPos)
        {
            string[] revParts = FWRevision.Split(new char[]{'.'});
            if (revParts != null)
            {
                if (revParts.Length > nPos)
                {
                    int nPart = 0;
                    // A part that does not parse, such as "??" from the "?.??.??" default, counts
                    // as 0. So an unanswered REV? query compares as revision 0.0.
                    if (int.TryParse(revParts[nPos], out nPart))
                    {
                        return nPart;
                    }
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// LC1100ModuleSet represents a list of one or more LC1100Module modules.
    /// </summary>
    [Serializable]
    public class LC1100ModuleSet: List<LC1100Module>
    {}
}
