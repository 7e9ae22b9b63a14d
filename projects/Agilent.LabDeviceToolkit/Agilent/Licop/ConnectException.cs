using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Agilent.Licop
{
	/// <summary>
	/// This exception will be raised if any error occurs while connecting.
	/// The error which leads to such an exception means that the system can't address the
	/// module and try to connect to the remote module. For more information refer to
	/// <see cref="ConnectError"/>.
	/// </summary>
	[Serializable]
	public class ConnectException : Exception
	{
		private ConnectError mError;
		private string mAddress;
		private TimeSpan mTimeout;
		private Dictionary<string, string> mLinkInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectException"/> class.
		/// </summary>
		public ConnectException(string message, ConnectError error, string address, int timeout)
			:base(message)
		{
			this.mError = error;
			this.mAddress = address;
			// The value is stored as a TimeSpan, and the Timeout property converts it back to
			// whole milliseconds by truncation. For example, 1500.7 ms reads back as 1500.
			this.mTimeout = TimeSpan.FromMilliseconds(timeout);
			// LinkInfo replaces a null value here with an empty dictionary, so readers never get
			// null.
			this.mLinkInfo = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectException"/> class.
		/// </summary>
		public ConnectException(string message, ConnectError error, string address, int timeout, Dictionary<string, string> linkInfo)
			:base(message)
		{
			this.mError = error;
			this.mAddress = address;
			this.mTimeout = TimeSpan.FromMilliseconds(timeout);
			// The caller's dictionary is held by reference, and LinkInfo wraps it without copying,
			// so later changes by the caller still show through.
			this.mLinkInfo = linkInfo;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectException"/> class.
		/// </summary>
		public ConnectException(string message, ConnectError error, string address, int timeout, Dictionary<string, string> linkInfo, Exception innerException)
			:base(message, innerException)
		{
			this.mError = error;
			this.mAddress = address;
			this.mTimeout = TimeSpan.FromMilliseconds(timeout);
			this.mLinkInfo = linkInfo;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectException"/> class.
		/// </summary>
		public ConnectException(string message, ConnectError error, string address, TimeSpan timeout, Dictionary<string, string> linkInfo, Exception innerException)
			: base(message, innerException)
		{
			this.mError = error;
			this.mAddress = address;
			this.mTimeout = timeout;
			this.mLinkInfo = linkInfo;
		}

		/// <summary>
		/// Flag which defines the reason why the connection couldn't succeed
		/// </summary>
		public ConnectError Error { get { return this.mError; } }

		/// <summary>
		/// Connection address
		/// </summary>
		public string Address { get { return this.mAddress; } }

		/// <summary>
		/// Timeout of the connection attempt
		/// </summary>
		public Int32 Timeout { get { return (Int32)this.mTimeout.TotalMilliseconds; } }

		/// <summary>
		/// Protocol specific link information which will be forwarded to the connect exception object.
		/// </summary>
		public ReadOnlyDictionary<string, string> LinkInfo { get { return new ReadOnlyDictionary<string, string>(this.mLinkInfo ?? new Dictionary<string,string>()); } }
    }
}
