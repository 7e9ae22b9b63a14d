// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Sampler tray types supported.
    /// </summary>
    public enum ICL_SamplerTrayType
    {
        /// <summary>
        /// No Sampler Tray (also corresponds to Unknown condition)
        /// </summary>
        NoTray = 0,

        /// <summary>
        /// 100x2mL Vial Tray
        /// </summary>
        V100 = 1,

        /// <summary>
        /// 40x8mL Vial Tray
        /// </summary>
        V40 = 2,

        /// <summary>
        /// 15x20mL Vial Tray
        /// </summary>
        V15 = 3,

        /// <summary>
        /// 10 x 2mL Well Plate
        /// </summary>
        WP2V10 = 4,

        /// <summary>
        /// 4 Large Format Well Plate
        /// </summary>
        WP4 = 5,

        /// <summary>
        /// 2 mL 10 x Vial on Funnel Tray
        /// </summary>
        WP2FUN10 = 6,

        /// <summary>
        /// 12 x 14 mm Tubes Tray
        /// </summary>
        TUB214_12 = 7,

        /// <summary>
        /// 16 x 12mm Tubes Tray
        /// </summary>
        TUB126_16 = 8,

        /// <summary>
        /// 25 x 1.5 mL Eppendorf Tubes Tray
        /// </summary>
        TUB60_25 = 9,

        /// <summary>
        /// 30 x 0.5 mL Eppendorf Tubes Tray
        /// </summary>
        TUB40_30 = 10,

        /// <summary>
        /// Customized tray
        /// </summary>
        FC_CUSTOMIZED = 11,

        /// <summary>
        /// Automation Interface tray
        /// </summary>
        AUTOMATIONINTERFACE = 12,

        /// <summary>
        /// 2 x 2mL Well Plate
        /// </summary>
        WP2V10LOW = 13,

        /// <summary>
        /// 10 x 6.5mL Vial Tray
        /// </summary>
        FUN40 = 14,

        /// <summary>
        /// 6 x 18mL Vial Tray
        /// </summary>
        FUN20 = 15,

        /// <summary>
        /// Unsupported Tray
        /// </summary>
        Unsupported = 99
    }
}
