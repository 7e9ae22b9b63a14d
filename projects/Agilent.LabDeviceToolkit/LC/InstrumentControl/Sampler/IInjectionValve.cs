namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
    using System.Collections.Generic;

    /// <summary>
    /// Interface for controlling the current valve position of an injection valve.
    /// </summary>
    public interface IInjectionValve
    {
        /// <summary>
        /// Gets the valve's current position.
        /// </summary>
        IInjectionValvePosition ValveActualPosition { get; }

        /// <summary>
        /// Returns the list of all injection valve positions that this valve can move to.
        /// </summary>
        /// <returns>List of all possible injection valve positions.</returns>
        List<IInjectionValvePosition> GetAvailablePositions();

        /// <summary>
        /// Returns the list of injection valve positions that can be moved to using the specified pump.
        /// </summary>
        /// <param name="pump">Requesting pump.</param>
        /// <returns>List of injection valve positions that can be moved to using the specified pump. </returns>
        List<IInjectionValvePosition> GetAvailablePositions(ICL_Pump pump);

        /// <summary>
        /// Switches the injection valve to the specified position, if available.
        /// </summary>
        /// <param name="position">The position to switch to.</param>
        /// <returns>Status:OK, the response does not contain load.</returns>
        /// <exception cref="Exceptions.ICLErrorOnDriverCommandException"> in case error on command execution.</exception>
        /// <exception cref="Exceptions.ICLException"> in case something went wrong unexpected: i.e. wrong result format.</exception>
        ICL_Reply SwitchToPosition(IInjectionValvePosition position);
    }
}
