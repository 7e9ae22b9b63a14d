using System;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// A place that firmware files come from: a folder of the file system or the market.
    /// </summary>
    public class FirmwareFileLocation
    {
        /// <summary>
        /// Kinds of locations; a provider may give both.
        /// </summary>
        [Flags]
        public enum KindType
        {
            None = 0,
            FileSystem = 1,
            Market = 2
        }
    }
}
