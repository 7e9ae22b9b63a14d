using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Provides data for the <see cref="IPhysicalIO.BeforeSend"/>, <see cref="IPhysicalIO.AfterSend"/>, 
	/// <see cref="IPhysicalIO.BeforeReceive"/>, and <see cref="IPhysicalIO.AfterReceive"/> events.
	/// </summary>
    [Serializable()]
	public class ComponentDataEventArgs : EventArgs
	{
		/// <summary>
		/// An int literal as second argument binds to the communicationTime overload: new
		/// ComponentDataEventArgs(c, 5) sets CommunicationTime to 5 and Data to null. Cast to
		/// object to pass an int as data.
		/// </summary>
		private object _data;
		/// <summary>
		/// Constructors without a time set -1.
		/// </summary>
		private int _communicationTime;
		/// <summary>
		/// Fixed after construction, while Data and CommunicationTime can be changed by handlers;
		/// later handlers given the same instance see those changes.
		/// </summary>
		private IComponent _sender;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentDataEventArgs"/> class.
		/// </summary>
		public ComponentDataEventArgs() : this(null, null, -1) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentDataEventArgs"/> class.
		/// </summary>
		/// <param name="sender">The <see cref="IComponent"/> object that raised the event.</param>
		/// <param name="data">A <see cref="object"/> representing the data object.</param>
		public ComponentDataEventArgs(IComponent sender, object data) : this(sender, data, -1) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentDataEventArgs"/> class.
		/// </summary>
		/// <param name="sender">The <see cref="IComponent"/> object that raised the event.</param>
		/// <param name="communicationTime">The duration of the communication in milliseconds.</param>
		public ComponentDataEventArgs(IComponent sender, int communicationTime) : this(sender, null, communicationTime) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentDataEventArgs"/> class.
		/// </summary>
		/// <param name="sender">The <see cref="IComponent"/> object that raised the event.</param>
		/// <param name="data">A <see cref="object"/> representing the data object.</param>
		/// <param name="communicationTime">The duration of the communication in milliseconds.</param>
		public ComponentDataEventArgs(IComponent sender, object data, int communicationTime)
		{
			_sender = sender;
			_data = data;
			_communicationTime = communicationTime;
		}
		/// <summary>
		/// Gets or sets a <see cref="object"/> representing the data object.
		/// </summary>
		public object Data
		{
			get { return _data; }
			set { _data = value; }
		}

		/// <summary>
		/// Gets a <see cref="Type"/> object that describes the data object.
		/// </summary>
		public Type DataType
		{
			// Computed from the current Data on each call: the runtime type, e.g. typeof(byte[]),
			// or null when Data is null.
			get { return (_data != null) ? _data.GetType() : null; }
		}

		/// <summary>
		/// Gets the <see cref="IComponent"/> object that raised the event.
		/// </summary>
		public IComponent Sender
		{
			get { return _sender; }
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
