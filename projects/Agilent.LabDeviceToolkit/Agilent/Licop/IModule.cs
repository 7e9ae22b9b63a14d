namespace Agilent.Licop
{
	/// <summary>
	/// Specifying interface for a module of an instrument.
	/// </summary>
	public interface IModule
	{
		/// <summary>
		/// Gets the names of the module's channels.
		/// </summary>
		string[] GetChannelNames();

		/// <summary>
		/// Determines whether a channel with the given name exists.
		/// </summary>
		bool ChannelExists(string name);

		/// <summary>
		/// Creates a channel by its name.
		/// </summary>
		IChannel CreateChannel(string name);

		/// <summary>
		/// Attempts to create a channel by its name.
		/// </summary>
		bool TryCreateChannel(string name, out IChannel channel);

		/// <summary>
		/// Creates all channels of the module.
		/// </summary>
		IChannel[] CreateChannels();

		/// <summary>
		/// Gets the module type.
		/// </summary>
		string Type { get; }

		/// <summary>
		/// Gets the module serial number.
		/// </summary>
		string Serial { get; }

		/// <summary>
		/// Gets the module identifier.
		/// </summary>
		string Identifier { get; }

		/// <summary>
		/// Gets whether the module is a slave module.
		/// </summary>
		bool IsSlave { get; }

		/// <summary>
		/// Gets whether the module is the access point.
		/// </summary>
		bool IsAccessPoint { get; }

		/// <summary>
		/// Gets whether the module is a high speed module.
		/// </summary>
		bool IsHighSpeed { get; }
	}
}
