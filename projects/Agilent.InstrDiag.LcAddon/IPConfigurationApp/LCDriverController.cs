/*
 * Reads and writes a module's host name, IP, subnet mask and gateway by sending LAN commands
 * through the LC driver to the driver module that matches the lab device. The driver constructor
 * resolves that module once, and every later query and write goes to it. ReadSettings queries the
 * four values in a fixed order, while WriteSettings writes IP, SM and GW in order and rolls back
 * from a backup when the firmware rejects one. The DIP platform and init mode are set from outside
 * or queried lazily and then cached.
 */
using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.IO;
using System.Text;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// This class presents the CAP IP configuration via LC driver commands LAN:IP ... 
    /// </summary>
    class LCDriverController : INetworkSettingsController
    {
        #region properties

        /// <summary>
        /// Set only by the driver constructor; the invalid-reason constructor leaves it null, which
        /// Disconnect checks before touching the connection.
        /// </summary>
        private IxteVexDevDrv LCDriver { get; set; }

        public ILabDevice ActiveLabDevice { get; private set; }

        private LC1100Module ActiveModule { get; set; }

        /// <summary>
        /// Only when true does Disconnect close the driver connection; the driver constructor sets
        /// it false, so the driver's connection is left open.
        /// </summary>
        private bool IsExtraConnection { get; set; }

        public bool IsCap { get; private set; }

        /// <summary>
        /// Backing field so that the setter can also refresh DipSettingsToConfigure.
        /// </summary>
        private DipMode.DipPlatforms mDipMode = DipMode.DipPlatforms.Unkown;

        public DipMode.DipPlatforms DipPlatform
        {
            get => mDipMode;
            set
            {
                mDipMode = value;
                // Keeps DipSettingsToConfigure in step with the platform; ControllerFactory
                // assigns DipPlatform only after it finds the controller valid.
                DipSettingsToConfigure = DipMode.GetDIPSettingsForStoredIP(value);
            }
        }

        /// <summary>
        /// Undefined means not known yet; ControllerFactory may copy in the init mode it found, and
        /// ReadDipInitMode queries the module only while this is still Undefined.
        /// </summary>
        public DipModes DipInitMode { get; set; }  = DipModes.Undefined;

        public string DipSettingsToConfigure { get; private set; } = string.Empty;

        public string InvalidReason { get; private set; }

        /// <summary>
        /// Starts true for the driver constructor; only the invalid-reason constructor and
        /// Disconnect set it false.
        /// </summary>
        public bool IsValid { get; private set; } = true;

        #endregion properties


        #region controller creation and disposal

        /// <summary>
        /// Builds a controller with no driver or module, so callers must check IsValid before
        /// reading or writing.
        /// </summary>
        public LCDriverController( string invalidReason )
        {
            IsValid = false;
            InvalidReason = invalidReason;
        }

        public LCDriverController( IxteVexDevDrv driver, ILabDevice activeDevice )
        {
            this.LCDriver = driver;
            this.IsExtraConnection = false;
            // GetModule reads LCDriver, so the driver must be assigned first; the factory builds
            // this controller only after CheckIPConfigurationPossible has found the module.
            ActiveModule = GetModule(activeDevice);
            ActiveLabDevice = activeDevice;
            IsCap = ActiveModule.IsClusterAccessPoint;
        }

        /// <summary>
        /// If we are connected, then we allow to disconnect with true.
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            if (IsExtraConnection && LCDriver != null)
            {
                try
                {
                    LCDriver.Connection.Disconnect();
                }
                catch
                {
                    return false;
                }
            }
            // The controller counts as invalid after any disconnect, even with no extra connection
            // to close; a failed close returns false and leaves IsValid unchanged.
            IsValid = false;

            return true;
        }

        #endregion controller creation and disposal

        #region control

        /// <summary>
        /// Matches the driver module whose identifier is type, "-R" when resident, a colon and the
        /// serial.
        /// </summary>
        public LC1100Module GetModule(ILabDevice labDevice)
        {
            return ControllerFactory.GetLC1100Module(LCDriver, labDevice);
        }

#region reading settings

        public bool ReadSettings(out NetworkInfo details)
        {
            // Stays null on every failure path, so the caller gets either all four values or none.
            details = null;
            var networkDetails = new NetworkAddressDetails();
            // Queries name, IP, SM and GW in that order and returns false at the first rejected
            // query.
            var replyData = LCDriver.Send( ActiveModule , "LAN:NAME?");
            if (replyData.IsAcceptedCommand)
            {
                networkDetails.HostName = replyData.Reply;
            }
            else
            {
                return false;
            }
            replyData = LCDriver.Send( ActiveModule, "LAN:IP?");
            if (replyData.IsAcceptedCommand)
            {
                networkDetails.IP = replyData.Reply;
            }
            else
            {
                return false;
            }
            replyData = LCDriver.Send( ActiveModule, "LAN:SM?");
            if (replyData.IsAcceptedCommand)
            {
                networkDetails.SM = replyData.Reply;
            }
            else
            {
                return false;
            }
            replyData = LCDriver.Send( ActiveModule, "LAN:GW?");
            if (replyData.IsAcceptedCommand)
            {
                networkDetails.GW = replyData.Reply;
            }
            else
            {
                return false;
            }

            // ReadOnly is false, so CDetails shows an editable copy of these settings beside the
            // stored ones.
            details = new NetworkInfo(false , networkDetails);

            return true;
        }

        #endregion reading settings
        
#region writing settings

        public bool WriteSettings( NetworkAddressDetails newDetails, NetworkAddressDetails backupDetails, out string errorMessage)
        {
            errorMessage = string.Empty;
            var sb = new StringBuilder();
            var writeOK = true; 
            // Writes IP, then SM, then GW, and stops at the first rejection. That value and the
            // values accepted before it are restored from backupDetails.
            var reply = LCDriver.Send( ActiveModule, "LAN:IP " + QuoteValue(newDetails.IP));
            if( ! reply.IsAcceptedCommand)
            {
                writeOK = false;
                sb.AppendLine(string.Format(IPConfigStrings.FWDidNotAcceptConfigChangeForX, IPConfigStrings.ModuleIP, newDetails.IP));
                // Nothing else was written yet, so only the IP is restored; the success line
                // appears only if that restore is accepted.
                var reply1 = LCDriver.Send( ActiveModule, "LAN:IP " + QuoteValue(backupDetails.IP));
                if (!reply1.IsAcceptedCommand)
                {
                    sb.AppendLine(string.Format(IPConfigStrings.RestoringXFailed, IPConfigStrings.ModuleIP, backupDetails.IP));
                }
                else
                {
                    sb.AppendLine("\r\n" + IPConfigStrings.RestoreOriginalNetworkSettingsSuccess);
                }
            }
            else
            {
                 reply = LCDriver.Send( ActiveModule, "LAN:SM " + QuoteValue(newDetails.SM));
                if (!reply.IsAcceptedCommand)
                {
                    writeOK = false;
                    sb.AppendLine(string.Format(IPConfigStrings.FWDidNotAcceptConfigChangeForX, IPConfigStrings.ModuleSM, newDetails.SM));
                    // The SM is restored before the IP; the success line needs both restores
                    // accepted, while each rejected restore adds its own failure line.
                    var reply1 = LCDriver.Send( ActiveModule, "LAN:SM " + QuoteValue(backupDetails.SM));
                    var replyIP = LCDriver.Send( ActiveModule, "LAN:IP " + QuoteValue(backupDetails.IP));
                    if (!replyIP.IsAcceptedCommand)
                    {
                        sb.AppendLine(string.Format(IPConfigStrings.RestoringXFailed, IPConfigStrings.ModuleIP, backupDetails.IP));
                    }
                    if (!reply1.IsAcceptedCommand)
                    {
                        sb.AppendLine(string.Format(IPConfigStrings.RestoringXFailed, IPConfigStrings.ModuleSM, backupDetails.SM));
                    }
                    else if (replyIP.IsAcceptedCommand)
                    {
                        sb.AppendLine("\r\n" + IPConfigStrings.RestoreOriginalNetworkSettingsSuccess);
                    }
                }
                else
                {
                     reply = LCDriver.Send( ActiveModule, "LAN:GW " + QuoteValue(newDetails.GW));
                    if (!reply.IsAcceptedCommand)
                    {
                        writeOK = false;
                        sb.AppendLine(string.Format(IPConfigStrings.FWDidNotAcceptConfigChangeForX, IPConfigStrings.ModuleGW, newDetails.GW));
                        // Restores GW, SM, then IP. For example, if the GW is rejected and the SM
                        // restore is rejected too, the message holds the GW rejection and the SM
                        // restore failure but no success line.
                        var reply1 = LCDriver.Send( ActiveModule, "LAN:GW " + QuoteValue(backupDetails.GW));
                        var replySM = LCDriver.Send( ActiveModule, "LAN:SM " + QuoteValue(backupDetails.SM));
                        var replyIP = LCDriver.Send( ActiveModule, "LAN:IP " + QuoteValue(backupDetails.IP));
                        if (!replySM.IsAcceptedCommand)
                        {
                            sb.AppendLine(string.Format(IPConfigStrings.RestoringXFailed, IPConfigStrings.ModuleSM, backupDetails.SM));
                        }
                        if (!replyIP.IsAcceptedCommand)
                        {
                            sb.AppendLine(string.Format(IPConfigStrings.RestoringXFailed, IPConfigStrings.ModuleIP, backupDetails.IP));
                        }
                        if (!reply1.IsAcceptedCommand)
                        {
                            sb.AppendLine(string.Format(IPConfigStrings.RestoringXFailed, IPConfigStrings.ModuleGW, backupDetails.GW));
                        }
                        else if (replySM.IsAcceptedCommand && replyIP.IsAcceptedCommand)
                        {
                            sb.AppendLine("\r\n" + IPConfigStrings.RestoreOriginalNetworkSettingsSuccess);
                        }
                    }
                }
            }
            // Empty when all three writes were accepted.
            errorMessage = sb.ToString();
            return writeOK;
        }

        /// <summary>
        /// Wraps a setting value in single quotes for a LAN command, dropping characters that would end the value or the command.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string QuoteValue(string value)
        {
            var clean = (value ?? string.Empty).Replace("'", string.Empty).Replace(";", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            return "'" + clean + "'";
        }


#endregion writing settings



#region DIP switch

        public DipModes ReadDipInitMode()
        {
            if( this.DipInitMode == DipModes.Undefined)
            {
                 var lan = new LCLanInfo(this.LCDriver, this.ActiveModule);
                if (lan.QueryLCLanInfo())
                {
                    // If the query fails, the mode stays Undefined and the next call queries
                    // again.
                    DipInitMode = DipMode.GetDipMode(lan.InitMode);
                }
            }
            return DipInitMode;
        }

        #endregion DIP switch
        #endregion control


    }
}
