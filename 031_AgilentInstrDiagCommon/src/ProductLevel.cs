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
        /// No license.
        /// </summary>
        None = 0,

        /// <summary>
        /// Lowest licensed level.
        /// </summary>
        Lite = 10,

        /// <summary>
        /// Licensed level above Lite.
        /// </summary>
        Full = 20,

        /// <summary>
        /// Licensed level above Full and below IS.
        /// </summary>
        CE = 30,

        /// <summary>
        /// Internal Support
        /// </summary>
        IS = 40,

        /// <summary>
        /// Development
        /// </summary>
        DEV = 50
    }
}
