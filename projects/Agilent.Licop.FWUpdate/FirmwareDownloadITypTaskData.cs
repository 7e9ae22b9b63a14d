/*
 * Builds the data for a firmware download to a module reached through an integral module, on top
 * of the FirmwareDownloadTaskData base. Both constructors do the same work: they store the
 * connector, set up two LicopBootCommand objects sent on channel "IN", and pick DownloadTarget
 * according to the download kind. The first command, "BOOT:XFER 2,0", switches the module from its
 * resident-mode identifier to its main-mode identifier; the second, "BOOT:XFER 2,1", switches it
 * from main to resident. The connector must be stored before any FirmwareDownloadUtilities lookup,
 * because every lookup goes through it. BootMainCommand asks the connector again each time it is
 * read.
 */
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// Provides additional information regarding the ongoing firmware download.
    /// </summary>
    internal class FirmwareDownloadITypTaskData : FirmwareDownloadTaskData
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareDownloadITypTaskData" /> class using the specified
        /// parameters.
        /// </summary>
        /// <param name="moduleInformation"><see cref="FirmwareModuleInformation" /> related to the download.</param>
        /// <param name="downloadKind">Describes the type of the download.</param>
        public FirmwareDownloadITypTaskData(AgilentNETLICOPConnector licopConnector, FirmwareModuleInformation moduleInformation, FirmwareDownloadKind downloadKind) : base(moduleInformation, downloadKind)
        {
            // Assigned first because the lookups below pass this.licopConnector; assigned any
            // later, they would receive a null field.
            this.licopConnector = licopConnector;
            this.integralType = moduleInformation.IntegralModuleType;
            string integralModuleUniqueIdentifier = moduleInformation.IntegralModuleUniqueIdentifier;
            // Uses the module information's own CAP identifier when it is non-empty and otherwise
            // queries the connector, so this line may reach the device.
            string capModuleUniqueIdentifier = (moduleInformation == null || string.IsNullOrEmpty(moduleInformation.CAPModuleUniqueIdentifier)) ?
                FirmwareDownloadUtilities.GetCAPModuleUniqueIdentifier(this.licopConnector, true) : moduleInformation.CAPModuleUniqueIdentifier;

            this.bootMainCommand.ChannelName = "IN";
            this.bootMainCommand.Command = "BOOT:XFER 2,0";
            // The identifier after the main boot is the hosted module that the connector reports
            // for the integral identifier.
            this.bootMainCommand.ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetCorrespondingITypeHostedModuleUniqueIdentifier(this.licopConnector, moduleInformation.IntegralModuleUniqueIdentifier, true);
            // Covers a lookup that returns null or empty by falling back to the main-mode form of
            // the integral identifier.
            if (string.IsNullOrEmpty(bootMainCommand.ModuleUniqueIdentifierAfterBoot))
            {
                bootMainCommand.ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleInformation.IntegralModuleUniqueIdentifier);
            }
            // Before this boot the module answers under the resident-mode form of the integral
            // identifier, which makes this a switch from resident to main.
            this.bootMainCommand.ModuleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierResidentMode(moduleInformation.IntegralModuleUniqueIdentifier);

            this.bootResidentCommand.ChannelName = "IN";
            this.bootResidentCommand.Command = "BOOT:XFER 2,1";
            // The identifier before the boot is built from ModuleUniqueIdentifier, but the
            // identifier after it is built from the integral identifier. The two may therefore
            // differ in more than their mode.
            this.bootResidentCommand.ModuleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleInformation.ModuleUniqueIdentifier);
            this.bootResidentCommand.ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetUniqueIdentifierResidentMode(moduleInformation.IntegralModuleUniqueIdentifier);
            
            // Main-firmware kinds target the identifier the module has after the resident boot.
            // Every other kind targets the identifier after the main boot.
            if ((downloadKind == FirmwareDownloadKind.CAPMain) || (downloadKind == FirmwareDownloadKind.RegularMain))
            {
                // The DownloadTarget setter stores into a field; the getter returns that field
                // when it has been set.
                this.DownloadTarget = this.bootResidentCommand.ModuleUniqueIdentifierAfterBoot;
            }
            else
            {
                this.DownloadTarget = this.bootMainCommand.ModuleUniqueIdentifierAfterBoot;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareDownloadITypTaskData" /> class using the specified
        /// parameters.
        /// </summary>
        /// <param name="taskData">Another <see cref="FirmwareDownloadTaskData" /> which is the prototype.</param>
        public FirmwareDownloadITypTaskData(AgilentNETLICOPConnector licopConnector, FirmwareDownloadTaskData taskData) : base(taskData)
        {
            // Here moduleInformation and downloadKind are not parameters, so they refer to the
            // inherited members that base(taskData) has already run for.
            this.licopConnector = licopConnector;
            this.integralType = moduleInformation.IntegralModuleType;
            string integralModuleUniqueIdentifier = moduleInformation.IntegralModuleUniqueIdentifier;
            // Same rule as in the first constructor: the prototype's CAP identifier is used when
            // present, and the connector is queried only otherwise.
            string capModuleUniqueIdentifier = (taskData != null && taskData.ModuleInformation != null && !string.IsNullOrEmpty(taskData.ModuleInformation.CAPModuleUniqueIdentifier)) ?
                taskData.ModuleInformation.CAPModuleUniqueIdentifier :
                FirmwareDownloadUtilities.GetCAPModuleUniqueIdentifier(this.licopConnector, true);

            this.bootMainCommand.ChannelName = "IN";
            this.bootMainCommand.Command = "BOOT:XFER 2,0";
            this.bootMainCommand.ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetCorrespondingITypeHostedModuleUniqueIdentifier(this.licopConnector, moduleInformation.IntegralModuleUniqueIdentifier, true);
            if (string.IsNullOrEmpty(bootMainCommand.ModuleUniqueIdentifierAfterBoot))
            {
                bootMainCommand.ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleInformation.IntegralModuleUniqueIdentifier);
            }
            this.bootMainCommand.ModuleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierResidentMode(moduleInformation.IntegralModuleUniqueIdentifier);

            this.bootResidentCommand.ChannelName = "IN";
            this.bootResidentCommand.Command = "BOOT:XFER 2,1";
            this.bootResidentCommand.ModuleUniqueIdentifier = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleInformation.ModuleUniqueIdentifier);
            this.bootResidentCommand.ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetUniqueIdentifierResidentMode(moduleInformation.IntegralModuleUniqueIdentifier);

            if ((downloadKind == FirmwareDownloadKind.CAPMain) || (downloadKind == FirmwareDownloadKind.RegularMain))
            {
                this.DownloadTarget = this.bootResidentCommand.ModuleUniqueIdentifierAfterBoot;
            }
            else
            {
                this.DownloadTarget = this.bootMainCommand.ModuleUniqueIdentifierAfterBoot;
            }
        }

        #endregion Constructors

        protected override FirmwareXFERModeType GetCurrentFirmwareXFERMode()
        {
            // Adds no behaviour, so the XFER mode comes entirely from the base type.
            return base.GetCurrentFirmwareXFERMode();
        }

        #region Properties
        public string DownloadTarget
        {
            get
            {
                // A value stored through the setter wins. An empty string counts as unset, so
                // assigning "" makes the getter derive the target again.
                if (!string.IsNullOrEmpty(firmwareDownloadTarget))
                {
                    return firmwareDownloadTarget;
                }
                // Without module information there is nothing to derive from, so the result is
                // empty rather than an exception.
                if (moduleInformation == null)
                {
                    return string.Empty;
                }
                // True only for a module that is a CAN slave. The flag changes how the connector
                // lookup below resolves the type.
                bool bVWD = (moduleInformation != null) && moduleInformation.IsCanSlave;
                // A ModuleType containing "-R" anywhere is its own target. Any other type is
                // mapped through the connector to its integral module type.
                if (moduleInformation.ModuleType.Contains("-R"))
                {
                    return moduleInformation.ModuleUniqueIdentifier;
                }
                else
                {
                    // Reached only while no target is stored, and in that case each read queries
                    // the connector again.
                    return FirmwareDownloadUtilities.GetCorrespondingITypIntegralModuleType(this.licopConnector, moduleInformation.ModuleUniqueIdentifier, bVWD);
                }
            }
            set
            {
                firmwareDownloadTarget = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="LicopBootCommand"/> for the "BOOT:XFER 2,0" command.
        /// </summary>
        public LicopBootCommand BootMainCommand
        {
            get
            {
                // Every read repeats the lookup and overwrites the identifier the constructor set,
                // so it follows the connector's current state. The same instance is returned each
                // time, so changes made by one caller are seen by all.
                this.bootMainCommand.ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetCorrespondingITypeHostedModuleUniqueIdentifier(this.licopConnector, moduleInformation.IntegralModuleUniqueIdentifier, true);
                if (string.IsNullOrEmpty(bootMainCommand.ModuleUniqueIdentifierAfterBoot))
                {
                    bootMainCommand.ModuleUniqueIdentifierAfterBoot = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(moduleInformation.IntegralModuleUniqueIdentifier);
                }
                return this.bootMainCommand;
            }
        }
        #endregion Properties
        #region Members


        /// <summary>
        /// The same connector is shared by both constructors and by the DownloadTarget and
        /// BootMainCommand getters.
        /// </summary>
        protected AgilentNETLICOPConnector licopConnector;
        protected string integralType;

        #endregion Members

        #region Operation Overrides

        /// <summary>
        /// Returns an <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return base.ToString();
        }

        #endregion Operation Overrides
    }
}
