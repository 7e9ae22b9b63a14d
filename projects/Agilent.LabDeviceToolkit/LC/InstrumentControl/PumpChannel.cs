// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    public enum PumpChannel
    {
        A = 1,
        A1 = 2,
        A2 = 3,
        B = 4,
        B1 = 5,
        B2 = 6,
        C = 7,
        D = 8,
        A3 = 9, B3 = 10,
        E = 11,
    }
}
