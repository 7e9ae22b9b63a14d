using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;

using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Serializable, so renumbering breaks stored values. Levels are spaced by ten, so higher
    /// numbers mean higher levels and compare with &gt;=. Unknown is below None.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ProductLevel
    {
        /// <summary>
        /// For example there has not been any license check yet.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// No level assigned.
        /// </summary>
        UNDEFINED = 1,
        
        /// <summary>
        /// No license.
        /// </summary>
        None = 0,
        Basic = 5,
        BasicEdition = 6,
        SWS = 7,
        SWLL = 8,
        Evaluation = 9,

        /// <summary>
        /// Lowest licensed level.
        /// </summary>
        Lite = 10,
        Official = 12,
        Pro = 14,
        LabAdvisorPro = 15,
        VL = 16,
        ADVANCED = 17,
        AdvancedEdition = 18,

        /// <summary>
        /// Licensed level above Lite.
        /// </summary>
        Full = 20,
        Complete = 22,
        OwenerEdition = 24,
        ITL = 25,
        DED = 26,
        KLT = 27,
        GOLD = 28,
        ULTIMATE = 29,

        /// <summary>
        /// Licensed level above Full and below IS.
        /// </summary>
        CE = 30,
        FE = 31,
        ServiceToolKit = 32,
        Maintenance = 33,
        ServiceSolution = 34,
        RTempServiceLevel = 35,
        FSE = 36,
        Level_3 = 37,
        TestSolution = 38,

        /// <summary>
        /// Internal Support
        /// </summary>
        IS = 40,
        Factory = 42,
        PrfMin = 44,

        /// <summary>
        /// Development
        /// </summary>
        DEV = 50,
        Engineering = 52,
        ReverseEngineering = 54
    }
}
