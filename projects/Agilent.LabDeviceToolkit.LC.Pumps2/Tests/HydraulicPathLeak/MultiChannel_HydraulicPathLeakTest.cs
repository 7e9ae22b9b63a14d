namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.HydraulicPathLeak
{
    /// <summary>
    /// HQCERT969-416
    /// </summary>
    enum PathResult
    {
        /// <summary>
        /// Unknown is zero, so a result that was never set reads as Unknown.
        /// </summary>
        Unknown,
        Success,
        TargetPressureNotReached,
        CompressPressureDifferenceLimitExceeded,
    }

    /// <summary>
    /// PARAMETER SETTING: Please note if you change the order of the path in this enum
    /// then you need to update the GUI screen. 
    /// </summary>
    enum Path
    {
        Injection,
        Sampling
    }
}
