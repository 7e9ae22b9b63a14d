using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;

using Agilent.LabDeviceToolkit.IO;
using LabDeviceToolkit.LC;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Sends text commands to one module through a shared driver and fans the driver's data out to
    /// typed events. Every instance registers itself with LCDeviceBaseObserver when constructed,
    /// and that singleton keeps a reference to it until Dispose.
    /// </summary>
    public class LCDeviceBase : Component, INotifyPropertyChanged
    {
        #region events

        public event EventHandler DevicePropertyChanged;

        public event EventHandler CommandExecutionStarted;
        public event EventHandler<CommandReplyEventArgs> CommandExecutionFinished;

        /// <summary>
        /// Raised when an "EE" event arrives while a command started with onErrorDoAbort is still
        /// running. A handler may clear DoAbort to keep that command running.
        /// </summary>
        public event EventHandler<CanAbortCommandExecutionEventArgs> CanAbortCommandExecution;

        /// <summary>
        /// OnEvent fires for every event record, after any waiters for its code have been
        /// signalled.
        /// </summary>
        public event EventHandler<ComponentDataEventArgs> OnEvent;
        public event EventHandler<ComponentDataEventArgs> OnActual;
        public event EventHandler<ComponentDataEventArgs> OnSampleMonitor;
        public event EventHandler<ComponentDataEventArgs> OnProtocolEvent;
        public event EventHandler<ComponentDataEventArgs> OnSignalData;
        public event EventHandler<ComponentDataEventArgs> OnAnalysisResult;
        public event EventHandler<ComponentDataEventArgs> OnData;

        #endregion

        #region private member

        private IxteVexDevDrv mDevDrv;
        private global::LabDeviceToolkit.LC.WorkerThreadBase mSendCommandThread;
        /// <summary>
        /// A single slot holds one command's parameters and its reply at a time.
        /// InternalSendCommand fills it, and the worker reads it and writes ReplyData back.
        /// </summary>
        private SendCommandArgs mSendCommandArgs = new SendCommandArgs();
        private LC1100Module mModule;
        private bool mAsyncCallPending;
        /// <summary>
        /// The key is an event code number and the value lists the handles to set when that code
        /// arrives. An entry is removed as soon as its code fires, so each registration fires once.
        /// </summary>
        private Dictionary<int, List<AutoResetEvent>> deviceEventsToWaitFor = new Dictionary<int, List<AutoResetEvent>>();

        #endregion

        #region constuctors
        public LCDeviceBase()
        {
            Initialize();
        }

        public LCDeviceBase(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            Initialize();
            DeviceDriver = deviceDriver;
            Module = module;
        }

        /// <summary>
        /// instrument must be non-null; only its DeviceDriver is kept.
        /// </summary>
        public LCDeviceBase(LCBase.InstrumentControl instrument, LC1100Module module)
        {
            Initialize();
            DeviceDriver = instrument.DeviceDriver;
            Module = module;
        }
        #endregion

        #region public
        public IxteVexDevDrv DeviceDriver
        {
            get { return mDevDrv; }
            // Unsubscribe from the previous driver first so its DataReceived no longer reaches
            // this instance. A new delegate for the same target and method removes the matching
            // subscription. Setting null only detaches.
            set
            {
                if (mDevDrv != null)
                {
                    mDevDrv.DataReceived -= new EventHandler<ComponentDataEventArgs>(mDevDrv_DataReceived);
                }

                mDevDrv = value;

                if (mDevDrv != null)
                {
                    mDevDrv.DataReceived += new EventHandler<ComponentDataEventArgs>(mDevDrv_DataReceived);
                }
            }
        }

        public LC1100Module Module
        {
            get { return mModule; }
            set { mModule = value; }
        }

        /// <summary>
        /// Sends a query on every read. Only the reply "3" counts as hosted. Any other accepted
        /// reply gives false, and a rejected one throws.
        /// </summary>
        public bool IsHostedModule
        {
            get
            {
                LCReplyData reply = SendCommandSynchronously("MOMO?");
                if ((reply == null) || !reply.IsAcceptedCommand)
                {
                    throw new InstrumentInvalidException();
                }
                return ("3" == reply.Reply);
            }
        }

        /// <summary>
        /// Running while the worker executes a command. Both the pump loop in InternalSendCommand
        /// and the "EE" abort path test for this state.
        /// </summary>
        public System.Threading.ThreadState CommandExecutionState
        {
            get { return mSendCommandThread.State; }
        }

        // ------------------------
        // Common member functions
        // ------------------------

        /// <summary>
        /// (internally uses a seperate thread to send commands)
        /// Sends the specified command. Will not wait for events.
        /// This call is nonblocking (uses message pump to meanwhile. so performance is highly affected)
        /// </summary>
        /// <param name="command">the SCPI command to send</param>
        /// <returns>reply data structure holding the reply values</returns>
        public LCReplyData SendCommand(string command)
        {
            // A -1 timeout and null codes make the worker use plain Send, so the timeout is never
            // applied on this path.
            return InternalSendCommand(command, -1, false, null, false, false);
        }

        /// <summary>
        /// (internally uses a seperate thread to send commands)
        /// Sends the specified command. Will not wait for events.
        /// This call is nonblocking (uses message pump to meanwhile. so performance is highly affected)
        /// </summary>
        /// <param name="command">the SCPI command to send</param>
        /// <param name="onErrorDoAbort">will abort any current running command if something bad happens</param>
        /// <returns>reply data structure holding the reply values</returns>
        public LCReplyData SendCommand(string command, bool onErrorDoAbort)
        {
            return InternalSendCommand(command, -1, false, null, onErrorDoAbort, false);
        }

        /// <summary>
        /// (internally uses a seperate thread to send commands)
        /// Sends the specified command. Will not wait for events.
        /// This call is nonblocking (uses message pump to meanwhile. so performance is highly affected)
        /// </summary>
        /// <param name="command">the SCPI command to send</param>
        /// <param name="onErrorDoAbort">will abort any current running command if something bad happens</param>
        /// <param name="suppressStartedAndFinishedEvents">
        /// if set, won't raise an event if command started sending, or command is finished sending.
        /// So use it if it is called very frequently .. e.g. poll stuff
        /// </param>
        /// <returns>reply data structure holding the reply values</returns>
        public LCReplyData SendCommand(string command, bool onErrorDoAbort, bool suppressStartedAndFinishedEvents)
        {
            return InternalSendCommand(command, -1, false, null, onErrorDoAbort, suppressStartedAndFinishedEvents);
        }

        /// <summary>
        /// (internally uses a seperate thread to send commands)
        /// Sends the specified command with given timeout and event waiting criteria.
        /// This will also wait for the specified events (.. until timeout occurs)
        /// This call is nonblocking (uses message pump to meanwhile. so performance is highly affected)
        /// </summary>
        /// <param name="command">the SCPI command to send</param>
        /// <param name="timeout">max. time to wait in ms</param>
        /// <param name="waitAllEvents">if this is set .. we wait until all event codes are fired</param>
        /// <param name="eventCodes">the event codes we need to wait for</param>
        /// <returns>reply data structure holding the reply values</returns>
        public LCReplyData SendCommand(string command, int timeout, bool waitAllEvents, params string[] eventCodes)
        {
            return InternalSendCommand(command, timeout, waitAllEvents, eventCodes, false, false);
        }

        /// <summary>
        /// (internally uses a seperate thread to send commands)
        /// Sends the specified command with given timeout and event waiting criteria.
        /// This will also wait for the specified events (.. until timeout occurs)
        /// This call is nonblocking (uses message pump to meanwhile. so performance is highly affected)
        /// </summary>
        /// <param name="command">the SCPI command to send</param>
        /// <param name="timeout">max. time to wait in ms</param>
        /// <param name="waitAllEvents">if this is set .. we wait until all event codes are fired</param>
        /// <param name="eventCodes">the event codes we need to wait for</param>
        /// <param name="onErrorDoAbort">will abort any current running command if something bad happens</param>
        /// <returns>reply data structure holding the reply values</returns>
        public LCReplyData SendCommand(string command, int timeout, bool waitAllEvents, string[] eventCodes, bool onErrorDoAbort)
        {
            return InternalSendCommand(command, timeout, waitAllEvents, eventCodes, onErrorDoAbort, false);
        }

        /// <summary>
        /// (internally uses a seperate thread to send commands)
        /// Sends the specified command with given timeout and event waiting criteria.
        /// This will also wait for the specified events (.. until timeout occurs)
        /// This call is nonblocking (uses message pump to meanwhile. so performance is highly affected)
        /// </summary>
        /// <param name="command">the SCPI command to send</param>
        /// <param name="timeout">max. time to wait in ms</param>
        /// <param name="waitAllEvents">if this is set .. we wait until all event codes are fired</param>
        /// <param name="eventCodes">the event codes we need to wait for</param>
        /// <param name="onErrorDoAbort">will abort any current running command if something bad happens</param>
        /// <param name="suppressStartedAndFinishedEvents">
        /// if set, won't raise an event if command started sending, or command is finished sending.
        /// So use it if it is called very frequently .. e.g. poll stuff
        /// </param>
        /// <returns>reply data structure holding the reply values</returns>
        public LCReplyData SendCommand(string command, int timeout, bool waitAllEvents, string[] eventCodes, bool onErrorDoAbort, bool suppressStartedAndFinishedEvents)
        {
            return InternalSendCommand(command, timeout, waitAllEvents, eventCodes, onErrorDoAbort, suppressStartedAndFinishedEvents);
        }

        /// <summary>
        /// Blocking call that waits until sending a command is done.
        /// This call does not invoke the started/finished events!
        /// </summary>
        /// <param name="command">the SCPI command to send</param>
        /// <returns>reply data structure holding the reply values</returns>
        public LCReplyData SendCommandSynchronously(string command)
        {
            // Returns null, not an error reply, when no driver or module is set. It runs on the
            // caller's thread without message pumping and never raises the started or finished
            // events.
            if ((mDevDrv == null) || (mModule == null))
            {
                return null;
            }
            // Any driver exception becomes an lcRTError reply with CodeNumber 0. The English text
            // comes from the invariant culture and the localized text from Strings.
            try
            {
                return mDevDrv.Send(mModule, command);
            }
            catch (Exception)
            {
                LCReplyData replyData = new LCReplyData();

                replyData.Type = LCReplyData.ReplyType.ReplyError;
                replyData.CodeDescription = Strings.ResourceManager.GetString("ErrUnknown", System.Globalization.CultureInfo.InvariantCulture);
                replyData.CodeDescriptionLocalized = Strings.ErrUnknown;
                replyData.CodeNumber = 0;
                return replyData;
            }
        }

        /// <summary>
        /// Sends the ABRT command in a blocking manner
        /// </summary>
        public void SendAbortCommand()
        {
            if ((mDevDrv == null) || (mModule == null))
            {
                return;
            }

            // A failed ABRT is ignored so that the local wait below is still stopped.
            try
            {
                mDevDrv.Send(mModule, "ABRT");
            }
            catch (Exception)
            {
            }

            StopWaitingForCurrentCommandToFinish();
        }

        /// <summary>
        /// Blocking
        /// </summary>
        public bool NotReadyContains(int bitmask)
        {
            if ((mDevDrv == null) || (mModule == null))
            {
                return false;
            }

            // Unlike SendCommandSynchronously, driver exceptions are not caught here.
            LCReplyData replyData = mDevDrv.Send(mModule, "ACT:NRDY?");
            if (replyData.IsAcceptedCommand)
            {
                return NotReadyContains(replyData.Reply, bitmask);
            }
            return false;
        }

        /// <summary>
        /// Blocking
        /// </summary>
        public int GetDeviceReadyState()
        {
            // -1 is returned only when there is no accepted reply.
            int nready = -1;
            LCReplyData replyData = SendCommandSynchronously("ACT:NRDY?");
            if ((replyData != null) && (replyData.IsAcceptedCommand))
            {
                if (Int32.TryParse(replyData.Reply, out nready))
                {
                    return nready;
                }
                try
                {
                    return Convert.ToInt32(replyData.Reply);
                }
                catch { }
            }

            return nready;
        }

        public bool NotReadyContains(string nrdyReply, int bitmask)
        {
            int nready;
            // True if any mask bit is set in the not-ready value. For example, reply "6" with mask
            // 4 gives 6 & 4 = 4, which is true; with mask 1 it gives 0, which is false. An
            // unparsable reply gives false.
            if (int.TryParse(nrdyReply, out nready))
            {
                return (nready & bitmask) != 0;
            }

            return false;
        }

        public void StopWaitingForCurrentCommandToFinish()
        {
            // Only a running worker is aborted, and exceptions from Abort are swallowed.
            if (mSendCommandThread.State == System.Threading.ThreadState.Running)
            {
                try
                {
                    mSendCommandThread.Abort();
                }
                catch { }
            }
        }

        /// <summary>
        /// Convert.ToInt32 parses with the current culture, and a null reply string gives 0. Format
        /// or overflow errors, and rejected or null replies, give fallbackValue.
        /// </summary>
        public int ConvertReplyToInt(LCReplyData reply, int fallbackValue)
        {
            if ((reply != null) && (reply.IsAcceptedCommand))
            {
                try
                {
                    return Convert.ToInt32(reply.Reply);
                }
                catch { return fallbackValue; }
            }
            return fallbackValue;
        }

        public double ConvertReplyToDouble(LCReplyData reply, double fallbackValue)
        {
            if ((reply != null) && (reply.IsAcceptedCommand))
            {
                double result;
                // Invariant culture makes "1.5" parse the same on any locale. Float allows a sign,
                // a decimal point and an exponent such as "2.5E-3", but no thousands separators.
                if (!Double.TryParse(reply.Reply, NumberStyles.Float,
                                        CultureInfo.InvariantCulture, out result))
                {
                    return fallbackValue;
                }
                return result;
            }
            return fallbackValue;
        }

        public bool ConvertReplyToBool(LCReplyData reply, bool fallbackValue)
        {
            if ((reply != null) && (reply.IsAcceptedCommand))
            {
                try
                {
                    // Any reply other than exactly "0" yields true, including "00", "false" or an
                    // empty string.
                    return ("0" != reply.Reply);
                }
                catch { return fallbackValue; }
            }
            return fallbackValue;
        }

        /// <summary>
        /// Shares the driver and module but nothing else. The clone subscribes to the driver and
        /// joins the observer on its own, so it needs its own Dispose.
        /// </summary>
        public LCDeviceBase Clone()
        {
            LCDeviceBase clone = new LCDeviceBase(mDevDrv, mModule);
            return clone;
        }

        /// <summary>
        /// Potentially expensive call.
        /// If a current error is deactivated we need to send an additional SCPI command to get last occured error 
        /// </summary>
        public LCEventData TryToGetErrorEventData()
        {
            if ((mDevDrv == null) || (mModule == null))
            {
                return null;
            }
            // The error state machine lookup may be null. lcseNotActive means the error was
            // deactivated, so the last error is fetched with an extra command. The result may
            // still be null.
            LCEventData eventData = mDevDrv.LookupStateMachine(mModule, "Error");
            if (eventData != null)
            {
                if ((int)IxteVexSM.ErrorCode.lcseNotActive == eventData.CodeNumber)
                {
                    eventData = mDevDrv.GetLastError(mModule);
                }
            }
            return eventData;
        }

        /// <summary>
        /// Looks up the description of an LCEventData: if it is a deactivation event: 
        /// Since the description of a deactivated state is empty, we will do another SCPI command to get last occured error, and use its message
        /// </summary>
        /// <param name="data">the event data</param>
        /// <param name="useInvariantCulture">if set uses English error message, else localized version (typical default) </param>
        /// <returns>returns the empty string, if we couldn't look up something</returns>
        public string LookupErrorMessage(LCEventData data, bool useInvariantCulture)
        {
            string s = "";
            if (data != null)
            {
                // Same substitution as in TryToGetErrorEventData. If GetLastError returns null,
                // the empty string is returned.
                if ((int)IxteVexSM.ErrorCode.lcseNotActive == data.CodeNumber)
                {
                    data = mDevDrv.GetLastError(mModule);
                }
                if (data != null)
                {
                    if (useInvariantCulture)
                    {
                        s = mDevDrv.LookupDescription(IxteVexDevDrv.LookupTypes.Events,
                                                     data.Code, data.Param);
                    }
                    else
                    {
                        s = mDevDrv.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.Events,
                                                     data.Code, data.Param);
                    }
                }

            }
            return s;
        }

        /// <summary>
        /// Converts lcRTTimeOut reply into an error reply to simplify comparing the reply
        /// </summary>
        public LCReplyData ConvertTimeoutToReplyError(LCReplyData reply)
        {
            // Only lcRTTimeOut is rewritten, to an lcRTError with CodeNumber 62 and descriptions
            // looked up for code "62" with parameter "0". Other replies, and null, pass through
            // unchanged.
            if ((reply != null) && (LCReplyData.ReplyType.ReplyTimeout == reply.Type))
            {
                LCReplyData newReply = new LCReplyData();

                newReply.CodeNumber = 62;
                newReply.CodeDescription = mDevDrv.LookupDescription(IxteVexDevDrv.LookupTypes.Replies, "62", "0");
                newReply.CodeDescriptionLocalized = mDevDrv.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.Replies, "62", "0");
                newReply.Type = LCReplyData.ReplyType.ReplyError;

                return newReply;
            }
            return reply;
        }

        #endregion
 
        #region private
        private void Initialize()
        {
            // Every constructor calls this before the driver and module are assigned.
            mSendCommandThread = new WorkerThreadBase(this);
            mSendCommandThread.OnDoWork += new EventHandler(SendCommandThread_OnDoWork);
            mSendCommandThread.WorkStarted += new WorkerThreadBase.ThreadEventHandler(SendCommandThread_WorkStarted);
            mSendCommandThread.WorkDone += new WorkerThreadBase.ThreadEventHandler(SendCommandThread_WorkDone);
            // Done, aborted and exception outcomes share one handler, so they are not told apart.
            mSendCommandThread.WorkAborted += new WorkerThreadBase.ThreadEventHandler(SendCommandThread_WorkDone);
            mSendCommandThread.WorkExceptionThrown += new WorkerThreadBase.ThreadEventHandler(SendCommandThread_WorkDone);

            LCDeviceBaseObserver.Instance.AddLCDevice(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources
                this.DeviceDriver = null;
                // dispose thread
                mSendCommandThread.OnDoWork -= new EventHandler(SendCommandThread_OnDoWork);
                mSendCommandThread.WorkStarted -= new WorkerThreadBase.ThreadEventHandler(SendCommandThread_WorkStarted);
                mSendCommandThread.WorkDone -= new WorkerThreadBase.ThreadEventHandler(SendCommandThread_WorkDone);
                mSendCommandThread.WorkAborted -= new WorkerThreadBase.ThreadEventHandler(SendCommandThread_WorkDone);
                mSendCommandThread.WorkExceptionThrown -= new WorkerThreadBase.ThreadEventHandler(SendCommandThread_WorkDone);

                // Drops the observer's reference. Without this, the instance keeps receiving
                // broadcasts and stays reachable from the singleton.
                LCDeviceBaseObserver.Instance.RemoveLCDevice(this);
            }

            base.Dispose(disposing);
        }

        #region handling of asynchronous command sending

        private void SendCommandThread_WorkDone(object sender)
        {
        }

        private void SendCommandThread_WorkStarted(object sender)
        {
        }

        private void SendCommandThread_OnDoWork(object sender, EventArgs e)
        {
            // With no driver or module the reply is null, and the caller receives null.
            if ((mDevDrv == null) || (mModule == null))
            {
                mSendCommandArgs.ReplyData = null;
            }
            else
            {
                if ((mSendCommandArgs.WaitEventCodes == null) || (mSendCommandArgs.WaitEventCodes.Length == 0))
                {
                    // if .. no waiting required
                    try
                    {
                        // A per-command module overrides the instance module. InternalSendCommand
                        // always sets it, possibly to null.
                        mSendCommandArgs.ReplyData = mDevDrv.Send((mSendCommandArgs.Module == null) ? mModule : mSendCommandArgs.Module,
                                                                    mSendCommandArgs.Command);
                    }
                    catch (ThreadAbortException)
                    {
                        // safeguard .. some other component may aborted this thread in a non-polite way
                        // .. it is not our business now
                    }
                    catch (Exception)
                    {
                        // The generic error reply is built only when ReplyData is still null.
                        if (mSendCommandArgs.ReplyData == null)
                        {
                            mSendCommandArgs.ReplyData = new LCReplyData();
                            mSendCommandArgs.ReplyData.Type = LCReplyData.ReplyType.ReplyError;
                            mSendCommandArgs.ReplyData.CodeDescription = Strings.ErrUnknown;
                            mSendCommandArgs.ReplyData.CodeDescriptionLocalized = Strings.ErrUnknown;
                            mSendCommandArgs.ReplyData.CodeNumber = 0;
                        }
                    }
                }
                else
                {
                    // if we are executing some command ..
                    try
                    {
                        // This path is taken whenever at least one event code is given. Timeout
                        // and WaitForAllEvents matter only here.
                        mSendCommandArgs.ReplyData = mDevDrv.SendAndWaitForEvent((mSendCommandArgs.Module == null) ? mModule : mSendCommandArgs.Module,
                                                            mSendCommandArgs.Command,
                                                            mSendCommandArgs.Timeout,
                                                            mSendCommandArgs.WaitForAllEvents,
                                                            mSendCommandArgs.WaitEventCodes);
                    }
                    catch (ThreadAbortException)
                    {
                        // safeguard .. some other component may aborted this thread in a non-polite way
                        // .. it is not our business now
                    }
                    catch (Exception)
                    {
                        if (mSendCommandArgs.ReplyData == null)
                        {
                            mSendCommandArgs.ReplyData = new LCReplyData();
                            mSendCommandArgs.ReplyData.Type = LCReplyData.ReplyType.ReplyError;
                            mSendCommandArgs.ReplyData.CodeDescription = Strings.ErrUnknown;
                            mSendCommandArgs.ReplyData.CodeDescriptionLocalized = Strings.ErrUnknown;
                            mSendCommandArgs.ReplyData.CodeNumber = 0;
                        }
                    }
                }
                StopWaitingForCurrentCommandToFinish();
            }
        }
        #endregion

        #region "wait for events handling"
        private void AddEventToWaitFor(int eventCode, AutoResetEvent autoResetEvent)
        {
            lock (deviceEventsToWaitFor)
            {
                if (!deviceEventsToWaitFor.ContainsKey(eventCode))
                {
                    deviceEventsToWaitFor.Add(eventCode, new List<AutoResetEvent>());
                }
                deviceEventsToWaitFor[eventCode].Add(autoResetEvent);
            }
        }

        private void RemoveEventToWaitFor(int eventCode)
        {
            lock (deviceEventsToWaitFor)
            {
                if (deviceEventsToWaitFor.ContainsKey(eventCode))
                {
                    deviceEventsToWaitFor[eventCode].Clear();
                    deviceEventsToWaitFor.Remove(eventCode);
                }
            }
        }

        private void RemoveEventToWaitFor(AutoResetEvent autoResetEvent)
        {
            // Keys are copied because removing entries while enumerating Keys throws
            // InvalidOperationException.
            lock (deviceEventsToWaitFor)
            {
                foreach (int eventCode in new List<int>(deviceEventsToWaitFor.Keys))
                {
                    if (deviceEventsToWaitFor[eventCode].Contains(autoResetEvent))
                    {
                        deviceEventsToWaitFor[eventCode].Remove(autoResetEvent);
                        if (deviceEventsToWaitFor[eventCode].Count == 0)
                        {
                            deviceEventsToWaitFor.Remove(eventCode);
                        }
                    }
                }
            }
        }
        #endregion

        private void mDevDrv_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // LCEventData is tested inside this branch, and the other LCLabDeviceData kinds are
            // checked only when the record is not an event. Data that is neither LCLabDeviceData
            // nor LCProtocolData raises nothing.
            if (e.Data is LCLabDeviceData)
            {
                LCEventData eventData = e.Data as LCEventData;
                if (eventData != null)
                {
                    // Waiters are signalled and unregistered before the OnEvent handlers run.
                    lock (deviceEventsToWaitFor)
                    {
                        if (deviceEventsToWaitFor.ContainsKey(eventData.CodeNumber))
                        {
                            foreach (AutoResetEvent autoResetEvent in deviceEventsToWaitFor[eventData.CodeNumber])
                            {
                                try
                                { autoResetEvent.Set(); }
                                catch { }
                            }
                            RemoveEventToWaitFor(eventData.CodeNumber);
                        }
                    }

                    // firein the OnEvent in every case
                    SafeRaiseEvent(OnEvent, sender, e);

                    // Abort is offered only for "EE" events, only when the command asked for it,
                    // and only while the worker runs.
                    if (eventData.EventType.Equals("EE"))
                    {
                        if (mSendCommandArgs.OnErrorDoAbortThread)
                        {
                            if (CommandExecutionState == System.Threading.ThreadState.Running)
                            {
                                // DoAbort starts true, so abort is the default; a handler that
                                // clears it keeps the command running.
                                CanAbortCommandExecutionEventArgs abortArgs = new CanAbortCommandExecutionEventArgs(true, eventData);

                                if (CanAbortCommandExecution != null)
                                {
                                    CanAbortCommandExecution(this, abortArgs);
                                }

                                if (abortArgs.DoAbort)
                                {
                                    StopWaitingForCurrentCommandToFinish();
                                }
                            }
                        }
                    }
                }
                else if (e.Data is LCActualsData)
                {
                    SafeRaiseEvent(OnActual, sender, e);
                }
                else if (e.Data is LCSampleMonitorData)
                {
                    SafeRaiseEvent(OnSampleMonitor, sender, e);
                }
                else if (e.Data is LCSignalData)
                {
                    SafeRaiseEvent(OnSignalData, sender, e);
                }
                else if (e.Data is LCAnalysisResultData)
                {
                    SafeRaiseEvent(OnAnalysisResult, sender, e);
                }
                else if ((e.Data is LCUnparsedBinaryData) ||
                            (e.Data is LCUnparsedStringData) ||
                            (e.Data is LCDownloadEventData))
                {
                    SafeRaiseEvent(OnData, sender, e);
                }
            }
            else if (e.Data is LCProtocolData)
            {
                SafeRaiseEvent(OnProtocolEvent, sender, e);
            }
        }

        private void SafeRaiseEvent(EventHandler<ComponentDataEventArgs> eventHandler, object sender, ComponentDataEventArgs eventArgs)
        {
            if (eventHandler != null)
            {
                try
                {
                    eventHandler(sender, eventArgs);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        #region common event firing functions
        protected void RaiseCommandExecutionStarted()
        {
            if (CommandExecutionStarted != null)
            {
                CommandExecutionStarted(this, new EventArgs());
            }
        }

        protected void RaiseCommandExecutionFinished(LCReplyData replyData)
        {
            if (CommandExecutionFinished != null)
            {
                CommandExecutionFinished(this, new CommandReplyEventArgs(replyData));
            }
        }

        /// <summary>
        /// Targets the instance module.
        /// </summary>
        protected LCReplyData InternalSendCommand(string command,
                                                    int timeout, bool waitAllEvents, string[] eventCodes,
                                                    bool onDeviceErrorDoAbortThread,
                                                    bool suppressStartedAndFinishedEvents)
        {
            return InternalSendCommand(mModule, command,
                                        timeout, waitAllEvents, eventCodes,
                                        onDeviceErrorDoAbortThread,
                                        suppressStartedAndFinishedEvents);
        }

        protected LCReplyData InternalSendCommand(Agilent.LabDeviceToolkit.IO.LC1100Module module,
                                                    string command,
                                                    int timeout, bool waitAllEvents, string[] eventCodes,
                                                    bool onDeviceErrorDoAbortThread,
                                                    bool suppressStartedAndFinishedEvents)
        {
            // Runs on the caller's thread, typically the UI thread.
            if (!suppressStartedAndFinishedEvents)
            {
                RaiseCommandExecutionStarted();
            }

            // A call made from a UI handler during DoEvents waits for the pending command and
            // keeps its reply for the outer call.
            bool nestedCall = mAsyncCallPending;
            while (nestedCall && (mSendCommandThread.State == System.Threading.ThreadState.Running))
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            LCReplyData pendingReply = mSendCommandArgs.ReplyData;
            mAsyncCallPending = true;

            // initialize send command parameter
            mSendCommandArgs.ReplyData = null;
            mSendCommandArgs.Module = module;
            mSendCommandArgs.Command = command;
            mSendCommandArgs.Timeout = timeout;
            mSendCommandArgs.WaitEventCodes = eventCodes;
            mSendCommandArgs.WaitForAllEvents = waitAllEvents;
            mSendCommandArgs.OnErrorDoAbortThread = onDeviceErrorDoAbortThread;

            mSendCommandThread.Start();

            // The loop below waits only while the worker reports Running. This first pause gives
            // the worker time to reach that state after Start.
            System.Threading.Thread.Sleep(100);
            // while we cannot interrupt execution of this method by "abort",
            // we will do event pumping and sleep for small amout of time

            try
            {
                while (mSendCommandThread.State == System.Threading.ThreadState.Running)
                {
                    // DoEvents keeps the UI responsive but lets other UI handlers run during the
                    // wait. Each command takes at least 100 ms.
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (ThreadAbortException)
            {
                // just eat this exception ..
                // so we never get in a situation where we might deadlock ...
            }

            LCReplyData replyData = mSendCommandArgs.ReplyData;
            if (nestedCall)
            {
                mSendCommandArgs.ReplyData = pendingReply;
            }
            mAsyncCallPending = nestedCall;

            if (!suppressStartedAndFinishedEvents)
            {
                RaiseCommandExecutionFinished(replyData);
            }

            // Null when the driver or module is missing.
            return replyData;
        }

        #endregion

        public bool WaitForAtLeastOneEvent(int timeout, params int[] eventCodes)
        {
            bool timeoutOccured;

            // An empty list means there is nothing to wait for, which counts as success.
            if ((eventCodes == null) || (eventCodes.Length == 0))
            {
                return true;
            }

            // One handle is registered under every code, so whichever code arrives first releases
            // the wait.
            AutoResetEvent autoResetEvent = new AutoResetEvent(false);

            foreach (int evt in eventCodes)
            {
                AddEventToWaitFor(evt, autoResetEvent);
            }

            timeoutOccured = true;

            Thread t = new Thread(new ThreadStart(delegate()
             {
                 // Holds WaitOne's result: true when one of the codes arrived in time, false after
                 // timeout ms.
                 timeoutOccured = autoResetEvent.WaitOne(timeout);
             }));
            // The caller blocks for at most timeout + 100 ms; for example, 2000 gives 2100 ms.
            t.Start();

            // waiting for thread to, but with timeout
            bool finished = t.Join(timeout + 100);
            RemoveEventToWaitFor(autoResetEvent);
            if (finished)
            {
                autoResetEvent.Close();
            }
            return timeoutOccured;
        }

        #endregion

        #region PropertyChanged Event
        public delegate void PropertyChangedDelegate(object sender, EventArgs e);

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This instance raises the event directly, and the observer raises it on every other
        /// registered instance, so each one receives it once.
        /// </summary>
        public void BroadcastPropertyChangedEvent(string propertyName)
        {
            RaisePropertyChangedEvent(propertyName);
            LCDeviceBaseObserver.Instance.RaisePropertyChangedEvent(this, propertyName);
        }

        public void RaisePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #endregion
        #region DeviceValue Class
        public class DeviceValue : INotifyPropertyChanged
        {
            #region Member
            protected bool _modified = false;
            #endregion
            #region Properties
            public bool Modified
            {
                get { return _modified; }
                set { _modified = value; }
            }
            #endregion
            #region INotifyPropertyChanged Members

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                // Set on every raise, even without listeners. Nothing here resets it, so clearing
                // Modified is up to the caller.
                _modified = true;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            #endregion
        }
        #endregion

        #region DeviceInt Class
        public class DeviceInt : DeviceValue
        {
            private int _value;
            private int _min;
            private int _max;
            private string _unit;
            /// <summary>
            /// The setters raise only on an actual change. Min and Max are only stored, and Value
            /// is not clamped to them.
            /// </summary>
            public int Value
            {
                get { return _value; }
                set
                {
                    if (_value != value)
                    {
                        _value = value;
                        RaisePropertyChanged("Value");
                    }
                }
            }
            public int Min
            {
                get { return _min; }
                set
                {
                    if (_min != value)
                    {
                        _min = value;
                        RaisePropertyChanged("Min");
                    }
                }
            }
            public int Max
            {
                get { return _max; }
                set
                {
                    if (_max != value)
                    {
                        _max = value;
                        RaisePropertyChanged("Max");
                    }
                }
            }
            public string Unit
            {
                get { return _unit; }
                set
                {
                    if (_unit != value)
                    {
                        _unit = value;
                        RaisePropertyChanged("Unit");
                    }
                }
            }
            public override string ToString()
            {
                // For example, Value 5 with Unit "bar" gives "5 bar", and a null unit gives "5 ".
                return (_value.ToString() + " " + _unit);
            }
        }
        #endregion

        public enum DeviceBoolean
        {
            False,
            True,
            Undefined
        }

        #region types related to command execution 

        public delegate void CommandExecutionStartedDelegate(object sender, EventArgs e);

        public class CommandReplyEventArgs : System.EventArgs
        {
            private LCReplyData mReplyData;

            public CommandReplyEventArgs(LCReplyData replyData)
            {
                mReplyData = replyData;
            }

            public LCReplyData ReplyData
            {
                get { return mReplyData; }
            }
        }

        public delegate void CommandExecutionFinishedDelegate(object sender, CommandReplyEventArgs replyData);

        public class CanAbortCommandExecutionEventArgs : System.EventArgs
        {
            private bool mDoAbort;
            private LCEventData mEventData = null;
            public CanAbortCommandExecutionEventArgs(bool doAbort, LCEventData eventData)
            {
                mDoAbort = doAbort;
                mEventData = eventData;
            }
            public bool DoAbort
            {
                get { return mDoAbort; }
                set { mDoAbort = value; }
            }
            public LCEventData EventData
            {
                get { return mEventData; }
                set { mEventData = value; }
            }
        }

        /// <summary>
        /// With the defaults, empty codes mean send without waiting. Timeout int.MaxValue applies
        /// only if codes are set without also assigning Timeout.
        /// </summary>
        private class SendCommandArgs
        {
            #region private members
            private string mCommand;
            private string[] mWaitEventCodes;
            private int mTimeout;
            private bool mWaitForAllEvents;
            private LCReplyData mReplyData;
            private bool mOnErrorDoAbortThread;
            private Agilent.LabDeviceToolkit.IO.LC1100Module mModule;
            #endregion
            #region constructor
            public SendCommandArgs()
            {
                mCommand = string.Empty;
                mWaitEventCodes = new string[0];
                mTimeout = int.MaxValue;
                mWaitForAllEvents = false;
                mReplyData = null;
                mOnErrorDoAbortThread = false;
                mModule = null;
            }
            #endregion

            #region public

            public Agilent.LabDeviceToolkit.IO.LC1100Module Module
            {
                get { return mModule; }
                set { mModule = value; }
            }

            public string Command
            {
                get { return mCommand; }
                set { mCommand = value; }
            }

            public string[] WaitEventCodes
            {
                get { return mWaitEventCodes; }
                set { mWaitEventCodes = value; }
            }

            public int Timeout
            {
                get { return mTimeout; }
                set { mTimeout = value; }
            }

            public bool WaitForAllEvents
            {
                get { return mWaitForAllEvents; }
                set { mWaitForAllEvents = value; }
            }

            public LCReplyData ReplyData
            {
                get { return mReplyData; }
                set { mReplyData = value; }
            }

            public bool OnErrorDoAbortThread
            {
                get { return mOnErrorDoAbortThread; }
                set { mOnErrorDoAbortThread = value; }
            }

            #endregion
        }

        #endregion

    }
}
