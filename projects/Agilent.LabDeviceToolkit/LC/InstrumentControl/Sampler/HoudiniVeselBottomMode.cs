// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Represents the capability of a vial bottom sensor.
    /// </summary>
    public enum HoudiniVeselBottomMode
    {
        Calculated = 1,
        Sensing = 2,
    }
}
