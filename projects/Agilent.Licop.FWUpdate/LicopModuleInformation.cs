namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// What the instrument tells about one of its modules (see
    /// FirmwareDownloadUtilities.GetModulesInformation): identity, role in the instrument, target,
    /// board features, options and whether it may be updated.
    /// </summary>
    public class LicopModuleInformation : ThreadSafeNotifyPropertyChanged
    {
        public LicopModuleInformation()
        {
            ModuleType = string.Empty;
            ModuleSerial = string.Empty;
            ModuleTypeOriginal = string.Empty;
            ModuleLabelType = string.Empty;
            ModuleFamily = string.Empty;
            ModuleCUNames = string.Empty;
            CAPModuleUniqueIdentifier = string.Empty;
            IntegralModuleType = string.Empty;
            Target = string.Empty;
            MonitorMode = -1;
            ModuleOptions = new NotifyingList<string>();
            MainFeatures = new NotifyingList<string>();
            ResidentFeatures = new NotifyingList<string>();
        }

        /// <summary>
        /// "TYPE:SERIAL"; setting it sets type and serial.
        /// </summary>
        public string ModuleUniqueIdentifier
        {
            get { return FirmwareDownloadUtilities.CreateUniqueIdentifier(ModuleType, ModuleSerial); }
            set
            {
                string moduleType;
                string moduleSerial;
                FirmwareDownloadUtilities.SplitUniqueIdentifier(value, out moduleType, out moduleSerial);
                ModuleType = moduleType;
                ModuleSerial = moduleSerial;
            }
        }

        public string ModuleType { get; set; }
        public string ModuleSerial { get; set; }
        public string ModuleTypeOriginal { get; set; }
        public string ModuleLabelType { get; set; }
        public string ModuleFamily { get; set; }
        public NotifyingList<string> ModuleOptions { get; set; }
        public int ModuleLicopIdentifier { get; set; }
        public string ModuleCUNames { get; set; }
        public string CAPModuleUniqueIdentifier { get; set; }
        public int MonitorMode { get; set; }
        public string IntegralModuleType { get; set; }
        public string Target { get; set; }
        public NotifyingList<string> MainFeatures { get; private set; }
        public NotifyingList<string> ResidentFeatures { get; private set; }

        public bool IsCanSlave { get; set; }
        public bool IsAuxCAP { get; set; }
        public bool IsClusterAccessPoint { get; set; }
        public bool IsResidentSlave { get; set; }
        public bool IsHostedModule { get; set; }
        public bool IsHobbit { get; set; }
        public bool IsLeonardo { get; set; }

        /// <summary>
        /// The module cannot take firmware (a hub, a cluster valve, monitor mode 4).
        /// </summary>
        public bool IsNotUpdateable { get; set; }

        /// <summary>
        /// Updating the module is refused (clinical modules without clinical permission, MBFC).
        /// </summary>
        public bool IsUpdateNotAllowed { get; set; }

        public override string ToString()
        {
            return ModuleUniqueIdentifier;
        }
    }
}
