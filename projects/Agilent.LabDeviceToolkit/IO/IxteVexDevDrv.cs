/*
 * Drives lab modules over a LICOP connection. It keeps per-module caches of the latest
 * state-machine, feedback, error and not-ready events, and it sends commands and can wait for
 * matching events. Incoming data enters through mConnection_DataReceived, which adds lookup
 * descriptions to events, updates the caches and releases any pending event wait. The handler then
 * queues the data for the background ReceiveDataThread, which raises DataReceived, and copies it
 * into every registered poll cache. The Connection setter subscribes to the connection; once it is
 * connected, the module list is built, the component is marked Valid and that thread is started,
 * while a disconnect clears all caches and marks the component Invalid. The event-wait list, its
 * mode and the last matched event are shared fields, so starting a new wait replaces the list of
 * any earlier one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Diagnostics;
using Agilent.Licop.Lookup;
using Connection = Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.IO
{
	///<summary>
	///Class to communicate with Lab Instruments
	///</summary>
	[PlugInName("IxteVex")]
	public class IxteVexDevDrv : MarshalByRefObject, Connection.IInstrument, IComponent, Connection.IConnectable, IIxteVexDevDrv

	{
		#region Fields

		/// <summary>
		/// Each prefix is followed by "Type:Serial" of a module to form an mEventList key, e.g.
		/// HashCodeLastEEEvent for type T and serial 42 gives "LastErrorEvent@T:42", the slot for
		/// that module's most recent error event.
		/// </summary>
		private const string HashCodeLastEEEvent = "LastErrorEvent@";
		/// <summary>
		/// A placeholder under this prefix marks that LoadPreconnectEvents has already run for a
		/// module, so the device's ERR2 buffer is read at most once per connection.
		/// </summary>
		private const string HashCodePreconEEEvents = "LastPreconnectEvent@";
		/// <summary>
		/// Written by UpdateEventDictionary when an ES event with code 107 arrives; its presence
		/// stops both the preconnect load and the last-error fallback in GetErrorEventList for that
		/// module.
		/// </summary>
		private const string HashCodeLastCLER = "LastCLER@";
		/// <summary>
		/// Here the prefix is followed by the event code and "@" before the module, e.g. code 10180
		/// on T:42 gives "NRDYChange_@10180@T:42", which GetCachedNotReadyState reads back.
		/// </summary>
		private const string HashCodeNRDYChange = "NRDYChange_@"; //notreadies for single receive

		/// <summary>
		/// Changed only through InternSetInstrumentState under moLock; CheckStatusValid rejects
		/// calls unless it is Valid.
		/// </summary>
		private ComponentState mState; //Enum - ComponentState
		private string mstrIdentifier;
		/// <summary>
		/// mConnectionLICOP is the same object as mConnection seen through IConnectLICOP, or null
		/// when the connection does not implement that interface; almost every device call goes
		/// through it.
		/// </summary>
		private Connection.IConnect mConnection;
		internal IConnectLICOP mConnectionLICOP;
		private object moLock; //Protect access to the component from different threads

		/// <summary>
		/// Maps string keys to the newest event of that kind: "statemachinename@Type:Serial" (lower
		/// case) for ES events with a state machine name, "code@Type:Serial" for other ES and for
		/// EF events, plus the prefixed keys above. Guarded by locking the dictionary itself.
		/// </summary>
		private Dictionary<string, LCEventData> mEventList;
		/// <summary>
		/// Error events of all modules, newest first; guarded by locking the list itself. When both
		/// locks are needed the code takes this one before mEventList.
		/// </summary>
		private List<LCEventData> mErrorEventList;
		/// <summary>
		/// Set when a wait condition is met; the synchronous wait blocks on it, while the
		/// asynchronous wait uses mTaskCompletionSource instead.
		/// </summary>
		private AutoResetEvent mWaitForLCEventSync;
		private TaskCompletionSource<object> mTaskCompletionSource;
		/// <summary>
		/// Expected events of the pending wait, or null when none is pending. ParamNumber -1
		/// accepts any parameter, and -2 marks an entry already matched in wait-for-all mode.
		/// </summary>
		private List<LCEventData> mWaitForLCEventList;
        private object mWaitForLCEventListLock;
		private bool mbWaitForAllLCEvents;
		/// <summary>
		/// The event that completed the wait; copied into the reply's AdditionalLabDeviceData.
		/// </summary>
		private LCEventData mWaitForLCEventLastEvent;
		/// <summary>
		/// Sorted module list, replaced as a whole by UpdateModulesList and set to null on
		/// disconnect; FindModule searches it.
		/// </summary>
		private List<LC1100Module> mModules;
		private object mModulesLock;
		private FirmwareDownload mFirmwareDownload;
		private LookupProvider mLicopLookupProvider;

		/// <summary>
		/// Token the next ReceivedDataCacheRegister call hands out; it points at the lowest free
		/// slot when one exists.
		/// </summary>
		private int mNextReceivedDataToken;
		/// <summary>
		/// One list of received data per registered poller, keyed by token; each list is swapped
		/// for a new one when read.
		/// </summary>
		private SortedDictionary<int, List<LCBaseData>> mPollReceivedDataCaches;
		private object mPollReceivedDataCacheLock;

		private Thread mReceivedDataThread;
		/// <summary>
		/// FIFO queue between the connection's data handler and ReceiveDataThread, guarded by
		/// receivedDataCacheLock; receiveDataCacheWaiter wakes the thread after items are added.
		/// </summary>
		private List<ComponentDataEventArgs> receivedDataCache;
		private object receivedDataCacheLock;
		/// <summary>
		/// While true, the handler no longer queues data and the receive thread exits after
		/// draining the queue.
		/// </summary>
		private bool receiveDataThreadShutdownRequested;
		private AutoResetEvent receiveDataCacheWaiter;

		#endregion

		#region Constructor ...

		public IxteVexDevDrv()
		{
			// Leaves the component in state Unknown, so every checked call fails until a
			// connection reaches Connected.
			InitializeClass();
		}

		public IxteVexDevDrv(CultureInfo uiCulture)
		{
			// Sets the UI culture of the constructing thread itself; localized lookups on that
			// thread and a receive thread started from it inherit it.
			Thread.CurrentThread.CurrentUICulture = uiCulture;
			InitializeClass();
		}

		private void InitializeClass()
		{
			// Both constructors land here; all caches start empty and no receive thread exists
			// yet.
			mState = ComponentState.Unknown;
			mstrIdentifier = "";
			mConnection = null;
			moLock = new object();

			mEventList = new Dictionary<string, LCEventData>();
			mErrorEventList = new List<LCEventData>();
			mWaitForLCEventSync = new AutoResetEvent(false);
			mWaitForLCEventList = null;
			mbWaitForAllLCEvents = false;
			mWaitForLCEventLastEvent = null;
			mModules = null;
			mModulesLock = new object();
			mFirmwareDownload = new FirmwareDownload();
			mLicopLookupProvider = new LookupProvider();

			mNextReceivedDataToken = 0;
			mPollReceivedDataCaches = new SortedDictionary<int, List<LCBaseData>>();
			mPollReceivedDataCacheLock = new object();
			mReceivedDataThread = null;
			receivedDataCache = new List<ComponentDataEventArgs>();
			receiveDataCacheWaiter = new AutoResetEvent(false);
			receivedDataCacheLock = new object();
			receiveDataThreadShutdownRequested = false;
			mWaitForLCEventListLock = new object();
		}
		#endregion

		#region Properties ...

		/// <summary>
		/// Modules are exposed through Modules instead, so this always returns null.
		/// </summary>
		public ComponentCollection Components { get { return null; } }

		public event EventHandler<ComponentStateEventArgs> ComponentsChanged;

		public Connection.IConnect Connection
		{
			get { return mConnection; }
			set
			{
				// Assigning the current connection again does nothing, avoiding double event
				// subscriptions.
				if (value == mConnection) return;

				if (value != null) // Connected
				{
					// Handlers of the previous connection are detached first so its events no
					// longer reach this object after the swap.
					if (mConnection != null)
					{
						mConnection.StateChanged -= new EventHandler<Connection.ConnectStateEventArgs>(mConnection_StateChanged);
						mConnection.DataReceived -= new EventHandler<Connection.ConnectEventArgs>(mConnection_DataReceived);
						mConnection.DataSent -= new EventHandler<Connection.ConnectEventArgs>(mConnection_DataSent);
					}
					mConnection = value;
					mConnection.StateChanged += new EventHandler<Connection.ConnectStateEventArgs>(mConnection_StateChanged);
					mConnection.DataReceived += new EventHandler<Connection.ConnectEventArgs>(mConnection_DataReceived);
					mConnection.DataSent += new EventHandler<Connection.ConnectEventArgs>(mConnection_DataSent);
					// A connection without IConnectLICOP leaves this null, and the module, channel
					// and send calls dereference it.
					mConnectionLICOP = mConnection as IConnectLICOP;
					// A connection that is already connected is processed at once instead of
					// waiting for a StateChanged event.
					if (mConnection.State == ConnectionState.Connected)
						ProcessConnectionConnectState();
				}
				else // Disconnected
				{
					// Detaches from the old connection and drops both references; the caches and
					// the component state are left as they are here.
					mConnection.StateChanged -= new EventHandler<Connection.ConnectStateEventArgs>(mConnection_StateChanged);
					mConnection.DataReceived -= new EventHandler<Connection.ConnectEventArgs>(mConnection_DataReceived);
					mConnection.DataSent -= new EventHandler<Connection.ConnectEventArgs>(mConnection_DataSent);
					mConnection = null;
					mConnectionLICOP = null;

					// The flag is set before the waiter is signalled, so the woken thread drains
					// the queue, sees the flag and exits.
					receiveDataThreadShutdownRequested = true;
					receiveDataCacheWaiter.Set();
				}
			}
		}

		private void ProcessConnectionConnectState()
		{
			// The module list is built before the state becomes Valid, so StateChanged listeners
			// can already query Modules; if building throws, the state stays unchanged and no
			// thread is started.
			UpdateModulesList();
			InternSetInstrumentState(ComponentState.Valid);

			// The flag is cleared before the thread check so that a new thread does not exit on
			// its first wake, and a still-running thread simply keeps serving.
			receiveDataThreadShutdownRequested = false;
			if (mReceivedDataThread == null || !mReceivedDataThread.IsAlive)
			{
				mReceivedDataThread = new Thread(ReceivedDataThread);
				mReceivedDataThread.Name = "ReceiveDataThread";
				mReceivedDataThread.IsBackground = true;
				// The thread receives the caller's UI culture so descriptions it touches are
				// localized the same way.
				mReceivedDataThread.Start(Thread.CurrentThread.CurrentUICulture);
			}
		}

		public string Identifier
		{
			get { return mstrIdentifier; }

			set
			{
				// IdentifierChanged fires only when the value really changes; assigning the same
				// string raises nothing.
				if (mstrIdentifier != value)
				{
					mstrIdentifier = value;
					if (IdentifierChanged != null)
						IdentifierChanged(this, new EventArgs());
				}
			}
		}

		public event EventHandler<EventArgs> IdentifierChanged;

		public Connection.IInstrument Parent { get { return null; } }

		public ComponentState State { get { return mState; } }

		public event EventHandler<ComponentStateEventArgs> StateChanged;

		public event EventHandler<ComponentDataEventArgs> DataReceived;

		public event EventHandler<ComponentDataEventArgs> DataSent;

		#endregion

		#region Methods ...

		//IFHS

		public void Initialize(params object[] args)
		{
			// Only validates the state; no device work is done here or in Finalize.
			CheckStatusValid();
		}

		public void Finalize(params object[] args)
		{
			CheckStatusValid();
		}

		public void Update(params object[] args)
		{
			throw new NotImplementedException();
		}

		public string Read()//not available - at the moment
		{
			CheckStatusValid();
			// Throws NotImplementedException rather than a state error when the connection cannot
			// read; Write does the same for writing.
			if (!mConnection.CanRead) throw new NotImplementedException();
			return mConnection.Read();
		}

		public void Write(string command)//not available - at the moment
		{
			CheckStatusValid();
			if (!mConnection.CanWrite) throw new NotImplementedException();
			mConnection.Write(command);
		}

		public List<LC1100Module> Modules
		{
			get
			{
				// The list is rebuilt lazily when missing or empty, so the first read after a
				// disconnect queries the device again.
				lock (mModulesLock)
				{
					if (mModules == null || mModules.Count == 0)
					{
						UpdateModulesList();
					}
					return mModules;
				}
			}
		}

		public Dictionary<string, string> LinkInfo
		{
			get
			{
				// Returns a copy of the "LinkInfo" entry of the module infos when it is a
				// ReadOnlyDictionary<string,string>; any other or missing entry yields an empty
				// dictionary.
				Hashtable LinkInfos = mConnectionLICOP.GetModuleInfos();
				if (LinkInfos.Contains("LinkInfo"))
				{
					object oInfo = LinkInfos["LinkInfo"];
					ReadOnlyDictionary<string, string> roInfo = oInfo as ReadOnlyDictionary<string, string>;
					if (roInfo != null)
						return new Dictionary<string, string>(roInfo);
				}
				return new Dictionary<string, string>();
			}

		}

		public bool IsChannelOpened(LC1100Module Module, string strChannelName)
		{
			CheckStatusValid();
			// The channel counts as open when the returned ID is the module identifier, a colon
			// and the channel name, e.g. identifier "T:42" and channel "EV" must give "T:42:EV".
			string str = mConnectionLICOP.GetSendChannelID(Module.ModuleUniqueIdentifier, strChannelName);
			return str.Equals(Module.ModuleUniqueIdentifier + ":" + strChannelName);
		}

		public bool OpenChannel(LC1100Module Module, string strChannelName)
		{
			CheckStatusValid();
			// Differs from OpenChannelEx only in the third argument passed and in reducing the
			// returned ID to a bool: an empty ID means false.
			return (mConnectionLICOP.OpenChannel(Module.ModuleUniqueIdentifier, strChannelName, false) != "");
		}

		public string OpenChannelEx(LC1100Module Module, string strChannelName)
		{
			CheckStatusValid();
			return mConnectionLICOP.OpenChannel(Module.ModuleUniqueIdentifier, strChannelName, true);
		}

		public bool CloseChannel(LC1100Module Module, string strChannelName)
		{
			CheckStatusValid();
			return (mConnectionLICOP.CloseChannel(Module.ModuleUniqueIdentifier, strChannelName) != "");
		}

		public LCReplyData Send(LC1100Module Module, string strCommand)
		{
			CheckStatusValid();
			// Commands without an explicit channel go to the "IN" channel.
			return InternSendCommand(Module, strCommand, "IN");
		}

		public LCReplyData SendEx(LC1100Module Module, string strCommand, string strChannelName)
		{
			CheckStatusValid();
			return InternSendCommand(Module, strCommand, strChannelName);
		}
		
		public List<LCReplyData> SendToAllModules(string strCommand)
		{
			CheckStatusValid();
			// CAN slave modules are skipped; SendToAllModulesAndCANSlaves includes them.
			return InternSendToAllModules(strCommand, false);
		}

		public List<LCReplyData> SendToAllModulesAndCANSlaves(string strCommand)
		{
			CheckStatusValid();
			return InternSendToAllModules(strCommand, true);
		}

		public LCReplyData SendAndWaitForEvent(LC1100Module Module, string strCommand,
			int nTimeoutMillisec, bool bWaitAllEvents, params string[] Events)
		{
			CheckStatusValid();
			// Each event string is "code" or "code,param", e.g. "100,5" waits for code 100 with
			// parameter 5 and "100" for code 100 with any parameter.
			return InternSendAndWaitForEvent(Module, strCommand, TimeSpan.FromMilliseconds(nTimeoutMillisec), bWaitAllEvents, Events);
		}

		public LCReplyData SendAndWaitForEvent(LC1100Module module, string command, TimeSpan timeout, bool waitAllEvents, params int[] events)
		{
			CheckStatusValid();
			// Integers are turned into invariant-culture strings without a parameter part, so each
			// one matches its code with any parameter.
			return InternSendAndWaitForEvent(module, command, timeout, waitAllEvents, events.Select(e => e.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray());
		}

		public LCEventData WaitForEvent(LC1100Module Module, int nTimeoutMillisec,
			bool bWaitAllEvents, params string[] Events)
		{
			CheckStatusValid();
			LCEventData WaitForLCEventData = null;
			// An empty command means nothing is sent; the call only waits, and returns null on
			// timeout because the reply then carries no event.
			LCReplyData WaitForLCEventReply = InternSendAndWaitForEvent(Module, "", TimeSpan.FromMilliseconds(nTimeoutMillisec), bWaitAllEvents, Events);
			if (WaitForLCEventReply != null && WaitForLCEventReply.AdditionalLabDeviceData != null
				&& WaitForLCEventReply.AdditionalLabDeviceData is LCEventData)
			{
				WaitForLCEventData = (LCEventData)WaitForLCEventReply.AdditionalLabDeviceData;
			}
			return WaitForLCEventData;
		}

		public async Task<LCReplyData> SendAndWaitForAllEventsAsync(LC1100Module module, string command, IEnumerable<string> events, CancellationToken cancellationToken = default(CancellationToken))
		{
			// The async waits have no timeout; they end only on a match or when the token is
			// cancelled, which surfaces as a cancellation exception.
			return await InternSendAndWaitForEventAsync(module, command, true, events, cancellationToken);
		}

		public async Task<LCReplyData> SendAndWaitForAnyEventAsync(LC1100Module module, string command, IEnumerable<string> events, CancellationToken cancellationToken = default(CancellationToken))
		{
			return await InternSendAndWaitForEventAsync(module, command, false, events, cancellationToken);
		}

		public async Task<LCEventData> WaitForEventAsync(LC1100Module Module, bool bWaitAllEvents, string[] Events, CancellationToken token = default(CancellationToken))
		{
			CheckStatusValid();
			var reply = await InternSendAndWaitForEventAsync(Module, "", bWaitAllEvents, Events, token);
			// Null is returned when the reply carries no event data.
			return reply != null && reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCEventData ? (LCEventData)reply.AdditionalLabDeviceData : null;
		}

		public void WaitForEventAbort()
		{
			CheckStatusValid();
			// This releases a synchronous wait early. The reply then comes back with the event
			// matched during this wait, if any.
			mWaitForLCEventSync.Set();
		}

		public bool FirmwareFileDownload(LC1100Module Module, string strFirmwareFile)
		{
			CheckStatusValid();
			// The download itself is done by FirmwareDownload, which gets this driver to talk to
			// the module.
			return mFirmwareDownload.FirmwareFileDownload(this, Module, strFirmwareFile);
		}

		public void FirmwareFileDownloadAbort(LC1100Module Module)
		{
			CheckStatusValid();
			mFirmwareDownload.FirmwareFileDownloadAbort(Module);
		}

		public FileResult FileWrite(LC1100Module Module, string strFilepath, System.IO.Stream stream)
		{
			CheckStatusValid();
			// File transfers open the module's "FI" channel and pass a descriptor
			// "channelID|W|path" with the stream; the numeric result of SendData is cast to
			// FileResult, and a module without that channel gives UnsuitableModule.
			string strFileChannelID = mConnectionLICOP.OpenChannel(Module.ModuleUniqueIdentifier, "FI", false);
			if (!string.IsNullOrEmpty(strFileChannelID))
				return (FileResult)mConnectionLICOP.SendData(stream, strFileChannelID + "|W|" + strFilepath);
			else
				return FileResult.UnsuitableModule;
		}

		public FileResult FileRead(LC1100Module Module, string strFilepath, System.IO.Stream stream)
		{
			CheckStatusValid();
			// Same as FileWrite, but with "R" in the descriptor, so the data is read from the
			// module into the stream.
			string strFileChannelID = mConnectionLICOP.OpenChannel(Module.ModuleUniqueIdentifier, "FI", false);
			if (!string.IsNullOrEmpty(strFileChannelID))
				return (FileResult)mConnectionLICOP.SendData(stream, strFileChannelID + "|R|" + strFilepath);
			else
				return FileResult.UnsuitableModule;
		}

		public StatusReportData GetStatusReportDataLocalized(XmlElement filterData, bool bIncludeMethodInfo)
		{
			// The localized variant uses the current UI culture; the plain overload passes null to
			// LCStatusXML.
			return InternGetStatusReportData(filterData, bIncludeMethodInfo, CultureInfo.CurrentUICulture);
		}

		public StatusReportData GetStatusReportData(XmlElement filterData, bool bIncludeMethodInfo)
		{
			return InternGetStatusReportData(filterData, bIncludeMethodInfo, null);
		}

		public StatusReportData GetStatusReportData(XmlElement filterData, bool bIncludeMethodInfo, CultureInfo cultureInfo)
		{
			return InternGetStatusReportData(filterData, bIncludeMethodInfo, cultureInfo);
		}

		public string[] QueryForUpdatableMIOCards()
		{
			CheckStatusValid();

			LCStatusXML xml = new LCStatusXML(this);
			List<string> MIOData = new List<string>();
			// Iterating Modules may rebuild the module list first; each module's LAN information
			// is queried separately, and only modules reporting the TalkToLabC LAN type contribute
			// a row.
			foreach (LC1100Module module in Modules)
			{
				LCLanInfo LanInfo = new LCLanInfo(this, module);
				if (LanInfo.QueryLCLanInfo())
				{
					if (LanInfo.LanType == LCLanInfo.LCLanType.TalkToLabC)
					{
						//FWRev and IP      example: 
						//B.09.20   02.01.03        do have first parts without a 2nd part
						//PHYS 01.01.03 02.01.03
						//VIRT 02.01.03 03.29.00
						//==> it might happen that we have  2, 3 or even more parts!

						string[] strFWSplits = LanInfo.FWRev.Split(' ');
						string[] strIPSplits = LanInfo.IP.Split(' ');
						// Only the first two space-separated parts are used, e.g. FWRev "X.01 Y.02
						// Z.03" gives strFW "X.01" and strFW2 "Y.02" and drops the third; a single
						// part leaves the second field empty.
						string strFW = strFWSplits[0];
						string strFW2 = "";
						string strIP = strIPSplits[0];
						string strIP2 = "";
						if (strFWSplits.Length > 1) strFW2 = strFWSplits[1];
						if (strIPSplits.Length > 1) strIP2 = strIPSplits[1];
						// Each row reads "HWType||FW|FW2|IP|IP2" with an empty field between the
						// first two bars.
						MIOData.Add(LanInfo.HWType + "||" + strFW + "|" + strFW2 + "|" + strIP + "|" + strIP2);
					}
				}
			}
			return MIOData.ToArray();
		}

		public string[] GetModuleConfigurationData(LC1100Module Module, CultureInfo cultureInfo)
		{
			CheckStatusValid();
			LCStatusXML xml = new LCStatusXML(this);
			xml.UsedCultureInfo = cultureInfo;
			List<string> strHWConfigTokens = null;
			// The hardware configuration tokens are produced and discarded; the other overload
			// returns them through the out parameter.
			return xml.GenerateModuleConfigData(Module, out strHWConfigTokens);
		}

		public string[] GetModuleConfigurationData(LC1100Module Module, CultureInfo cultureInfo, out List<string> strHWConfigTokens)
		{
			CheckStatusValid();
			LCStatusXML xml = new LCStatusXML(this);
			xml.UsedCultureInfo = cultureInfo;
			return xml.GenerateModuleConfigData(Module, out strHWConfigTokens);
		}

		public LC1100MethodEntry[] GetModuleMethodData(LC1100Module Module, bool bIncludeHomeValues, bool bIncludeTimeTable, bool bIncludeSysVars, CultureInfo cultureInfo)
		{
			CheckStatusValid();
			LCStatusXML xml = new LCStatusXML(this);
			xml.UsedCultureInfo = cultureInfo;
			return xml.GenerateModuleMethodData(Module, bIncludeHomeValues, bIncludeTimeTable, bIncludeSysVars);
		}

		public LCEventData GetLastError(LC1100Module Module)
		{
			CheckStatusValid();
			// Preconnect errors are loaded first because they may fill the last-error slot checked
			// below.
			LoadPreconnectEvents(Module);

			string strEventToken = HashCodeLastEEEvent + Module.ModuleType + ":" + Module.ModuleSerial;

			lock (mEventList)
			{
				// The first call plants an empty placeholder and goes on to query the device;
				// later calls only read the slot and return null while it still holds code 0, so
				// the device is queried at most once until an error event replaces it.
				if (!mEventList.ContainsKey(strEventToken)) mEventList[strEventToken] = new LCEventData();
				else
				{
					LCEventData Entry = mEventList[strEventToken];
					if (Entry.CodeNumber != 0) return Entry;
					else return null;
				}
			}

			// Modules without a "DI" command unit cannot list their error buffer, so null is
			// returned for them.
			if (Module.HasCU("DI"))
			{
				LCReplyData Reply = Send(Module, "DIAG:LIST \"ERR\"");
				if (Reply.Type == LCReplyData.ReplyType.ReplyAccepted && Reply.AdditionalLabDeviceData != null
					&& Reply.AdditionalLabDeviceData is LCDiagData)
				{
					LCDiagData diag = (LCDiagData)Reply.AdditionalLabDeviceData;
					// Only the first value of the first record is used; it must have three
					// comma-separated parts, time,code,param, e.g. "123456,15,3" gives time
					// 123456, code 15 and parameter 3.
					if (diag.Data.Count > 0 && diag.Data[0].Values.Count > 0)
					{
						string strData = diag.Data[0].Values[0];
						string[] strDiagEntryParts = strData.Split(',');
						if (strDiagEntryParts.Length == 3)
						{
							LCEventData Data = CreateEventDataFromERRDiagEntry(Reply, strDiagEntryParts, Module.ModuleOptions);
							lock (mEventList)
							{
								// An error event that arrived while the device was being queried
								// wins over the queried entry.
								if (mEventList.ContainsKey(strEventToken))
								{
									LCEventData entry = mEventList[strEventToken];
									if (entry.CodeNumber != 0)
									{
										return entry;
									}
								}
								mEventList[strEventToken] = Data;
								return Data;
							}
						}
					}
				}
			}
			return null;
		}

		private void LoadPreconnectEvents(LC1100Module Module)
		{
			CheckStatusValid();
			// Three keys for the same module: the preconnect marker, the last-error slot and the
			// CLER marker.
			string strEventToken = HashCodePreconEEEvents + Module.ModuleType + ":" + Module.ModuleSerial;
			string strLastErrorEvent = HashCodeLastEEEvent + Module.ModuleType + ":" + Module.ModuleSerial;
			string strLastCLEREvent = HashCodeLastCLER + Module.ModuleType + ":" + Module.ModuleSerial;

			lock (mEventList)
			{
				// Runs once per module per connection, and not at all once an error-clear event
				// has been seen, because the ERR2 buffer would then hold errors that were already
				// cleared.
				if (mEventList.ContainsKey(strLastCLEREvent) || mEventList.ContainsKey(strEventToken))
					return; //we already have preconnect events in our list or there was a clerr
				// The marker is placed before the device query, so concurrent callers and failed
				// queries do not repeat the load.
				mEventList[strEventToken] = new LCEventData();
			}

			if (!Module.HasCU("DI")) //module does not have DI buffer (e.g. non LICOP2.01 modules)!
				return; //no preconnect events available!

			// ERR2 entries have four comma-separated parts; only the first three (time, code,
			// parameter) are used.
			LCReplyData Reply = Send(Module, "DIAG:LIST \"ERR2\"");
			if (!Reply.IsAcceptedCommand || Reply.AdditionalLabDeviceData == null 
				|| !(Reply.AdditionalLabDeviceData is LCDiagData))
			{
				return; //nothing : no preconnect events since last clerr!
			}
			
			LCDiagData diag = (LCDiagData)Reply.AdditionalLabDeviceData;

			if (diag.Data.Count <= 0 || diag.Data[0].Values.Count <= 0)
			{
				return; //nothing : no preconnect events since last clerr!
			}

			lock (mErrorEventList)
			{
				// The first valid entry is treated as the newest error and may fill the last-error
				// slot; later entries only go into the error list.
				bool bErrorEventIni = true;
				foreach (string diagEntry in diag.Data[0].Values)
				{
					string[] strDiagEntryParts = diagEntry.Split(',');
					if (strDiagEntryParts.Length == 4)
					{
						// A code of "0" marks the end of the device's table, so the remaining
						// entries are ignored.
						if (strDiagEntryParts[1].Trim().Equals("0"))
						{
							break; //-End of Error Table-
						}
						LCEventData Data = CreateEventDataFromERRDiagEntry(Reply, strDiagEntryParts, Module.ModuleOptions);
						if (bErrorEventIni)
						{
							bErrorEventIni = false;
							lock (mEventList)
							{
								// A last error already received as an event is kept, and in that
								// case this first entry is not added to the error list either.
								if (!mEventList.ContainsKey(strLastErrorEvent))
								{
									mEventList[strLastErrorEvent] = Data;
									mErrorEventList.Add(Data);
								}
							}
						}
						else
						{
							// Later entries are added only when no entry with the same time, code
							// and parameter is already listed.
							var sameEventERR = mErrorEventList.Find(tmp => tmp.Time.Equals(Data.Time)
								&& tmp.CodeNumber.Equals(Data.CodeNumber) && tmp.Param.Equals(Data.Param));
							if (sameEventERR == null)
							{
								mErrorEventList.Add(Data);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds an error event as if it had arrived on the "EV" channel with type "EE", taking
		/// module data from the reply and time, code and parameter from parts 0, 1 and 2;
		/// non-numeric code or parameter makes Convert.ToInt32 throw.
		/// </summary>
		private LCEventData CreateEventDataFromERRDiagEntry(LCReplyData Reply, string [] strDiagEntryParts, string moduleOptions) //uses: moduleOptions for lookup infos!
		{
			LCEventData Data = new LCEventData();
			Data.ChannelName = "EV";
			Data.Code = strDiagEntryParts[1];
			Data.CodeNumber = Convert.ToInt32(Data.Code);
			Data.EventType = "EE";
			Data.ModuleID = Reply.ModuleID;
			Data.ModuleSerial = Reply.ModuleSerial;
			Data.ModuleType = Reply.ModuleType;
			Data.Param = strDiagEntryParts[2];
			Data.ParamNumber = Convert.ToInt32(Data.Param);
			Data.SetTimeStamp(long.Parse(strDiagEntryParts[0]));
			// Descriptions use the module options so option-specific texts are chosen; the
			// localized ones use the current UI culture.
			Data.CodeDescription = LookupDescription(LookupTypes.Events, Data.CodeNumber.ToString(), Data.Param, moduleOptions);
			Data.StateMachine = LookupDescription(LookupTypes.StateMachines, Data.CodeNumber.ToString(), "", moduleOptions);
			Data.CodeDescriptionLocalized = LookupDescriptionLocalized(LookupTypes.Events, Data.CodeNumber.ToString(), Data.Param, moduleOptions);
			Data.StateMachineLocalized = LookupDescriptionLocalized(LookupTypes.StateMachines, Data.CodeNumber.ToString(), "", moduleOptions);
			return Data;
		}

		public LC1100Counter GetModuleCounter(LC1100Module Module, string strCounterID)
		{
			LC1100Counter Counter = new LC1100Counter(strCounterID);
			// The counter fetches its own lookup texts for this module; no device state check is
			// made here.
			Counter.QueryLookupDescriptions(this, Module);
			return Counter;
		}

		public LC1100Counter GetModuleCounter(LC1100Module Module, int nCounterFeedbackEvent)
		{
			//Event -> CounterID
			string strCounterFeedbackEvent = LookupDescription(LookupTypes.FeedbackEventCounter, nCounterFeedbackEvent.ToString(), Module.ModuleType);
			return GetModuleCounter(Module, strCounterFeedbackEvent);
		}

		public List<LC1100Counter> GetModuleCounters(LC1100Module Module)
		{
			List<LC1100Counter> listCounters = new List<LC1100Counter>();
			// ModuleEMFCounters holds comma-separated counter IDs, e.g. "A,B" yields two counters;
			// empty or null yields an empty list.
			if (!string.IsNullOrEmpty(Module.ModuleEMFCounters))
			{
				String[] strEMFSplits = Module.ModuleEMFCounters.Split(',');
				foreach (string strEMFCounter in strEMFSplits)
				{
					LC1100Counter Counter = new LC1100Counter(strEMFCounter);
					Counter.QueryLookupDescriptions(this, Module);
					listCounters.Add(Counter);
				}
			}
			return listCounters;
		}

		public LC1100ModuleState GetModuleState(LC1100Module Module)
		{
			string details = "";
			// No details are collected, so the culture is null and the detail string is thrown
			// away.
			return InternGetModuleState(Module, false, null, ref details);
		}

		public LC1100ModuleState GetModuleState(LC1100Module Module, CultureInfo cultureInfo, ref string strDetails)
		{
			return InternGetModuleState(Module, true, cultureInfo, ref strDetails);
		}

		public string GetModuleNotReadyData(LC1100Module Module, CultureInfo cultureInfo)
		{
			StringBuilder sbNRDY = new StringBuilder();
			// The list separator defaults to "," when no culture is given; a space is then
			// appended, giving ", ".
			StringBuilder sbLink = new StringBuilder(",");
			if (cultureInfo != null)
			{
				sbLink = new StringBuilder(cultureInfo.TextInfo.ListSeparator);
			}

			sbLink.Append(" ");
			// Entries are joined in dictionary order, e.g. bit 3 named "Door" and bit 40 without a
			// name give "Door, <40>".
			Dictionary<int, string> dictNR = GetModuleNotReadyList(Module, cultureInfo);
			foreach (KeyValuePair<int, string> nr in dictNR)
			{
				if (sbNRDY.Length > 0)
					sbNRDY.Append(sbLink);
				if (!string.IsNullOrEmpty(nr.Value))
				{
					sbNRDY.Append(nr.Value);
				}
				else
				{
					sbNRDY.Append("<").Append(nr.Key.ToString()).Append(">");
				}
			}
			// An empty not-ready set of a module that is not ready (its Ready state machine not
			// in 109) is reported with that state machine's text; a ready module has none.
			if (dictNR.Count == 0) //no notready reason found -> take the ready state machine to indicate - but this should never happen! it is just to make sure that we do not have empt notready entries
			{
				LCEventData Readiness = LookupStateMachine(Module, "Ready");
				if (Readiness != null && Readiness.CodeNumber != 109)
				{
					// Localized text is used only for a real culture; null or invariant culture
					// gives the plain description.
					if (cultureInfo != null && cultureInfo != CultureInfo.InvariantCulture)
					{
						dictNR.Add(0, Readiness.CodeDescriptionLocalized);
					}
					else
					{
						dictNR.Add(0, Readiness.CodeDescription);
					}
					sbNRDY.Append(dictNR[0]);
				}
			}
			return sbNRDY.ToString();
		}

		public Dictionary<int, string> GetModuleNotReadyList(LC1100Module Module, CultureInfo cultureInfo)
		{
			Dictionary<int, string> NotReadies;
			// LRDY, which returns four 32-bit words, is used when the module has QueryLRDY, or
			// when it is neither a Leonardo target nor a LeoSlave target and either runs firmware
			// 6.23 or later or is a Fusion target; otherwise the single-word NRDY query is used.
			bool useLRDY = Module.HasAttribute(LCAttributes.QueryLRDY) || (!Module.HasAttribute(LCAttributes.TargetLeonardo)
				&& !Module.HasAttribute(LCAttributes.TargetLeoSlave) && (Module.IsFWRevisionAtLeast(6, 23)
					|| Module.HasAttribute(LCAttributes.TargetFusion)));

			if (useLRDY)
			{
				try
				{
					bool hasCachedState;
					lock (mEventList)
					{
						// The cached state built from NRDYChange events avoids a device round
						// trip; any exception while reading it falls back to the query below.
						hasCachedState = GetCachedNotReadyState(Module, cultureInfo, out NotReadies);
					}
					if (hasCachedState)
						return NotReadies;
				}
				catch (Exception)
				{
				}
			}
			NotReadies = new Dictionary<int, string>();
			// The reply parameters carry the bit masks that are decoded below.
			LCReplyData Reply = Send(Module, useLRDY ? "ACT:LRDY?" : "ACT:NRDY?");
			if (Reply != null && Reply.IsAcceptedCommand)
			{
				if (useLRDY)
				{
					// The LRDY words run in reverse order: parameter 3 gives bits 0 to 31,
					// parameter 2 bits 32 to 63, parameter 1 bits 64 to 95 and parameter 0 bits 96
					// to 127, each with its own lookup table.
					LookupNotReadies(Module, cultureInfo, ref NotReadies, Reply, 3, 0, LookupTypes.NotReadyNames);
					LookupNotReadies(Module, cultureInfo, ref NotReadies, Reply, 2, 32, LookupTypes.NotReadyNames1);
					LookupNotReadies(Module, cultureInfo, ref NotReadies, Reply, 1, 64, LookupTypes.NotReadyNames2);
					LookupNotReadies(Module, cultureInfo, ref NotReadies, Reply, 0, 96, LookupTypes.NotReadyNames3);
				}
				else
				{
					LookupNotReadies(Module, cultureInfo, ref NotReadies, Reply, 0, 0, LookupTypes.NotReadyNames);
				}
			}
			return NotReadies;
		}

		private void LookupNotReadies(LC1100Module Module, CultureInfo cultureInfo, ref Dictionary<int, string> NotReadies, 
			LCReplyData ReplyData, int nNotReadyBlock, int nNotReadyBitOffset, LookupTypes LookupType)
		{
			LookupNotReadies(Module, cultureInfo, ref NotReadies, ReplyData.GetDoubleParam(nNotReadyBlock), nNotReadyBitOffset, LookupType);
		}

		private void LookupNotReadies(LC1100Module Module, CultureInfo cultureInfo, ref Dictionary<int, string> NotReadies,
			double notReadyBits, int nNotReadyBitOffset, LookupTypes LookupType)
		{
			// The mask arrives as a double; a negative value is a signed 32-bit word and gets 2^32
			// added, e.g. -1 becomes 4294967295 with all 32 bits set.
			long lVal = Convert.ToInt64(notReadyBits);
			if (lVal < 0) lVal += ((long)1 << 32);
			if (lVal > 0)
			{
				for (int i = 0; i < 32; i++)
				{
					// Each set bit is looked up by its value, not its index, and stored under
					// offset plus index, e.g. mask 5 at offset 32 adds keys 32 and 34 with lookup
					// codes "1" and "4".
					long lBitVal = lVal & (long)Math.Pow(2, i);
					if (lBitVal > 0)
					{
						string strNRDY = mLicopLookupProvider.LookupDescription(LookupProvider.GetLookupType<LookupTypes>(LookupType), lBitVal.ToString(), Module.ModuleType, Module.ModuleOptions, cultureInfo);
						NotReadies.Add(nNotReadyBitOffset + i, strNRDY);
					}
				}
			}
		}

		private bool GetCachedNotReadyState(LC1100Module module, CultureInfo cultureInfo, out Dictionary<int, string> notReadies)
		{
			// The caller holds the mEventList lock. All four NRDYChange events must be cached;
			// when any is missing, false is returned and the partial result is discarded.
			notReadies = new Dictionary<int, string>();
			// Parameters are parsed with en-US rules, independent of the thread's culture.
			CultureInfo enUsCultureInfo = new CultureInfo("en-US", false);
			string lEvent = HashCodeNRDYChange + 10180 + "@" + module.ModuleType + ":" + module.ModuleSerial;
			if (!mEventList.ContainsKey(lEvent))
				return false;
			LookupNotReadies(module, cultureInfo, ref notReadies, Convert.ToDouble(mEventList[lEvent].Param, enUsCultureInfo), 0, LookupTypes.NotReadyNames);
			lEvent = HashCodeNRDYChange + 10181 + "@" + module.ModuleType + ":" + module.ModuleSerial;
			if (!mEventList.ContainsKey(lEvent))
				return false;
			LookupNotReadies(module, cultureInfo, ref notReadies, Convert.ToDouble(mEventList[lEvent].Param, enUsCultureInfo), 32, LookupTypes.NotReadyNames1);
			lEvent = HashCodeNRDYChange + 10182 + "@" + module.ModuleType + ":" + module.ModuleSerial;
			if (!mEventList.ContainsKey(lEvent))
				return false;
			LookupNotReadies(module, cultureInfo, ref notReadies, Convert.ToDouble(mEventList[lEvent].Param, enUsCultureInfo), 64, LookupTypes.NotReadyNames2);
			lEvent = HashCodeNRDYChange + 10183 + "@" + module.ModuleType + ":" + module.ModuleSerial;
			if (!mEventList.ContainsKey(lEvent))
				return false;
			LookupNotReadies(module, cultureInfo, ref notReadies, Convert.ToDouble(mEventList[lEvent].Param, enUsCultureInfo), 96, LookupTypes.NotReadyNames3);
			return true;
		}

		public LC1100CommonStateMachines GetCommonStateMachines(LC1100Module Module)
		{
			LC1100CommonStateMachines commonStateMachines = new LC1100CommonStateMachines();
			// A null module, a missing state machine or an unlisted code leaves the matching field
			// at its default value.
			if (Module != null)
			{
				LCEventData LCEventOnce = LookupStateMachine(Module, "Error");
				if (LCEventOnce != null)
				{
					switch (LCEventOnce.CodeNumber)
					{
						// Codes are mapped per state machine: 102 and 107 for Error, 108 and 109
						// for Ready, 112 and 113 for Test, 100 to 105 for Run, and 110, 111 and
						// 114 for Analysis.
						case 102: commonStateMachines.ErrorSTM = LC1100ErrorSTM.Error; break;
						case 107: commonStateMachines.ErrorSTM = LC1100ErrorSTM.NoError; break;
					}
				}
				LCEventOnce = LookupStateMachine(Module, "Ready");
				if (LCEventOnce != null)
				{
					switch (LCEventOnce.CodeNumber)
					{
						case 108: commonStateMachines.ReadySTM = LC1100ReadySTM.NotReady; break;
						case 109: commonStateMachines.ReadySTM = LC1100ReadySTM.Ready; break;
					}
				}
				LCEventOnce = LookupStateMachine(Module, "Test");
				if (LCEventOnce != null)
				{
					switch (LCEventOnce.CodeNumber)
					{
						case 112: commonStateMachines.TestSTM = LC1100TestSTM.Test; break;
						case 113: commonStateMachines.TestSTM = LC1100TestSTM.NoTest; break;
					}
				}
				LCEventOnce = LookupStateMachine(Module, "Run");
				if (LCEventOnce != null)
				{
					switch (LCEventOnce.CodeNumber)
					{
						case 100: commonStateMachines.RunSTM = LC1100RunSTM.Leak; break;
						case 101: commonStateMachines.RunSTM = LC1100RunSTM.Shutdown; break;
						case 103: commonStateMachines.RunSTM = LC1100RunSTM.PreRun; break;
						case 104: commonStateMachines.RunSTM = LC1100RunSTM.Run; break;
						case 105: commonStateMachines.RunSTM = LC1100RunSTM.PostRun; break;
					}
				}
				LCEventOnce = LookupStateMachine(Module, "Analysis");
				if (LCEventOnce != null)
				{
					switch (LCEventOnce.CodeNumber)
					{
						case 110: commonStateMachines.AnalysisSTM = LC1100AnalysisSTM.Analysis; break;
						case 111: commonStateMachines.AnalysisSTM = LC1100AnalysisSTM.NoAnalysis; break;
						case 114: commonStateMachines.AnalysisSTM = LC1100AnalysisSTM.AnalysisPending; break;
					}
				}
			}
			return commonStateMachines;
		}

		public List<LCEventData> GetStateMachineList(LC1100Module Module)
		{
			List<LCEventData> eventList = new List<LCEventData>();
            if (Module != null)
			{
				lock (mEventList)
				{
					// Returns a copy of the module's ES events, taken under the lock so callers
					// can iterate it freely.
					foreach (LCEventData EventOnce in mEventList.Values)
					{
						if (EventOnce.EventType == "ES"  && EventOnce.ModuleType == Module.ModuleType && EventOnce.ModuleSerial == Module.ModuleSerial)
							eventList.Add(EventOnce);
					}
				}
			}
			return eventList;
		}

		public List<LCEventData> GetFeedbackEventList(LC1100Module Module)
		{
			List<LCEventData> eventList = new List<LCEventData>();
			if (Module != null)
			{
				lock (mEventList)
				{
					foreach (LCEventData EventOnce in mEventList.Values)
					{
						if (EventOnce.EventType == "EF"  && EventOnce.ModuleType == Module.ModuleType && EventOnce.ModuleSerial == Module.ModuleSerial)
							eventList.Add(EventOnce);
					}
				}
			}
			return eventList;
		}

		public List<LCEventData> GetErrorEventList(LC1100Module Module)
		{
			List<LCEventData> eventList = new List<LCEventData>();
			if (Module != null)
			{
				// The ERR2 buffer is read first so preconnect errors are part of the list.
				LoadPreconnectEvents(Module);
				lock (mErrorEventList)
				{
					foreach (LCEventData EventOnce in mErrorEventList)
					{
						if (EventOnce.ModuleType == Module.ModuleType && EventOnce.ModuleSerial == Module.ModuleSerial)
							eventList.Add(EventOnce);
					}

                    // Add last via DIAG:LIST { "ERR" }
                    if (eventList.Count == 0)
                    {
                        // When no error is listed, no clear event has been seen and the Error
                        // state machine is at 102, the device's last error is fetched and put at
                        // the front of the shared list.
                        bool noClerr;
                        lock (mEventList)
                        {
                            noClerr = !mEventList.ContainsKey(HashCodeLastCLER + Module.ModuleType + ":" + Module.ModuleSerial);
                        }

                        if (noClerr)
                        {
                            var error = LookupStateMachine(Module, "Error");
                            if (error != null && error.CodeNumber == 102) {
                                var lastError = GetLastError(Module);
                                if (lastError != null)
                                {
                                    eventList.Add(lastError);
                                    // The fetched error is stored so later calls find it without
                                    // asking the device again; the mErrorEventList lock is still
                                    // held here.
                                    mErrorEventList.Insert(0, lastError);
                                }
                            }
                        }
                    }
				}
			}
			return eventList;
		}

		public LCEventData LookupStateMachine(LC1100Module Module, string strSTMName)
		{
			if (Module != null && !string.IsNullOrEmpty(strSTMName))
			{
				// The name is lower-cased to match the keys from UpdateEventDictionary, e.g.
				// "Ready" on T:42 reads "ready@T:42".
				string strToken = strSTMName.ToLower() + "@" + Module.ModuleType + ":" + Module.ModuleSerial;
				lock (mEventList)
				{
					if (mEventList.ContainsKey(strToken))
						return mEventList[strToken];
				}
			}
			return null;
		}

		public LCEventData LookupStateMachine(LC1100Module Module, int[] nStateEventNumbers)
		{
			LCEventData returnEventData = null;
			if (Module != null && nStateEventNumbers != null && nStateEventNumbers.Length > 0)
			{
				List<int> eventFilterList = new List<int>(nStateEventNumbers);
				List<LCEventData> eventList = GetStateMachineList(Module);
				foreach (LCEventData eventData in eventList)
				{
					if (eventFilterList.Contains(eventData.CodeNumber))
					{
						// Among the module's state-machine events with a listed code, the one with
						// the latest CreatedData wins.
						if (returnEventData == null || returnEventData.CreatedData < eventData.CreatedData)
						{
							returnEventData = eventData;
						}
					}
				}
			}
			return returnEventData;
		}

		public LCEventData LookupFeedbackEvent(LC1100Module Module, int nFeebackEventCode)
		{
			if (Module != null)
			{
				// Key "code@Type:Serial"; ES events without a state machine name are stored under
				// the same form, so they are found here too.
				string strToken = nFeebackEventCode.ToString() + "@" + Module.ModuleType + ":" + Module.ModuleSerial;
				lock (mEventList)
				{
					if (mEventList.ContainsKey(strToken))
						return mEventList[strToken];
				}
			}
			return null;
		}

		public string LookupDescription(LookupTypes LookupType, string strCode, string strParam)
		{
            return LookupDescription(LookupType, strCode, strParam, string.Empty);
		}

        public string LookupDescription(LookupTypes LookupType, string strCode, string strParam, string moduleOptions)
		{
			// A null culture selects the non-localized text; the Localized variants pass the
			// current UI culture.
			return mLicopLookupProvider.LookupDescription(LookupProvider.GetLookupType<LookupTypes>(LookupType), strCode, strParam, moduleOptions, null);
		}

		public string LookupDescriptionLocalized(LookupTypes LookupType, string strCode, string strParam)
		{
            return LookupDescriptionLocalized(LookupType, strCode, strParam, string.Empty);
		}

        public string LookupDescriptionLocalized(LookupTypes LookupType, string strCode, string strParam, string moduleOptions)
		{
			return mLicopLookupProvider.LookupDescription(LookupProvider.GetLookupType<LookupTypes>(LookupType), strCode, strParam, moduleOptions, CultureInfo.CurrentUICulture);
		}

		public List<string> LookupDetails(LookupDetailsTypes LookupDetailsType, string strParam)
		{
            return LookupDetails(LookupDetailsType, strParam, false);
		}

        public List<string> LookupDetails(LookupDetailsTypes LookupDetailsType, string strParam, bool showNotAvailable)
		{
			switch (LookupDetailsType)
			{
				// strParam is used as the filter in the argument slot that matches the chosen
				// type; an unlisted type returns an empty list.
				case LookupDetailsTypes.SupportedDeviceTypes: return LC1100ModuleDefinitions.GetSupportedModuleTypes("", "", "", showNotAvailable);
				case LookupDetailsTypes.SupportedDeviceDetailsByDeviceTypes: return LC1100ModuleDefinitions.GetSupportedModuleDetails(strParam);
				case LookupDetailsTypes.SupportedSeriesTypes: return LC1100ModuleDefinitions.GetSupportedSeriesTypes();
				case LookupDetailsTypes.SupportedDeviceTypesBySeriesType: return LC1100ModuleDefinitions.GetSupportedModuleTypes(strParam, "", "", showNotAvailable);
				case LookupDetailsTypes.SupportedDeviceClasses: return LC1100ModuleDefinitions.GetSupportedModuleClasses();
				case LookupDetailsTypes.SupportedDeviceTypesByDeviceClass: return LC1100ModuleDefinitions.GetSupportedModuleTypes("", strParam, "", showNotAvailable);
				case LookupDetailsTypes.SupportedHWFWClasses: return LC1100ModuleDefinitions.GetSupportedHWFWClasses();
				case LookupDetailsTypes.SupportedDeviceTypesByHWFWClass: return LC1100ModuleDefinitions.GetSupportedModuleTypes("", "", strParam, showNotAvailable);
				default: return new List<string>();
			}
		}

		#region ReceiveDataCache

		public int ReceivedDataCacheRegister()
		{
			lock (mPollReceivedDataCacheLock)
			{
				int userId = mNextReceivedDataToken;
				// Registration takes the cache lock, so it does not race with the receive
				// handler.
				mPollReceivedDataCaches.Add(userId, new List<LCBaseData>());
				// Example: with tokens 0, 1 and 2 in use and 1 released, the next call returns 1,
				// and the next token then becomes 3 because the scan over 0..2 finds no gap.
				mNextReceivedDataToken = mPollReceivedDataCaches.Count; //initial value only as counter may contain holes!
				for (int i = 0; i < mPollReceivedDataCaches.Count; i++)
				{
					if (!mPollReceivedDataCaches.ContainsKey(i))
					{
						mNextReceivedDataToken = i;
						break;
					}
				}
				return userId;
			}
		}

		public bool ReceivedDataCacheUnregister(int token)
		{
			// A released token becomes the next one handed out, so tokens are reused.
			if (mPollReceivedDataCaches.ContainsKey(token))
			{
				lock (mPollReceivedDataCacheLock)
				{
					mPollReceivedDataCaches.Remove(token);
					mNextReceivedDataToken = token;
					return true;
				}
			}
			else
				return false;
		}

		/// <summary>
		/// Each read returns everything collected since the last read and starts a new list; an
		/// unknown token gives null.
		/// </summary>
		public List<LCBaseData> ReceivedDataCacheGet(int token)
		{
			if (mPollReceivedDataCaches.ContainsKey(token))
			{
				lock (mPollReceivedDataCacheLock)
				{
					List<LCBaseData> list = mPollReceivedDataCaches[token];
					mPollReceivedDataCaches[token] = new List<LCBaseData>();
					return list;
				}
			}
			else
				return null;
		}
		#endregion

		#region Private ...

		private void CheckStatusValid()
		{
			if (State != ComponentState.Valid)
			{
				throw new InstrumentInvalidException();
			}
		}

		/// <summary>
		/// Only Connected and Disconnected are handled; other states are ignored.
		/// </summary>
		private void mConnection_StateChanged(object sender, Connection.ConnectStateEventArgs e)
		{
			switch (e.CurrentState)
			{
				case ConnectionState.Connected:
					ProcessConnectionConnectState();
					break;

				case ConnectionState.Disconnected:
					// A disconnect drops all cached events, every poll registration (tokens
					// restart at 0) and the module list, stops the receive thread and marks the
					// component Invalid.
					lock (mEventList) { mEventList.Clear(); }
					lock (mErrorEventList) { mErrorEventList.Clear(); }
					lock (mPollReceivedDataCacheLock)
					{
						foreach (List<LCBaseData> list in mPollReceivedDataCaches.Values)
						{
							list.Clear();
						}
						mPollReceivedDataCaches.Clear();
						mNextReceivedDataToken = 0;
					}
					mModules = null;
					receiveDataThreadShutdownRequested = true;
					receiveDataCacheWaiter.Set();
					InternSetInstrumentState(ComponentState.Invalid);
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Runs on the connection's thread for every received item; events and protocol data are
		/// processed before the item is forwarded.
		/// </summary>
		internal void mConnection_DataReceived(object sender, Connection.ConnectEventArgs e)
		{
			//Un-Wrap the LCEventData or LCProtocolData if enabled ...
			if (e.Data is LCEventData)
			{
				LCEventData EventData = (LCEventData)e.Data;
				string strModuleOptions = string.Empty;
				// The module is looked up only for its options, so the texts fit the installed
				// options; an unknown module uses empty options.
				LC1100Module Module = FindModule(EventData.ModuleUniqueIdentifier);
				if (Module != null)
				{
					strModuleOptions = Module.ModuleOptions;
				}
				EventData.CodeDescription = LookupDescription(LookupTypes.Events, EventData.CodeNumber.ToString(), EventData.Param, strModuleOptions);
				EventData.StateMachine = LookupDescription(LookupTypes.StateMachines, EventData.CodeNumber.ToString(), "", strModuleOptions);
				EventData.CodeDescriptionLocalized = LookupDescriptionLocalized(LookupTypes.Events, EventData.CodeNumber.ToString(), EventData.Param, strModuleOptions);
				EventData.StateMachineLocalized = LookupDescriptionLocalized(LookupTypes.StateMachines, EventData.CodeNumber.ToString(), "", strModuleOptions);

				// The cache is updated before waits are checked, so a caller woken by the match
				// already finds the event through LookupStateMachine.
				UpdateEventDictionary(EventData);

				CheckWaitForEventList(EventData);
			}
			else if (e.Data is LCProtocolData)
			{
				LCProtocolData ProtocolData = (LCProtocolData)e.Data;

				// Protocol data triggers a rebuild of the module list and cleanup of removed
				// modules' events; ComponentsChanged is raised with the same old and new state.
				UpdateModulesList();

				CleanupEventDictionary(ProtocolData);

				if (ComponentsChanged != null)
					ComponentsChanged(this, new ComponentStateEventArgs(mState, mState));
			}

			// Sender is null; the component state is not part of the forwarded data.
			var ndata = new ComponentDataEventArgs(null, e.Data, e.CommunicationTime);

			#region If anyone listens to OnDataReceived, push the incoming data into Cache and return immediately for best possible potential performance.
			if (DataReceived != null)
			{
				lock (receivedDataCacheLock)
				{
					// Data is queued only when a DataReceived subscriber exists at this moment;
					// the handler returns without waiting for delivery.
					if (!receiveDataThreadShutdownRequested)
					{
						receivedDataCache.Add(ndata);
						receiveDataCacheWaiter.Set();
					}
					else
					{
						LCProtocolData lcpd = e.Data as LCProtocolData;
						if ((lcpd != null) && (lcpd.EventType <= LCProtocolData.ProtocolEventType.ErrorDisconnect))
						{
							// If Connection status is reset, this means that connection has timed out before data is actually delivered to subscribers.
							// To avoid acquisition framework waiting infinitely, the downstream communication mechanism, data needs to be delivered even though connection has reset.
							DataReceived(this, ndata);
							TraceData("IxteVex.Forward(NoCache): " + e.Data.ToString());
						}
						else
						{
							TraceData("DataReceived - Data not added into ReceiveDataCache as receivDataThreadShutdownRequested: " + e.Data.ToString());
						}
					}
				}
			}
			#endregion

			#region If some entry exists in the PolCache, add incoming data to the cache.
			// Every registered poller gets each LCBaseData item, independently of the DataReceived
			// queue.
			if (e.Data is LCBaseData && mPollReceivedDataCaches.Count > 0)
			{
				lock (mPollReceivedDataCacheLock)
				{
					foreach (List<LCBaseData> receivedDataCache in mPollReceivedDataCaches.Values)
					{
						// Above 100000 entries the oldest tenth is dropped, e.g. at 100001 entries
						// 10000 are removed and 90001 remain.
						receivedDataCache.Add((LCBaseData)e.Data);
						//Prevent memory overflow for poll cache by removing old entries ...
						if (receivedDataCache.Count > 100000)
							receivedDataCache.RemoveRange(0, receivedDataCache.Count / 10);
					}
				}
			}
			#endregion
		}

		private void ReceivedDataThread(object uiCulture)
		{
			// The culture passed at start is applied so that events are raised under it.
			Thread.CurrentThread.CurrentUICulture = uiCulture as CultureInfo;

			while (true)
			{
				// Several Set calls between waits collapse into one signal, which is why the whole
				// queue is drained on each wake.
				receiveDataCacheWaiter.WaitOne();
				ComponentDataEventArgs nextData = null;
				while ((nextData = ReceivedDataCacheGetNextItem()) != null)
				{
					try
					{
						// Handlers run on this thread one item at a time, in arrival order.
						if (DataReceived != null)
						{
							DataReceived(this, nextData);
							TraceData("IxteVex.ReceivedData Forward: " + nextData.Data.ToString());
						}
						else
						{
							TraceData("IxteVex.ReceivedData NOT FORWARDED because no one listens! -> " + nextData.Data.ToString());
						}
					}
					catch (NullReferenceException)
					{
						// A NullReferenceException from a handler drops only that item; other
						// exceptions are not caught here.
						TraceData("NOT posted because of 'NullReferenceException'! -> " + nextData.Data.ToString());
					}
				}

				// Shutdown is checked after draining, so data queued before the request is still
				// delivered.
				if (receiveDataThreadShutdownRequested)
				{
					lock (receivedDataCacheLock)
					{
						receivedDataCache.Clear();
					}
					return;
				}
			}
		}

		private ComponentDataEventArgs ReceivedDataCacheGetNextItem()
		{
			ComponentDataEventArgs nextItem = null;
			lock (receivedDataCacheLock)
			{
				if (receivedDataCache.Count > 0)
				{
					// Items are taken from the front, keeping FIFO order.
					nextItem = receivedDataCache[0];
					receivedDataCache.RemoveAt(0);
				}
			}
			return nextItem;
		}

		private void mConnection_DataSent(object sender, Connection.ConnectEventArgs e)
		{
			// Unlike received data, sent data is forwarded synchronously on the connection's
			// thread.
			if (DataSent != null)
				DataSent(this, new ComponentDataEventArgs(null, e.Data, e.CommunicationTime));
		}

		private void InternSetInstrumentState(ComponentState State)
		{
			// StateChanged is raised while moLock is held, so handlers run inside the lock; a
			// state assigned twice raises nothing.
			lock (moLock)
			{
				ComponentState OldState = mState;
				if (mState != State)
				{
					mState = State;
					if (StateChanged != null)
					{
						mTracer.WriteInfo(string.Format("StateChange at '{0}': {1}", mstrIdentifier, mState));
						StateChanged(this, new ComponentStateEventArgs(OldState, mState));
					}
					else
					{
						mTracer.WriteWarning(string.Format("Not posted StateChange at '{0}': {1}", mstrIdentifier, mState));
					}
				}
			}
		}

		/// <summary>
		/// Both tracers are static and shared by all driver instances.
		/// </summary>
		internal static DevDriverTracer mTracer = new DevDriverTracer();
        internal  static TraceSource mTempTrace = new TraceSource("LDT-IxteVexDevDrv");

		private void TraceData(string p)
		{
			// Each line starts with local time to the millisecond.
			mTempTrace.TraceInformation("{0}: {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), p);
		}

		/// <summary>
		/// Makes no state check; the public wrappers do it. A null reply becomes an empty
		/// LCReplyData so callers need no null check, and a real reply gets reply-code texts and,
		/// for diag or list data, item texts.
		/// </summary>
		internal LCReplyData InternSendCommand(LC1100Module Module, string strCommand, string strChannelName)
		{
			string strChannelID = mConnectionLICOP.GetSendChannelID(Module.ModuleUniqueIdentifier, strChannelName);
			LCReplyData ReplyData = (LCReplyData)mConnectionLICOP.SendData(strCommand, strChannelID);
			if (ReplyData != null)
			{
				ReplyData.CodeDescription = LookupDescription(LookupTypes.Replies, ReplyData.CodeNumber.ToString(), "", Module.ModuleOptions);
				ReplyData.CodeDescriptionLocalized = LookupDescriptionLocalized(LookupTypes.Replies, ReplyData.CodeNumber.ToString(), "", Module.ModuleOptions);
				if (ReplyData.AdditionalLabDeviceData != null)
				{
					if (ReplyData.AdditionalLabDeviceData is LCDiagData)
					{
						LCDiagData DiagData = (LCDiagData)ReplyData.AdditionalLabDeviceData;
						foreach (LCDiagDataRecord Record in DiagData.Data)
						{
							Record.ItemDescription = LookupDescription(LookupTypes.DiagBuffers, Record.Item, "");
							Record.ItemDescriptionLocalized = LookupDescriptionLocalized(LookupTypes.DiagBuffers, Record.Item, "");
						}
					}
					else if (ReplyData.AdditionalLabDeviceData is LCListData)
					{
						LCListData ListData = (LCListData)ReplyData.AdditionalLabDeviceData;
						foreach (LCListDataRecord Record in ListData.Data)
						{
							Record.ItemDescription = LookupDescription(LookupTypes.ListBuffers, Record.Item, "");
							Record.ItemDescriptionLocalized = LookupDescriptionLocalized(LookupTypes.ListBuffers, Record.Item, "");
						}
					}
				}
			}
			else
			{
				ReplyData = new LCReplyData();
			}
			return ReplyData;
		}

		/// <summary>
		/// Same steps as InternSendCommand on a pool thread; the token only stops the work if it is
		/// cancelled before the task starts.
		/// </summary>
		private async Task<LCReplyData> InternSendCommandAsync(LC1100Module Module, string strCommand, string strChannelName, CancellationToken cancellationToken) =>
			await Task.Run(() =>
				{
					string strChannelID = mConnectionLICOP.GetSendChannelID(Module.ModuleUniqueIdentifier, strChannelName);
					LCReplyData ReplyData = (LCReplyData)mConnectionLICOP.SendData(strCommand, strChannelID);
					if (ReplyData != null)
					{
						ReplyData.CodeDescription = LookupDescription(LookupTypes.Replies, ReplyData.CodeNumber.ToString(), "", Module.ModuleOptions);
						ReplyData.CodeDescriptionLocalized = LookupDescriptionLocalized(LookupTypes.Replies, ReplyData.CodeNumber.ToString(), "", Module.ModuleOptions);
						if (ReplyData.AdditionalLabDeviceData != null)
						{
							if (ReplyData.AdditionalLabDeviceData is LCDiagData)
							{
								LCDiagData DiagData = (LCDiagData)ReplyData.AdditionalLabDeviceData;
								foreach (LCDiagDataRecord Record in DiagData.Data)
								{
									Record.ItemDescription = LookupDescription(LookupTypes.DiagBuffers, Record.Item, "");
									Record.ItemDescriptionLocalized = LookupDescriptionLocalized(LookupTypes.DiagBuffers, Record.Item, "");
								}
							}
							else if (ReplyData.AdditionalLabDeviceData is LCListData)
							{
								LCListData ListData = (LCListData)ReplyData.AdditionalLabDeviceData;
								foreach (LCListDataRecord Record in ListData.Data)
								{
									Record.ItemDescription = LookupDescription(LookupTypes.ListBuffers, Record.Item, "");
									Record.ItemDescriptionLocalized = LookupDescriptionLocalized(LookupTypes.ListBuffers, Record.Item, "");
								}
							}
						}
					}
					else
					{
						ReplyData = new LCReplyData();
					}
					return ReplyData;
				}, cancellationToken);
		
		private List<LCReplyData> InternSendToAllModules(string strCommand, bool bCANSlaves)
		{
			List<LCReplyData> listReplys = new List<LCReplyData>();
			// Replies are collected in module order; each one comes from InternSendCommand on
			// "IN".
			foreach (LC1100Module Module in mModules)
			{
				if (bCANSlaves || !Module.IsCANSlave)
				{
					LCReplyData Reply = InternSendCommand(Module, strCommand, "IN");
					if (Reply != null)
					{
						listReplys.Add(Reply);
					}
				}
			}
			return listReplys;
		}

		private LCReplyData InternSendAndWaitForEvent(LC1100Module Module,
			string strCommand, TimeSpan timeout, bool bWaitAllEvents, params string[] Events)
		{
			// An empty channel ID means the module is not reachable, so the wait is refused before
			// anything is set up.
			string strChannelID = mConnectionLICOP.GetSendChannelID(Module.ModuleUniqueIdentifier, "");
			if (string.IsNullOrEmpty(strChannelID))
				throw new LCModuleWaitForEventException(Strings.SendAndWaitModuleNotAvailable);

			// The wait list is installed before the command is sent so an event arriving right
			// after the reply is not missed; Reset clears a stale signal from an earlier wait.
			lock (mWaitForLCEventListLock)
			{
				mbWaitForAllLCEvents = bWaitAllEvents;
				mWaitForLCEventSync.Reset();
				mWaitForLCEventLastEvent = null;
				mWaitForLCEventList = new List<LCEventData>();

				for (int i = 0; i < Events.Length; i++)
				{
					if (Events[i].Length > 0)
					{
						LCEventData Data = new LCEventData();
						Data.ModuleType = Module.ModuleType;
						Data.ModuleSerial = Module.ModuleSerial;
						string[] strSplit = Events[i].Split(',');
						// "100,5" gives CodeNumber 100 and ParamNumber 5; "100" leaves ParamNumber
						// at -1, meaning any parameter; non-numeric parts throw a FormatException.
						Data.CodeNumber = Convert.ToInt32(strSplit[0]);
						Data.ParamNumber = -1;
						if (strSplit.Length > 1)
							Data.ParamNumber = Convert.ToInt32(strSplit[1]);
						mWaitForLCEventList.Add(Data);
					}
				}
				// Empty strings are skipped, so a list of only empty strings throws here.
				if (mWaitForLCEventList.Count == 0)
					throw new LCModuleWaitForEventException(Strings.SendAndWaitEventsNotSpecified);
			}

			LCReplyData Reply;
			if (strCommand.Length > 0)
				Reply = InternSendCommand(Module, strCommand, "IN");
			else
				Reply = new LCReplyData(); //intern command otherwise there may be problems if the conversion fails!

			// A rejected command gives no wait and the reply is returned as is; an empty command
			// always waits.
			if (Reply != null && (strCommand.Length == 0 || Reply.Type == LCReplyData.ReplyType.ReplyAccepted))
			{
				// On timeout the reply keeps its own data; on a match or WaitForEventAbort the
				// last matched event replaces whatever AdditionalLabDeviceData held.
				if (mWaitForLCEventSync.WaitOne(timeout, false))
				{
					Reply.AdditionalLabDeviceData = mWaitForLCEventLastEvent;
				}
			}

			// Clearing the list ends matching for this wait, even on timeout.
			lock (mWaitForLCEventListLock)
			{
				mWaitForLCEventList = null;
			}

			return Reply;
		}

		private async Task<LCReplyData> InternSendAndWaitForEventAsync(LC1100Module Module,
			string strCommand, bool bWaitAllEvents, IEnumerable<string> Events, CancellationToken token = default(CancellationToken))
		{
			var strChannelID = mConnectionLICOP.GetSendChannelID(Module.ModuleUniqueIdentifier, "");
			if (string.IsNullOrEmpty(strChannelID)) throw new LCModuleWaitForEventException(Strings.SendAndWaitModuleNotAvailable);
			TaskCompletionSource<object> completionSource;
			var registration = default(CancellationTokenRegistration);

			
			lock (mWaitForLCEventListLock)
			{
				mbWaitForAllLCEvents = bWaitAllEvents;
				// The completion source is copied to a local, so a later wait that replaces the
				// field does not change what this call awaits; cancelling the token cancels this
				// task.
				mTaskCompletionSource = new TaskCompletionSource<object>();
				completionSource = mTaskCompletionSource;
				registration = token.Register(() => completionSource.TrySetCanceled());
				mWaitForLCEventList = new List<LCEventData>();

				foreach (var @event in Events.Where(e => e.Length > 0))
				{
					var Data = new LCEventData { ModuleType = Module.ModuleType, ModuleSerial = Module.ModuleSerial };
					var strSplit = @event.Split(',');
					Data.CodeNumber = Convert.ToInt32(strSplit[0]);
					Data.ParamNumber = -1;
					if (strSplit.Length > 1)
						Data.ParamNumber = Convert.ToInt32(strSplit[1]);
					mWaitForLCEventList.Add(Data);
				}
				if (mWaitForLCEventList.Count == 0) throw new LCModuleWaitForEventException(Strings.SendAndWaitEventsNotSpecified);
			}

			// The command is sent on a pool thread; an empty command skips sending and only waits.
			var WaitForLCEventReplyData = strCommand.Length > 0 ? await InternSendCommandAsync(Module, strCommand, "IN", token) : new LCReplyData();
			try
			{
				if (WaitForLCEventReplyData != null && (strCommand.Length == 0 || WaitForLCEventReplyData.Type == LCReplyData.ReplyType.ReplyAccepted))
				{
					// No timeout applies; a cancelled token makes this throw, and the finally
					// block still clears the list.
					await completionSource.Task;
					WaitForLCEventReplyData.AdditionalLabDeviceData = mWaitForLCEventLastEvent;
				}
			}
			finally
			{
				// The token registration is released and the wait list cleared on every path after
				// sending.
				registration.Dispose();
				lock (mWaitForLCEventListLock)
				{
					mWaitForLCEventList = null;
				}
			}
			return WaitForLCEventReplyData;
		}
		private void CheckWaitForEventList(LCEventData Data)
		{
			// The unlocked null check lets the common no-wait case return quickly; it is checked
			// again under the lock.
			if (mWaitForLCEventList == null) return;
			lock (mWaitForLCEventListLock)
			{
				if (mWaitForLCEventList != null)
				{
					foreach (LCEventData WaitForLCEvent in mWaitForLCEventList)
					{
						// A match needs the same code and module and, unless the wanted parameter
						// is negative, the same parameter.
						if (WaitForLCEvent.CodeNumber == Data.CodeNumber
							&& WaitForLCEvent.ModuleType == Data.ModuleType && WaitForLCEvent.ModuleSerial == Data.ModuleSerial
							&& (WaitForLCEvent.ParamNumber < 0 || WaitForLCEvent.ParamNumber == Data.ParamNumber))
						{
							if (mbWaitForAllLCEvents) //must ensure that we have all events!
							{
								// In wait-for-all mode, e.g. waiting for codes 100 and 200: event
								// 100 marks its entry -2 and returns because 200 is still open;
								// event 200 marks the last one and completes the wait with event
								// 200 as the result.
								WaitForLCEvent.ParamNumber = -2; //indicate event found
								foreach (LCEventData WaitForLCEventAll in mWaitForLCEventList)
								{
									if (WaitForLCEventAll.ParamNumber != -2)
										return;
								}
							}
							mWaitForLCEventLastEvent = Data;
							mWaitForLCEventSync.Set();
							// Both signals are set so sync and async waits share this path;
							// TrySetResult does nothing on an already completed source.
							mTaskCompletionSource?.TrySetResult(null);
						}
					}
				}
			}
		}

		private void UpdateEventDictionary(LCEventData Data)
		{
			string strToken = null;
			// ES events with a state machine name are keyed by that name, so each state machine
			// keeps only its newest state; e.g. code 109 with state machine "Ready" on T:42 lands
			// in "ready@T:42".
			if (Data.EventType == "ES" && Data.StateMachine.Length > 0)
			{
				strToken = Data.StateMachine.ToLower() + "@" + Data.ModuleType + ":" + Data.ModuleSerial;
			}
			else if (Data.EventType == "ES" || Data.EventType == "EF")
			{
				strToken = Data.CodeNumber.ToString() + "@" + Data.ModuleType + ":" + Data.ModuleSerial;
			}
			else if (Data.EventType == "EE")
			{
				//only the last one is needed
				strToken = HashCodeLastEEEvent + Data.ModuleType + ":" + Data.ModuleSerial;
			}
			else if (Data.CodeNumber >= 10180 && Data.CodeNumber <= 10183)
			{
				//Secial NRDYChange 2.11 -> store also the code
				strToken = HashCodeNRDYChange + Data.CodeNumber.ToString() + "@" + Data.ModuleType + ":" + Data.ModuleSerial;
			}
			// Events that fit none of the cases above are not cached.
			if (!string.IsNullOrEmpty(strToken))
			{
				lock (mEventList)
				{
					mEventList[strToken] = Data;
				}
			}
			// Error events go to the front of the error list; an ES event with code 107 removes
			// all listed errors of that module and records the CLER marker.
			if (Data.EventType == "EE" || (Data.EventType == "ES" && Data.CodeNumber == 107))
			{
				lock (mErrorEventList)
				{
					if (Data.EventType == "EE")
					{
						mErrorEventList.Insert(0, Data);
					}
					else // clerr
					{
						// The mErrorEventList lock is held while mEventList is taken, in the same
						// order used elsewhere.
						mErrorEventList.RemoveAll(e => Data.ModuleType == e.ModuleType && Data.ModuleSerial == e.ModuleSerial);
						lock (mEventList)
						{
							mEventList[HashCodeLastCLER + Data.ModuleType + ":" + Data.ModuleSerial] = Data;
						}
					}
				}
			}
		}

		private void CleanupEventDictionary(LCProtocolData protocolData)
		{
			// Only ConfigChangeRemovedModule is handled; every key containing the parameter as a
			// substring is removed, along with error events whose module identifier equals it.
			if (protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeRemovedModule)
			{
				lock (mEventList)
				{
					var removeKeys = mEventList.Where(pair => pair.Key.Contains(protocolData.Param)).Select(pair => pair.Key).ToList();
					removeKeys.ForEach(item => mEventList.Remove(item));
				}
				lock (mErrorEventList)
				{
					var removeEvents = mErrorEventList.Where(i => i.ModuleUniqueIdentifier.Equals(protocolData.Param)).Select(i => i).ToList();
					removeEvents.ForEach(item => mErrorEventList.Remove(item));
				} 
			}
		}

		private void UpdateModulesList()
		{
			List<LC1100Module> newModules = new List<LC1100Module>();
			// Each module i has keys "Type"+i, "Serial"+i, "Number"+i, "CANSlave"+i, "CUNames"+i
			// and an optional "AuxCAP"+i; the count divided by 5 gives the number of indices, e.g.
			// 15 entries give indices 0 to 2.
			Hashtable moduleInfos = mConnectionLICOP.GetModuleInfos();

			// Shared by all work items; when several fail, the last one written is reported.
			Exception moduleInfoFetcherException = null; //gets handled by this thread at the end of the method, after all fetch threads are stopped

			List<AutoResetEvent> waiters = new List<AutoResetEvent>();
			for (int i = 0; i < moduleInfos.Count / 5; i++)
			{
				AutoResetEvent waiter = new AutoResetEvent(false);
				waiters.Add(waiter);
				// One pool work item per index runs in parallel; each adds its module to
				// newModules under a lock.
				ThreadPool.QueueUserWorkItem(state =>
				{
					try
					{
						int index = (int)state;
						// An index without a type entry is skipped.
						if (!moduleInfos.Contains("Type" + index))
						{
							waiter.Set();
							return;
						}
						string strType = (string)moduleInfos["Type" + index];
						string strSerial = (string)moduleInfos["Serial" + index];
						int nNumber = (int)moduleInfos["Number" + index];
						bool bCANSlave = (bool)moduleInfos["CANSlave" + index];
						string strCUST = (string)moduleInfos["CUNames" + index];
						bool auxCAP = false;
						if (moduleInfos.ContainsKey("AuxCAP" + index))
						{
							auxCAP = (bool)moduleInfos["AuxCAP" + index];
						}

						// Known modules are reused as they are; only new ones query their data and
						// lookup texts from the device.
						LC1100Module mod = FindModule(strType + ":" + strSerial);
						if (mod == null)
						{
							mod = new LC1100Module(strType, strSerial, nNumber, bCANSlave, strCUST, auxCAP);
							mod.QueryModuleData(mConnectionLICOP);
							mod.QueryLookupDescriptions(this);
						}
						lock (newModules)
						{
							newModules.Add(mod);
						}
					}
					catch (Exception e) // Get all exceptions and rethrow at the end of this method so that all threads can stop properly. Otherwise we will leave exposure to leaking waiters.
					{
						moduleInfoFetcherException = e;
					}
					finally //Trigger waiter no matter what happened, so that exceptions will not cause deadlock
					{
						// The waiter is set on every path, so the wait below cannot hang on a
						// failed item.
						waiter.Set();
					}
				}, i);
			}
			// Waits without a timeout until every work item has finished.
			foreach (AutoResetEvent waiter in waiters)
			{
				waiter.WaitOne();
			}

			if (moduleInfoFetcherException != null) //now handle thrown exception from module info fetch threads
			{
				// Thrown only after all work items are done; mModules then keeps its previous
				// value.
				throw new Exception("Exception occured while fetching module infos, see InnerException", moduleInfoFetcherException);
			}

			// The items finish in any order, so sorting gives the list a fixed order by class,
			// type and serial.
			mModules = SortModules(newModules);
		}

		private LC1100Module FindModule(string strModuleIdentifier)
		{
			// Linear search by unique identifier "Type:Serial"; null when no list exists yet.
			if (mModules != null)
			{
				foreach (LC1100Module Module in mModules)
				{
					if (Module.ModuleUniqueIdentifier == strModuleIdentifier)
					{
						return Module;
					}
				}
			}
			return null;
		}

		private List<LC1100Module> SortModules(List<LC1100Module> newModules)
		{
			// Zero or one module needs no sorting and the same list is returned.
			if (newModules.Count < 2)
				return newModules;
            List<LC1100Module> tempModules = new List<LC1100Module>();

			//Sort modules for VisAClip contract, the standard sorting is uses:
			//VisAClip:  g4294b (main first), agprimary, pump, sampler, compartment, detector (DAD->MWD), fraccoll (beside VWD), switchingvalve+valveDAD (after VWD), last: others

			//our rule:
			//1.) check all modules which are different and filter all integrated systems -> insert them in a temp list and group them
			//2.) for each integrated system group, insert the standard detector sorting above into the main (the module which identifies the system, e.g. 
			//    group id is xxxx:==drive== -> insert into group xxx(x)) or insert detector into previous found group: e.g xxxx:id <- xxxx:id
			//    if there is no system module (g1212==) we insert into the temp list
			//3.) all other detector dependent entries sorted by the same rule (DAD->MWD) are also insert into the temp list because they are all flexible-dash, microwell, others


			//insert standard detector sorting for integrated systems and currently unidentified dad modules and their sub modules
			Dictionary<string, List<LC1100Module>> integratedSystemSORT = new Dictionary<string, List<LC1100Module>>();
			Dictionary<string, List<LC1100Module>> integratedModuleSORT = new Dictionary<string, List<LC1100Module>>();

			// Each module is placed in one of three ways: grouped by system, grouped by module, or
			// inserted directly into tempModules.
			foreach (LC1100Module s in newModules)
			{
				if (LC1100ModuleDefinitions.HasAttribute(s.ModuleTypeIntegral, LCAttributes.TargetIntegratedSystem))
				{
					//Umbrella
					string systemID = s.ModuleTypeIntegral + ":" + s.ModuleSerial;
					// Integrated-system modules are grouped under their integral type and serial,
					// each group kept in sorted order.
					if (!integratedSystemSORT.ContainsKey(systemID))
						integratedSystemSORT.Add(systemID, new List<LC1100Module>());
					AddSortedModules(integratedSystemSORT[systemID], new List<LC1100Module> { s });
				}
				else if (LC1100ModuleDefinitions.HasAttribute(s.ModuleType, LCAttributes.TargetIntegratedModule) && s.ModuleTypeOriginal.Contains("4285"))
				{
					//Check for G4285A = G4294B
					string systemID = "G4294B" + ":" + s.ModuleSerial;
					// Integrated modules whose original type contains "4285" join the system group
					// of a fixed system type with the same serial.
					if (!integratedSystemSORT.ContainsKey(systemID))
						integratedSystemSORT.Add(systemID, new List<LC1100Module>());
					AddSortedModules(integratedSystemSORT[systemID], new List<LC1100Module> { s });
				}
				else if (LC1100ModuleDefinitions.HasAttribute(s.ModuleType, LCAttributes.TargetIntegratedModule))
				{
					//e.g. Module instead of system e.g. g4220evs
					string systemID = s.ModuleTypeIntegral + ":" + s.ModuleSerial;
					// Other integrated modules form their own groups, merged into the main list
					// later.
					if (!integratedModuleSORT.ContainsKey(systemID))
						integratedModuleSORT.Add(systemID, new List<LC1100Module>());
					AddSortedModules(integratedModuleSORT[systemID], new List<LC1100Module> { s });
				}
				else
				{ //other murks
					// Modules outside any group are inserted one at a time at their sorted
					// position.
					AddSortedModules(tempModules, new List<LC1100Module> { s });
				}

			}

			//Merge sorted modules to flex modules (system with dads not identified drives)
			foreach (List<LC1100Module> mods in integratedModuleSORT.Values)
			{
				// A whole group is placed by its first module and stays contiguous.
				AddSortedModules(tempModules, mods);
			}

			//Merge sorted modules to flex-dash etc (system with dads not identified drives)
			foreach (List<LC1100Module> mods in integratedSystemSORT.Values)
			{
				// Each group is inserted at index 0, so all system groups end up ahead of every
				// other module, the last group enumerated first.
				tempModules.InsertRange(0, mods); //insert at the end of the order above! flex, dash etc.
			}

			return tempModules;
		}

		/// <summary>
		/// Puts the group before the first existing module that its first member ranks above, e.g.
		/// if IsAboveOtherModule is false at index 0 and true at index 1 the group goes in at index
		/// 1; if none qualify it is appended.
		/// </summary>
		private static void AddSortedModules(List<LC1100Module> tempModules, List<LC1100Module> newModules)
		{
			bool bInserted = false;
			for (int i = 0; i < tempModules.Count; i++)
			{
				if (IsAboveOtherModule(newModules[0], tempModules[i]))
				{
					tempModules.InsertRange(i, newModules);
					bInserted = true;
					break;
				}
			}

			if (!bInserted)
			{
				tempModules.AddRange(newModules);
			}
		}

		private static bool IsAboveOtherModule(LC1100Module newModule, LC1100Module compareModule)
		{
			const LCAttributes DETECTOR_ORDER_ATTRIBUTES = (LCAttributes.ClassDegasser | LCAttributes.ClassPump | LCAttributes.ClassSampler | LCAttributes.ClassCompartment
					| LCAttributes.ClassDetector | LCAttributes.ClassFractionCollector | LCAttributes.ClassValve | LCAttributes.ClassLocalUI | LCAttributes.ClassMisc | LCAttributes.ClassSolventCabinet);

			LCAttributes newModuleOrder = LC1100ModuleDefinitions.GetAttributes(newModule.ModuleType);
			// Only class attributes take part in the ordering; other attribute bits are masked
			// off.
			newModuleOrder = newModuleOrder & DETECTOR_ORDER_ATTRIBUTES;

			LCAttributes compareModuleOrder = LC1100ModuleDefinitions.GetAttributes(compareModule.ModuleType);
			compareModuleOrder = compareModuleOrder & DETECTOR_ORDER_ATTRIBUTES;

			if (!newModuleOrder.Equals(compareModuleOrder))
			{
				// When either masked value shares bits with TargetReadyClass, that module goes
				// first; otherwise the smaller flag value goes first.
				if ((newModuleOrder & LCAttributes.TargetReadyClass) > 0) //workaround for DualValve/Switchingvalve (it is DET_1, we want to set it to FC)
					return true;
				else if ((compareModuleOrder & LCAttributes.TargetReadyClass) > 0) //workaround for DualValve/Switchingvalve (it is DET_1, we want to set it to FC)
					return false;
				else
					return newModuleOrder.CompareTo(compareModuleOrder) < 0;
			}
			else //same order type, compare name..  g4000 + g4293 before g5000
			{
				// Within one class the module type decides, then the serial, both by
				// culture-sensitive string comparison, e.g. type "A1" precedes "B2".
				if (!newModule.ModuleType.Equals(compareModule.ModuleType))
					return newModule.ModuleType.CompareTo(compareModule.ModuleType) < 0;
				else
					return newModule.ModuleSerial.CompareTo(compareModule.ModuleSerial) < 0;
			}
		}

		private StatusReportData InternGetStatusReportData(XmlElement filterData, bool bIncludeMethodInfo, CultureInfo cultureInfo)
		{
			// A null culture is passed through to LCStatusXML unchanged.
			CheckStatusValid();

			LCStatusXML xml = new LCStatusXML(this);
			xml.UsedCultureInfo = cultureInfo;
			xml.InitFilters(filterData);
			xml.EnableMethod = bIncludeMethodInfo;
			StatusReportData srd = xml.GenerateReport();
			// The report always gets a new, default SRSenderInfo.
			srd.SRSenderInfo = new SRSenderInfo();
			return srd;
		}

		private LC1100ModuleState InternGetModuleState(LC1100Module Module, bool bDetails, CultureInfo cultureInfo, ref string strDetails)
		{
			strDetails = "";
			LC1100ModuleState moduleState = LC1100ModuleState.Unknown;

			//GET COMMON STMS
			LC1100CommonStateMachines Stms = GetCommonStateMachines(Module);

			//EVALUATE STATE PRIO
			if (Module.IsResidentSystemActive)
			{
				moduleState = LC1100ModuleState.Resident;
			}
			else if (Module.IsCANSlave)
			{
				//standalone module (EVS but no system)
				LCEventData LightEventOnce = LookupStateMachine(Module, "LEDState");
				if (LightEventOnce != null)
				{
					// A CAN slave's state comes only from its LEDState codes 520 to 523; without
					// such an event or with another code it stays Unknown.
					switch (LightEventOnce.CodeNumber)
					{
						case 520: moduleState = LC1100ModuleState.Idle; break;
						case 521: moduleState = LC1100ModuleState.Measurement; break;
						case 522: moduleState = LC1100ModuleState.NotReady; break;
						case 523: moduleState = LC1100ModuleState.Error; break;
					}
				}
			}
			else if (LC1100ErrorSTM.Error == Stms.ErrorSTM)
			{
				moduleState = LC1100ModuleState.Error;
				// Details hold the last error's description, localized only for a real,
				// non-invariant culture.
				if (bDetails)
				{
					//Lookup last error!
					LCEventData LCEventOnce = GetLastError(Module);
					if (LCEventOnce != null)
					{
						if (cultureInfo != null && cultureInfo != CultureInfo.InvariantCulture)
						{
							//Localized
							strDetails = LCEventOnce.CodeDescriptionLocalized;
						}
						else
						{
							//English
							strDetails = LCEventOnce.CodeDescription;
						}
					}
				}
			}
			else if (LC1100TestSTM.Test == Stms.TestSTM)
			{
				moduleState = LC1100ModuleState.Test;
			}
			else if (LC1100ReadySTM.NotReady == Stms.ReadySTM)
			{
				moduleState = LC1100ModuleState.NotReady;
				if (bDetails)
				{
					// Details hold the joined not-ready reasons from GetModuleNotReadyData.
					strDetails = GetModuleNotReadyData(Module, cultureInfo);
				}
			}
			else if (LC1100AnalysisSTM.Analysis == Stms.AnalysisSTM || LC1100AnalysisSTM.AnalysisPending == Stms.AnalysisSTM
				|| LC1100RunSTM.Run == Stms.RunSTM || LC1100RunSTM.PostRun == Stms.RunSTM)
			{
				// Analysis or pending analysis, as well as run or post run, count as measurement.
				moduleState = LC1100ModuleState.Measurement;
			}
			else if (LC1100TestSTM.Test == Stms.TestSTM)
			{
				moduleState = LC1100ModuleState.Test;
			}
			else
			{
				moduleState = LC1100ModuleState.Idle;
			}

			return moduleState;
		}

		#endregion

		#endregion

		#region Enums ...

		/// <summary>
		/// The numeric result of SendData is cast straight to this enum, so a value not listed here
		/// passes through as a bare number.
		/// </summary>
		public enum FileResult
		{
			OK = 0,
			ERR_WRITE_ERROR = 1,
			ERR_FILE_NOT_FOUND = 2,
			ERR_WRONG_SEQ_NO = 3,
			ERR_DATA_WO_WRQ = 4,
			ERR_ACK_WO_DATA = 5,
			ERR_UNKNOWN_OPCODE = 6,
			ERR_NOT_IMPLEMENTED_YET = 7,
			ERR_READ_ERROR = 8,
			ERR_SIZE_LIMIT = 9,
			ERR_PERMISSION_DENIED = 10,
			//Addtional Values not specified in FTAM proposal but needed on Boot ROM side to indicate errors
			Timeout = 100,
			WrongVersion = 101,
			UnsuitableModule = 102,

			Unknown = 200,
		}

		/// <summary>
		/// Selects which module definition list LookupDetails returns and which filter strParam
		/// fills.
		/// </summary>
		public enum LookupDetailsTypes
		{
			SupportedDeviceTypes,
			SupportedDeviceDetailsByDeviceTypes,
			SupportedSeriesTypes,
			SupportedDeviceTypesBySeriesType,
			SupportedDeviceClasses,
			SupportedDeviceTypesByDeviceClass,
			SupportedHWFWClasses,
			SupportedDeviceTypesByHWFWClass,
		}

		/// <summary>
		/// Selects the lookup table LookupDescription reads; NotReadyNames through NotReadyNames3
		/// pair with the not-ready words as set up in GetModuleNotReadyList.
		/// </summary>
		public enum LookupTypes
		{
			Replies,
			ReplyInfos,
			Events,
			EventInfos,
			StateMachines,
			ListBuffers,
			ListBufferInfos,
			DiagBuffers,
			DiagBufferInfos,
			Counters,
			CounterInfos,
			CounterUnits,
			CounterScalings,
			CounterScaledUnits,
			Options,
			OptionInfos,
			ModuleNames,
			ModuleInfos,
			ModuleLabelNames,
			ModuleClasses,
			ModulePictureID,
			ModuleGenericPictureID,
			SetpointNames,
			SetpointInfos,
			SetpointUnits,
			SetpointMappings,
			NotReadyNames,
			NotReadyNames1, //start at 32
			NotReadyNames2,	//start at 64
			NotReadyNames3,	//start at 96
			EventSymbolicNames,
            SetpointPriority,
            CounterScaledFormat,
            CounterScaledLimitProposal,
			CounterFeedbackEvents,
			CounterProductLevel,
			CounterAllowValueReset,
			CounterTagCommand,
            CounterTagCommandPos,
			CounterIsResource,
            FeedbackEventCounter,
            ProductNumbers,
            OptionIsModuleType,
            CounterAllowLimitChange,
            SBSPlateType, ODFOBJECT, NameKeys, FriendlyNameOfObservableKey,
		}

		#endregion
	}
}
