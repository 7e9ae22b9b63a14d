using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// Reads and writes the network settings (IP, subnet mask, gateway, host name) of one module,
    /// by the way that module offers (the LC driver, the LAN card's telnet dialogue), or tells why
    /// it cannot (IsValid false, InvalidReason).
    /// </summary>
    internal interface INetworkSettingsController
    {
        bool IsValid { get; }
        string InvalidReason { get; }
        ILabDevice ActiveLabDevice { get; }
        /// <summary>The module is the cluster access point (the controller's connection runs through it).</summary>
        bool IsCap { get; }
        DipModes DipInitMode { get; set; }
        DipMode.DipPlatforms DipPlatform { get; set; }
        /// <summary>The DIP switch setting that makes the module use the stored settings.</summary>
        string DipSettingsToConfigure { get; }

        bool ReadSettings(out NetworkInfo details);
        bool WriteSettings(NetworkAddressDetails newDetails, NetworkAddressDetails backupDetails, out string errorMessage);
        DipModes ReadDipInitMode();
        bool Disconnect();
    }

    /// <summary>
    /// The way besides the LC driver that configuring a module's network needs.
    /// </summary>
    internal enum ExtraConnectionType
    {
        None,
        DirectLAN,
        Telnet,
        Unknown
    }
}
