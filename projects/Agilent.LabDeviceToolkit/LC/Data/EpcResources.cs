/*
 * Holds the runtime state of one LC enhanced test: the test object, the running script, instrument
 * event handling and pending cleanup callbacks. Init must run first; it binds the test, runs any
 * cleanups still queued, and creates the data acquisition container and the event cache lock.
 * Instrument events go straight to the active SendAndWait when it is ready to process them, and
 * otherwise are queued in instrumentEventCache under InstrumentEventCacheLock. SendAndWait sets
 * the waiting flag while a command run is in progress, so Abort can cancel it;
 * CheckForTimeoutAndMethodCall then runs the method calls configured for a timeout or for the
 * received events. GetUsedModule and the Get* lookups resolve configuration entries and modules by
 * ID or pattern, and throw when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.DataConfig;

namespace Agilent.LabDeviceToolkit.LC.Data
{
	[Serializable()]
	public class EpcResources
	{
		private bool _UseTimeOut = false;
		public bool UseEpcTimeOut
		{ 
			get { return _UseTimeOut; }
			set { _UseTimeOut = value; }
		}

		private bool initialized;
		/// <summary>
		/// Not serialized, so after deserialization this is null until Init is called again.
		/// </summary>
		[NonSerialized] LCEnhanced epcTest;
		Script currentScript;
		bool catchingEvents;
		bool waiting;
		internal delegate void CleanupDelegate();
		/// <summary>
		/// Each delegate runs once during Cleanup, after which the list is emptied.
		/// </summary>
		internal List<CleanupDelegate> CleanupDelegates = new List<CleanupDelegate>();
		internal List<string> openChannelsList = new List<string>();
		List<string> _Assemblies;
		SendAndWait sendAndWait;
		internal List<ComponentDataEventArgs> instrumentEventCache = new List<ComponentDataEventArgs>();
		/// <summary>
		/// Stays null until Init, so caching an event before Init would fail at the lock.
		/// </summary>
		object _InstrumentEventCacheLock;
        public object InstrumentEventCacheLock
        {
            get { return _InstrumentEventCacheLock; }
        }
		DataAcquisitionContainer	_DataAcquisitionContainer;

		internal CleanupDelegate DataAcquisitionStop;

		public bool Initialized { get { return this.initialized; } }
		public LCEnhanced EpcTest { get { return this.epcTest; } }
		public LCEnhancedTestProcedure EpcTestProc { get { return this.epcTest as LCEnhancedTestProcedure; } }
		public Script CurrentScript
		{
			get { return this.currentScript; }
			set { this.currentScript = value; }
		}
		public bool CatchingEvents
		{
			get { return this.catchingEvents; }
			set
			{
				// Acts only on a change of state, so setting the same value twice never subscribes
				// the handler twice.
				if (!this.catchingEvents && value)
				{
					this.StartCatchingEvents();
				}
				else if (this.catchingEvents && !value)
				{
					this.StopCatchingEvents();
				}
			}
		}
		public bool Waiting { get { return this.waiting; } }
		public List<string> Assemblies
		{
			get { return this._Assemblies; }
			set { this._Assemblies = value; }
		}
		internal DataAcquisitionContainer DataAcquisitionContainer { get { return _DataAcquisitionContainer; } }
		public void Init(LCEnhanced epcTest)
		{
			// epcTest must be assigned before Cleanup runs, because Cleanup traces through
			// EpcTest.EPTrace.
			this.epcTest = epcTest;
			this.currentScript = null;

			this.Cleanup();
			this.initialized = true;
			this._Assemblies = new List<string>();
			this._DataAcquisitionContainer = new DataAcquisitionContainer(epcTest.EPTrace);
			this._InstrumentEventCacheLock = new object();
		}
		public void Abort()
		{
			// Stops the script first, then event delivery, then a pending send-and-wait, and
			// finally runs the queued cleanups.
			this.EpcTest.EPTrace.Method();
			if (this.currentScript != null) this.currentScript.Abort();
			this.StopCatchingEvents();
			if (this.waiting)
			{
				this.sendAndWait.Abort();
			}
			this.Cleanup();
		}
		void StartCatchingEvents()
		{
			this.epcTest.Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(Instrument_OnEvent);
			this.catchingEvents = true;
		}

		void StopCatchingEvents()
		{
			// A new delegate instance still unsubscribes, because delegates compare equal by
			// target and method.
			this.epcTest.Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(Instrument_OnEvent);
			this.catchingEvents = false;
		}
		public void Cleanup()
		{
			this.EpcTest.EPTrace.Method();
			if (this.CleanupDelegates.Count > 0)
			{
				// Iterates over a copy because a delegate that changes CleanupDelegates during the
				// loop would otherwise break the enumeration; delegates added during the loop are
				// removed by Clear without being run.
				var cleanupDelegatesConstList = new CleanupDelegate[CleanupDelegates.Count];
				this.CleanupDelegates.CopyTo(cleanupDelegatesConstList);
				foreach (var cl in cleanupDelegatesConstList)
				{
					cl();
				}
				this.CleanupDelegates.Clear();
			}
		}

		void Instrument_OnEvent(object sender, ComponentDataEventArgs e)
		{
			LCEventData lcEventData = e.Data as LCEventData;
			if (lcEventData != null)
			{
				// Events that arrive when nothing is waiting, or before SendAndWait is ready, are
				// cached rather than lost; events that are not LCEventData are only logged as a
				// warning.
				if (this.waiting && this.sendAndWait.readyToProcessEvents)
				{
					this.sendAndWait.EventReceived(lcEventData);
				}
				else
				{
					lock (this.InstrumentEventCacheLock)
					{
						this.instrumentEventCache.Add(e);
					}
				}
			}
			else
			{
				if (e != null && e.DataType != null)
				{
					this.epcTest.EPTrace.Warning("unsupported event of type " + e.DataType.Name);
				}
			}
		}

		internal SendAndWaitParameter SendAndWait(string[] cmds, OnError onError, Parameter[] parameters, WaitFor waitFor, string module)
		{
			// Each call creates a new SendAndWait, and the finally block clears waiting even if
			// Run throws.
			this.sendAndWait = new SendAndWait();
			this.sendAndWait.Init(this, this.currentScript);
			this.waiting = true;
			try
			{
				SendAndWaitParameter retSendAndWait = this.sendAndWait.Run(cmds, onError, waitFor, parameters, module);
				return retSendAndWait;
			}
			finally
			{
				this.waiting = false;
			}
		}

		/// <summary>
		/// On a timeout, runs the configured timeout action, or throws if none is set. Otherwise
		/// every event entry that has a method call and a matching received event runs its call, so
		/// several entries can fire; an empty received list runs nothing.
		/// </summary>
		internal void CheckForTimeoutAndMethodCall(SendAndWaitParameter sendAndWaitParam, Script script, EpcResources epcRes, Events events)
		{
			if (sendAndWaitParam.TimeoutOccured)
			{
				if ( !string.IsNullOrEmpty(events.Timeout.Action) )
				{
					MethodCall methodCall = new MethodCall();
					methodCall.Name = events.Timeout.Action;
					methodCall.Init(epcRes, script);
					methodCall.Run();
				}
				else
					throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrWaitForEventTimout");
			}
			else // search for incoming events
			{
				if (sendAndWaitParam.ReceivedEvents.Count > 0)
				{
					foreach (EventsEvent ev in events.Event)
					{
						if (ev.MethodCall != null && FindMatchingEvent(ev, sendAndWaitParam.ReceivedEvents) != null)
						{
							ev.MethodCall.Init(epcRes, script);
							ev.MethodCall.Run();
						}
					}
				}
			}
		}

		LCEventData FindMatchingEvent(EventsEvent ev, List<LCEventData> receivedEvents)
		{
			return receivedEvents.Find(
			delegate(LCEventData temp)
			{
				// Example: ev.No 5 without ParamSpecified matches the first event with CodeNumber
				// 5, whatever its ParamNumber; with Param 2 both numbers must match.
				bool retMatched = true;	// assume matching; will be set to false if a mismatch is found in the if-clauses below
				retMatched &= temp.CodeNumber == (int)ev.No;
				if (ev.ParamSpecified)
					retMatched &= temp.ParamNumber == (int)ev.Param;
				return retMatched;
			});
		}

		internal DataTestValue GetDataTestValue(string testValueID)
		{
			// A null anywhere along the chain gives the same not-found error as a missing key.
			if (EpcTest != null && EpcTest.PluginData != null && EpcTest.PluginData.TestValues != null && EpcTest.PluginData.TestValues.ContainsKey(testValueID))
			{
				return EpcTest.PluginData.TestValues[testValueID];
			}
			else
			{
				throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlTestValueNotFound", new object[] { testValueID });
			}
		}
		internal DataLimit GetDataLimit(string limitID)
		{
			if (EpcTest != null && EpcTest.PluginData != null && EpcTest.PluginData.Limits != null && EpcTest.PluginData.Limits.ContainsKey(limitID))
			{
				return EpcTest.PluginData.Limits[limitID];
			}
			else
			{
				throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlLimitNotFound", new object[] { limitID });
			}
		}
		internal DataResultValue GetDataResultValue(string resultValueID)
		{
			if (EpcTest != null && EpcTest.PluginData != null && EpcTest.PluginData.ResultValues != null && EpcTest.PluginData.ResultValues.ContainsKey(resultValueID))
			{
				return EpcTest.PluginData.ResultValues[resultValueID];
			}
			else
			{
				throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", new object[] { resultValueID });
			}
		}
		internal DataSignal GetDataSignal(string signalID)
		{
			if (EpcTest != null && EpcTest.PluginData != null && EpcTest.PluginData.Signals != null && EpcTest.PluginData.Signals.ContainsKey(signalID))
			{
				return EpcTest.PluginData.Signals[signalID];
			}
			else
			{
				throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlSignalNotFound", new object[] { signalID });
			}
		}
		internal DataTable GetDataTable(string tableID)
		{
			if (EpcTest != null && EpcTest.PluginData != null && EpcTest.PluginData.Tables != null && EpcTest.PluginData.Tables.ContainsKey(tableID))
			{
				return EpcTest.PluginData.Tables[tableID];
			}
			else
			{
				throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlTableNotFound", new object[] { tableID });
			}
		}
		internal LC1100Module GetUsedModule(string moduleToUse)
		{
			// An empty moduleToUse keeps the module under test; a named module that cannot be
			// found throws, as does a null module under test, which reports ModuleUID.
			LC1100Module retModule = EpcTest.ModuleUnderTest;

			if (!string.IsNullOrEmpty(moduleToUse))
			{
				LC1100Module worker = this.FindModule(this.EpcTest.Instrument.DeviceDriver, moduleToUse);
				if (worker != null)
				{
					retModule = worker;
				}
				else
					throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrRequiredModuleMissing", new object[] { moduleToUse });
			}
			return retModule ?? throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrRequiredModuleMissing", new object[] { EpcTest.ModuleUID });
		}

		/// <summary>
		/// Returns the first module whose ModuleType matches the pattern anywhere, since IsMatch is
		/// not anchored, or whose unique identifier starts with the pattern text; returns null if
		/// none matches. An invalid pattern throws when the Regex is constructed.
		/// </summary>
		internal LC1100Module FindModule(IxteVexDevDrv inst, string moduleRegEx)
		{
			LC1100Module retVal = null;

			retVal = inst.Modules.Find(
			delegate(LC1100Module temp)
			{
				if (new Regex(moduleRegEx).IsMatch(temp.ModuleType))
					return true;
				else if (temp.ModuleUniqueIdentifier.StartsWith(moduleRegEx))
					return true;
				else
					return false;
			});

			return retVal;
		}

		internal LC1100Module FindModule(IxteVexDevDrv inst, string moduleRegEx, string moduleSerNo)
		{
			LC1100Module retVal = null;

			retVal = inst.Modules.Find(
			delegate(LC1100Module temp)
			{
				// The pattern is joined to the serial number with a colon, so "Pump" and "123" are
				// matched as "Pump:123" anywhere in the unique identifier.
				if (new Regex(moduleRegEx + ":" + moduleSerNo).IsMatch(temp.ModuleUniqueIdentifier))
					return true;
				else
					return false;
			});

			return retVal;
		}
	}

}
