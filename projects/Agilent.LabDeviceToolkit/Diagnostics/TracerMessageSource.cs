namespace Agilent.LabDeviceToolkit.Diagnostics
{
    /// <summary>
    /// Represents the source of tracer messages.
    /// </summary>
    public enum TracerMessageSource
    {
        /// <summary>
        /// Messages from communication.
        /// </summary>
        Communication,

        /// <summary>
        /// Messages from framework.
        /// </summary>
        Framework,

        /// <summary>
        /// Messages from plug-ins.
        /// </summary>
        Plugins,

        /// <summary>
        /// Messages from general.
        /// </summary>
        General,
    }
}
