namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for the remote service to be able to set a configuration.
    /// </summary>
    public interface IRemoteServiceSetConfiguration
    {
        /// <summary>
        /// Gets the Remote Services that can be configured. If an empty string is used then all available services are returned.
        /// </summary>
        List<string> ConfigurableRemoteServices { get; }

        /// <summary>
        /// Sets the configuration for one of the available ConfiguarableRemoteServices
        /// </summary>
        /// <param name="serviceName">The Service Name to be configured.</param>
        /// <param name="serverUniqueIdentifiers">Server's unique identifiers. Use ";" as separator if more than one server.</param>
        /// <returns>"OK:Service:Server[;Server];ServiceSpecific" or an error message.</returns>
        string SetConfiguration(string serviceName, string serverUniqueIdentifiers);

        /// <summary>
        /// Clears the configuration for the serviceName.
        /// </summary>
        /// <param name="serviceName">The service name to be configured.</param>
        /// <returns>"OK:ServiceName or an error message.</returns>
        string ClearConfiguration(string serviceName);
    }
}
