namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics
{
    /// <summary>
    /// Interface for pumps degasser.
    /// </summary>
    public interface IDegasser
    {
        /// <summary>
        /// Gets the number of degasser chambers.
        /// </summary>
        double Chambers { get; }

        /// <summary>
        /// Gets the degasser chamber volume.
        /// </summary>
        double ChamberVolume { get; }

        /// <summary>
        /// Gets the degasser tubing volume.
        /// </summary>
        double TubingVolume { get; }

        /// <summary>
        /// Gets a value indicating whether the degasser activated.
        /// </summary>
        bool Activated { get; }

        /// <summary>
        /// Gets the actual degasser vacuum.
        /// </summary>
        double ActualVacuum { get; }

        /// <summary>
        /// Activates the Degasser.
        /// </summary>
        /// <returns>Status:OK, the response does not contain load..</returns>
        /// <exception cref="Exceptions.ICLErrorOnDriverCommandException"> in case error on command execution.</exception>
        /// <exception cref="Exceptions.ICLException"> in case something went wrong unexpected: i.e. wrong result format.</exception>
        ICL_Reply SwitchOn();

        /// <summary>
        /// Deactivates the Degasser.
        /// </summary>
        /// <returns>Status:OK, the response does not contain load.</returns>
        /// <exception cref="Exceptions.ICLErrorOnDriverCommandException"> in case error on command execution.</exception>
        /// <exception cref="Exceptions.ICLException"> in case something went wrong unexpected: i.e. wrong result format.</exception>
        ICL_Reply SwitchOff();

        /// <summary>
        /// Starts a degasser pump test.
        /// </summary>
        /// <param name="speed">Sets the pump speed.</param>
        /// <param name="time">Sets the time in seconds.</param>
        /// <returns>Returns the stop status.</returns>
        ICL_Reply StartTest(int speed, int time);

        /// <summary>
        /// Stops the degasser pump test.
        /// </summary>
        /// <returns>Returns the stop status.</returns>
        ICL_Reply StopTest();
    }
}
