/*
 * Opens a TCP connection to the instrument's LAN card and carries its bytes. Connect resolves the
 * host, waits for the connect within the timeout and wraps the socket in a stream; StartTls can
 * then replace that stream with a TLS one. Send and Receive go through the current stream, while
 * Poll and the timeouts act on the socket, so Connect must come first. Disconnect clears the
 * connection state and leaves the link ready for another Connect.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;

namespace Agilent.Licop
{
	/// <summary>
	/// The physical link over TCP (IPv4 or IPv6) to the LAN card of an instrument.
	/// </summary>
	internal class TcpLink : IPhysicalLink
	{
		private readonly LinkType mType;
		private readonly int mDefaultPort;
		private Socket mSocket;
		/// <summary>
		/// Either the NetworkStream or, after StartTls, the SslStream over it.
		/// </summary>
		private Stream mStream;
		private string mHost;
		private string mAddress;
		private bool mSecure;

		public TcpLink(LinkType type, int defaultPort)
		{
			mType = type;
			mDefaultPort = defaultPort;
			mAddress = "";
		}

		public void Connect(string address, int timeout)
		{
			Connect(address, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Throws TimeoutException when no connection is made within the timeout and
		/// SocketException when the host refuses or cannot be found.
		/// </summary>
		public void Connect(string address, TimeSpan timeout)
		{
			int port;
			// The port falls back to mDefaultPort when the address names none; mHost is kept for
			// the certificate name check in StartTls.
			if (!PhysicalLinkFactory.TryGetHostAndPort(address, mDefaultPort, out mHost, out port))
				throw new ArgumentException(Messages.ConnectErrorInvalidAddress, "address");

			AddressFamily family = (mType == LinkType.TCP6) ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
			IPAddress ip;
			if (!IPAddress.TryParse(mHost, out ip))
			{
				// A TCP6 link to a name that resolves only to IPv4 addresses finds nothing here
				// and fails with HostNotFound.
				ip = Dns.GetHostAddresses(mHost).FirstOrDefault(a => a.AddressFamily == family);
				if (ip == null)
					throw new SocketException((int)SocketError.HostNotFound);
			}

			Socket socket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			IAsyncResult result = socket.BeginConnect(ip, port, null, null);
			// On timeout the socket is closed so the pending connect does not linger.
			if (!result.AsyncWaitHandle.WaitOne(timeout))
			{
				socket.Close();
				throw new TimeoutException();
			}
			try
			{
				socket.EndConnect(result);
			}
			catch
			{
				socket.Close();
				throw;
			}

			socket.NoDelay = true;
			mSocket = socket;
			// The stream owns the socket, so closing it in Disconnect also closes the socket.
			mStream = new NetworkStream(socket, true);
			mAddress = address;
			mSecure = false;
		}

		public void StartTls()
		{
			SslStream ssl = new SslStream(mStream, false);
			// Checks the server certificate against the host name; needs a prior Connect.
			ssl.AuthenticateAsClient(mHost);
			mStream = ssl;
			mSecure = true;
		}

		public void Disconnect()
		{
			if (mSocket == null)
				return;
			try
			{
				// A failed shutdown is ignored so the stream is still closed.
				mSocket.Shutdown(SocketShutdown.Both);
			}
			catch (SocketException)
			{
			}
			mStream.Close();
			mSocket = null;
			mStream = null;
			mSecure = false;
		}

		public void Send(byte[] buffer, int offset, int count)
		{
			mStream.Write(buffer, offset, count);
		}

		public int Receive(byte[] buffer, int offset, int count)
		{
			return mStream.Read(buffer, offset, count);
		}

		/// <summary>
		/// The timeout is in milliseconds and Socket.Poll takes microseconds, so 150 becomes
		/// 150000.
		/// </summary>
		public bool Poll(int timeout)
		{
			// Data waiting or a closed connection both make Receive return at once.
			return mSocket.Poll(timeout * 1000, SelectMode.SelectRead);
		}

		public int SendTimeout
		{
			get { return mSocket.SendTimeout; }
			set { mSocket.SendTimeout = value; }
		}

		public int ReceiveTimeout
		{
			get { return mSocket.ReceiveTimeout; }
			set { mSocket.ReceiveTimeout = value; }
		}

		public string Address
		{
			get { return mAddress; }
		}

		public bool IsConnected
		{
			get { return mSocket != null && mSocket.Connected; }
		}

		public bool SupportsTls
		{
			get { return true; }
		}

		public bool IsSecure
		{
			get { return mSecure; }
		}
	}
}
