namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.HathiSampler
{
    /// <summary>
    /// Enumerates pump link status values.
    /// </summary>
    public enum PumpLinkState
    {
        /// <summary>
        /// The negative values mark missing or faulty configuration. Both equals Analytical plus
        /// Preparative numerically, 1 + 2 = 3.
        /// </summary>
        ConfigurationIssue = -2,
        NotConfigured = -1,
        Unknown = 0,
        Analytical = 1,
        Preparative = 2,
        Both = 3
    }

    /// <summary>
    /// Enumerates Auto-scale valve status.
    /// </summary>
    public enum AutoScaleValveStatus
    {
        /// <summary>
        /// The valve is configured.
        /// </summary>
        Configured,

        /// <summary>
        /// The valve is available but not configured.
        /// </summary>
        Available,

        /// <summary>
        /// The valve is not present.
        /// </summary>
        Missing,
    }
}
