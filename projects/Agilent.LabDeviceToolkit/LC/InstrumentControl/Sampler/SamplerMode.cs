// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Specifies the available sampler modes.
    /// </summary>
    public enum SamplerMode
    {
        Unknown = 0,
        LC = 1,
        SFC = 2,
        Feed = 3,
        LcCompress = 4,
        SampleManager = 5, Methodblend = 6, Bypass = 7,
    }
}
