namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics
{
    using System;
    using System.Threading;

    /// <summary>
    /// Interface for pumps which have a degasser implemented.
    /// </summary>
    public interface IHaveADegasser
    {
        /// <summary>
        /// Gets a value indicating whether a degasser is installed.
        /// </summary>
        bool DegasserInstalled { get; }

        /// <summary>
        /// Gets the degasser.
        /// </summary>
        IDegasser Degasser { get; }

        /// <summary>
        /// Waits for vacuum ready or throws an exception in case of a timeout.
        /// </summary>
        /// <param name="timeout">The timespan for the timeout.</param>
        /// <param name="token">A token that can be used to cancel.<see cref="CancellationToken"/>.</param>
        /// <returns>Just the status.</returns>
        ICL_Reply WaitForVacuumReady(TimeSpan timeout, CancellationToken token);
    }
}
