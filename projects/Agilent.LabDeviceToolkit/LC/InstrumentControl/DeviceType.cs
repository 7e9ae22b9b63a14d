/*
 * Enumerates device kinds; Undefined, value 5, stands for none of them.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    public enum DeviceType
    {
        LeoSlave = 0,
        Leonardo = 1,
        Nucleus = 2,
        NucSlave = 3,
        Fusion = 4,
        Undefined = 5,
    }
}
