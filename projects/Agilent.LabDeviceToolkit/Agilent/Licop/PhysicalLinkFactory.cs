using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Agilent.Licop
{
	/// <summary>
	/// Reads instrument addresses and creates the physical link for them.
	/// <para>
	/// An address is "host" or "host:port" for TCP over IPv4 ("[addr]" or "[addr]:port" for IPv6),
	/// "COMn" for RS232 and "USB..." for USB; it may end in "?params". Parameters are not part of
	/// the address that is connected, and an address with parameters skips the telnet dialogue
	/// with the LAN card. Only TCP links exist in this library, so only TCP addresses are valid.
	/// </para>
	/// </summary>
	internal static class PhysicalLinkFactory
	{
		/// <summary>
		/// The port used when a TCP address names none: the raw data port of the JetDirect-type LAN
		/// cards that the protocol talks to (see the telnet dialogue in <see cref="ProtocolHandler"/>).
		/// </summary>
		public const int DefaultTcpPort = 9100;

		private const char ParamSeparator = '?';

		public static bool IsValidLinkAddress(string address)
		{
			string host;
			int port;
			LinkType type = GetLinkType(address);
			return (type == LinkType.TCP || type == LinkType.TCP6) && TryGetHostAndPort(address, DefaultTcpPort, out host, out port);
		}

		public static LinkType GetLinkType(string address)
		{
			string device = RemoveAddressParams(address ?? "").Trim();
			if (device == "")
				return LinkType.Invalid;
			if (Regex.IsMatch(device, @"^COM[0-9]{1,3}$", RegexOptions.IgnoreCase))
				return LinkType.RS232;
			if (device.StartsWith("USB", StringComparison.OrdinalIgnoreCase))
				return LinkType.USB;
			if (device.StartsWith("[") || device.Count(c => c == ':') > 1)
				return LinkType.TCP6;
			return LinkType.TCP;
		}

		public static string GetAddressParams(string address)
		{
			int index = address.IndexOf(ParamSeparator);
			return index < 0 ? "" : address.Substring(index + 1).Trim();
		}

		public static string RemoveAddressParams(string address)
		{
			int index = address.IndexOf(ParamSeparator);
			return (index < 0 ? address : address.Substring(0, index)).Trim();
		}

		/// <summary>
		/// The link's own settings as "Label: value" lines, the form of the LAN card's settings
		/// that replace them when the telnet dialogue runs.
		/// </summary>
		public static string GetLinkSettings(string address)
		{
			return string.Format("Link Type: {0}\nAddress: {1}\n", GetLinkType(address), RemoveAddressParams(address));
		}

		public static IPhysicalLink CreateLink(string address)
		{
			LinkType type = GetLinkType(address);
			if (type == LinkType.TCP || type == LinkType.TCP6)
				return new TcpLink(type, DefaultTcpPort);
			throw new NotSupportedException(Messages.ConnectErrorInvalidAddress);
		}

		/// <summary>
		/// Splits "host", "host:port", "[v6addr]" or "[v6addr]:port" (parameters removed); a bare
		/// IPv6 address is taken whole as the host.
		/// </summary>
		internal static bool TryGetHostAndPort(string address, int defaultPort, out string host, out int port)
		{
			string device = RemoveAddressParams(address ?? "");
			string portText = "";
			host = device;
			port = defaultPort;

			if (device.StartsWith("["))
			{
				int close = device.IndexOf(']');
				if (close < 0)
					return false;
				host = device.Substring(1, close - 1);
				portText = device.Substring(close + 1);
				if (portText != "" && !portText.StartsWith(":"))
					return false;
				portText = portText.TrimStart(':');
			}
			else if (device.Count(c => c == ':') == 1)
			{
				host = device.Substring(0, device.IndexOf(':'));
				portText = device.Substring(device.IndexOf(':') + 1);
			}

			if (portText != "" && (!int.TryParse(portText, out port) || port < 1 || port > 65535))
				return false;
			return host != "" && Uri.CheckHostName(host) != UriHostNameType.Unknown;
		}
	}
}
