/*
 * Wraps a module's instrument data with what a firmware update needs: installed main, resident and
 * web versions, the specific versions, the main history, a group of related modules and up to
 * three download tasks. The files that fit the module are not stored; each access filters the
 * files provider's current list by system kind, module type, target and features. The copy
 * constructors run the plain constructor first, so every version object and list exists before
 * CopyFrom and the Initialize and Apply calls fill them from the source.
 */
using System.Collections.Generic;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// A module as the firmware update sees it: what the instrument tells about it, its installed
    /// firmware versions and history, the firmware files that fit it and the download tasks chosen
    /// for it.
    /// </summary>
    public class FirmwareModuleInformation : LicopModuleInformation
    {
        /// <summary>
        /// Shared with copies made by the copy constructor; when null, both fitting file lists are
        /// empty rather than failing.
        /// </summary>
        protected FirmwareFilesProvider firmwareFilesProvider;
        protected FirmwareDownloadTaskData taskDataMain;
        protected FirmwareDownloadTaskData taskDataResident;

        /// <summary>
        /// Builds an online module from instrument data. The version objects created by the chained
        /// constructor are filled from the given versions, so this module keeps its own
        /// FirmwareVersion instances.
        /// </summary>
        public FirmwareModuleInformation(LicopModuleInformation moduleInformation, FirmwareFilesProvider firmwareFilesProvider,
                                         FirmwareVersion firmwareVersionMain, FirmwareVersion firmwareVersionResident, FirmwareVersion firmwareVersionWeb)
            : this(firmwareFilesProvider, false)
        {
            CopyFrom(moduleInformation);
            FirmwareVersionMain.Initialize(firmwareVersionMain);
            FirmwareVersionResident.Initialize(firmwareVersionResident);
            FirmwareVersionWeb.Initialize(firmwareVersionWeb);
        }

        /// <summary>
        /// Every version, list and group starts empty, so these properties are not null. The three
        /// download tasks stay null until a caller assigns them.
        /// </summary>
        public FirmwareModuleInformation(FirmwareFilesProvider firmwareFilesProvider, bool isOffline)
        {
            this.firmwareFilesProvider = firmwareFilesProvider;
            IsOffline = isOffline;
            FirmwareVersionMain = new FirmwareVersion(string.Empty, string.Empty);
            FirmwareVersionResident = new FirmwareVersion(string.Empty, string.Empty);
            FirmwareVersionWeb = new FirmwareVersion(string.Empty, string.Empty);
            WebAPIVersion = new WebAPIVersion();
            SpecificVersionDesired = new WebAPIVersion();
            SpecificVersionInstalled = new WebAPIVersion();
            FirmwareHistoryMain = new List<FirmwareHistoryItem>();
            ModuleGroup = new List<FirmwareModuleInformation>();
        }

        /// <summary>
        /// A copy of another module's information (null: an empty one).
        /// </summary>
        public FirmwareModuleInformation(FirmwareModuleInformation moduleInformation, bool isOffline)
            : this(moduleInformation == null ? FirmwareDownloadUtilities.FirmwareFilesProvider : moduleInformation.firmwareFilesProvider, isOffline)
        {
            // A null source falls back to the provider from FirmwareDownloadUtilities and leaves
            // every field empty. Download tasks and ModuleGroup are never copied, so a copy starts
            // with no tasks and an empty group.
            if (moduleInformation != null)
            {
                CopyFrom(moduleInformation);
                FirmwareVersionMain.Initialize(moduleInformation.FirmwareVersionMain);
                FirmwareVersionResident.Initialize(moduleInformation.FirmwareVersionResident);
                FirmwareVersionWeb.Initialize(moduleInformation.FirmwareVersionWeb);
                WebAPIVersion.Apply(moduleInformation.WebAPIVersion);
                SpecificVersionDesired.Apply(moduleInformation.SpecificVersionDesired);
                SpecificVersionInstalled.Apply(moduleInformation.SpecificVersionInstalled);
                IsSpecificVersionUpdateRequired = moduleInformation.IsSpecificVersionUpdateRequired;
                // The copy gets its own history list holding the same entries, so adding to one
                // list leaves the other unchanged.
                FirmwareHistoryMain.AddRange(moduleInformation.FirmwareHistoryMain);
            }
        }

        /// <summary>
        /// Set only through the constructors.
        /// </summary>
        public bool IsOffline { get; private set; }
        public FirmwareVersion FirmwareVersionMain { get; private set; }
        public FirmwareVersion FirmwareVersionResident { get; private set; }
        public FirmwareVersion FirmwareVersionWeb { get; private set; }
        public WebAPIVersion WebAPIVersion { get; private set; }
        public WebAPIVersion SpecificVersionDesired { get; private set; }
        public WebAPIVersion SpecificVersionInstalled { get; private set; }
        public bool IsSpecificVersionUpdateRequired { get; set; }
        public List<FirmwareHistoryItem> FirmwareHistoryMain { get; private set; }

        /// <summary>
        /// The modules that share this module's serial number (one device, several modules); empty
        /// when it stands alone.
        /// </summary>
        public List<FirmwareModuleInformation> ModuleGroup { get; set; }

        /// <summary>
        /// Null until assigned; the getter and setter add no checks.
        /// </summary>
        public FirmwareDownloadTaskData TaskDataMain
        {
            get { return taskDataMain; }
            set { taskDataMain = value; }
        }

        public FirmwareDownloadTaskData TaskDataResident
        {
            get { return taskDataResident; }
            set { taskDataResident = value; }
        }

        /// <summary>
        /// Unlike the main and resident tasks, this task has no protected backing field that
        /// derived classes could use.
        /// </summary>
        public FirmwareDownloadTaskData TaskDataSpecific { get; set; }

        /// <summary>
        /// The type firmware files are chosen for: the module's original type, else its type in
        /// main mode.
        /// </summary>
        public string ModuleTypeForDLBFiltering
        {
            get
            {
                // Example: a ModuleTypeOriginal of "abc" gives "ABC". An empty original type
                // instead takes the main-mode type derived from the unique identifier.
                return string.IsNullOrEmpty(ModuleTypeOriginal) ? FirmwareDownloadUtilities.GetModuleTypeMainMode(ModuleUniqueIdentifier) : ModuleTypeOriginal.ToUpperInvariant();
            }
        }

        /// <summary>
        /// The module as its integral type (ITYP?) names it; the module itself when it has none.
        /// </summary>
        public string IntegralModuleUniqueIdentifier
        {
            // An empty integral type falls back to ModuleType, so the result is then just the
            // module's own type combined with its serial.
            get { return FirmwareDownloadUtilities.CreateUniqueIdentifier(string.IsNullOrEmpty(IntegralModuleType) ? ModuleType : IntegralModuleType, ModuleSerial); }
        }

        /// <summary>
        /// A module that runs as another (integral) module type, in a monitor mode that marks
        /// ITyp modules.
        /// </summary>
        public bool IsITypModule
        {
            get
            {
                // All three conditions must hold. "-R" is removed from the integral type before
                // comparing, so an integral type "X-R" on a module whose main-mode type is "X" is
                // not counted as ITyp.
                return FirmwareDownloadUtilities.IsITypModule(MonitorMode) && !string.IsNullOrEmpty(IntegralModuleType) &&
                       IntegralModuleType.Replace("-R", string.Empty) != FirmwareDownloadUtilities.GetModuleTypeMainMode(ModuleUniqueIdentifier);
            }
        }

        public List<DlbFileInformation> FirmwareFilesMain
        {
            // Rebuilt on every read as a new list. FindAll keeps the provider's oldest-first
            // order.
            get { return GetFittingFiles(DlbFileInformation.SystemType.Main); }
        }

        public List<DlbFileInformation> FirmwareFilesResident
        {
            get { return GetFittingFiles(DlbFileInformation.SystemType.Resident); }
        }

        private List<DlbFileInformation> GetFittingFiles(DlbFileInformation.SystemType system)
        {
            if (firmwareFilesProvider == null)
            {
                return new List<DlbFileInformation>();
            }

            // The provider returns a locked snapshot, so this filter does not see the folder being
            // read again partway through.
            return firmwareFilesProvider.FirmwareFiles.FindAll(file => file.SystemKind == system &&
                file.FitsTo(ModuleTypeForDLBFiltering, Target, MainFeatures, ResidentFeatures));
        }

        private void CopyFrom(LicopModuleInformation moduleInformation)
        {
            if (moduleInformation == null)
            {
                return;
            }

            ModuleType = moduleInformation.ModuleType;
            ModuleSerial = moduleInformation.ModuleSerial;
            ModuleTypeOriginal = moduleInformation.ModuleTypeOriginal;
            ModuleLabelType = moduleInformation.ModuleLabelType;
            ModuleFamily = moduleInformation.ModuleFamily;
            // Gets a new NotifyingList built from the source options, not the source's list
            // object.
            ModuleOptions = new NotifyingList<string>(moduleInformation.ModuleOptions);
            ModuleLicopIdentifier = moduleInformation.ModuleLicopIdentifier;
            ModuleCUNames = moduleInformation.ModuleCUNames;
            CAPModuleUniqueIdentifier = moduleInformation.CAPModuleUniqueIdentifier;
            MonitorMode = moduleInformation.MonitorMode;
            IntegralModuleType = moduleInformation.IntegralModuleType;
            Target = moduleInformation.Target;
            // AddRange appends to the feature lists this module already holds rather than
            // replacing them, so calling CopyFrom twice would duplicate entries.
            MainFeatures.AddRange(moduleInformation.MainFeatures);
            ResidentFeatures.AddRange(moduleInformation.ResidentFeatures);
            IsCanSlave = moduleInformation.IsCanSlave;
            IsAuxCAP = moduleInformation.IsAuxCAP;
            IsClusterAccessPoint = moduleInformation.IsClusterAccessPoint;
            IsResidentSlave = moduleInformation.IsResidentSlave;
            IsHostedModule = moduleInformation.IsHostedModule;
            IsHobbit = moduleInformation.IsHobbit;
            IsLeonardo = moduleInformation.IsLeonardo;
            IsNotUpdateable = moduleInformation.IsNotUpdateable;
            IsUpdateNotAllowed = moduleInformation.IsUpdateNotAllowed;
        }
    }
}
