using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Provides data for the <see cref="IPhysicalIO.BeforeConnect"/> and <see cref="IPhysicalIO.AfterConnect"/> events.
	/// </summary>
    [Serializable()]
	public class ConnectEventArgs : EventArgs
	{
		/// <summary>
		/// An int literal binds to the communicationTime overload: new ConnectEventArgs(5) sets
		/// CommunicationTime to 5 and Data to null. Cast to object to pass an int as data.
		/// </summary>
		private object _data;
		/// <summary>
		/// Constructors without a time set -1.
		/// </summary>
		private int _communicationTime;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectEventArgs"/> class.
		/// </summary>
		public ConnectEventArgs() : this(null, -1) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectEventArgs"/> class.
		/// </summary>
		/// <param name="data">A <see cref="object"/> that represents the connection parameters.</param>
		public ConnectEventArgs(object data) : this(data, -1) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectEventArgs"/> class.
		/// </summary>
		/// <param name="communicationTime">The duration of the communication in milliseconds.</param>
		public ConnectEventArgs(int communicationTime) : this(null, communicationTime) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectEventArgs"/> class.
		/// </summary>
		/// <param name="data">A <see cref="object"/> that represents the connection parameters.</param>
		/// <param name="communicationTime">The duration of the communication in milliseconds.</param>
		public ConnectEventArgs(object data, int communicationTime)
		{
			_data = data;
			// No range check; any value, negative ones included, is stored as given.
			_communicationTime = communicationTime;
		}

		/// <summary>
		/// Gets or sets a <see cref="object"/> that represents the connection parameters.
		/// </summary>
		public object Data
		{
			get { return _data; }
			set { _data = value; }
		}

		/// <summary>
		/// Gets or sets the duration of the communication in milliseconds.
		/// </summary>
		public int CommunicationTime
		{
			get { return _communicationTime; }
			set { _communicationTime = value; }
		}
	}
}
