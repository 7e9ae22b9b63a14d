/*
 * Runs one script step: it sends commands to an LC module, then blocks until a wait condition is
 * met or the step is aborted. Run sends every command but the last, sets up the wait (matching
 * events, a timer, or states), sends the last command, checks and parses its reply, and only then
 * blocks on the EventWaitHandle ewh. That handle is shared by three releasers: EventReceived once
 * the searched events have arrived, the timer's Elapsed callback on timeout, and Cleanup, which
 * Abort calls. The event handle and the timer are created inside StartTimer, so the handle exists
 * before ProcessCachedEvents, and any event handled there can already release it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Timers;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    /// <summary>
    /// Handle and timer are excluded from serialization because they wrap runtime resources; after
    /// deserialization both are null until Run creates them again.
    /// </summary>
    [Serializable]
    class SendAndWait : ScriptStepItemBase
    {
        #region Member Variables

        [NonSerialized]
        private EventWaitHandle ewh;

        [NonSerialized]
        private System.Timers.Timer timer;

        /// <summary>
        /// Events still outstanding; EventReceived removes matches, and an empty list means the
        /// wait condition has been met.
        /// </summary>
        internal List<EventSearchItem> eventList = new List<EventSearchItem>();
        internal bool waitForAllEvents;
        /// <summary>
        /// Set by the timer callback and read by Run to report TimeoutOccured, together with
        /// EpcResources.UseEpcTimeOut.
        /// </summary>
        internal bool timeoutReached;
        /// <summary>
        /// Raised by Run only after the cached events have been processed; EventReceived lowers it
        /// once the wait condition is met.
        /// </summary>
        internal bool readyToProcessEvents;
        internal SendAndWaitParameter sendAndWaitParam;
        #endregion Member Variables

        #region Abort

        /// <summary>
        /// Abort currently running command
        /// </summary>
        public override void Abort()
        {
            base.Abort();
            // Cleanup sets the handle, so a Run blocked in WaitOne wakes and reports Aborted.
            Cleanup();
        }

        /// <summary>
        /// Can be called more than once: it removes itself from the cleanup list only if present,
        /// disposes the timer only if it exists, and sets the handle without closing it, leaving
        /// closing to Run.
        /// </summary>
        public void Cleanup()
        {
            if (EpcResources.CleanupDelegates.Contains(Cleanup))
                EpcResources.CleanupDelegates.Remove(Cleanup);

            if (timer != null)
            {
                timer.Enabled = false;
                timer.Dispose();
                timer = null;
            }

            if (ewh != null)
            {
                ewh.Set();
            }
        }

        #endregion

        #region Run
        /// <summary>
        /// Neue Run Methode basierend auf der DLL Version. Feature: Konfigurierbarer Timeout.
        /// </summary>
        internal SendAndWaitParameter Run(string[] commands, OnError onError, WaitFor waitFor, Parameter[] parameters, string module)
        {
            EpcResources.EpcTest.EPTrace.Method();
            // The last command is held back: the loop stops at index Length - 1 and leaves i on
            // the last command for the send further down.
            base.Run();

            this.sendAndWaitParam = new SendAndWaitParameter(); //initialize
            List<EventSearchItem> eventSearch = new List<EventSearchItem>();
            bool timewaitForAllEvents = false;
            double timeout = 0.0;
            StatesStateType stateType = StatesStateType.AnalysisDone;
            this.sendAndWaitParam = new SendAndWaitParameter();

            LC1100Module trJIBModule = EpcResources.GetUsedModule(module);

            // Get parameter value for exchange value
            Dictionary<string, string> exchangeValues = GetCommandInputParameters(parameters);

            // Get command string for sending to instrument
            int i = 0;
            if (commands != null)
            {
                commands = ExchangeTags(commands, exchangeValues);

                // Example: with three commands, indices 0 and 1 are sent here with replies
                // ignored, and command 2 is sent after the wait is armed.
                for (; i < commands.Length - 1; i++)
                {
                    EpcResources.EpcTest.EPTrace.InstrumentCommand(trJIBModule.ModuleUniqueIdentifier + ": " + commands[i]);
                    EpcResources.EpcTest.Instrument.SendCommand(trJIBModule, commands[i]);
                }
            }

            LCReplyData replyData = null;

            // Wait for event(s)
            ewh = null;
            timer = null;
            // Registered at the front of the shared list so external cleanup can release this
            // step's wait; Cleanup removes it again.
            EpcResources.CleanupDelegates.Insert(0, Cleanup);

            // After this call eventSearch is null for a Timer or States wait, and stays the empty
            // list it started as when waitFor is null.
            GetWaitForParams(waitFor, ref eventSearch, ref timewaitForAllEvents, ref timeout, ref stateType, trJIBModule.ModuleUniqueIdentifier);
            if (waitFor != null)
            {
                if (waitFor.Item is Events)
                {
                    Events events = waitFor.Item as Events;

                    // In WaitForAll mode the count is the number of searched events; otherwise any
                    // single match ends the wait.
                    int count = timewaitForAllEvents ? eventSearch.Count : 1;

                    string eventNos = "( ";
                    foreach(Event eventItem in events.Event)
                    {
                        eventNos += "\"" + eventItem.No.ToString();
                        if(eventItem.ParamSpecified)
                            eventNos += ", " + eventItem.Param.ToString();
                        eventNos += "\"; ";
                    }
                    eventNos += ")";

                    EpcResources.EpcTest.EPTrace.ScriptItemDetails("WaitFor: " + trJIBModule.ModuleUniqueIdentifier + ": wait for " + count.ToString(CultureInfo.InvariantCulture) + " event(s): " + eventNos);

                    EpcResources.EpcTest.EPTrace.ScriptItemDetails("WaitFor: Mode: \"" + events.Mode.ToString() + "\" Timeout: " + timeout.ToString(CultureInfo.InvariantCulture) + " seconds.");
                    // The event cache is cleared only when commands are sent; a wait-only step
                    // keeps earlier cached events so ProcessCachedEvents can match events that
                    // arrived before it.
                    if (commands != null)
                    {
                        lock (EpcResources.InstrumentEventCacheLock)
                        {
                            EpcResources.instrumentEventCache.Clear();
                        }
                    }
                    eventList.Clear();
                    eventList.AddRange(eventSearch);
                    waitForAllEvents = timewaitForAllEvents;

                    // StartTimer creates ewh here, before cached events are processed, so a
                    // matching cached event can set it at once.
                    StartTimer(timeout);

                    // Matches events that were cached before this step; readyToProcessEvents is
                    // raised only after this pass.
                    ProcessCachedEvents();
                    readyToProcessEvents = true;

                }
                else if (waitFor.Item is Timer)
                {
                    EpcResources.EpcTest.EPTrace.ScriptItemDetails("Wait for timer (" + timeout.ToString(CultureInfo.InvariantCulture) + " seconds).");
                    // A Timer wait is a plain delay: no events are searched, and only the timer or
                    // an abort sets the handle.
                    StartTimer(timeout);
                }
                else if (waitFor.Item is States)
                {
                    EpcResources.EpcTest.EPTrace.ScriptItemDetails("Wait for states (timeout after " + timeout.ToString(CultureInfo.InvariantCulture) + " seconds).");
                    // The handle is created here, and setting it right away makes the wait for
                    // states return immediately.
                    ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                    EpcResources.EpcTest.EPTrace.Warning("Wait for states currently not supported. Will continue without waiting for state changes.");
                    if (ewh != null)
                    {
                        ewh.Set();
                    }
                }
            }

            // Send command and wait for reply
            // Trace command string
            if (commands != null)
            {
                // The timeout is added to the trace except for Timer and States waits, where
                // eventSearch is null.
                if (eventSearch == null)
                {
                    EpcResources.EpcTest.EPTrace.InstrumentCommand(trJIBModule.ModuleUniqueIdentifier + ": " + commands[i]);
                }
                else
                {
                    EpcResources.EpcTest.EPTrace.InstrumentCommand(trJIBModule.ModuleUniqueIdentifier + ": " + commands[i] + " (Timeout=" + timeout.ToString(CultureInfo.InvariantCulture) + ")");
                }

                // Sent after the wait is armed, so events caused by this command find a ready
                // search list or end up in the cache.
                replyData = EpcResources.EpcTest.Instrument.SendCommand(trJIBModule, commands[i]);
            }

            // Check for known errors
            if (replyData != null)
            {
                // The reply is checked only if a command was sent; with no commands replyData
                // stays null.
                CheckForExpectedReply(replyData, onError);
            }
            EpcResources.EpcTest.EPTrace.InstrumentReply("Valid");

            // Parse reply
            if (parameters != null)
            {
                ParseReply(replyData, parameters);
                EpcResources.EpcTest.EPTrace.InstrumentReply("Saved");
            }

            EventWaitHandle waitHandle = null;
            // ewh is null when waitFor is null, so Run then returns without blocking.
            if (ewh != null)
            {
                // Block script execution until finish event is received ( or exception occurr... )
                ewh.WaitOne();
                waitHandle = ewh;
                // The field is cleared before Cleanup so Cleanup and a late timer callback no
                // longer set this handle, which is closed just below.
                ewh = null;

                EpcResources.EpcTest.EPTrace.ScriptItemDetails("Wait for end condition reached" + (Aborted ? " (aborted)" : "") + ".");
            }

            Cleanup();

            if (waitHandle != null)
            {
                waitHandle.Close();
            }

            // A timeout is reported only if the timer fired and EpcResources.UseEpcTimeOut is on.
            this.sendAndWaitParam.TimeoutOccured = timeoutReached && EpcResources.UseEpcTimeOut;
            this.sendAndWaitParam.Aborted = Aborted;

            return this.sendAndWaitParam;
        }
        #endregion Run

        #region Handle Waitforsignals
        /// <summary>
        /// Returns true when the event matched a searched item, and records every such event in
        /// ReceivedEvents. Example in WaitForAll mode with items for events 5 and 7: event 5 is
        /// removed and one remains; then event 7 finds Count equal to 1, clears the list and sets
        /// the handle.
        /// </summary>
        internal bool EventReceived(LCEventData eventData)
        {
            EventSearchItem foundEvent = CheckForSearchedEvent(eventData, this.eventList);

            if (foundEvent != null)
            {
                this.sendAndWaitParam.ReceivedEvents.Add(eventData);
                // Without WaitForAll, the first match ends the wait and all other searched items
                // are dropped.
                if (!this.waitForAllEvents)
                {
                    EpcResources.EpcTest.EPTrace.ScriptItemDetails("Event " + foundEvent.ToString() + " received. Single event received. Stop waiting.");

                    this.readyToProcessEvents = false;
                    eventList.Clear();
                    if (ewh != null)
                    {
                        ewh.Set();
                    }
                }
                else
                {
                    // With one item left, the match just found is that item, so the whole list is
                    // cleared and the wait ends.
                    if (eventList.Count == 1)
                    {
                        EpcResources.EpcTest.EPTrace.ScriptItemDetails("Event " + foundEvent.ToString() + " received. Last event received. Stop waiting.");

                        this.readyToProcessEvents = false;
                        eventList.Clear();
                        if (ewh != null)
                        {
                            ewh.Set();
                        }
                    }
                    else
                    {
                        // Remove takes out only the matched item; an event listed twice needs two
                        // matching events.
                        eventList.Remove(foundEvent);
                        EpcResources.EpcTest.EPTrace.ScriptItemDetails("Event " + foundEvent.ToString() + " received. Wait for " + eventList.Count.ToString() + " more event(s).");
                    }
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the first item that matches, or null. Example: an item with number 12, parameter
        /// -1 and an empty Module matches event 12 with any parameter from any module, because
        /// every string starts with an empty string.
        /// </summary>
        internal EventSearchItem CheckForSearchedEvent(LCEventData receivedEvent, List<EventSearchItem> searchedEvents)
        {
            return searchedEvents.Find(delegate(EventSearchItem temp)
            {
                bool found = true;

                found &= (temp.EventNo == receivedEvent.CodeNumber);
                found &= temp.EventParam != -1 ? (temp.EventParam == receivedEvent.ParamNumber) : true;
                found &= receivedEvent.ModuleUniqueIdentifier.StartsWith(temp.Module);

                return found;
            });
        }

        /// <summary>
        /// Fills the ref arguments from waitFor and leaves them unchanged when waitFor is null or
        /// has some other item type. For Events the timeout comes from the Events' Timeout and
        /// every search item is tied to the given module; for Timer the timeout is the timer's
        /// time; for States the timeout is set to 0.
        /// </summary>
        internal static void GetWaitForParams(WaitFor waitFor, ref List<EventSearchItem> eventCodes, ref bool waitForAllEvents, ref double timeout, ref StatesStateType stateType, string module)
        {
            if (waitFor != null)
            {
                if (waitFor.Item is Events)
                {
                    Events eventCode = waitFor.Item as Events;

                    timeout = eventCode.Timeout.Time;
                    waitForAllEvents = eventCode.Mode == EventsMode.WaitForAll;

                    eventCodes = new List<EventSearchItem>();
                    foreach (Event @event in eventCode.Event)
                    {
                        EventSearchItem searchItem = new EventSearchItem((int)@event.No);
                        // An event without a parameter gets -1, which makes CheckForSearchedEvent
                        // ignore the received parameter.
                        searchItem.EventParam = @event.ParamSpecified ? (int)@event.Param : -1;
                        searchItem.Module = module;
                        eventCodes.Add(searchItem);
                    }
                }
                else if (waitFor.Item is Timer)
                {
                    timeout = (waitFor.Item as Timer).Time;
                    waitForAllEvents = false;
                    eventCodes = null;
                }
                else if (waitFor.Item is States)
                {
                    stateType = (waitFor.Item as States).StateType;
                    waitForAllEvents = false;
                    eventCodes = null;
                    timeout = 0.0;
                }
            }
        }

        /// <summary>
        /// The timeout is in seconds and is converted to milliseconds, e.g. 2.5 becomes 2500;
        /// System.Timers.Timer rejects an interval of zero or less.
        /// </summary>
        private void StartTimer(double timeout)
        {
            ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

            // Elapsed runs on a thread-pool thread and repeats by default until Cleanup disables
            // the timer.
            this.timer = new System.Timers.Timer();
            timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            timer.Interval = timeout * 1000.0;
            timer.Start();
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Marks the timeout before releasing the wait, so Run sees the flag once WaitOne
            // returns.
            this.timeoutReached = true;
            if (ewh != null)
            {
                ewh.Set();
            }
        }

        private void ProcessCachedEvents()
        {
            lock (EpcResources.InstrumentEventCacheLock)
            {
                // Process cached Events
                if (EpcResources.instrumentEventCache.Count > 0)
                {
                    // The cache is copied first so matched events can be removed from it during
                    // the loop.
                    ComponentDataEventArgs[] cachedEvents = new ComponentDataEventArgs[EpcResources.instrumentEventCache.Count];
                    EpcResources.instrumentEventCache.CopyTo(cachedEvents);

                    for (int i = 0; i < cachedEvents.Length; i++)
                    {
                        if (EventReceived(cachedEvents[i].Data as LCEventData))
                        {
                            EpcResources.instrumentEventCache.Remove(cachedEvents[i]);
                            // Stops once the wait condition is met, leaving later cached events in
                            // the cache.
                            if (eventList.Count == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion Handle Waitforsignals

        #region Handle Parameters

        /// <summary>
        /// Builds a map from placeholders such as "{2}" to the values for each parameter's
        /// Position. For each input the source is a result value, then a test value, then the
        /// literal Value, whichever is found first. Parameters without a Position get an empty key,
        /// which ExchangeTags ignores, and Dictionary.Add throws if two inputs produce the same
        /// key.
        /// </summary>
        private Dictionary<string, string> GetCommandInputParameters(Parameter[] parameters)
        {
            Dictionary<string, string> commandInputParameters = new Dictionary<string, string>();

            if (parameters != null)
            {
                TestXmlData testData = EpcResources.EpcTestProc.PluginData;

                foreach (Parameter parameter in parameters)
                {
                    if (parameter.Input != null)
                    {
                        string key = string.Empty;
                        if (parameter.PositionSpecified)
                            key = "{" + parameter.Position.ToString() + "}";

                        foreach (ParameterInput inParam in parameter.Input)
                        {
                            if (!string.IsNullOrEmpty(inParam.ResultValueID) && testData.ResultValues.ContainsKey(inParam.ResultValueID))
                            {
                                // ResultValue
                                commandInputParameters.Add(key, testData.ResultValues[inParam.ResultValueID].ValueStr);
                            }
                            else if (!string.IsNullOrEmpty(inParam.TestValueID) && testData.TestValues.ContainsKey(inParam.TestValueID))
                            {
                                // TestValue
                                commandInputParameters.Add(key, testData.TestValues[inParam.TestValueID].ValueStr);
                            }
                            else if (!string.IsNullOrEmpty(inParam.Value))
                            {
                                commandInputParameters.Add(key, inParam.Value);
                            }
                        }
                    }
                }
            }

            return commandInputParameters;
        }

        /// <summary>
        /// Returns a new array and leaves cmd unchanged. Example: "SET {1}" with "{1}" mapped to
        /// "42" becomes "SET 42".
        /// </summary>
        private string[] ExchangeTags(string[] cmd, Dictionary<string, string> exchangeVals)
        {
            string[] exchangeCommand = new string[cmd.Length];

            for (int cmdCnt = 0; cmdCnt < exchangeCommand.Length; cmdCnt++)
            {
                exchangeCommand[cmdCnt] = cmd[cmdCnt];

                foreach (KeyValuePair<string, string> paramKey in exchangeVals)
                {
                    // The presence check uses the original command while Replace works on the copy
                    // that earlier replacements may already have changed.
                    if (paramKey.Key.Length > 0 && cmd[cmdCnt].Contains(paramKey.Key))
                    {
                        exchangeCommand[cmdCnt] = exchangeCommand[cmdCnt].Replace(paramKey.Key, paramKey.Value);
                    }
                }
            }

            return exchangeCommand;
        }
        #endregion Handle Parameters
    }
}
