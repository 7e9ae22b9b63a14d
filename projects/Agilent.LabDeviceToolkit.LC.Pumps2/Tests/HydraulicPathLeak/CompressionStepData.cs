/*
 * Holds one compression step reading: a position, the pressure read at it and that position's
 * index. Each starts at zero until set.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Tests.HydraulicPathLeak;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.HydraulicPathLeak
{
    class CompressionStepData
    {
        public double Position { get; set; } = 0.0;
        public double Pressure { get; set; } = 0.0;
        public int PositionIndex { get; set; } = 0;
    }
}
