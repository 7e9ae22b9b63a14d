namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// The values are explicit and dense from 0 to 4.
    /// </summary>
    public enum ActualUsedHighPressureLimitIdentifier
    {
        DevicePower = 0,
        TimeTable = 1,
        MethodHome = 2,
        External = 3,
        /// <summary>
        /// If condition MeasureElapsedTimeSinceStart says "I don't know right now"
        /// </summary>
        NotApplicable = 4,
    }
}
