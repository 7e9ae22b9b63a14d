namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Enumerates the Afraco ScaleVersion.
    /// </summary>
    public enum AfracoVersion
    {
        /// <summary>
        /// Only this member is numbered. The rest follow: AnalyticalScale 1, MicroScale 2, Unknown
        /// 3.
        /// </summary>
        PreperativeScale = 0,

        AnalyticalScale,

        MicroScale,

        Unknown,

        Hathi, CellariusAnalytical, CellariusPreparative, FractionBox
    }

    /// <summary>
    /// Enumerates the Afraco PusherState.
    /// </summary>
    public enum AfracoPusherState
    {
        NotInstalled = 0,

        Installed = 1,

        /// <summary>
        /// Takes 2 implicitly, right after Installed.
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Enumerates the Afraco Initializations state.
    /// </summary>
    public enum AfracoInitializationState
    {
        // 101 Sampler was not initialized, boot process ongoing
        BootProcessOngoing = 0,

        // 102 Sampler was not initialized, boot process ongoing, door was opend
        BootProcessOngoingDoorOpened,

        // 103 Reset required, boot process ongoing, door was opend
        ResetRequired,

        // 104 Sampler is in state of initialization
        Initializing,

        // 105 Sampler was initialized
        InitializationFinished,

        // 106 Initialization state unknown
        Unknown,
    }

    /// <summary>
    /// Enumerates the Afraco vial filling modes.
    /// </summary>
    public enum AfracoVialFillingMode
    {
        /// <summary>
        /// The next members follow implicitly: IntoLocation 1, DropSetup 2.
        /// </summary>
        AboveLocation = 0,

        IntoLocation,

        DropSetup,

        NotApplicable
    }
}
