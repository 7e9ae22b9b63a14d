namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for Remote Services.
    /// </summary>
    public interface IRemoteService
    {
        /// <summary>
        /// Gets the UniqueIndentifier of the Service. It must be unique.
        /// </summary>
        string UniqueIdentifier { get; }

        /// <summary>
        /// Gets the remote services that are allowed by the device configuration.
        /// </summary>
        List<string> RemoteServices { get; }

        /// <summary>
        /// Gets the Servers that can handle the service request, the key in the dictionary is the server name, the List contains all unique indentifiers for the device.
        /// </summary>
        Dictionary<string, List<string>> PossibleServers { get; }

        /// <summary>
        /// Gets the Servers that are configured right now, the key in the dictionary is the service name, the List contains all unique indentifiers for the device.
        /// </summary>
        Dictionary<string, List<string>> ConfiguredServers { get; }

        /// <summary>
        /// Gets the Servers that are configured right now, the key in the dictionary is the service name, the List contains all of the actual devices.
        /// </summary>
        Dictionary<string, List<RemoteServiceServer>> ConfiguredServersIndexed { get; }

        /// <summary>
        /// Gets the servers that are configured but the services are currently not available.
        /// </summary>
        Dictionary<string, List<string>> MissingServers { get; }

        /// <summary>
        /// Gets the list of Remote Services that are in the process of being configured.
        /// </summary>
        List<string> NotReadyRemoteServices { get; }

        /// <summary>
        /// Gets the UserVisible name of configured service.
        /// </summary>
        /// <param name="serviceName">The name of the service you are looking for.</param>
        /// <returns>The user visible name of the service.</returns>
        string LookupServiceUserName(string serviceName);
    }
}
