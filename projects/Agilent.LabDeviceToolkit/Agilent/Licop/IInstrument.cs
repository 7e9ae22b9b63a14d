using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Agilent.Licop.Data;

namespace Agilent.Licop
{
	/// <summary>
	/// Specifying interface for a connection to an instrument controller.
	/// </summary>
	public interface IInstrument
	{
		/// <summary>
		/// Occurs when a communication error occurred.
		/// </summary>
		event EventHandler<ErrorEventArgs> ErrorOccurred;

		/// <summary>
		/// Occurs when the instrument configuration changed.
		/// </summary>
		event EventHandler<ConfigurationEventArgs> ConfigurationChanged;

		/// <summary>
		/// Connects to the controller at the given address.
		/// </summary>
		void Connect(string address, int timeout);

		/// <summary>
		/// Connects to the controller at the given address.
		/// </summary>
		void Connect(string address, TimeSpan timeout);

		/// <summary>
		/// Connects to the controller at the given address.
		/// </summary>
		void Connect(string address, TimeSpan timeout, bool enforceTelnetConnect, bool tryTls);

		/// <summary>
		/// Connects to the controller over the given byte stream.
		/// </summary>
		void Connect(IPollableStream byteStream, int timeout);

		/// <summary>
		/// Connects to the controller at the given address and gets the connection as a stream.
		/// </summary>
		IPollableStream ConnectGetStream(string address, int timeout);

		/// <summary>
		/// Attempts to connect to the controller at the given address.
		/// </summary>
		bool TryConnect(string address, int timeout);

		/// <summary>
		/// Attempts to connect to the controller at the given address.
		/// </summary>
		bool TryConnect(string address, TimeSpan timeout);

		/// <summary>
		/// Attempts to connect to the controller at the given address.
		/// </summary>
		bool TryConnect(string address, TimeSpan timeout, bool enforceTelnetConnect, bool tryTls);

		/// <summary>
		/// Disconnects from the controller.
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Gets the identifier of the access point module.
		/// </summary>
		string GetAccessPointIdentifier();

		/// <summary>
		/// Gets the identifiers of all modules.
		/// </summary>
		string[] GetModuleIdentifiers();

		/// <summary>
		/// Gets the identifiers of all modules of the given type.
		/// </summary>
		string[] GetModuleIdentifiers(string type);

		/// <summary>
		/// Gets the identifiers of all modules whose type matches the expression.
		/// </summary>
		string[] GetModuleIdentifiers(Regex type);

		/// <summary>
		/// Determines whether a module of the given type exists.
		/// </summary>
		bool ModuleExists(string type);

		/// <summary>
		/// Determines whether a module whose type matches the expression exists.
		/// </summary>
		bool ModuleExists(Regex type);

		/// <summary>
		/// Creates a module by its identifier.
		/// </summary>
		IModule CreateModule(string identifier);

		/// <summary>
		/// Attempts to create a module by its identifier.
		/// </summary>
		bool TryCreateModule(string identifier, out IModule module);

		/// <summary>
		/// Creates modules by their identifiers.
		/// </summary>
		IModule[] CreateModules(string[] identifiers);

		/// <summary>
		/// Attempts to create modules by their identifiers.
		/// </summary>
		bool TryCreateModules(string[] identifiers, out IModule[] modules);

		/// <summary>
		/// Creates all modules.
		/// </summary>
		IModule[] CreateModules();

		/// <summary>
		/// Attempts to create all modules.
		/// </summary>
		bool TryCreateModules(out IModule[] modules);

		/// <summary>
		/// Creates all modules of the given type.
		/// </summary>
		IModule[] CreateModules(string type);

		/// <summary>
		/// Creates all modules whose type matches the expression.
		/// </summary>
		IModule[] CreateModules(Regex type);

		/// <summary>
		/// Gets whether the instance is connected.
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		/// Gets whether the connection is secure.
		/// </summary>
		bool IsSecure { get; }

		/// <summary>
		/// Gets information about the link.
		/// </summary>
		ReadOnlyDictionary<string, string> LinkInfo { get; }

		/// <summary>
		/// Gets the number of modules.
		/// </summary>
		int NumModules { get; }

		/// <summary>
		/// Gets whether the instrument has slave modules.
		/// </summary>
		bool HasSlaves { get; }

		/// <summary>
		/// Gets the device timeout.
		/// </summary>
		TimeSpan DeviceTimeoutTimeSpan { get; }

		/// <summary>
		/// Gets the controller timeout.
		/// </summary>
		TimeSpan ControllerTimeoutTimeSpan { get; }

		/// <summary>
		/// Gets the device timeout in ms.
		/// </summary>
		int DeviceTimeout { get; }

		/// <summary>
		/// Gets the controller timeout in ms.
		/// </summary>
		int ControllerTimeout { get; }

		/// <summary>
		/// Gets the address of the controller.
		/// </summary>
		string Address { get; }
	}
}
