namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump
{
    using System;
    using System.Threading;

    /// <summary>
    /// Interface for testing a connected fluid path for leaks.
    /// </summary>
    public interface ISystemLeak
    {
        /// <summary>
        /// Closes the system, pushes the specified pressure and measures for 5 minutes.
        /// </summary>
        /// <param name="maxPressure">The maximum pressure.</param>
        /// <param name="token">A token that can be used to cancel.<see cref="CancellationToken"/>.</param>
        /// <returns>Watcher.</returns>
        ICL_ReplyLoad<ISystemLeakResult> SystemLeak(double maxPressure, CancellationToken token);

        /// <summary>
        /// Closes the system, pushes the specified pressure, then waits for the specified time, and finally measures for the specified measurement time.
        /// </summary>
        /// <param name="maxPressure">The maximum pressure.</param>
        /// <param name="waitTime">The time to wait after push pressure.</param>
        /// <param name="measurementTime">Max measurement time.</param>
        /// <param name="token">A token that can be used to cancel.<see cref="CancellationToken"/>.</param>
        /// <returns>Watcher.</returns>
        ICL_ReplyLoad<ISystemLeakResult> SystemLeak(double maxPressure, TimeSpan waitTime, TimeSpan measurementTime, CancellationToken token);
    }
}
