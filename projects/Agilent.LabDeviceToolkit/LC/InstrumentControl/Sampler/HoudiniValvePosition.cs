// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// The valve position.
    /// </summary>
    public enum HoudiniValvePosition
    {
        Left = 1,
        Right = 2,
        SfcFeed = 3,
        SfcPurge = 4,
    }
}
