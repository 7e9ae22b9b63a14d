using System;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// One installation of the program on this machine (a branch), as the registry tells it.
    /// </summary>
    public class LAInstallationInfo
    {
        public string ProductName { get; set; }

        public bool Present { get; set; }

        public LABranch Branch { get; set; }

        public Guid PackageGuid { get; set; }

        public string InstallLocationRegistryKey { get; set; }

        public Version Version { get; set; }
    }
}
