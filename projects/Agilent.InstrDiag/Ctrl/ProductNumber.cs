/*
 * Assigns fixed numeric codes to licensable products and add-ons, with Unknown at -1 and None at 0
 * outside the product ranges.
 */
namespace Agilent.InstrDiag.Ctrl
{
    using Agilent.InstrDiag.Common;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Serializable, and converted to and from text through LocalizedEnumConverter.
    /// </summary>
    [Serializable, TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ProductNumber
    {
        Unknown = -1,
        None = 0,
        /// <summary>
        /// Base and GCBase share one value, so they compare equal and ToString on that value may
        /// yield either name.
        /// </summary>
        Base = 0x11f8,
        GCBase = 0x11f8,
        PlusOneGC = 0x11f9,
        PlusFiveGC = 0x11fa,
        PlusTenGC = 0x11fb,
        GCRightToCopy = 0x1201,
        LCBase = 0x12c0,
        PlusOneLC = 0x12c1,
        PlusFiveLC = 0x12c2,
        PlusTenLC = 0x12c3,
        LCRightToCopy = 0x12c9,
        LCFactoryKey = 0x1323,
        LCNewBase = 0x2166,
        LCPlus5Modules = 0x2167,
        LCPlus25Modules = 0x2168,
        LCPlus50Modules = 0x2169,
        LCPlus100Modules = 0x216a,
        LCFreeVersion = 0x216b,
        LCPlusUnrestrictedModules = 0x216c,
        ShowRelayServiceDashboardApp = 0x216d,
        ModifyFeedbackChannelAccess = 0x216e,
        AddonMaintenanceWizard = 0x2170
    }
}
