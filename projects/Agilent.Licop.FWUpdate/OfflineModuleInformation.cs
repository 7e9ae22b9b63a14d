using System.Drawing;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// Information regarding a single LC module which takes part in a LIM configuration.
    /// </summary>
    public class OfflineModuleInformation : FirmwareModuleInformation
    {
        #region Constructors
        /// <summary>
        /// The base is always given the shared firmware files provider, and the second base
        /// argument is always true for offline modules; only the identifier is taken from the
        /// caller.
        /// </summary>
        public OfflineModuleInformation(string moduleUniqueIdentifier) : base(FirmwareDownloadUtilities.FirmwareFilesProvider, true)
        {
            ModuleUniqueIdentifier = moduleUniqueIdentifier;
        }

        /// <summary>
        /// Initializes a <see cref="OfflineModuleInformation"/> from an existing
        /// <see cref="FirmwareModuleInformation"/>.
        /// </summary>
        public OfflineModuleInformation(FirmwareModuleInformation moduleInformation) : base(moduleInformation, true)
        {
            // A null source is passed on to the base unchanged, and the main and resident task
            // data then keep their defaults.
            if (moduleInformation != null)
            {
                // Both task data objects are taken over so an offline copy keeps the download
                // state of the module it was made from.
                taskDataMain = moduleInformation.TaskDataMain;
                taskDataResident = moduleInformation.TaskDataResident;
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the LabDevice image associated with the module.
        /// </summary>
        public Image LabDeviceImage { get; set; } = null;

        /// <summary>
        /// Gets or sets the LabDevice label name associated with the module.
        /// </summary>
        public string LabDeviceLabelName { get; set; } = string.Empty;


        #endregion Properties
    }

}
