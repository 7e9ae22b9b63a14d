/*
 * Marks the initial and the final position used by the level sensing accuracy test.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.LevelSensingAccuracy
{
    internal enum Position
    {
        Initial,
        Final
    }
}
