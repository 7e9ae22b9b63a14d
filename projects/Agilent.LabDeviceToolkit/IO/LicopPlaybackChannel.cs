/*
 * Stands in for a live LICOP channel by answering from the playback connector. Write on the IN
 * channel claims the matching logged send and remembers the text. Read passes that text to the
 * connector, which releases the waiting replay item and returns its payload. Opening, closing and
 * binary transfers do nothing and report success.
 */
namespace Agilent.LabDeviceToolkit.IO
{
	using System;
	using DataEventArgs = Agilent.Licop.DataEventArgs;

    /// <summary>
    /// Implementation class for ILicopChannel interface.
    /// </summary>
    internal class LicopPlaybackChannel : ILicopChannel
    {
        #region Internal Data

        protected				string									mstrModuleType;
        protected				string									mstrModuleSerial;
        protected				int										mnModuleID;
        protected				string									mstrChannelName;
        protected				bool									mbUseEvents;
        protected				AgilentNETPlaybackLICOPConnector		mPlayback;

		protected				string									mstrLastWrite;


		#endregion // Internal Data

		#region Constructors

		/// <summary>
		/// strChannelName must follow the fixed layout type(6) ':' serial(10) ':' channel, so
		/// "AAAAAA:0123456789:IN" gives type "AAAAAA", serial "0123456789" and channel "IN";
		/// shorter names make Substring throw.
		/// </summary>
		public LicopPlaybackChannel(	string								strChannelName,
										bool								bUseEvents,
										int									nModuleID,
										AgilentNETPlaybackLICOPConnector	Playback )
        {
            mstrModuleType			= strChannelName.Substring(0,6);
            mstrModuleSerial		= strChannelName.Substring(7,10);
            mnModuleID				= nModuleID;
            mstrChannelName			= strChannelName.Substring(18);
            mbUseEvents				= bUseEvents;
			mPlayback				= Playback;

			mstrLastWrite			= "";
		}


        #endregion // Constructors

        #region ILicopChannel Members

        public bool IsOpened
        {
            get { return true; }
        }

        public string ModuleType
        {
            get { return mstrModuleType; }
        }

        public string ModuleSerial
        {
            get { return mstrModuleSerial; }
        }

        public int ModuleID
        {
            get { return mnModuleID; }
        }

        public string ChannelName
        {
            get { return mstrChannelName; }
        }

        public bool Open(bool bUseEvents)
        {
            return true;
        }

        public bool Close()
        {
            return true;
        }

        public bool Read(out string strBuffer, int nTimeoutMillisec)
        {
			// The timeout is ignored; the outcome depends only on whether a waiting log item
			// matches this channel.
			LicopPlaybackItem item = mPlayback.HandlePlaybackReadSync( this, mstrLastWrite );

			if ( item != null )
			{
				strBuffer = item.PayloadASCII;
				return true;
			}
			else
			{
				strBuffer = "";
				return false;
			}
        }

        public bool ReadBinary(out byte[] Buffer, int nTimeoutMillisec)
        {
			// Reports success with a null buffer.
			Buffer = null;
			return true;
        }

        public bool Write(string strBuffer, int nTimeoutMillisec)
        {
			// Only IN writes are checked against the log; an unmatched one clears the last write,
			// so the next Read skips the search and returns false. Writes on other channels are
			// always kept.
			if ( ( ChannelName == "IN" ) && ( mPlayback.HandlePlaybackWriteSync( this, strBuffer ) == null ) )
			{
				// ignore this sent data as there were no matching read data
				mstrLastWrite = string.Empty;
			}
			else
			{
				mstrLastWrite = strBuffer;
			}

			return true;
        }

        public bool WriteBinary(byte[] Buffer, int nTimeoutMillisec)
        {
			return true;
        }

        #endregion // ILicopChannel Members

        #region Local Event Handling

        void OnDataReceived(DataEventArgs e)
        {
            if (this.DataReceived != null)
            {
                this.DataReceived(this, new ChannelDataEventArgs(e.BinaryData, e.Time));
            }
        }

        public event EventHandler<ChannelDataEventArgs> DataReceived;

        #endregion
    }
}
