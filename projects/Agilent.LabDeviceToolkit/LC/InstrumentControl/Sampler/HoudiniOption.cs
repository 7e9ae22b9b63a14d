// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    public enum HoudiniOption
    {
        Standard = 0,
        DualNeedle = 1,
        Multiwash = 2,
        SFC = 3,
    }
}
