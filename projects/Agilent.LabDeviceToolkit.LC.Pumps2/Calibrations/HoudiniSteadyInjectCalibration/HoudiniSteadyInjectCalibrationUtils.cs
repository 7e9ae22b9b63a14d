/*
 * Small enums: the outcomes of a meter movement, two pump valve positions, and load cells numbered
 * 1 to 6, so zero is not a named member.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.HoudiniSteadyInjectCalibration
{
    internal enum MeterMovementResult
    {
        Error, Timeout, Done, Failed
    }
    internal enum PumpValvePosition
    {
        Compress, Column
    }
}

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    internal enum LoadCell
    {
        L1 = 1, L2 = 2, L3 = 3, R1 = 4, R2 = 5, R3 = 6
    }
}
