using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using Agilent.LabDeviceToolkit.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Lifetime;
using System.Threading;


namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// for Network connection data transfer.
    /// </summary>
    [PlugInName("NETRemoteLICOP")]
    public class AgilentNETRemoteLICOPConnector : MarshalByRefObject, IConnectLICOP, IConnect, IDisposable
    {
        private IConnectLICOPRemote mConnector;
        private string mstrAddress;
        private int mnLatencyTimeMS;  //simulate communication latency time

        // Thread to query new events from remote LICOP server
        private Thread mQueryNewEventsThread;
        private Object mQueryNewEventsThreadStopLock;
        private bool mQueryNewEventsThreadStop;
        private bool mQueryNewEventsThreadIsAlive;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AgilentNETRemoteLICOPConnector()
        {
            mConnector = null;
            mstrAddress = "";
            mnLatencyTimeMS = 0;

            mQueryNewEventsThread = null;
            mQueryNewEventsThreadStopLock = new Object();
            mQueryNewEventsThreadStop = false;
            mQueryNewEventsThreadIsAlive = false;
        }
        /// <summary>
        /// Releases resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            lock (mQueryNewEventsThreadStopLock)
            {
                mQueryNewEventsThreadStop = true;
            }
            if (mConnector != null)
            {
                mConnector.Disconnect();
                mConnector = null;
            }
        }
        /// <summary>
        /// Gets or sets the connector address string.
        /// </summary>
        public string Address
        {
            get
            {
                return mstrAddress;
            }
            set
            {
                mstrAddress = value;
            }
        }
        /// <summary>
        /// Connects.
        /// </summary>
        public bool Connect()
        {
            //Get remote host and latency time from the address
            mnLatencyTimeMS = 0;
            string strRemotehost = "localhost";
            string[] sAddress = mstrAddress.Split(';');
            if (sAddress.Length > 1)
            {
                foreach (string sAdd in sAddress)
                {
                    if (sAdd.StartsWith("Remotehost="))
                    {
                        strRemotehost = sAdd.Substring(11);
                    }
                    else if (sAdd.StartsWith("LatencyMillisec="))
                    {
                        if (int.TryParse(sAdd.Substring(16), out mnLatencyTimeMS))
                        {
                            mnLatencyTimeMS = Math.Max(0, Math.Min(mnLatencyTimeMS, 10000));
                        }
                    }
                }
            }

            if (mConnector == null)
            {
                mConnector = ConnectRemoteServer(strRemotehost);
            }

            if (mConnector != null)
            {
                //Start a thread to query new events
                bool bStartThread;
                lock (mQueryNewEventsThreadStopLock)
                {
                    mQueryNewEventsThreadStop = false;
                    bStartThread = (mQueryNewEventsThread == null) || (mQueryNewEventsThreadIsAlive == false);
                    mQueryNewEventsThreadIsAlive = true;
                }
                if (bStartThread)
                {
                    mQueryNewEventsThread = new Thread(new ParameterizedThreadStart(this.QueryNewEventsThread));
                    mQueryNewEventsThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    mQueryNewEventsThread.IsBackground = true;
                    mQueryNewEventsThread.Start();
                }

                mConnector.Address = mstrAddress;
                bool bIsConnected = mConnector.Connect();
                if (StateChanged != null)
                {
                    StateChanged(this, new ConnectStateEventArgs(ConnectionState.Unknown, (bIsConnected) ? ConnectionState.Connected : ConnectionState.Disconnected));
                }                
                return bIsConnected;
            }
            else return false;
        }
        /// <summary>
        /// Disconnects.
        /// </summary>
        public void Disconnect()
        {
            if (mConnector != null)
            {
                mConnector.Disconnect();
            }

            lock (mQueryNewEventsThreadStopLock)
            {
                mQueryNewEventsThreadStop = true;
            }
        }
        /// <summary>
        /// Returns True if the connection can read.
        /// </summary>
        public bool CanRead
        {
            get { return true; }
        }
        /// <summary>
        /// Returns True if the connection can write.
        /// </summary>
        public bool CanWrite
        {
            get { return true; }
        }
        /// <summary>
        /// Returns True if the connection is connected.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (mConnector != null)
                {
                    return mConnector.Connected;
                }
                else return false;
            }
        }
        /// <summary>
        /// Returns the connection state.
        /// </summary>
        /// <seealso cref="ConnectionState"/>
        public ConnectionState State
        {
            get
            {
                if (mConnector != null)
                {
                    return mConnector.State;
                }
                else return ConnectionState.Disconnected;
            }
        }
        /// <summary>
        /// Identifies the event which is triggered when connection timeout.
        /// </summary>
        public event EventHandler<ConnectEventArgs> ConnectionTimeout;
        /// <summary>
        /// Identifies the event which is triggered when data is received.
        /// </summary>
        public event EventHandler<ConnectEventArgs> DataReceived;
        /// <summary>
        /// Identifies the event which is triggered when data is sent.
        /// </summary>
        public event EventHandler<ConnectEventArgs> DataSent;
        /// <summary>
        /// Identifies the event which is triggered when connection state change.
        /// </summary>
        public event EventHandler<ConnectStateEventArgs> StateChanged;
        /// <summary>
        /// Gets or sets the timeout interval (in milliseconds) for connection.
        /// </summary>
        /// <remarks>
        /// Set zero to disable timeout
        /// </remarks>
        public int TimeoutInterval
        {
            get
            {
                if (mConnector != null)
                {
                    return mConnector.TimeoutInterval;
                }
                else return 0;
            }
            set
            {
                if (mConnector != null)
                {
                    mConnector.TimeoutInterval = value;
                }
            }
        }
        /// <summary>
        /// Reads a string from the connection.
        /// </summary>
        public string Read()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Reads a specified number of bytes from the connection into an array of bytes.
        /// </summary>
        public int Read(byte[] buffer, int index, int count)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Sends data string to the connection.
        /// </summary>
        /// <param name="data">string to send.</param>
        public void Write(string data)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Sends an specified number of bytes that were read from an array of bytes to the connection.
        /// </summary>
        /// <param name="buffer">buffer to send.</param>
        /// <param name="index">start index number.</param>
        /// <param name="count">bytes to send.</param>
        public void Write(byte[] buffer, int index, int count)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Gets module infos.
        /// </summary>
        /// <returns>
        /// The module infos, such as Key=ModuleID(integer), Value=LCModuleInfo.
        /// </returns>
        /// <seealso cref="IxteVex.LCModuleInfo"/>
        public Hashtable GetModuleInfos()
        {
            if (mConnector != null)
            {
                WaitLatencyTime();
                return mConnector.GetModuleInfos();
            }
            else return new Hashtable();
        }
        /// <summary>
        /// Open the function normally in a LC channel.
        /// </summary>
        /// <param name="strModuleID">Agilent module ID.</param>
        /// <param name="strChannelName">channel name in a Agilent instrument module. Normally, it is "".</param>
        /// <param name="bAlwaysNewCU">force to always use a new communication unit.</param>
        /// <returns>
        /// If succeed, returns a string that contains module name, channel name and a unique communication unit (CU) ID.
        /// If failed, returns "".
        /// </returns>
        /// <remarks>
        /// 1. To open a different LC channel, you can use different CU ID.
        /// </remarks>
        public string OpenChannel(string strModuleID, string strChannelName, bool bAlwaysNewCU)
        {
            if (mConnector != null)
            {
                WaitLatencyTime();
                return mConnector.OpenChannel(strModuleID, strChannelName, bAlwaysNewCU);
            }
            else return "";
        }
        /// <summary>
        /// Close the function normally in a LC channel.
        /// </summary>
        /// <param name="strModuleID">Agilent module ID.</param>
        /// <param name="strChannelName">channel name in a Agilent instrument module. Normally, it is "".</param>
        /// <returns></returns>
        public string CloseChannel(string strModuleID, string strChannelName)
        {
            if (mConnector != null)
            {
                WaitLatencyTime();
                return mConnector.CloseChannel(strModuleID, strChannelName);
            }
            else return "";
        }
        /// <summary>
        /// Returns the valid SendID to send data.
        /// </summary>
        /// <param name="strModuleID">Agilent module ID.</param>
        /// <param name="strChannelName">channel name in a Agilent instrument module. Normally, it is "".</param>
        /// <returns>
        /// The send channel ID.
        /// </returns>
        public string GetSendChannelID(string strModuleID, string strChannelName)
        {
            if (mConnector != null)
            {
                return mConnector.GetSendChannelID(strModuleID, strChannelName);
            }
            else return "";
        }
        /// <summary>
        /// Sends data to an specified LC channel.
        /// </summary>
        /// <param name="oData">data to send.</param>
        /// <param name="strChannelID">Communication channel ID.</param>
        /// <returns>
        /// The reply data.
        /// </returns>
        /// <seealso cref="LCReplyData"/>
        /// <remarks>
        /// 1. strChannelID must be filled by module communication channel ID. It can be obtained by GetSendChannelID.
        /// </remarks>
        public object SendData(object oData, string strChannelID)
        {
            if (mConnector != null)
            {
                WaitLatencyTime();
                return mConnector.SendData(oData, strChannelID);
            }
            else return new LCReplyData();
        }
        /// <summary>
        /// Threads to query new events.
        /// </summary>
        /// <param name="data">Unused.</param>
        private void QueryNewEventsThread(object data)
        {
            mQueryNewEventsThreadIsAlive = true;

            while (true)
            {
                lock (mQueryNewEventsThreadStopLock)
                {
                    if (mQueryNewEventsThreadStop)
                    {
                        mQueryNewEventsThreadIsAlive = false;
                        return;
                    }
                }

                Thread.Sleep(200);

                IConnectLICOPRemote connector = mConnector;
                if (connector != null)
                {
                    List<RemoteEventArgs> qEvents;
                    try
                    {
                        qEvents = connector.QueryNewEvents();
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (qEvents.Count > 0)
                    {
                        WaitLatencyTime();  //simulate communication latency
                        foreach (RemoteEventArgs qEvent in qEvents)
                        {
                            switch (qEvent.DataType)
                            {
                                case 0:  //0: state changed
                                    if (StateChanged != null) StateChanged(this, (ConnectStateEventArgs)(qEvent.Data));
                                    break;
                                case 1:  //1: connection timeout
                                    if (ConnectionTimeout != null) ConnectionTimeout(this, (ConnectEventArgs)qEvent.Data);
                                    break;
                                case 2:  //2: data received
                                    if (DataReceived != null) DataReceived(this, (ConnectEventArgs)qEvent.Data);
                                    break;
                                case 3:  //3: data sent
                                    if (DataSent != null) DataSent(this, (ConnectEventArgs)qEvent.Data);
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Connects remote server.
        /// </summary>
        /// <param name="strRemotehost">remote host name.</param>
        /// <returns>
        /// The remote connector proxy, or null if it is not available.
        /// </returns>
        private IConnectLICOPRemote ConnectRemoteServer(string strRemotehost)
        {
            BinaryServerFormatterSinkProvider bsfsp = new BinaryServerFormatterSinkProvider();
            bsfsp.TypeFilterLevel = TypeFilterLevel.Low;
            BinaryClientFormatterSinkProvider bcfsp = new BinaryClientFormatterSinkProvider();
            IDictionary sCh = new Hashtable();
            sCh["port"] = "0";
            sCh["name"] = "httpRemoteLICOPHost";
            sCh["typeFilterLevel"] = TypeFilterLevel.Low;  //remote events are polled via QueryNewEvents
            HttpChannel httpCh = new HttpChannel(sCh, bcfsp, bsfsp);

            //Check if Http channel already register
            bool bIsChannelRegistered = false;
            foreach (IChannel ch in ChannelServices.RegisteredChannels)
            {
                if (ch.ChannelName == httpCh.ChannelName)
                {
                    bIsChannelRegistered = true;
                    break;
                }
            }

            if (!bIsChannelRegistered)
            {
                ChannelServices.RegisterChannel(httpCh, false);
            }
            else
            {
                httpCh.StopListening(null);
            }

            string strUrl = "http://" + strRemotehost + ":65101/" + "theRemoteLICOPHostEndPoint";
            MarshalByRefObject mbro = (MarshalByRefObject)RemotingServices.Connect(typeof(IConnectLICOPRemote), strUrl);

            return mbro as IConnectLICOPRemote;
        }
        //-----------------------------------------------------------
        //Wait latency time, simulating network communication
        private void WaitLatencyTime()
        {
            if (mnLatencyTimeMS > 0)
            {
                Thread.Sleep(mnLatencyTimeMS);
            }
        }
    }
}
