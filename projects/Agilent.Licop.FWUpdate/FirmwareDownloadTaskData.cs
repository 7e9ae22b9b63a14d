using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// One firmware download for one module: what kind it is, the files, the module to send them
    /// to, the commands that reboot the module into its resident or main system, and how far the
    /// download has come (step, state, last progress report, error).
    /// </summary>
    public class FirmwareDownloadTaskData : ThreadSafeNotifyPropertyChanged
    {
        protected FirmwareModuleInformation moduleInformation;
        protected LicopBootCommand bootMainCommand;
        protected LicopBootCommand bootResidentCommand;
        protected FirmwareDownloadKind downloadKind;
        protected string firmwareDownloadTarget;

        private FirmwareDownloadTaskDataState state;
        private FirmwareUpdateStepType currentUpdateStep;
        private readonly DownloadProgressEventArgs lastDownloadProgress;

        public FirmwareDownloadTaskData(FirmwareModuleInformation moduleInformation, FirmwareDownloadKind downloadKind)
        {
            this.moduleInformation = moduleInformation;
            this.downloadKind = downloadKind;
            firmwareDownloadTarget = string.Empty;
            FirmwareFileNames = new FirmwareFileNameList();
            lastDownloadProgress = new DownloadProgressEventArgs();
            ErrorMessage = string.Empty;
            FormattedErrorMessage = string.Empty;
            state = FirmwareDownloadTaskDataState.Initialized;
            currentUpdateStep = downloadKind == FirmwareDownloadKind.DeviceNotUpdatable ? FirmwareUpdateStepType.DeviceNotUpdatable : FirmwareUpdateStepType.Pending;

            // A module boots into its resident system from its main system and back; a hosted
            // module uses the host's numbering.
            string moduleUniqueIdentifier = moduleInformation == null ? string.Empty : moduleInformation.ModuleUniqueIdentifier;
            bool isHosted = moduleInformation != null && moduleInformation.IsHostedModule;
            bootResidentCommand = new LicopBootCommand
            {
                Command = isHosted ? "BOOT:XFER 0,1" : "BOOT:XFER 2,1",
                ModuleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleUniqueIdentifier),
                ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetUniqueIdentifierResidentMode(moduleUniqueIdentifier)
            };
            bootMainCommand = new LicopBootCommand
            {
                Command = isHosted ? "BOOT:XFER 0,0" : "BOOT:XFER 4,0",
                ModuleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierResidentMode(moduleUniqueIdentifier),
                ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleUniqueIdentifier)
            };
        }

        /// <summary>
        /// A new task like the prototype: same module, kind, files and boot commands, not started.
        /// </summary>
        public FirmwareDownloadTaskData(FirmwareDownloadTaskData taskData)
            : this(taskData.moduleInformation, taskData.downloadKind)
        {
            FirmwareFileNames.AddRange(taskData.FirmwareFileNames);
            firmwareDownloadTarget = taskData.firmwareDownloadTarget;
            bootMainCommand = Copy(taskData.bootMainCommand);
            bootResidentCommand = Copy(taskData.bootResidentCommand);
        }

        public FirmwareModuleInformation ModuleInformation
        {
            get { return moduleInformation; }
        }

        public string ModuleUniqueIdentifier
        {
            get { return moduleInformation == null ? string.Empty : moduleInformation.ModuleUniqueIdentifier; }
        }

        /// <summary>
        /// The module's serial number; the firmware update log files its entries under it.
        /// </summary>
        public string Serial
        {
            get { return moduleInformation == null ? string.Empty : moduleInformation.ModuleSerial; }
        }

        /// <summary>
        /// The module the files go to: the one set (after a reboot it may run as another
        /// identifier), else the task's module.
        /// </summary>
        public string DownloadTarget
        {
            get { return string.IsNullOrEmpty(firmwareDownloadTarget) ? ModuleUniqueIdentifier : firmwareDownloadTarget; }
            set { firmwareDownloadTarget = value; }
        }

        public FirmwareDownloadKind DownloadKind
        {
            get { return downloadKind; }
            set { downloadKind = value; }
        }

        public FirmwareFileNameList FirmwareFileNames { get; private set; }

        public LicopBootCommand BootMainCommand
        {
            get { return bootMainCommand; }
        }

        public LicopBootCommand BootResidentCommand
        {
            get { return bootResidentCommand; }
        }

        public FirmwareDownloadTaskDataState State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public FirmwareUpdateStepType CurrentUpdateStep
        {
            get { return currentUpdateStep; }
            set
            {
                if (currentUpdateStep != value)
                {
                    currentUpdateStep = value;
                    RaisePropertyChanged("CurrentUpdateStep");
                }
            }
        }

        /// <summary>
        /// The last progress report of the download; a new report is copied into the same object.
        /// </summary>
        public DownloadProgressEventArgs LastDownloadProgress
        {
            get { return lastDownloadProgress; }
            set { lastDownloadProgress.Apply(value); }
        }

        public string ErrorMessage { get; private set; }
        public string FormattedErrorMessage { get; private set; }

        public void SetErrorMessages(string errorMessage, string formattedErrorMessage)
        {
            ErrorMessage = errorMessage ?? string.Empty;
            FormattedErrorMessage = formattedErrorMessage ?? string.Empty;
        }

        /// <summary>
        /// Back to the start: pending (nothing to do without files, as such a task is not run), no
        /// error, no progress; files and target stay.
        /// </summary>
        public void Reset()
        {
            SetErrorMessages(string.Empty, string.Empty);
            LastDownloadProgress = null;
            State = FirmwareDownloadTaskDataState.Initialized;
            CurrentUpdateStep = downloadKind == FirmwareDownloadKind.DeviceNotUpdatable ? FirmwareUpdateStepType.DeviceNotUpdatable :
                FirmwareFileNames.Count == 0 ? FirmwareUpdateStepType.NothingToDo : FirmwareUpdateStepType.Pending;
        }

        /// <summary>
        /// The system the download target runs now, as its identifier tells.
        /// </summary>
        protected virtual FirmwareXFERModeType GetCurrentFirmwareXFERMode()
        {
            return FirmwareDownloadUtilities.IsResidentSystemActive(DownloadTarget) ? FirmwareXFERModeType.Resident : FirmwareXFERModeType.Main;
        }

        public FirmwareXFERModeType CurrentFirmwareXFERMode
        {
            get { return GetCurrentFirmwareXFERMode(); }
        }

        public override string ToString()
        {
            return string.Format("{0} {1} [{2}]", downloadKind, DownloadTarget, FirmwareFileNames);
        }

        private static LicopBootCommand Copy(LicopBootCommand command)
        {
            return new LicopBootCommand
            {
                Command = command.Command,
                ChannelName = command.ChannelName,
                ModuleUniqueIdentifier = command.ModuleUniqueIdentifier,
                ModuleUniqueIdentifierAfterBoot = command.ModuleUniqueIdentifierAfterBoot
            };
        }
    }

    /// <summary>
    /// A download for a CAN slave module: it has no reboots of its own, its files go to it
    /// through the connector it was found on.
    /// </summary>
    public class FirmwareDownloadSlaveTaskData : FirmwareDownloadTaskData
    {
        public FirmwareDownloadSlaveTaskData(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation moduleInformation, FirmwareDownloadKind downloadKind)
            : base(moduleInformation, downloadKind)
        {
            LicopConnector = licopConnector;
            bootMainCommand.Command = string.Empty;
            bootResidentCommand.Command = string.Empty;
        }

        public AgilentNETLICOPConnector LicopConnector { get; private set; }
    }
}
