namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump
{
    using System;

    /// <summary>
    /// Interface for the results of the system leak test.
    /// </summary>
    public interface ISystemLeakResult
    {
        /// <summary>
        /// Gets the leak rate in µL/min.
        /// </summary>
        double LeakInUlPerMinute { get; }

        /// <summary>
        /// Gets the collected data in µL/min.
        /// </summary>
        double[] FlowData { get; }

        /// <summary>
        /// Gets the actual conducted measurement time.
        /// </summary>
        TimeSpan ActualMeasurementTime { get; }
    }
}
