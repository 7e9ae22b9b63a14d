using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// This argument class is a carrier of data when an event (or any other arbitrary) occurs.
	/// </summary>
	[Serializable()]
	public class RemoteEventArgs:EventArgs
	{
		/// <summary>
		/// The host stores LCEvents values cast to int here.
		/// </summary>
		private int mDataType;
		private object mData;

		/// <summary>
		/// Constructor of the class. Taken data type and data as parameters.
		/// </summary>
		/// <param name="dataType">The data type of this event.</param>
		/// <param name="data">The data in this event argument.</param>
		public RemoteEventArgs(int dataType, object data)
		{
			this.mDataType = dataType;
			this.mData = data;
		}

		/// <summary>
		/// Property returns data type.
		/// </summary>
		public int DataType 
		{			
			get {return this.mDataType;}
			set {this.mDataType = value;}
		}

		/// <summary>
		/// Property returns data.
		/// </summary>
		public object Data
		{
			get {return this.mData;}
			set {this.mData = value;}
		}
	}
}
