namespace Agilent.InstrDiag.Lax.Installer
{
    /// <summary>
    /// Exit codes of the installer process (set through <see cref="System.Environment.ExitCode"/>).
    /// </summary>
    public enum ExitCodes
    {
        Ok = 0,
        ParameterError = 1,
        InstallationFailed = 2,
        DeinstallationFailed = 3,
        UpdateFailed = 4,
        Installed = 10,
        Deinstalled = 11,
        Updated = 12
    }
}
