/*
 * Lamp states shared by all detector providers, numbered from ON at zero.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    // all Detector providers
    public enum LampState
    {
        ON = 0,
        OFF = 1,
        WARMUP = 2,
        IGNITION = 3,
        UNKNOWN = 4,
    }
}
