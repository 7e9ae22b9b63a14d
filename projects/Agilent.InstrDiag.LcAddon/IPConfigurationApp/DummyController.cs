using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// This controller can be returned for different error conditions where it is not valid to open the UI
    /// </summary>
    class DummyController : INetworkSettingsController
    {
        /// <summary>
        /// Null when built from a NetworkInfo, so WriteSettings then reports an empty message.
        /// </summary>
        public string InvalidReason { get; private set; }

        public ILabDevice ActiveLabDevice => null;
       
        public bool IsCap { get; private set; }
        public bool IsValid { get; private set; } = false;
        public DipModes DipInitMode { get; set; } = DipModes.Undefined;
        public DipMode.DipPlatforms DipPlatform { get; set; } = DipMode.DipPlatforms.Unkown;


        private NetworkInfo CurrentNetworkInfo { get; set; } = null;


        public string DipSettingsToConfigure { get; set; } = string.Empty;

        public DummyController(string invalidReason)
        {
            IsValid = false;
            InvalidReason = invalidReason;
        }

        /// <summary>
        /// Used for the LAN cards which are not planned to enable LAN configuration for the moment
        /// </summary>
        /// <param name="networkInfo"></param>
        public DummyController( NetworkInfo networkInfo )
        {
            // This instance is valid only so that the read-only values and info text can be shown.
            // Writing always fails.
            IsValid = true;
            IsCap = false;
            CurrentNetworkInfo = networkInfo;
        }

        /// <summary>
        /// There is nothing more to do - nothing was opened or changed so far
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            return true;
        }

        public DipModes ReadDipInitMode()
        {
            return DipInitMode;
        }

        public bool ReadSettings(out NetworkInfo details)
        {
            details = CurrentNetworkInfo;
            // The string constructor gives false and a null details. The NetworkInfo constructor
            // gives true and the stored info.
            return IsValid;
        }

        /// <summary>
        /// Writing is not supported by this controller
        /// </summary>
        /// <returns></returns>
        public bool WriteSettings( NetworkAddressDetails newDetails, NetworkAddressDetails backupDetails, out string errorMessage)
        {
            errorMessage = InvalidReason ?? string.Empty;
            return false;
        }
    }
}
