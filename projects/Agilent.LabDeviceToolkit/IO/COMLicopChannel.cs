using System;

using Licop;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Interface instance representing a channel to a device
	/// </summary>
	internal class COMLicopChannel : ILicopChannel
	{
		/// <summary>
		/// Stays null when the module or channel name was not found; every call then reports
		/// failure instead of throwing.
		/// </summary>
		private LicopChannel mChannel = null;
		/// <summary>
		/// Starts at 0 and nothing shown raises it, so Write and WriteBinary throw for any
		/// non-empty buffer until it is set.
		/// </summary>
		private int mnInBufferSize = 0;
		private string mstrModuleType = "";
		private string mstrModuleSerial = "";
		private int mnModuleID = 0;
		private string mstrChannelName = "";
		private bool mbUseEvents = false;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="licopModule">LicopModule instance holding the channel</param>
		/// <param name="strChannelName">Channel type information</param>
		/// <param name="bUseEvents">Use channel events</param>
		/// <param name="nModuleID">Module ID property</param>
		public COMLicopChannel(LicopModule licopModule, string strChannelName, bool bUseEvents, int nModuleID)
		{
			// Despite the name, this holds the module's index in the instrument configuration, not
			// its string ID.
			mnModuleID = nModuleID;
			mstrChannelName = strChannelName;
			mbUseEvents = bUseEvents;

			if (licopModule != null)
			{
				// Store module infos locally
				mstrModuleType = licopModule.Name;
				// Name and serial are copied here, so they stay readable after the module object
				// goes away.
				mstrModuleSerial = licopModule.Serial;

				// Simply forward to LICOP channel instance
				mChannel = licopModule.FindChannel(strChannelName);

				if (mChannel != null && mbUseEvents)
				{
					mChannel.OnData += mChannel_OnData;
				}
			}
		}


		/// <summary>
		/// read-only Property on Module opened or not.
		/// </summary>
		public bool IsOpened
		{
			get
			{
				if (mChannel != null)
				{
					return mChannel.Opened;
				}
				return false;
			}
		}



		/// <summary>
		/// Returns the module type as defined in LICOP XML configuration file
		/// </summary>
		public string ModuleType
		{
			get { return mstrModuleType; }
		}

		/// <summary>
		/// Returns the module serial number as defined in LICOP XML configuration file
		/// </summary>
		public string ModuleSerial
		{
			get { return mstrModuleSerial; }
		}

		/// <summary>
		/// Returns the location (module ID) as defined in LICOP XML configuration file
		/// </summary>
		public int ModuleID
		{
			get { return mnModuleID; }
		}

		/// <summary>
		/// Returns the channel name as defined in LICOP XML configuration file
		/// </summary>
		public string ChannelName
		{
			get { return mstrChannelName; }
		}



		/// <summary>
		/// Read the <CU> channel reply data from the module
		/// </summary>
		/// <param name="strBuffer">Reply information</param>
		/// <returns>True if successful, false on error</returns>
		public bool Read(out string strBuffer, int nTimeoutMillisec)
		{
			// Pass reference to receive query reply string
			strBuffer = "";
			// Stays null unless Read fills it; it is dereferenced only after Read succeeds.
			Object objBuffer = default(object);

			if (mChannel != null)
			{
				// Call COM channel Read() method
				if (mChannel.Readable)
				{
					// False on timeout or error; strBuffer is then left as the empty string.
					if(mChannel.Read(ref objBuffer, nTimeoutMillisec))
					{
						strBuffer = objBuffer.ToString();
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Read binary reply data into byte buffer
		/// </summary>
		/// <param name="Buffer">Buffer for binary data</param>
		/// <param name="nTimeoutMillisec">Timeout for reading</param>
		/// <returns>true, if read operation was successful</returns>
		public bool ReadBinary(out byte[] Buffer, int nTimeoutMillisec)
		{
			// Pass reference to receive query reply string
			Buffer = null;
			Object objBuffer = default(object);

			if (mChannel != null)
			{
				// Forward call to LICOP channel instance
				if (mChannel.Readable)
				{
					if (mChannel.Read(ref objBuffer, nTimeoutMillisec))
					{
						// The cast throws InvalidCastException if the channel delivered anything
						// but a byte array.
						Buffer = (Byte[])objBuffer;
						return true;
					}
				}
			}
			// On failure Buffer stays null, not an empty array.
			return false;
		}

		/// <summary>
		/// Write a <CU> channel command to the module
		/// </summary>
		/// <param name="strBuffer">Command data</param>
		/// <param name="nTimeoutMillisec">Command time-out in milliseconds</param>
		/// <returns>True if successful, false on error </returns>
		public bool Write(string strBuffer, int nTimeoutMillisec)
		{
			// Check if input buffer size is less or equal to output buffer size
			if (strBuffer.Length > mnInBufferSize)
			{
				// Throw exception - Driver shall expand target channel buffer
				throw new CommandLengthException();
			}

			// The length check runs first, so an oversized command throws even when no channel
			// exists.
			if (mChannel != null)
			{
				// Call COM channel Write() method - but Write does not have a timeout parameter...
				if (mChannel.Writable)
				{
					// The timeout argument is not passed on; the LICOP Write call takes none.
					return mChannel.Write(strBuffer);
				}
			}
			return false;
		}

		/// <summary>
		/// Write binary data to the module
		/// </summary>
		/// <param name="Buffer">Data buffer</param>
		/// <param name="nTimeoutMillisec">Command Time-out</param>
		/// <returns>true, if write operation was successful</returns>
		public bool WriteBinary(byte[] Buffer, int nTimeoutMillisec)
		{
			// Check if input buffer size is less or equal to output buffer size
			if (Buffer.Length > mnInBufferSize)
			{
				// Throw exception - Driver shall expand target channel buffer
				throw new CommandLengthException();
			}

			if (mChannel != null)
			{
				// Call COM channel WriteBinary() method - but Write does not have a timeout parameter...
				if (mChannel.Writable)
				{
					// As with Write, nTimeoutMillisec is ignored.
					return mChannel.WriteBinary(Buffer);
				}
			}
			return false;
		}



		/// <summary>
		/// Occurs when data is received by a channel
		/// </summary>
		public event EventHandler<ChannelDataEventArgs> DataReceived;

		/// <summary>
		/// Callback for unexpected asynchronous data from a channel
		/// </summary>
		/// <param name="Data">Data received</param>
		private void mChannel_OnData(ref object Data)
		{
			// Data available...
			if (DataReceived != null)
			{
				// Create EventArgs referencing the data received
				ChannelDataEventArgs e = new ChannelDataEventArgs(Data, DateTime.Now);

				// Pass data to clients
				DataReceived(this, e);
			}
		}
	}





}
