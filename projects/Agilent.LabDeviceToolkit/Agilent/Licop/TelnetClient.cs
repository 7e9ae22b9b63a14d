using System;
using System.Collections.Generic;
using System.Text;
using Agilent.Licop.Exceptions;

namespace Agilent.Licop
{
	/// <summary>
	/// A small telnet client for the text dialogue with an instrument's LAN card (its settings,
	/// "/" for the settings list). Addresses are those of <see cref="PhysicalLinkFactory"/>; the
	/// telnet port is used when the address names none. Option requests from the server are
	/// refused, so the session stays a plain text session.
	/// </summary>
	public class TelnetClient
	{
		public const int DefaultPort = 23;

		private const byte IAC = 255;
		private const byte DONT = 254;
		private const byte DO = 253;
		private const byte WONT = 252;
		private const byte WILL = 251;
		private const byte SB = 250;
		private const byte SE = 240;

		/// <summary>
		/// After the first bytes of a reply, Receive keeps reading while more follow within this
		/// many milliseconds.
		/// </summary>
		private const int ReplyGap = 150;

		private readonly LinkType mType;
		private TcpLink mLink;

		public TelnetClient(LinkType type)
		{
			mType = type;
			SendTimeout = Protocol.WRITE_TIMEOUT;
			ReceiveTimeout = Protocol.READ_TIMEOUT;
		}

		/// <summary>Milliseconds.</summary>
		public int SendTimeout { get; set; }

		/// <summary>Milliseconds that Receive waits for the first bytes of a reply.</summary>
		public int ReceiveTimeout { get; set; }

		public bool IsConnected
		{
			get { return mLink != null && mLink.IsConnected; }
		}

		/// <summary>
		/// Throws TimeoutException or SocketException when the LAN card cannot be reached.
		/// </summary>
		public void Connect(string address, int timeout)
		{
			if (mType != LinkType.TCP && mType != LinkType.TCP6)
				throw new NotSupportedException(Messages.ConnectErrorInvalidAddress);

			TcpLink link = new TcpLink(PhysicalLinkFactory.GetLinkType(address) == LinkType.TCP6 ? LinkType.TCP6 : LinkType.TCP, DefaultPort);
			link.Connect(address, timeout);
			link.SendTimeout = SendTimeout;
			mLink = link;
		}

		/// <summary>
		/// Returns the text the server sent: waits up to ReceiveTimeout for it to begin, and returns
		/// an empty string when nothing came or the server closed the session.
		/// </summary>
		public string Receive()
		{
			CheckConnected();
			List<byte> text = new List<byte>();
			byte[] buffer = new byte[1024];
			int wait = ReceiveTimeout;

			while (mLink.Poll(wait))
			{
				int count = mLink.Receive(buffer, 0, buffer.Length);
				if (count == 0)
					break;
				AddText(buffer, count, text);
				wait = ReplyGap;
			}
			return Encoding.ASCII.GetString(text.ToArray());
		}

		public void Send(string text)
		{
			CheckConnected();
			byte[] data = Encoding.ASCII.GetBytes(text + "\r\n");
			mLink.Send(data, 0, data.Length);
		}

		public void Disconnect()
		{
			if (mLink != null)
				mLink.Disconnect();
			mLink = null;
		}

		private void CheckConnected()
		{
			if (mLink == null)
				throw new TelnetException(Messages.InstrumentNotConnected);
		}

		/// <summary>
		/// Keeps the text bytes; answers each option request with a refusal and drops
		/// sub-negotiations. Commands split across two reads are not joined.
		/// </summary>
		private void AddText(byte[] buffer, int count, List<byte> text)
		{
			for (int i = 0; i < count; i++)
			{
				if (buffer[i] != IAC || i + 1 >= count)
				{
					text.Add(buffer[i]);
					continue;
				}

				byte command = buffer[++i];
				if (command == IAC)
				{
					text.Add(IAC);
				}
				else if ((command == DO || command == WILL) && i + 1 < count)
				{
					byte[] refusal = { IAC, command == DO ? WONT : DONT, buffer[++i] };
					mLink.Send(refusal, 0, refusal.Length);
				}
				else if ((command == DONT || command == WONT) && i + 1 < count)
				{
					i++;
				}
				else if (command == SB)
				{
					while (i + 1 < count && !(buffer[i] == IAC && buffer[i + 1] == SE))
						i++;
					i++;
				}
			}
		}
	}
}
