namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// <para>This interface is used to keep Test Manager (i.e. ldModuleManagerTestAutomation)
    /// from exiting if a Test UI leaves processing in Progress.</para>
    /// Usage: Implement in Test's top-level UI
    /// </summary>
    public interface ITestClosing
    {
        /// <summary>
        /// Determine if main test automation UI should close.
        /// </summary>
        /// <returns>true or false indicating whether main test automation UI should close</returns>
        bool CanClose();
    }
}
