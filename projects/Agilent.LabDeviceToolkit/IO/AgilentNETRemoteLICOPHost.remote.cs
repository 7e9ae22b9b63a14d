using System;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// This class implements a .NET remotable object which in turn sends and
	/// receives data from the remote entity using LICOP or LIO's DCAL. This class
	/// is the complementary class to AgilentNETRemoteLICOPConnector after a .NET
	/// remtoing IPC is established.
	/// 
	/// This class does not check if an inter-thread data accessing is prevailed.
	/// It should be the responsibility of the caller to make thread-safe.
	/// </summary>
	public class AgilentNETRemoteLICOPHost : MarshalByRefObject, IDisposable, IConnectLICOPRemote
	{
		AgilentNETLICOPConnector mConnector;
		List<RemoteEventArgs> mPollDataCache;
		/// <summary>
		/// Guards only the cache; connector events may arrive on other threads while a client is
		/// polling.
		/// </summary>
		object mPollDataCacheLock;

		/// <summary>
		/// Constructor of AgilentNETRemoteLICOPHost.
		/// </summary>
		public AgilentNETRemoteLICOPHost()
		{
			this.mConnector = new AgilentNETLICOPConnector();

			// The handlers are subscribed once here and removed in Dispose; the removal with new
			// delegates works because delegate equality compares target and method.
			this.mConnector.ConnectionTimeout += new EventHandler<ConnectEventArgs>(mConnector_ConnectionTimeout);
			this.mConnector.DataReceived += new EventHandler<ConnectEventArgs>(mConnector_DataReceived);
			this.mConnector.DataSent += new EventHandler<ConnectEventArgs>(mConnector_DataSent);
			this.mConnector.StateChanged += new EventHandler<ConnectStateEventArgs>(mConnector_StateChanged);

			this.mPollDataCache = new List<RemoteEventArgs>();
			this.mPollDataCacheLock = new object();
		}

        #region Common Members
        /// <summary>
		/// This event occurs when a method of this class is invoked from the
		/// .NET remoting client side.
		/// </summary>
        public event EventHandler<ActivityEventArgs> Activity;
        
        /// <summary>
        /// Dispose object.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The connector is disconnected before unsubscribing, so events raised while
            // disconnecting still reach the cache.
            this.mConnector.Disconnect();
            
            this.mConnector.ConnectionTimeout -= new EventHandler<ConnectEventArgs>(mConnector_ConnectionTimeout);
            this.mConnector.DataReceived -= new EventHandler<ConnectEventArgs>(mConnector_DataReceived);
            this.mConnector.DataSent -= new EventHandler<ConnectEventArgs>(mConnector_DataSent);
            this.mConnector.StateChanged -= new EventHandler<ConnectStateEventArgs>(mConnector_StateChanged);

            // Any call after Dispose throws NullReferenceException.
            this.mConnector = null;
        }

        #endregion
        #region IConnect Members

        /// <summary>
        /// Gets or sets the server where we are connecting.
        /// </summary>
        public string Address
        {
            get
            {
                return this.mConnector.Address;
            }
            set
            {
                this.mConnector.Address = value;
            }
        }

        /// <summary>
        /// Gets the connection status relative to the data connection.
        /// This is true only if both connections to the server have been successfully established.
        /// </summary>
        public bool Connected
        {
            get
            {
                return this.mConnector.Connected;
            }
        }

        /// <summary>
        /// Gets the current state of the transports as described in IConnect.ConnectionState.
        /// </summary>
        public ConnectionState State
        {
            get
            {
                return this.mConnector.State;
            }
        }

        /// <summary>
        /// Gets or sets the amount of idle time since the last detected activity
		/// before the socket timeout event shall occur.
        /// </summary>
        public int TimeoutInterval
        {
            get
            {
                return this.mConnector.TimeoutInterval;
            }
            set
            {
                this.mConnector.TimeoutInterval = value;
            }
        }

        /// <summary>
        /// Opens the connection to the remote service. In LICOP, this causes the data connection to
        /// be established, the unprompted response to be registered, and the system identification
        /// to be sent.
        /// </summary>
        /// <returns>True if successful, false if not.</returns>
        public bool Connect()
        {
            // Activity is raised before the connector call, so it is logged even if the call
            // throws.
            if (this.Activity != null) 
            { 
                this.Activity(this, new ActivityEventArgs("Connect()")); 
            }
            return this.mConnector.Connect();
        }

        /// <summary>
        /// Closes all network connections immediately.
        /// </summary>
        public void Disconnect()
        {
            if (this.Activity != null)
            {
                this.Activity(this, new ActivityEventArgs("Disconnect()"));
            }
            this.mConnector.Disconnect();
        }

        /// <summary>
        /// Query for new events which are not delivered yet.
        /// </summary>
        /// <returns>List of remoting event arguments</returns>
        public List<RemoteEventArgs> QueryNewEvents()
        {
            List<RemoteEventArgs> result = null;
            lock (this.mPollDataCacheLock)
            {
                // The whole list is handed over and replaced under the lock, so each event is
                // returned exactly once and events added later go into the new list.
                result = this.mPollDataCache;
                this.mPollDataCache = new List<RemoteEventArgs>();
            }

            // Empty polls raise no Activity, so frequent polling does not flood the log.
            if (this.Activity != null && result.Count > 0)
            {
                this.Activity(this, new ActivityEventArgs("QueryNewEvents() returned " + result.Count.ToString() + " events"));
            }
			return result;
        }
        #endregion
        #region ILICOPRemote Members

        /// <summary>
        /// Returns the attributes of one or more LICOP modules.
        /// </summary>
        /// <returns>Hashtable of modules</returns>
        public Hashtable GetModuleInfos()
        {
            if (this.Activity != null)
            {
                this.Activity(this, new ActivityEventArgs("GetModuleInfos()"));
            }
			return this.mConnector.GetModuleInfos();
		}

        /// <summary>
        /// Opens a specified LICOP channel.
        /// </summary>
        /// <param name="strModuleID">The module ID of the instrument where the channel is located.</param>
        /// <param name="strChannelName">The Channel Name string.</param>
        /// <param name="bAlwaysNewCU">Whether a new communication unit is always going to be used for the channel.</param>
        /// <returns>The ChannelId of the opened channel.</returns>
        public string OpenChannel(string strModuleID, string strChannelName, bool bAlwaysNewCU)
        {
            if (this.Activity != null)
            {
                this.Activity(this, new ActivityEventArgs("OpenChannel(" + strModuleID + "," + strChannelName + ")"));
            }
			return this.mConnector.OpenChannel(strModuleID, strChannelName, bAlwaysNewCU);
		}

        /// <summary>
        /// Closes a specified LICOP channel.
        /// </summary>
        /// <param name="strModuleID">The module ID of the instrument where the channel is located.</param>
        /// <param name="strChannelName">The Channel Name string.</param>
        /// <returns>Error code from LICOP (0=No Error).</returns>
        public string CloseChannel(string strModuleID, string strChannelName)
        {
            if (this.Activity != null)
            {
                this.Activity(this, new ActivityEventArgs("CloseChannel(" + strModuleID + "," + strChannelName + ")"));
            }
			return this.mConnector.CloseChannel(strModuleID, strChannelName);
		}

        /// <summary>
        /// Obtains the ChannelId associated with the specified channel names in the specified module.
        /// </summary>
        /// <param name="strModuleID">The module ID of the instrument where the channel is located.</param>
        /// <param name="strChannelName">The Channel Name string.</param>
        /// <returns>The ChannelId of the specified channel in the given module.</returns>
        public string GetSendChannelID(string strModuleID, string strChannelName)
        {
            // This call raises no Activity event.
            return this.mConnector.GetSendChannelID(strModuleID, strChannelName);
        }

        /// <summary>
        /// Send arbitrary data to an opened channel.
        /// </summary>
        /// <param name="oData">Data to be sent (can be string or byte[])</param>
        /// <param name="strChannelID">Channel id where data is going to be sent</param>
        /// <returns>The reply data of the send operation.</returns>
        public LCReplyData SendData(object oData, string strChannelID)
        {
            // The cast throws if the connector returns anything other than LCReplyData.
            LCReplyData result = (LCReplyData)this.mConnector.SendData(oData, strChannelID);

            if (this.Activity != null)
            {
                // Activity is raised only after a successful send, and it includes the reply; a
                // null oData or result makes ToString throw here.
                this.Activity(this, new ActivityEventArgs("SendData('" + oData.ToString() + "'," + strChannelID + ") returned '" + result.ToString() + "'"));
            }

            return result;
        }
        #endregion
        #region Event Handlers
        private void mConnector_StateChanged(object sender, ConnectStateEventArgs e)
        {
            // The event is queued before Activity is raised, so a failing Activity handler cannot
            // lose it.
            lock (this.mPollDataCacheLock)
            {
                this.mPollDataCache.Add(new RemoteEventArgs((int)LCEvents.ConnectStateEvent, e));
            }
            if (this.Activity != null) 
            {
                this.Activity(this, new ActivityEventArgs("StateChanged: " + e.ToString()));
            }
        }

        private void mConnector_ConnectionTimeout(object sender, ConnectEventArgs e)
        {
            lock (this.mPollDataCacheLock)
            {
                this.mPollDataCache.Add(new RemoteEventArgs((int)LCEvents.TimeOutEvent, e));
            }
            if (this.Activity != null)
            {
                this.Activity(this, new ActivityEventArgs("ConnectionTimeout!"));
            }
        }

        private void mConnector_DataReceived(object sender, ConnectEventArgs e)
        {
            lock (this.mPollDataCacheLock)
            {
                this.mPollDataCache.Add(new RemoteEventArgs((int)LCEvents.DataReceivedEvent, e));
            }
            if (this.Activity != null)
            {
                // A null e.Data makes this throw, but only after the event is queued.
                this.Activity(this, new ActivityEventArgs("DataReceived: " + e.Data.ToString()));
            }
        }

        private void mConnector_DataSent(object sender, ConnectEventArgs e)
        {
            // Sent data is queued without raising Activity.
            lock (this.mPollDataCacheLock)
            {
                this.mPollDataCache.Add(new RemoteEventArgs((int)LCEvents.DataSentEvent, e));
            }
        }
        #endregion
    }
}
