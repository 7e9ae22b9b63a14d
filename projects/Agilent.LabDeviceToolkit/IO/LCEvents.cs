namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// The kinds of connection events that the remote LICOP host queues for its client
	/// (<see cref="RemoteEventArgs.DataType"/>).
	/// </summary>
	internal enum LCEvents
	{
		ConnectStateEvent = 0,
		TimeOutEvent = 1,
		DataReceivedEvent = 2,
		DataSentEvent = 3,
	}
}
