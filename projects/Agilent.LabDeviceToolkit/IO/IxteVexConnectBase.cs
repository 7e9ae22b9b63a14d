/*
 * Manages a connection to a device that exposes named channels per module, and delivers everything
 * those channels report to subscribers on one background thread. Channels are opened by module ID
 * and channel name, kept in a concurrent table keyed by channel ID, and hooked so their incoming
 * data lands in a shared queue. A worker thread started by Connect drains that queue in order and
 * raises DataReceived. It holds back items for modules on a not-ready list until an EC event with
 * code 10 clears them, and holds most events while forwarding is off. SendData routes outgoing
 * commands to the channel's type-specific send method, and Disconnect stops the worker and clears
 * all shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Agilent.LabDeviceToolkit.IO.LicopDataTypes;
using System.Collections.Concurrent;

namespace Agilent.LabDeviceToolkit.IO
{
   public abstract class IxteVexConnectBase : MarshalByRefObject, IDisposable, IConnectLICOP, IAuxConnectionSupport
   {
      /// <summary>
      /// Static, so every instance writes to the same trace source; TraceData prefixes each entry
      /// with a millisecond timestamp.
      /// </summary>
      internal static TraceSource mTempTrace = new TraceSource("LDT-IxteVexConnect");

      public bool EnforceTelnet { get; set; } = false;

      public bool TryTls { get; set; } = false;

      private ConnectionState mConnectionState;

      private String mstrConnectString;

      private int mnTimeoutInterval;

      /// <summary>
      /// Module IDs whose queued data must not be delivered yet. Guarded by receivedDataCacheLock;
      /// entries are added by BlockModuleUntilEC10Event and removed when an EC10 event arrives for
      /// that module.
      /// </summary>
      private List<string> mReceivedDataModuleIDsNotReadyToUse;

      /// <summary>
      /// Set when the not-ready list becomes empty and reset whenever a module is added to it, so
      /// derived classes can wait until every blocked module has been released.
      /// </summary>
      protected AutoResetEvent mReceivedDataAllModulesReadyToUse;

      private object receivedDataCacheLock;

      /// <summary>
      /// Key is the channel ID from GetChannelID, for example "M1:IN", or "M1:IN:2" for an extra
      /// instance opened with bAlwaysNewCU.
      /// </summary>
      private readonly ConcurrentDictionary<string, LicopBaseChannel> mChannels = new ConcurrentDictionary<string, LicopBaseChannel>();

      /// <summary>
      /// Queue of data waiting for the worker thread; guarded by receivedDataCacheLock and kept in
      /// arrival order.
      /// </summary>
      private List<ConnectEventArgs> receivedDataCache;

      /// <summary>
      /// Auto-reset signal that wakes the worker whenever something is queued, forwarding is
      /// re-enabled, or shutdown is requested.
      /// </summary>
      AutoResetEvent receivedDataCacheWaiter = new AutoResetEvent(false);

      /// <summary>
      /// While false, the worker holds back LCEventData items outside the ranges accepted by
      /// IsEventToForward; other data types still pass.
      /// </summary>
      bool forwardEvents = false;

      private Thread mReceivedDataThread;

      private bool receivedDataThreadShutdownRequested;

      private bool receivedThreadIsAlive;

      public abstract Hashtable GetModuleInfos();

      public IxteVexConnectBase()
      {
         mConnectionState = ConnectionState.Unknown;
         mstrConnectString = "";
         // Milliseconds; passed to every SendCommand and list read, and shown in seconds in issue
         // messages (30000 gives "30s").
         mnTimeoutInterval = 30000;

         mReceivedDataModuleIDsNotReadyToUse = new List<string>();
         mReceivedDataAllModulesReadyToUse = new AutoResetEvent(false);

         receivedDataCacheLock = new object();

         receivedDataCache = new List<ConnectEventArgs>();

         mReceivedDataThread = null;
         receivedDataThreadShutdownRequested = false;
         receivedThreadIsAlive = false;
      }

      void IDisposable.Dispose()
      {
         // Only reachable through an IDisposable reference; it performs the same teardown as
         // Disconnect.
         Disconnect();
      }

      protected abstract bool IsConnected();

      protected abstract ILicopChannel GetLicopChannel(string strModuleID, string strChannelName, bool bUseEvents);

      public bool Connected
      {
         get
         {
            // True only when the transport reports a connection and at least one channel is
            // registered, so a connected transport with no open channels still counts as not
            // connected.
            return IsConnected() && ChannelsListNotEmpty();
         }
      }

      public virtual bool IsSecure
      {
         get { return false; }
      }

      public ConnectionState State
      {
         get { return mConnectionState; }
      }

      public string Address
      {
         get
         {
            return mstrConnectString;
         }
         set
         {
            // Assigning the current value does nothing; a new address first tears down the
            // existing connection, so channels never survive an address change.
            if (mstrConnectString != value)
            {
               Disconnect();
               mstrConnectString = value;
            }
         }
      }

      public int TimeoutInterval
      {
         get
         {
            return mnTimeoutInterval;
         }
         set
         {
            mnTimeoutInterval = value;
         }
      }

      public bool CanWrite
      {
         get
         {
            return false;
         }
      }

      public bool CanRead
      {
         get
         {
            return false;
         }
      }

      public String Read()
      {
         throw new NotSupportedException();
      }

      public int Read(byte[] buffer, int index, int count)
      {
         throw new NotSupportedException();
      }

      public void Write(String input)
      {
         throw new NotSupportedException();
      }

      public void Write(byte[] buffer, int index, int count)
      {
         throw new NotSupportedException();
      }

      /// <summary>
      /// Starts a new worker thread only if none exists or the previous one has left its loop, so
      /// repeated calls do not create extra threads. The caller's UI culture is handed to the
      /// worker so text produced during forwarding uses the same culture. The shutdown flag is
      /// cleared first so a restarted worker does not exit immediately.
      /// </summary>
      public virtual bool Connect()
      {
         TraceData("IxteVexConnectBase.Connect() called");

         receivedDataThreadShutdownRequested = false;
         if (mReceivedDataThread == null || !receivedThreadIsAlive)
         {
            mReceivedDataThread = new Thread(new ParameterizedThreadStart(ReceivedDataThread));
            mReceivedDataThread.Name = "ReceiveDataThreadConnectBase";
            mReceivedDataThread.IsBackground = true;
            mReceivedDataThread.Start(Thread.CurrentThread.CurrentUICulture);
         }
         return true;
      }

      public virtual void Disconnect()
      {
         TraceData("IxteVexConnectBase.Disconnect() called");

         // Set the flag before signalling: the worker checks it only after draining the queue, so
         // the wake-up lets it finish pending items and then exit.
         receivedDataThreadShutdownRequested = true;
         receivedDataCacheWaiter.Set();
         try
         {
            // Waits at most three seconds; if the worker is still busy in a subscriber, teardown
            // carries on without it.
            mReceivedDataThread?.Join(TimeSpan.FromSeconds(3));
         }
         catch (Exception) { }

         lock (receivedDataCacheLock)
         {
            mReceivedDataModuleIDsNotReadyToUse.Clear();
         }

         // Entries are dropped from the table without calling Close on the channels.
         mChannels.Clear();

         lock (channelOpenLocks)
         {
            channelOpenLocks.Clear();
         }

         lock (receivedDataCacheLock)
         {
            receivedDataCache.Clear();
         }
      }

      public event EventHandler<ConnectEventArgs> ConnectionTimeout;
      public event EventHandler<ConnectEventArgs> AuxConnectionTimeout;
      public event EventHandler<ConnectEventArgs> DataReceived;
      public event EventHandler<ConnectEventArgs> DataSent;
      public event EventHandler<ConnectStateEventArgs> StateChanged;

      /// <summary>
      /// Returns the full name of the opened or already existing channel, or an empty string if the
      /// channel type is unknown or the channel failed to open.
      /// </summary>
      public String OpenChannel(String strModuleID, String strChannelName, bool bAlwaysNewCU)
      {
         TraceData(string.Format("IxteVexConnectBase.OpenChannel({0},{1}) called",
            strModuleID != null ? strModuleID : "<null>", strChannelName != null ? strChannelName : "<null>"));

         var baseChannel = OpenChannelInternEx(strModuleID, strChannelName, bAlwaysNewCU);

         if (baseChannel == null)
            return "";

         return baseChannel.ChannelFullName;
      }

      /// <summary>
      /// The channel's DataReceived handler is detached before Close, so nothing it raises while
      /// closing reaches the queue. The return value is the channel ID when the ID was registered,
      /// otherwise an empty string.
      /// </summary>
      public String CloseChannel(String strModuleID, String strChannelName)
      {
         TraceData(string.Format("IxteVexConnectBase.CloseChannel({0},{1}) called",
            strModuleID != null ? strModuleID : "<null>", strChannelName != null ? strChannelName : "<null>"));
         String strChannelID = GetChannelID(strModuleID, strChannelName);

         if (mChannels != null
            && ChannelExists(strChannelID))
         {
            var lcChannel = GetBaseChannel(strChannelID);

            if (lcChannel != null)
            {
               lcChannel.DataReceived -= Channel_DataReceived;

               lcChannel.Close();

               TraceData("IxteVexConnectBase.mChannels.Remove(" + strChannelID + ")");

               LicopBaseChannel channel;
               mChannels.TryRemove(strChannelID, out channel);
            }

            return strChannelID;
         }
         else
         {
            IxteVexDevDrv.mTracer.WriteError("CloseChannel(): no '" + strChannelID + "' channel available at '" + mstrConnectString + "'.");
            return "";
         }
      }

      /// <summary>
      /// Falls back to any IN, CS_IO or TR channel of the same module when the exact ID is not
      /// registered, for example an extra instance whose ID carries a ":n" suffix.
      /// </summary>
      public string GetSendChannelID(string strModuleID, string strChannelName)
      {
         string channelID = GetChannelID(strModuleID, strChannelName);

         if (mChannels != null)
         {
            if (ChannelExists(channelID))
               return channelID;
            else
            {
               var foundChannel = mChannels.Values.FirstOrDefault(
                   c => c.ModuleTypeAndSerial == strModuleID
                   && (c is LicopINChannel || c is LicopCSIOChannel || c is LicopTRChannel));

               if (foundChannel != null)
                  return foundChannel.ChannelFullName;
            }
         }
         IxteVexDevDrv.mTracer.WriteError("GetSendChannelID(): no '" + channelID + "' channel available at '" + mstrConnectString + "'.");
         return "";
      }

      /// <summary>
      /// Returns an LCReplyData for command channels, or the FileWrite or FileRead result for FI
      /// channels. Throws if not connected, if the data is null or only whitespace, if the channel
      /// ID is empty, or if the channel is not registered or has no handler.
      /// </summary>
      public Object SendData(Object oData, string strChannelID)
      {
         TraceData(string.Format("IxteVexConnectBase.SendData({0},{1}) called Stacktrace: {2}",
             oData != null ? oData.ToString() : "<null>", strChannelID != null ? strChannelID : "<null>", Environment.StackTrace));
         if (!Connected)
         {
            throw new InstrumentInvalidException();
         }

         if (oData == null)
         {
            throw new ArgumentNullException("Data");
         }
         if (oData is String && ((String)oData).Trim().Length == 0)
         {
            throw new ArgumentNullException("String");
         }
         if (strChannelID == null
            || strChannelID.Trim().Length == 0)
         {
            throw new ArgumentNullException("Channel");
         }

         // The channel ID may carry extra fields separated by '|'. Only the first field selects
         // the channel; FI channels use the rest, as in "M1:FI|R|log.txt", which reads the file
         // log.txt into the supplied stream.
         String[] strCU = strChannelID.Split(new char[] { '|' });
         if (mChannels != null
            && ChannelExists(strCU[0]))
         {
            // DataSent is raised before the command goes out, for every supported channel type.
            if (DataSent != null)
               DataSent(this, new ConnectEventArgs(oData));

            LicopBaseChannel baseChannel = GetBaseChannel(strCU[0]);
            LCReplyData replyData = null;

            if (baseChannel is LicopINChannel)
            {
               LicopINChannel lcChannel = (LicopINChannel)baseChannel;
               string strCommand = oData as String;
               if (strCommand != null)
               {
                  // "DIAG:LIST..." does not start with "LIST", so the two checks cannot both
                  // match. List commands are routed through an extra LI or DI channel that
                  // collects the list data.
                  if (strCommand.ToUpper().StartsWith("LIST"))
                  {
                     replyData = OpenListChannelAndSendListCmd(replyData, strCommand, lcChannel, "LI");
                  }
                  else if (strCommand.ToUpper().StartsWith("DIAG:LIST"))
                  {
                     replyData = OpenListChannelAndSendListCmd(replyData, strCommand, lcChannel, "DI");
                  }
                  else
                  {
                     replyData = lcChannel.SendCommand(strCommand, mnTimeoutInterval);
                  }

                  // Timeouts do not throw. They are turned into communication-issue items queued
                  // to subscribers, and the reply is still returned to the caller.
                  switch (replyData.Type)
                  {
                     case LCReplyData.ReplyType.ReplyTimeout:
                        PostData(
                            this,
                            new ConnectEventArgs(
                                new LicopDataTypes.LCCommunicationIssueData(lcChannel)
                                {
                                   IssueType =
                                       LicopDataTypes.LCCommunicationIssueData.CommunicationIssueType
                                           .ChannelReadTimeout,
                                   Parameter =
                                       string.Format(
                                           "Read from {0} timed out while waiting for reply to command {1} (Timeout: {2}s)",
                                           lcChannel.ChannelFullName, strCommand, (mnTimeoutInterval / 1000)),
                                   AffectedCommand = strCommand
                                }));
                        break;
                     // ReplyImpossible is reported as a write timeout, while ReplyTimeout is
                     // reported as a read timeout.
                     case LCReplyData.ReplyType.ReplyImpossible:
                        PostData(
                            this,
                            new ConnectEventArgs(
                                new LicopDataTypes.LCCommunicationIssueData(lcChannel)
                                {
                                   IssueType =
                                       LicopDataTypes.LCCommunicationIssueData.CommunicationIssueType
                                           .ChannelWriteTimeout,
                                   Parameter =
                                       string.Format(
                                           "Write to channel {0} timed out while writing command {1} (Timeout: {2}s)",
                                           lcChannel.ChannelFullName, strCommand, (mnTimeoutInterval / 1000)),
                                   AffectedCommand = strCommand
                                }));
                        break;
                  }
               }
            }
            else if (baseChannel is LicopCSIOChannel)
            {
               LicopCSIOChannel lcChannel = (LicopCSIOChannel)baseChannel;
               string strCommand = oData as String;
               if (strCommand != null)
               {
                  replyData = lcChannel.SendCommand(strCommand, mnTimeoutInterval);
               }
            }
            else if (baseChannel is LicopTRChannel)
            {
               LicopTRChannel lcChannel = (LicopTRChannel)baseChannel;
               string strCommand = oData as String;
               if (strCommand != null)
               {
                  replyData = lcChannel.SendCommand(strCommand, mnTimeoutInterval);
               }
            }
            else if (baseChannel is LicopLDChannel)
            {
               LicopLDChannel lcChannel = (LicopLDChannel)baseChannel;
               // Binary data only: non-byte-array input leaves a blank reply with no command and
               // no type set.
               replyData = new LCReplyData();
               byte[] oDataBytes = oData as byte[];
               if (oDataBytes != null)
               {
                  replyData.Command = "Datablock with " + oDataBytes.Length + " bytes";
                  if (lcChannel.DownloadBinaryData(oDataBytes))
                  {
                     replyData.Type = LCReplyData.ReplyType.ReplyAccepted;
                  }
                  else
                  {
                     replyData.Type = LCReplyData.ReplyType.ReplyError;
                  }
               }
            }
            else if (baseChannel is LicopFIChannel)
            {
               LicopFIChannel lcChannel = (LicopFIChannel)baseChannel;
               // Without both a mode field and a path field, or with a mode other than "W" or "R",
               // nothing is done and an empty reply is returned below.
               if (strCU.Length > 2)
               {
                  if (strCU[1] == "W")
                  {
                     return lcChannel.FileWrite(strCU[2], (Stream)oData);
                  }
                  else if (strCU[1] == "R")
                  {
                     return lcChannel.FileRead(strCU[2], (Stream)oData);
                  }
               }
            }
            else
            {
               throw new LCChannelNotFoundException("No appropriate channel handler for: " + strChannelID);
            }

            // Reached, for example, when an IN, CS_IO or TR channel gets non-string data. Callers
            // then receive an empty reply object rather than null.
            if (replyData == null)
            {
               replyData = new LCReplyData();
            }

            IxteVexDevDrv.mTracer.WriteInfo("Sent/replied data from '" + mstrConnectString + "': " + replyData.ToString());
            return replyData;
         }
         else
         {
            throw new LCChannelNotFoundException("Channel not open: " + strChannelID);
         }
      }

      private bool ChannelsListNotEmpty()
      {
         return mChannels.Count > 0;
      }

      private bool ChannelExists(string strChannelID)
      {
         // ConcurrentDictionary rejects null keys with an exception, so a null ID is answered as
         // "not present" here instead.
         if (strChannelID == null) return false;
         return mChannels.ContainsKey(strChannelID);
      }

      private LicopBaseChannel GetBaseChannel(string strChannelID)
      {
         LicopBaseChannel channel;
         // Returns null when the ID is absent, including when another thread removed it after
         // ChannelExists was checked.
         mChannels.TryGetValue(strChannelID, out channel);
         return channel;
      }

      protected void TraceData(string p)
      {
         mTempTrace.TraceInformation("{0}: {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), p);
      }

      protected void NotifyConnectionTimeout()
      {
         if (ConnectionTimeout != null)
         {
            ConnectionTimeout(this, new ConnectEventArgs());
         }
      }

      protected void NotifyAuxConnectionTimeout()
      {
         if (AuxConnectionTimeout != null)
         {
            AuxConnectionTimeout(this, new ConnectEventArgs());
         }
      }

      /// <summary>
      /// Does nothing if the state is unchanged. Entering ErrorAccess turns event forwarding off
      /// before subscribers are told. Entering Connected turns it back on only after StateChanged
      /// has run, so held events reach subscribers once they have seen the new state.
      /// </summary>
      protected void InternSetState(ConnectionState State)
      {
         var prevState = mConnectionState;
         if (mConnectionState != State)
         {
            if (State == ConnectionState.ErrorAccess)
            {
               DisableEventForwarding();
            }
            mConnectionState = State;

            if (StateChanged != null)
            {
               var ea = new ConnectStateEventArgs { PreviousState = prevState, CurrentState = mConnectionState };
               StateChanged(this, ea);
               // The transition is traced only when someone is subscribed; otherwise a warning is
               // written instead.
               TraceData(String.Format("IxteVexConnectBase: set state from '{0}' to '{1}'", prevState.ToString(), mConnectionState.ToString()));
            }
            else
            {
               IxteVexDevDrv.mTracer.WriteWarning("Not posted data from '" + mstrConnectString + "': " + State.ToString());
            }

            if (State == ConnectionState.Connected)
            {
               EnableEventForwarding();
            }
         }
      }

      /// <summary>
      /// Entry for raw bytes arriving on a channel. The channel decodes them only if it was opened
      /// with events enabled, and data for unknown IDs is dropped. An EC10 event releases its
      /// module from the not-ready list before the decoded item is queued.
      /// </summary>
      protected void PostData(String strChannelID, byte[] data)
      {
         if (ChannelExists(strChannelID))
         {
            LicopBaseChannel baseChannel = GetBaseChannel(strChannelID);
            if (baseChannel.UseEvents)
            {
               LCBaseData remotedata = baseChannel.ProcessDataDirectly(data);
               if (remotedata != null)
               {
                  LCEventData lableventdata = remotedata as LCEventData;
                  if (lableventdata != null
                     && lableventdata.CodeNumber == 10 && lableventdata.EventType == "EC")
                  {
                     lock (receivedDataCacheLock)
                     {
                        mReceivedDataModuleIDsNotReadyToUse.Remove(lableventdata.ModuleUniqueIdentifier);

                        TraceData(String.Format("IxteVexConnectBase.Blacklist: removed '{0}' in special PostData() for Playback-ConnectObject, just received EC10", lableventdata.ModuleUniqueIdentifier));

                        // When the last blocked module is released, waiters on
                        // mReceivedDataAllModulesReadyToUse are woken.
                        if (0 == mReceivedDataModuleIDsNotReadyToUse.Count)
                        {
                           mReceivedDataAllModulesReadyToUse.Set();
                        }
                     }
                  }
                  var eventargs = new ConnectEventArgs(remotedata);
                  PostData(this, eventargs);
               }
            }
         }
      }

      /// <summary>
      /// This is only used if no framework event queue is active (channel tests), 
      /// to avoid a lot of code duplication
      /// </summary>
      protected LCBaseData PostDataTest(String strChannelID, byte[] data)
      {
         // Runs the same decoding and EC10 release as PostData, but returns the decoded item to
         // the caller instead of queueing it. It returns null if the channel is unknown, not
         // event-based, or produced nothing.
         if (ChannelExists(strChannelID))
         {
            LicopBaseChannel baseChannel = GetBaseChannel(strChannelID);
            if (baseChannel.UseEvents)
            {
               LCBaseData remotedata = baseChannel.ProcessDataDirectly(data);
               if (remotedata != null)
               {
                  LCEventData lableventdata = remotedata as LCEventData;
                  if (lableventdata != null
                     && lableventdata.CodeNumber == 10 && lableventdata.EventType == "EC")
                  {
                     lock (receivedDataCacheLock)
                     {
                        mReceivedDataModuleIDsNotReadyToUse.Remove(lableventdata.ModuleUniqueIdentifier);

                        TraceData(String.Format("Blacklist: removed '{0}' in special PostData() for Playback-ConnectObject, just received EC10", lableventdata.ModuleUniqueIdentifier));

                        if (0 == mReceivedDataModuleIDsNotReadyToUse.Count)
                        {
                           mReceivedDataAllModulesReadyToUse.Set();
                        }
                     }
                  }

                  return remotedata;
               }
            }
         }
         return null;
      }


      void EnableEventForwarding()
      {
         TraceData("IxteVexConnectBase.EnableEventForwarding");

         forwardEvents = true;
         // Wakes the worker so it rescans the queue for events it skipped while forwarding was
         // off.
         receivedDataCacheWaiter.Set();
      }

      void DisableEventForwarding()
      {
         TraceData("IxteVexConnectBase.DisableEventForwarding");

         forwardEvents = false;
      }

      /// <summary>
      /// Handler attached to every channel this class opens. It releases the module on an EC10
      /// event, the same way PostData does for raw bytes, and then queues the item.
      /// </summary>
      protected void Channel_DataReceived(Object sender, ConnectEventArgs e)
      {
         TraceData("IxteVexConnectBase.Received: " + e.Data.ToString());

         LCEventData lableventdata = e.Data as LCEventData;
         if (lableventdata != null
            && lableventdata.CodeNumber == 10 && lableventdata.EventType == "EC")
         {
            lock (receivedDataCacheLock)
            {
               mReceivedDataModuleIDsNotReadyToUse.Remove(lableventdata.ModuleUniqueIdentifier);

               TraceData(String.Format("IxteVexConnectBase.Blacklist: removed '{0}' in channel_DataReceived(), just received EC10", lableventdata.ModuleUniqueIdentifier));
               if (0 == mReceivedDataModuleIDsNotReadyToUse.Count)
               {
                  mReceivedDataAllModulesReadyToUse.Set();
               }
            }
         }

         PostData(sender, e);
      }

      /// <summary>
      /// A ConfigChangeRemovedModule notice first purges the module's queued items. If a queued
      /// new-module notice for the same module was among them, the removal notice is dropped too,
      /// so subscribers see neither. Otherwise the notice is queued like any other item.
      /// </summary>
      protected void PostData(Object sender, ConnectEventArgs e)
      {
         LCProtocolData protocolData = e.Data as LCProtocolData;
         if (protocolData != null)
         {
            if (protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeRemovedModule)
            {
               string moduleID = protocolData.Param;
               bool sendEventToHigherLayer = ReceivedDataCacheCleanUp(moduleID);
               if (sendEventToHigherLayer)
               { return; }
            }
         }

         lock (receivedDataCacheLock)
         {
            // Items are queued only while the worker is running; anything posted before Connect or
            // after shutdown is dropped.
            if (receivedThreadIsAlive)
            {
               receivedDataCache.Add(e);
               receivedDataCacheWaiter.Set();
            }
         }
      }

      /// <summary>
      /// Worker loop. Each wake-up drains every item that is currently deliverable, then exits if
      /// shutdown was requested; otherwise it sleeps until the next signal. Held items stay in the
      /// queue across wake-ups.
      /// </summary>
      private void ReceivedDataThread(Object uiCulture)
      {
         receivedThreadIsAlive = true;
         Thread.CurrentThread.CurrentUICulture = uiCulture as CultureInfo;
         while (true)
         {
            receivedDataCacheWaiter.WaitOne();
            ConnectEventArgs nextDataToSend = null;
            while ((nextDataToSend = ReceivedDataCacheGetNextItem()) != null)
            {
               // Items taken from the queue while nobody is subscribed to DataReceived are not put
               // back; they are only traced.
               if (DataReceived != null)
               {
                  TraceData("IxteVexConnectBase.Forward: " + nextDataToSend.Data.ToString());
                  // The type name only selects the trace level: protocol notices as warnings,
                  // events as info, everything else as verbose.
                  var typeName = nextDataToSend.Data.GetType().Name;
                  if (typeName == "LCProtocolData")
                  {
                     IxteVexDevDrv.mTracer.WriteWarning("Posted data from '" + mstrConnectString + "': " + nextDataToSend.Data.ToString());
                  }
                  else if (typeName == "LCEventData")
                  {
                     IxteVexDevDrv.mTracer.WriteInfo("Posted data from '" + mstrConnectString + "': " + nextDataToSend.Data.ToString());
                  }
                  else
                  {
                     IxteVexDevDrv.mTracer.WriteVerbose("Posted data from '" + mstrConnectString + "': " + nextDataToSend.Data.ToString());
                  }
                  // Subscribers run on this worker thread, outside the queue lock, so posting new
                  // data from a handler does not block.
                  DataReceived(this, nextDataToSend);
               }
               else
               {
                  IxteVexDevDrv.mTracer.WriteWarning("Not posted data from '" + mstrConnectString + "': " + nextDataToSend.Data.ToString());
               }
            }

            if (receivedDataThreadShutdownRequested)
            {
               receivedThreadIsAlive = false;
               lock (receivedDataCacheLock)
               {
                  receivedDataCache.Clear();
               }
               break;
            }
         }
      }

      /// <summary>
      /// Returns the oldest deliverable item and removes it from the queue, or null when none is
      /// deliverable. An item is skipped if its module is on the not-ready list, or if forwarding
      /// is off and it is an event outside the allowed codes. Skipped items keep their place, so
      /// per-module order is preserved.
      /// </summary>
      private ConnectEventArgs ReceivedDataCacheGetNextItem()
      {
         lock (receivedDataCacheLock)
         {
            int i = 0;
            while (i < receivedDataCache.Count)
            {
               string moduleID = ReceivedDataCacheGetItemModuleID(i);
               // Items without a module ID resolve to "" and are delivered unless "" itself is on
               // the not-ready list.
               if (!mReceivedDataModuleIDsNotReadyToUse.Contains(moduleID))
               {
                  var eventArgs = receivedDataCache[i];
                  if (!forwardEvents)
                  {
                     var d = eventArgs.Data as LCEventData;
                     if (d != null && !IsEventToForward(d))
                     {
                        i++;
                        continue;
                     }
                  }
                  receivedDataCache.RemoveAt(i);
                  return eventArgs;
               }
               i++;
            }
         } // lock
         return null;
      }

      private bool IsEventToForward(LCEventData eventData)
      {
         // Events allowed through while forwarding is off: codes up to 1000, plus 10180 to 10183.
         // For example, code 10181 passes and code 5000 is held.
         return eventData.CodeNumber <= 1000 ||
                10180 <= eventData.CodeNumber && eventData.CodeNumber <= 10183;
      }

      /// <summary>
      /// Helper function to determine Module ID of a received data item.
      /// Assume that receivedDataCacheLock is set.
      /// </summary>
      private string ReceivedDataCacheGetItemModuleID(int i)
      {
         // Device data yields its module identifier; a new-module or removed-module notice yields
         // its Param; anything else yields "".
         var item = receivedDataCache[i].Data;
         LCLabDeviceData labDeviceData = item as LCLabDeviceData;
         if (labDeviceData != null)
         {
            return labDeviceData.ModuleUniqueIdentifier;
         }
         LCProtocolData protocolData = item as LCProtocolData;
         if (protocolData != null
             && (protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeNewModule
                 || protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeRemovedModule))
         {
            return protocolData.Param;
         }
         return "";
      }

      /// <summary>
      /// Removes received data cache items corresponding to module.
      /// Supposed to be called whenever an event is received that the module goes offline.
      /// </summary>
      private bool ReceivedDataCacheCleanUp(string strModuleID)
      {
         bool retVal = false;
         lock (receivedDataCacheLock)
         {
            List<int> itemsToRemove = new List<int>();
            // Indices are collected from the end toward the front, so removing them in that order
            // never shifts an index still waiting to be removed. For example, matches at 5 and 2
            // are removed as 5 and then 2.
            for (int i = receivedDataCache.Count - 1; i >= 0; i--)
            {
               LCLabDeviceData labDeviceData = receivedDataCache[i].Data as LCLabDeviceData;
               if (labDeviceData != null)
               {
                  if (labDeviceData.ModuleUniqueIdentifier == strModuleID)
                  {
                     itemsToRemove.Add(i);
                  }
               }
               else
               {
                  LCProtocolData protocolData = receivedDataCache[i].Data as LCProtocolData;
                  if (protocolData != null)
                  {
                     if (protocolData.Param == strModuleID)
                     {
                        itemsToRemove.Add(i);
                        // Becomes true only if a removed item was a new-module notice for this
                        // module that was still waiting in the queue.
                        retVal |= protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeNewModule;
                     }
                  }
               }
            }
            foreach (var i in itemsToRemove)
            {
               TraceData(String.Format("Removed cache data item #{0} -> {1}", i,
                   receivedDataCache[i].Data.ToString()));
               receivedDataCache.RemoveAt(i);
            }
         }
         return retVal;
      }

      /// <summary>
      /// Returns the not-ready module IDs, each followed by a comma (for example "A,B,"), or an
      /// empty string if none are blocked. Safe to call while the lock is already held, because C#
      /// locks are re-entrant.
      /// </summary>
      protected string GetModuleBlackList()
      {
         lock (receivedDataCacheLock)
         {
            StringBuilder theValues = new StringBuilder();
            foreach (string value in mReceivedDataModuleIDsNotReadyToUse)
            {
               theValues.Append(value).Append(",");
            }
            return theValues.ToString();
         }
      }

      private void CloseChannelSeparateThread(object data)
      {
      }

      protected void DisposeAllChannels()
      {
         // Each key is passed as the module ID with an empty channel name, so GetChannelID returns
         // the key unchanged and CloseChannel targets exactly that entry.
         foreach (string k in mChannels.Keys.Where(k => k != null))
         {
            CloseChannel(k, "");
         }
      }

      protected bool ModuleExistsInChannelsList(string strModuleID)
      { return mChannels.Values.Any(c => c.ModuleTypeAndSerial == strModuleID); }

      protected string GetChannelID(String strModuleID, String strChannelName)
      {
         // "M1" with "IN" gives "M1:IN"; a null or empty channel name gives just "M1".
         return string.IsNullOrEmpty(strChannelName) ? strModuleID : strModuleID + ":" + strChannelName;
      }

      protected void AddBasicChannels(String strModuleID)
      {
         // Modules marked with the TargetLeoSlave attribute get a CS_IO channel instead of the IN
         // and EV pair.
         var isCANSlave = LC1100ModuleDefinitions.HasAttribute(strModuleID, LCAttributes.TargetLeoSlave);
         AddBasicChannels(strModuleID, isCANSlave);
      }

      protected void AddBasicChannels(String strModuleID, bool bIsCANSlave)
      {
         // Skipped if the module already has any channel, so calling it again for a module opens
         // nothing new.
         if (!ModuleExistsInChannelsList(strModuleID))
         {
            if (bIsCANSlave)
            {
               OpenChannelIntern(strModuleID, "CS_IO");
            }
            else
            {
               OpenChannelIntern(strModuleID, "IN");
               OpenChannelIntern(strModuleID, "EV");
            }
         }
      }

      protected void RemoveAllChannels(String strModuleID)
      {
         // Works on a snapshot (ToArray), so entries can be removed from the concurrent table
         // while looping.
         var oldChannels = mChannels.ToArray().Where(cc => cc.Value.ModuleTypeAndSerial == strModuleID);
         foreach (var oldItem in oldChannels)
         {
            oldItem.Value.DataReceived -= Channel_DataReceived;
            oldItem.Value.Close();
            TraceData("IxteVexConnectBase.mChannels.Remove(" + oldItem.Key + ")");

            LicopBaseChannel channel;
            mChannels.TryRemove(oldItem.Key, out channel);
         }
      }

      /// <summary>
      /// Module types ending in "-R" get no extra channel, and the command is sent without list
      /// collection. Otherwise the LI or DI channel for the module is opened (or reused) and
      /// locked, so concurrent list commands on the same module do not interleave their list reads.
      /// </summary>
      private LCReplyData OpenListChannelAndSendListCmd(LCReplyData ReplyData, string strCommand, LicopINChannel INChannel, string CUName)
      {
         LicopBaseChannel ExtraChannel = null;
         if (!INChannel.ModuleType.EndsWith("-R"))
         {
            ExtraChannel = OpenChannelInternEx(INChannel.ModuleTypeAndSerial, CUName, false);
         }


         if (ExtraChannel != null)
         {
            lock (ExtraChannel)
            {
               ReplyData = INChannel.SendCommand(strCommand, mnTimeoutInterval);

               // query again if free space or control in use
               for (int rep = 0;
                   rep < 2 && ReplyData != null && !ReplyData.IsAcceptedCommand && ReplyData.CodeNumber == 105;
                   rep++)
               {
                  Thread.Sleep(200);
                  ReplyData = INChannel.SendCommand(strCommand, mnTimeoutInterval);
               }

               // List data is read from the extra channel only after the command was accepted;
               // otherwise the reply is returned without it.
               if (ReplyData != null && ReplyData.Type == LCReplyData.ReplyType.ReplyAccepted)
               {
                  if (CUName.Equals("LI"))
                  {
                     ReplyData.AdditionalLabDeviceData = ((LicopLIChannel)ExtraChannel).GetListData(mnTimeoutInterval);
                  }
                  else if (CUName.Equals("DI"))
                  {
                     ReplyData.AdditionalLabDeviceData = ((LicopDIChannel)ExtraChannel).GetListData(mnTimeoutInterval);
                  }
               }
            }
         }
         else
         {
            ReplyData = INChannel.SendCommand(strCommand, mnTimeoutInterval);
         }
         return ReplyData;
      }

      protected void OpenChannelIntern(string strModuleID, string strChannelName)
      {
         OpenChannelInternEx(strModuleID, strChannelName, false);
      }
      private readonly Dictionary<string, object> channelOpenLocks = new Dictionary<string, object>();

      /// <summary>
      /// Opens a channel or returns the one already registered under the same ID. Opening is
      /// serialized per channel ID through a lock object created on first use. If the new channel
      /// fails to open it is removed again, and null is returned.
      /// </summary>
      private LicopBaseChannel OpenChannelInternEx(string strModuleID, string strChannelName, bool bAlwaysNewCU)
      {
         string strChannelID = GetChannelID(strModuleID, strChannelName);

         object channelOpenLock;
         lock (channelOpenLocks)
         {
            // The lock table is guarded by its own lock; each channel ID keeps the same lock
            // object until Disconnect clears the table.
            if (channelOpenLocks.ContainsKey(strChannelID))
            {
               channelOpenLock = channelOpenLocks[strChannelID];
            }
            else
            {
               channelOpenLock = new object();
               channelOpenLocks.Add(strChannelID, channelOpenLock);
            }
         }
         if (mChannels != null)
         {
            int nCUNo = 0;
            lock (channelOpenLock)
            {
               if (ChannelExists(strChannelID))
               {
                  // Looks for the first free suffix from 1 to 9. For example, if "M1:LI" and
                  // "M1:LI:1" exist, the new ID becomes "M1:LI:2" with instance number 2. If all
                  // nine are taken, nCUNo stays 0 and the existing channel is returned.
                  if (bAlwaysNewCU)
                  {
                     for (int index = 1; index < 10; index++)
                     {
                        string newIndex = strChannelID + ":" + index;
                        if (!ChannelExists(newIndex))
                        {
                           nCUNo = index;
                           strChannelID = newIndex;
                           break;
                        }
                     }
                  }
                  if (nCUNo == 0)
                  {
                     // we have an old Channel again (could already be closed)
                     var lcChannel2 = GetBaseChannel(strChannelID);
                     return lcChannel2;
                  }
               }

               // The device channel is requested by the plain channel name; the instance number
               // reaches only the wrapper constructor.
               ILicopChannel lcChannel = GetLicopChannel(strModuleID, strChannelName, true);

               if (lcChannel != null)
               {
                  LicopBaseChannel newChannel = null;
                  switch (strChannelName)
                  {
                     case "EV":
                        newChannel = new LicopEVChannel(lcChannel, nCUNo);
                        // Block this module for all channels from updating until we know it's not
                        // in use. This is done by an event (labconfig) in the NewChannel() 
                        BlockModuleUntilEC10Event(strModuleID, "just opened EV-CU");
                        break;
                     case "IN":
                        newChannel = new LicopINChannel(lcChannel, nCUNo);
                        break;
                     case "CS_IO":
                        newChannel = new LicopCSIOChannel(lcChannel, nCUNo);
                        break;
                     case "MO":
                        newChannel = new LicopMOChannel(lcChannel, nCUNo);
                        break;
                     case "LI":
                        newChannel = new LicopLIChannel(lcChannel, nCUNo);
                        break;
                     case "DI":
                        newChannel = new LicopDIChannel(lcChannel, nCUNo);
                        break;
                     case "LD":
                        newChannel = new LicopLDChannel(lcChannel, nCUNo);
                        break;
                     case "AR":
                        newChannel = new LicopARChannel(lcChannel, nCUNo);
                        break;
                     case "RD":
                        newChannel = new LicopRDChannel(lcChannel, nCUNo);
                        break;
                     case "RDSIGMON":
                        newChannel = new LicopRDSIGMONChannel(lcChannel, nCUNo);
                        break;
                     case "RDSCANMON":
                        newChannel = new LicopRDSCANMONChannel(lcChannel, nCUNo);
                        break;
                     case "RAWD":
                        newChannel = new LicopRAWDChannel(lcChannel, nCUNo);
                        break;
                     case "TR":
                        newChannel = new LicopTRChannel(lcChannel, nCUNo);
                        break;
                     case "DD":
                        newChannel = new LicopDDChannel(lcChannel, nCUNo);
                        break;
                     case "MS":
                        newChannel = new LicopMSChannel(lcChannel, nCUNo);
                        break;
                     case "FI":
                        newChannel = new LicopFIChannel(lcChannel, nCUNo);
                        break;
                     case "UP":
                        newChannel = new LicopUPChannel(lcChannel, nCUNo);
                        break;
                     // Unknown names return null before anything is registered.
                     default:
                        IxteVexDevDrv.mTracer.WriteError("OpenChannelInternEx(): no '" + strChannelID + "' channel available at '"
                            + mstrConnectString + "'.");
                        return null;
                  }

                  TraceData("IxteVexConnectBase.mChannels.Add(" + strChannelID + ")");
                  // Registered and hooked before Open, so data the channel reports while opening
                  // already reaches Channel_DataReceived.
                  mChannels.TryAdd(strChannelID, newChannel);

                  newChannel.DataReceived += Channel_DataReceived;
                  newChannel.Open();

                  if (newChannel.IsChannelOpened)
                  {
                     return newChannel;
                  }
                  else
                  {
                     TraceData("IxteVexConnectBase.mChannels.Remove(" + strChannelID + ")");

                     LicopBaseChannel channel;
                     mChannels.TryRemove(strChannelID, out channel);

                     newChannel.Close();

                     newChannel = null;
                  }
               }
            }
         }
         IxteVexDevDrv.mTracer.WriteError("OpenChannelInternEx(): no '" + strChannelID + "' channel available at '"
             + mstrConnectString + "'.");
         return null;
      }

      protected void BlockModuleUntilEC10Event(string strModuleID, string strTraceText)
      {
         // Adds the module once and resets the all-ready event, so its queued and future data
         // waits until an EC10 event releases it. Adding a module already on the list leaves the
         // list and the event unchanged.
         lock (receivedDataCacheLock)
         {
            TraceData(String.Format("IxteVexConnectBase.Blacklist content '{0}' - add module {1} - {2}", GetModuleBlackList(), strModuleID, strTraceText));

            if (!mReceivedDataModuleIDsNotReadyToUse.Contains(strModuleID))
            {
               mReceivedDataModuleIDsNotReadyToUse.Add(strModuleID);
               mReceivedDataAllModulesReadyToUse.Reset();
            }
         }
      }
   }
}
