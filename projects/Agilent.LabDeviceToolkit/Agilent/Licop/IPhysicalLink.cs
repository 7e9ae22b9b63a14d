/*
 * Abstracts the byte transport under the protocol: connect, optional TLS upgrade, raw send and
 * receive, settable timeouts, and a timed poll.
 */
using System;

namespace Agilent.Licop
{
	/// <summary>
	/// Specifying interface for the physical link below the protocol.
	/// </summary>
	internal interface IPhysicalLink
	{
		void Connect(string address, int timeout);

		void Connect(string address, TimeSpan timeout);

		void StartTls();

		void Disconnect();

		void Send(byte[] buffer, int offset, int count);

		int Receive(byte[] buffer, int offset, int count);

		/// <summary>
		/// The byte-stream implementation treats the timeout as milliseconds and returns true when
		/// data can be read.
		/// </summary>
		bool Poll(int timeout);

		int SendTimeout { get; set; }

		int ReceiveTimeout { get; set; }

		string Address { get; }

		bool IsConnected { get; }

		bool SupportsTls { get; }

		bool IsSecure { get; }
	}
}
