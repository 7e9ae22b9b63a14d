using System;

namespace Agilent.Licop
{
	/// <summary>
	/// Base exception for errors which occur on a channel of a module.
	/// </summary>
	[Serializable]
	public class ChannelException : Exception
	{
		/// <summary>
		/// These hold only the module identifier and channel name; unlike ConnectException there is
		/// no error code at this level.
		/// </summary>
		private string mIdentifier;
		private string mName;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelException"/> class.
		/// </summary>
		public ChannelException(string identifier, string name)
			: base("The channel encountered an error.")
		{
			// Either value may be null; it is stored as given.
			this.mIdentifier = identifier;
			this.mName = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelException"/> class.
		/// </summary>
		public ChannelException(string message, string identifier, string name)
			: base(message)
		{
			this.mIdentifier = identifier;
			this.mName = name;
		}

		/// <summary>
		/// Identifier of the module the channel belongs to
		/// </summary>
		public string Identifier { get { return this.mIdentifier; } }

		/// <summary>
		/// Name of the channel
		/// </summary>
		public string Name { get { return this.mName; } }
	}
}
