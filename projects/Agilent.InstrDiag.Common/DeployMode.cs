using System;
using System.Windows.Forms;
using Agilent.InstrDiag.Common.Properties;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Enum with application deployment modes.
    /// </summary>
    public enum DeployMode
    {
        /// <summary>
        /// Undefined is 0, so it is the default value.
        /// </summary>
        Undefined,      // mode not defined
        Instant,        // off-line, ~/Documents
        Normal,         // on-line, %APPDATA%
        Portable,       // off-line, any folder
        PortableEnforced, // off-line, any folder, don't allow change to mode Normal
        CustomDataFolder, // data folder specified from command line
        Server,         // primary server mode, %APPDATA% (like normal)
        Share,          // secondary mode, folder locked, use data from the server, read-only; original mode name: Scholar
        DeployUSBKey,       // started from a USB key (fixed drive that is not the system drive)
        DeployThumbDrive,   // started from a removable drive
        DeployCDROM,        // started from a CD/DVD
        DeployNetworkShare, // started from a network drive
        DeployLocalDrive,   // started from the system drive
        /// <summary>
        /// Pinned to 999 so members added before it do not shift its value.
        /// </summary>
        Unknown = 999,
    }
}
