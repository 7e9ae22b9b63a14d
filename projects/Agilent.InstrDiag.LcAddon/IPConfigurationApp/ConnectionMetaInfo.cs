using Agilent.Licop.Exceptions;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// This class shall collect the given parameters while checking if the LC presents a (new) connection method to access the IP config.
    /// </summary>
    class ConnectionMetaInfo
    {
        /// <summary>
        /// Info message if a controller for IP config is not possible 
        /// </summary>
        public string InfoMessage { get; set; }

        /// <summary>
        /// If ExtraConnection required is false, there is no other extra connection
        /// </summary>
        public ExtraConnectionType ExtraConnectionRequired { get; set; } = ExtraConnectionType.Unknown;

        /// <summary>
        /// Lan info structure if the connection request an extra LAN cable and it has been checked via LM lan info
        /// </summary>
        public LCLanInfo LanInfo { get; set; } = null;

        /// <summary>
        /// For debugging purpose. If it is known what the init will be / based on the LAN Info ...
        /// Once the Controller has been instantiated via CreateController, then set on the controller.
        /// </summary>
        public DipModes InitMode { get; set; } = DipModes.Undefined;

        /// <summary>
        /// Each LC device can have a different DIP setting request depending on the platform.
        /// This member saves the info about the platform and can be used to configure the right warning if required.
        /// </summary>
        public DipMode.DipPlatforms DipPlatform { get; set; } = DipMode.DipPlatforms.Unkown;
    }
}
