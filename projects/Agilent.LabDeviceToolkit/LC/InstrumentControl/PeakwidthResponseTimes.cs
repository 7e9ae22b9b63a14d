// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    ///  Specifies the available peak width response times.
    /// </summary>
    public enum PeakwidthResponseTimes
    {
        Sixteen = 0,
        Eight = 1,
        Four = 2,
        Two = 3,
        One = 4,
        OneHalf = 5,
        OneQuarter = 6,
        OneEighth = 7,
        OneSixteenth = 8,
        OneThirtySecond = 9,
        OneSixtyFourth = 10,
        OneHundredTwentyEighth = 11,
    }
}
