using System;

namespace Agilent.Licop
{
	/// <summary>
	/// Specifying interface for a communication channel of a module.
	/// </summary>
	public interface IChannel
	{
		/// <summary>
		/// Occurs when data is received on the channel.
		/// </summary>
		event EventHandler<DataEventArgs> DataReceived;

		/// <summary>
		/// Opens the channel in the given read mode.
		/// </summary>
		/// <param name="mode">The read mode.</param>
		void Open(ReadMode mode);

		/// <summary>
		/// Attempts to open the channel in the given read mode.
		/// </summary>
		/// <param name="mode">The read mode.</param>
		/// <returns>true if the channel was opened, otherwise false.</returns>
		bool TryOpen(ReadMode mode);

		/// <summary>
		/// Closes the channel.
		/// </summary>
		void Close();

		/// <summary>
		/// Reads binary data from the channel.
		/// </summary>
		void Read(out byte[] data, int timeout);

		/// <summary>
		/// Reads binary data from the channel.
		/// </summary>
		void Read(out byte[] data, TimeSpan timeout);

		/// <summary>
		/// Attempts to read binary data from the channel.
		/// </summary>
		bool TryRead(out byte[] data, TimeSpan timeout);

		/// <summary>
		/// Attempts to read binary data from the channel.
		/// </summary>
		bool TryRead(out byte[] data, int timeout);

		/// <summary>
		/// Reads text data from the channel.
		/// </summary>
		void Read(out string data, int timeout);

		/// <summary>
		/// Reads text data from the channel.
		/// </summary>
		void Read(out string data, TimeSpan timeout);

		/// <summary>
		/// Attempts to read text data from the channel.
		/// </summary>
		bool TryRead(out string data, int timeout);

		/// <summary>
		/// Attempts to read text data from the channel.
		/// </summary>
		bool TryRead(out string data, TimeSpan timeout);

		/// <summary>
		/// Writes binary data to the channel.
		/// </summary>
		void Write(byte[] data, int timeout);

		/// <summary>
		/// Writes binary data to the channel.
		/// </summary>
		void Write(byte[] data, TimeSpan timeout);

		/// <summary>
		/// Attempts to write binary data to the channel.
		/// </summary>
		bool TryWrite(byte[] data, int timeout);

		/// <summary>
		/// Attempts to write binary data to the channel.
		/// </summary>
		bool TryWrite(byte[] data, TimeSpan timeout);

		/// <summary>
		/// Writes text data to the channel.
		/// </summary>
		void Write(string data, int timeout);

		/// <summary>
		/// Writes text data to the channel.
		/// </summary>
		void Write(string data, TimeSpan timeout);

		/// <summary>
		/// Attempts to write text data to the channel.
		/// </summary>
		bool TryWrite(string data, int timeout);

		/// <summary>
		/// Attempts to write text data to the channel.
		/// </summary>
		bool TryWrite(string data, TimeSpan timeout);

		/// <summary>
		/// Gets whether the channel is open.
		/// </summary>
		bool IsOpen { get; }

		/// <summary>
		/// Gets the channel name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the channel identifier.
		/// </summary>
		string Identifier { get; }

		/// <summary>
		/// Gets whether the channel can be read.
		/// </summary>
		bool CanRead { get; }

		/// <summary>
		/// Gets whether the channel can be written.
		/// </summary>
		bool CanWrite { get; }

		/// <summary>
		/// Gets the data format of the channel.
		/// </summary>
		DataFormat Format { get; }

		/// <summary>
		/// Gets the size of the input buffer.
		/// </summary>
		int InBufferSize { get; }

		/// <summary>
		/// Gets the size of the output buffer.
		/// </summary>
		int OutBufferSize { get; }

		/// <summary>
		/// Gets the number of messages available to read.
		/// </summary>
		int AvailableMessages { get; }
	}
}
