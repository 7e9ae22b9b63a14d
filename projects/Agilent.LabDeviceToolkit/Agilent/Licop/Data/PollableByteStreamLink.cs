using System;

namespace Agilent.Licop.Data
{
	/// <summary>
	/// Physical link for a pollable byte stream
	/// </summary>
	/// <remarks>
	/// This link, when used with the instrument, will open a link similiar to the way the
	/// TCP link would open, but instead of a TCP client, the byte stream will be used as the
	/// conduit for communication.
    /// </remarks>
    /// <seealso cref="PhysicalLinkToByteStreamAdapter"/>
   	internal class PollableByteStreamLink : IPhysicalLink
	{
		/// <summary>
		/// The stream arrives already open and is never closed here, so the caller keeps ownership
		/// of it.
		/// </summary>
		private IPollableStream transport;

		public PollableByteStreamLink(IPollableStream transport)
		{
			this.transport = transport;
		}

		/// <summary>
		/// Connects the link. The byte stream is expected to be open already, so this does nothing.
		/// </summary>
		public void Connect(string address, int timeout)
		{
		}

		/// <summary>
		/// Leaves the byte stream open.
		/// </summary>
		public void Disconnect()
		{
			// intentionally do nothing, as we want to let the stream remain
			// open after LICOP closes so it can be reused for an administrative
			// connection.
		}

		/// <summary>
		/// Connects the link. The byte stream is expected to be open already, so this does nothing.
		/// </summary>
		public void Connect(string address, TimeSpan timeout)
		{
		}

		/// <summary>
		/// Sends data over the byte stream.
		/// </summary>
		/// <param name="buffer">Byte buffer of data to send.</param>
		/// <param name="offset">Byte offset to start sending from.</param>
		/// <param name="count">Number of bytes to send.</param>
		public void Send(byte[] buffer, int offset, int count)
		{
			transport.Write(buffer, offset, count);
		}

		/// <summary>
		/// Recives data from the byte stream
		/// </summary>
		/// <param name="buffer">The receive buffer.</param>
		/// <param name="offset">The offset to receive into.</param>
		/// <param name="count">The number of bytes to read.</param>
		/// <returns>The number of bytes read from the stream.</returns>
		public int Receive(byte[] buffer, int offset, int count)
		{
			// Per the Stream contract, this may return fewer bytes than count, and 0 at the end of
			// the stream.
			return transport.Read(buffer, offset, count);
		}

		/// <summary>
		/// Polls the stream for data.
		/// </summary>
		/// <param name="timeout">The polling timeout in ms.</param>
		/// <returns>true if there is data to read, otherwise false.</returns>
		public bool Poll(int timeout)
		{
			return transport.Poll(timeout);
		}

		/// <summary>
		/// Attempts to start TLS on the link.
		/// </summary>
		/// <remarks>
		/// TLS is not supported on byte streams. The method will always throw <see cref="NotSupportedException"/>.
		/// </remarks>
		public void StartTls()
		{
			throw new NotSupportedException();
		}

		public int SendTimeout
		{
			// Stream's base timeout properties throw InvalidOperationException when timeouts are
			// unsupported, so these accessors can throw for such streams.
			get { return transport.WriteTimeout; }
			set { transport.WriteTimeout = value; }
		}

		public int ReceiveTimeout
		{
			get { return transport.ReadTimeout; }
			set { transport.ReadTimeout = value; }
		}

		public string Address
		{
			// This is fixed text, because a byte stream has no address.
			get { return "ByteStream"; }
		}

		public bool IsConnected
		{
			// Always true: the link holds no connection state of its own, and Connect and
			// Disconnect leave the stream untouched.
			get { return true; }
		}

		public bool SupportsTls
		{
			// TLS is never available here, so StartTls must not be called on this link.
			get { return false; }
		}

		public bool IsSecure
		{
			get { return false; }
		}
	}
}
