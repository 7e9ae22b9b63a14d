/*
 * Device truth value with a third state, Undefined, beyond true and false.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    public enum DeviceBoolean
    {
        False = 0,
        True = 1,
        Undefined = 2,
    }
}
