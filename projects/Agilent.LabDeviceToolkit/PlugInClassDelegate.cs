namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Defines the method that scans files for plug-ins.
    /// </summary>
    /// <param name="files">The files should all be executable code compatible with the PlugIn interface.</param>
    /// <returns>An array of PlugIn that complies with the PlugIn interface.</returns>
    public delegate PlugInInfo[] PlugInScanner(string[] files);
}
