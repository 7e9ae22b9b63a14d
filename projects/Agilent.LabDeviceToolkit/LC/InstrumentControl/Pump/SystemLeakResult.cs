/*
 * Carries the outcome of a system leak test: the computed leak, the measurement time used after
 * clamping, and the recorded flow points.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump
{
    public class SystemLeakResult: ISystemLeakResult
    {
        public double LeakInUlPerMinute { get; internal set; }

        public TimeSpan ActualMeasurementTime { get; internal set; }

        public double[] FlowData { get; internal set; }
    }
}
