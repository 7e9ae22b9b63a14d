namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.Houdini
{
    /// <summary>
    /// Source indicator for parameters that may be specified via the method or as a separate argument.
    /// </summary>
    public enum VolumeSource
    {
        /// <summary>
        /// The three source enums share numbering: Method 0, AsDefined 1. Only this enum has
        /// MethodOverfeed 3.
        /// </summary>
        Method = 0,
        AsDefined = 1,
        Maximum = 2,
        MethodOverfeed = 3,
    }

    /// <summary>
    /// Source indicator for parameters that may be specified via the method or as a separate argument.
    /// </summary>
    public enum DrawSpeedSource
    {
        /// <summary>
        /// Maximum is 2 here, matching VolumeSource.Maximum.
        /// </summary>
        Method = 0,
        AsDefined = 1,
        Maximum = 2,
    }

    /// <summary>
    /// Source indicator for parameters that may be specified via the method or as a separate argument.
    /// </summary>
    public enum NeedleOffsetSource
    {
        /// <summary>
        /// This enum has no Maximum.
        /// </summary>
        Method = 0,
        AsDefined = 1,
    }
}
