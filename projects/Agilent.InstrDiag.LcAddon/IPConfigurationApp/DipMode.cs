namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// How a module's LAN takes its settings at start (its init mode, set with DIP switches).
    /// </summary>
    internal enum DipModes
    {
        Undefined,
        Default,
        Dhcp,
        BootP,
        BootPAndStore,
        Stored,
        Unknown
    }

    /// <summary>
    /// The DIP switch modes and the platforms (switch layouts) they are set on.
    /// </summary>
    internal static class DipMode
    {
        public enum DipPlatforms
        {
            Unkown,
            Fusion,
            Nucleus,
            LanCards
        }

        /// <summary>
        /// The mode of an init mode text as the LAN reports it ("using default", "DHCP", "BootP",
        /// "BootP & Store", "using stored"); Undefined for none, Unknown for any other text.
        /// </summary>
        public static DipModes GetDipMode(string initMode)
        {
            if (string.IsNullOrEmpty(initMode))
            {
                return DipModes.Undefined;
            }

            switch (initMode.Replace(" ", string.Empty).Trim().ToLowerInvariant())
            {
                case "usingdefault":
                case "default":
                    return DipModes.Default;
                case "dhcp":
                    return DipModes.Dhcp;
                case "bootp":
                    return DipModes.BootP;
                case "bootp&store":
                    return DipModes.BootPAndStore;
                case "usingstored":
                case "stored":
                    return DipModes.Stored;
                default:
                    return DipModes.Unknown;
            }
        }

        /// <summary>
        /// The text that tells the user how to set the DIP switches so that the module uses the
        /// stored settings, for the platform's switch layout.
        /// </summary>
        public static string GetDIPSettingsForStoredIP(DipPlatforms platform)
        {
            switch (platform)
            {
                case DipPlatforms.Fusion:
                    return IPConfigStrings.DipFusionConfig;
                case DipPlatforms.Nucleus:
                    return IPConfigStrings.DipNucleusConfig;
                case DipPlatforms.LanCards:
                    return IPConfigStrings.DipUseStored;
                default:
                    return IPConfigStrings.DipUnknownReviewManual;
            }
        }

        /// <summary>
        /// The text of a mode.
        /// </summary>
        public static string ToText(DipModes mode)
        {
            switch (mode)
            {
                case DipModes.Default:
                    return IPConfigStrings.DipUseDefault;
                case DipModes.Dhcp:
                    return IPConfigStrings.DipUseDHCP;
                case DipModes.BootP:
                    return IPConfigStrings.DipUseBootP;
                case DipModes.BootPAndStore:
                    return IPConfigStrings.DipUseBootPAndStore;
                case DipModes.Stored:
                    return IPConfigStrings.DipUseStored;
                default:
                    return IPConfigStrings.DipUnknown;
            }
        }
    }
}
