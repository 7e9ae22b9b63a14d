/*
 * Declares what a remote-service provider exposes: service names, server lists keyed by service
 * name, methods to set or clear a service's configuration, and a device's name, picture and status
 * for display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
	public interface IRemoteService
	{
		String UniqueIdentifier { get; }
		List<String> RemoteServices { get; }
		Dictionary<String, List<String>> PossibleServers { get; }
		Dictionary<String, List<String>> ConfiguredServers { get; }
		Dictionary<String, List<String>> MissingServers { get; }
		List<String> NotReadyRemoteServices { get;}
		
		String LookupServiceUserName(String serviceName);
	}

	public interface IRemoteServiceSetConfiguration
	{
		List<String> ConfigurableRemoteServices { get; }
		
		/// <param name="serverUniqueIdentifiers">;-delimited list of Module CAN ids</param>
		String SetConfiguration(String serviceName, String serverUniqueIdentifiers);


		/// <summary>
		/// In the LC implementation, as with SetConfiguration, an empty string means success and
		/// any other text is an error message.
		/// </summary>
		String ClearConfiguration(String serviceName);
	}

	public interface IRemoteServiceDeviceInfo
	{
		String Name { get; }
		Image Picture { get; }
		Color StatusColor { get; }
		String StatusText { get; }
	}
}
