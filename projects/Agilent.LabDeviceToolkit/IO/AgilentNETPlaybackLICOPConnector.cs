/*
 * Replays a recorded LICOP log as if it were a live instrument connection, and also parses such a
 * log offline into result objects. Connect reads every log line into a list of playback items. It
 * builds the module table from the items before the first "Connected." protocol entry and starts a
 * background thread that walks the items from there. The thread reopens and closes channels and
 * posts received data on the recorded timing, scaled by a speed percentage. Playback channels call
 * the read and write sync methods, which mark matching items as triggered and release the thread
 * when it waits for an access trigger. GetSessionData runs a separate pass over a stream, using
 * ParserContext and ListReplyParser to stitch LIST replies into single results.
 */
#region usings

using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Data;
using System.Collections.Generic;
using System.Text;

# endregion

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Registered under the plug-in name NETPlaybackLICOP; channel bookkeeping comes from the base
    /// class, while this class feeds it data taken from a log file.
    /// </summary>
    [PlugInNameAttribute("NETPlaybackLICOP")]
    public class AgilentNETPlaybackLICOPConnector : IxteVexConnectBase, IConnect
    {
        #region constants

        /// <summary>
        /// Protocol payloads that mark session end and start; a payload must equal these exactly,
        /// trailing period included.
        /// </summary>
        private const string DisconnectedIdentifier = "Disconnected.";
        private const string ConnectedIdentifier = "Connected.";

        #endregion

        #region private data

        /// <summary>
        /// The replay thread currently in charge; ResetPlayer sets this to null, and a running
        /// thread exits as soon as it no longer finds itself here.
        /// </summary>
        private Thread mPlaybackDataThread;
        /// <summary>
        /// All parsed log items in file order; also the lock object shared by Disconnect, the
        /// replay thread and both sync handlers.
        /// </summary>
        private List<LicopPlaybackItem> mPlayback = new List<LicopPlaybackItem>();
        private int mPlaybackIdx;
        /// <summary>
        /// Replay speed in percent, kept within 1 to 10000; 100 is real time and 200 halves every
        /// wait.
        /// </summary>
        private int mnPlaybackSpeed;
        /// <summary>
        /// Index of the first "Connected." item; 0 doubles as "not found", so a match at position 0
        /// is never recorded.
        /// </summary>
        private int mnConnectedIdx;

        /// <summary>
        /// Wall-clock time of the last trigger, or of connect before any trigger; each replay delay
        /// is measured from here.
        /// </summary>
        private DateTime mLastTriggerTime;
        /// <summary>
        /// Offset that maps logged times onto the wall clock: a logged time plus this shift is the
        /// moment the item is due.
        /// </summary>
        private TimeSpan mTimeShift;

        /// <summary>
        /// Module description keyed by field name plus module number, such as "Type0" or "Serial0";
        /// its count decides IsConnected.
        /// </summary>
        private Hashtable mModuleInfos = new Hashtable();

        /// <summary>
        /// Set by HandlePlaybackReadSync to release the replay thread from an item that waits for
        /// an access trigger.
        /// </summary>
        private AutoResetEvent mWaitPlaybackSync;
        private AutoResetEvent mWaitCommandSync;

        /// <summary>
        /// When false ("NoSync" in the address) the thread never waits for triggers and follows
        /// only the recorded timing.
        /// </summary>
        private bool mbSynchronize;

		private bool m_waitForListResult;
		private LCReplyData m_CurrentListReply;

		protected bool WaitForListResult
		{
			// just for dual file parsing
			get { return m_waitForListResult; }
			set
			{
				m_waitForListResult = value;
				// Ending list waiting also drops the held reply, so a stale list reply cannot be
				// reused.
				if( false == value )
				{
					CurrentListReply = null;
				}
			}
		}

		protected LCReplyData CurrentListReply
		{
			// just for dual file parsing
			get { return m_CurrentListReply; }
			set { m_CurrentListReply = value; }
		}



        #endregion
        

        
        #region support

        public AgilentNETPlaybackLICOPConnector()
        {
            // Starts as an idle player with speed 100 and synchronization on.
            ResetPlayer();
        }

        /// <summary>
        /// Returns every field to its idle state and creates fresh events; Connect and Disconnect
        /// rely on it to drop parsed items and to stop a running replay thread, which compares
        /// itself with mPlaybackDataThread.
        /// </summary>
        private void ResetPlayer()
        {
            mPlayback.Clear();
            mPlaybackDataThread = null;
            mPlaybackIdx = 0;
            mnPlaybackSpeed = 100;
            mnConnectedIdx = 0;
            mTimeShift = new TimeSpan();

            mModuleInfos.Clear();

            mWaitPlaybackSync = new AutoResetEvent(false);
            mWaitCommandSync = new AutoResetEvent(false);

            mbSynchronize = true;

			WaitForListResult = false;
			CurrentListReply = null;
        }

        #endregion

        #region IConnect member functions

        public override bool Connect()
        {
            // The base class connects first, before the state moves to ConnectPending.
            base.Connect();

            // get Playback data
            // default is Agilent.Licop.log in same Directory as DLL
            string strFile = Address;

            // Reset on every connect so a speed from an earlier address does not carry over.
            mnPlaybackSpeed = 100;

            // Address e.g. "File=c:\temp\Agilent.Licop.log;Speed=150"
            string[] pairs = Address.Split(';');
            // Keys are parsed only when the address contains a ';'; a single value without one is
            // used whole as the file path, so "File=x.log" alone is taken literally as a path.
            if (pairs.Length > 1)
            {
                foreach (string pair in pairs)
                {
                    if (pair.StartsWith("File="))
                    {
                        strFile = pair.Substring(5);
                    }
                    else if (pair.StartsWith("Speed="))
                    {
                        // Parsed values are clamped, e.g. "Speed=0" becomes 1 and "Speed=50000"
                        // becomes 10000; text that does not parse falls back to 100.
                        if (int.TryParse(pair.Substring(6), out this.mnPlaybackSpeed))
                        {
                            this.mnPlaybackSpeed = Math.Max(1,Math.Min(this.mnPlaybackSpeed, 10000));
                        }
                        else
                        {
                            this.mnPlaybackSpeed = 100;
                        }
                    }
                    else if (pair.StartsWith("NoSync"))
                    {
                        mbSynchronize = false;
                    }
                }
            }

            // An empty path or "*" selects Agilent.Licop.log in the folder of the executing
            // assembly.
            if (String.IsNullOrEmpty(strFile) || (strFile == "*"))
            {
                FileInfo ModuleName = new FileInfo(Assembly.GetExecutingAssembly().Location);
                strFile = Path.Combine(ModuleName.Directory.FullName, "Agilent.Licop.log");
            }

            int nLineNo = 0;

            InternSetState(ConnectionState.ConnectPending);

            try
            {
                LicopPlaybackItem licopPlaybackItem = null;
                // Each valid line starts a new item; a line that does not parse as an item is
                // appended to the previous item as continuation data, and such lines before the
                // first item are dropped.
                using (StreamReader sr = new StreamReader(strFile))
                {

                    while (!sr.EndOfStream)
                    {
                        string strLine = sr.ReadLine();
                        nLineNo++;

                        LicopPlaybackItem item = new LicopPlaybackItem(strLine);
                        if (item.Valid)
                        {
                            // New item
                            mPlayback.Add(item);
                            licopPlaybackItem = item;

                            // search for initialization end = Connected.
                            if ((mnConnectedIdx == 0) &&
                                (item.Type == LicopPlaybackItemType.Protocol) &&
                                (item.PayloadASCII == ConnectedIdentifier))
                            {
                                // Only the first "Connected." found above index 0 is kept; later
                                // ones stay ordinary items.
                                mnConnectedIdx = mPlayback.Count - 1;
                            }
                        }
                        else
                        {
                            // current item data continues
                            if (null != licopPlaybackItem)
                                licopPlaybackItem.AddData(strLine);
                        }

                    }
                }
                // A file without a "Connected." item after the first position is rejected.
                if (mnConnectedIdx > 0)
                {
                    // module initialization sequence found
                    mModuleInfos = CreateModuleInfos();

                    mLastTriggerTime = DateTime.Now;
                    // Anchors the replay so the "Connected." item maps to now: logged 10:00:00 and
                    // now 12:00:00 gives a shift of two hours, and an item logged at 10:00:03 is
                    // due three seconds from now at speed 100.
                    mTimeShift = mLastTriggerTime - mPlayback[mnConnectedIdx].Time;

                    InternSetState(ConnectionState.Connected);
                    // start thread to read periodic access requests
                    mPlaybackDataThread = new Thread(new ParameterizedThreadStart(PlaybackDataThread));
                    // The thread takes the caller's UI culture so culture-dependent output matches
                    // the caller.
                    mPlaybackDataThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    // Background, so an unfinished replay does not keep the process alive.
                    mPlaybackDataThread.IsBackground = true;
                    mPlaybackDataThread.Start();
                }
                else
                {
                    ResetPlayer();
                    InternSetState(ConnectionState.Disconnected);
                    // This throw is caught by the handler below, which resets the player again and
                    // rethrows with the same message.
                    throw new InstrumentNotFoundException("no data available");
                }
            }
            catch (Exception e)
            {
                // Any failure (missing file, a module line too short for its fixed positions, a
                // duplicate Hashtable key) leaves an empty player and surfaces as
                // InstrumentNotFoundException.
                ResetPlayer();
                InternSetState(ConnectionState.Disconnected);
                throw new InstrumentNotFoundException(e.Message);
            }

            return true;
        }

        public override void Disconnect()
        {
            try
            {
                InternSetState(ConnectionState.DisconnectPending);
                // Resetting under the lock nulls mPlaybackDataThread, so the replay thread stops
                // at its next check instead of posting more data.
                lock (mPlayback)
                {
                    ResetPlayer();
                }
                InternSetState(ConnectionState.Disconnected);
            }
            catch (Exception e)
            {
                // Errors are only traced, so the base class still gets to close the channels.
                IxteVexDevDrv.mTracer.WriteError(e.ToString());
            }

            // call base class to close the channels
            base.Disconnect();
        } 

        public override Hashtable GetModuleInfos()
        {
            // Callers receive the connector's own table, which ResetPlayer clears on disconnect.
            return mModuleInfos;
        }

        #endregion

        #region internal support

        /// <summary>
        /// Builds the module table from the items before "Connected." and opens each module's
        /// default channels. Two log forms are handled. Information "New module: " lines alone
        /// describe a module. Once a Verbose item appears, modules come from "Module: " lines,
        /// channel names from "Channel: " lines collect in cuNames, and each later "New module: "
        /// line assigns the collected names to its module.
        /// </summary>
        private Hashtable CreateModuleInfos()
        {
            Hashtable ModuleInfos = new Hashtable();
            if (mnConnectedIdx > 0)
            {
                int Number = 0;

                int LinkInfoIdx = 0;
                bool bOutProtocol = false;
                StringBuilder cuNames = new StringBuilder();

                for (int i = 0; i < mnConnectedIdx; i++)
                {
                    LicopPlaybackItem item = mPlayback[i];
                    if (item.Type == LicopPlaybackItemType.Protocol)
					{
                        if (item.Severity == LicopPlaybackItemSeverity.Information)
                        {
                            if (item.PayloadASCII.StartsWith("New module: "))
                            {
                                // Fixed positions after the 12-character prefix: six characters of
                                // model ID, one separator, then ten of serial; a shorter payload
                                // makes Substring throw.
                                string ModelID = item.PayloadASCII.Substring(12, 6);
                                string SerialNo = item.PayloadASCII.Substring(19, 10);

                                // bOutProtocol turns true at the first Verbose item and never
                                // back, so from then on "New module: " only closes a channel-name
                                // list.
                                if (!bOutProtocol)
                                {
                                    // In Protocol
                                    bool IsSlave = LC1100ModuleDefinitions.HasAttribute(ModelID, LCAttributes.TargetLeoSlave);
                                    ModuleInfos.Add("Number" + Number.ToString(), Number);
                                    ModuleInfos.Add("Type" + Number.ToString(), ModelID);
                                    ModuleInfos.Add("Serial" + Number.ToString(), SerialNo);
                                    ModuleInfos.Add("CANSlave" + Number.ToString(), IsSlave);
                                    ModuleInfos.Add("CUNames" + Number.ToString(), IsSlave ? "CS_IO" : ("IN,EV,DI,LI"));
                                    // The "type:serial" value is also the module ID used to open
                                    // channels, and it is what GetModuleNo searches for.
                                    ModuleInfos.Add("UniqueID" + Number.ToString(), ModelID + ":" + SerialNo);

                                    Number++;

                                    if (IsSlave)
                                    {
                                        OpenChannelIntern(ModelID + ":" + SerialNo, "CS_IO");
                                    }
                                    else
                                    {
                                        OpenChannelIntern(ModelID + ":" + SerialNo, "IN");
                                        OpenChannelIntern(ModelID + ":" + SerialNo, "EV");
                                    }
                                }
                                else
                                {
                                    // The number is found by the UniqueID value; with no match it
                                    // is 0, and Hashtable.Add throws if that module already has a
                                    // CUNames key.
                                    int nModuleNo = GetModuleNo(ModuleInfos, ModelID + ":" + SerialNo);
                                    ModuleInfos.Add("CUNames" + nModuleNo.ToString(), cuNames.ToString());
                                    // Empties the collected names for the next module.
                                    cuNames.Length = 0;
                                }
                            }
                            else if (item.PayloadASCII.StartsWith("Link info: "))
                            {
                                // Drops the 11-character prefix and the final character, then
                                // splits at '='; the first sample below yields key
                                // "PermanentCANAddress" and value "10267512" after trimming, and a
                                // payload without '=' makes parts[1] throw.
                                string[] parts = item.PayloadASCII.Substring(11, item.PayloadASCII.Length - 12).Split('=');
                                // "Link info: PermanentCANAddress = 10267512\n\0"
                                // "Link info: ApplicationCANAddress = 10312044\n\0"
                                ModuleInfos.Add("LinkInfoKey" + LinkInfoIdx.ToString(), parts[0].Trim());
                                ModuleInfos.Add("LinkInfoValue" + LinkInfoIdx.ToString(), parts[1].Trim());
                                LinkInfoIdx++;
                            }
                        }
                        else if (item.Severity == LicopPlaybackItemSeverity.Verbose)
                        {
                            bOutProtocol = true;
                            if (item.PayloadASCII.StartsWith("Module: "))
                            {
                                // "Module: 34970A:10302088, IsCPU = False, IsCANPortA = False, IsSDMM = False IsSlave = False."
                                // "Module: 34970A:10302088, IsCPU = False, IsCANPortA = False, IsSDMM = False IsSlave = True."
                                bool IsSlave = item.PayloadASCII.EndsWith("IsSlave = True.");
                                ModuleInfos.Add("Number" + Number.ToString(), Number);
                                // Positions follow the 8-character "Module: " prefix: six
                                // characters of type, a separator, ten of serial, and the 17
                                // characters together as UniqueID; no CUNames key is added here.
                                ModuleInfos.Add("Type" + Number.ToString(), item.PayloadASCII.Substring(8, 6));
                                ModuleInfos.Add("Serial" + Number.ToString(), item.PayloadASCII.Substring(15, 10));
                                ModuleInfos.Add("CANSlave" + Number.ToString(), IsSlave);
                                ModuleInfos.Add("UniqueID" + Number.ToString(), item.PayloadASCII.Substring(8, 17));

                                Number++;

                                if (IsSlave)
                                {
                                    // The substring is the same as for the other channels of the
                                    // same line.
                                    OpenChannelIntern(item.PayloadASCII.Substring(8, 17), "CS_IO");
                                }
                                else
                                {
                                    // Same channels as the Information form: IN and EV for
                                    // non-slaves.
                                    OpenChannelIntern(item.PayloadASCII.Substring(8, 17), "IN");
                                    OpenChannelIntern(item.PayloadASCII.Substring(8, 17), "EV");
                                }
                            }
                            else if (item.PayloadASCII.StartsWith("Channel: "))
                            {
                                // "Channel: AO (Out = True, In = False, EventsOut = False, EventsIn = False, StreamingInTrigger = False, StreamingOutTrigger = False, ConfIn = False) Comparison=0, Supporting=0"
                                if (cuNames.Length > 0)
                                {
                                    cuNames.Append(",");
                                }

                                // Takes the text between the 9-character prefix and " (Out ", so
                                // "Channel: AO (Out = True, ..." adds "AO"; names are comma-joined
                                // until the next "New module: " line.
                                cuNames.Append(item.PayloadASCII.Substring(9, item.PayloadASCII.IndexOf(" (Out ") - 9));
                            }
                        }
                    }
                }
            }

            return ModuleInfos;
        }

        /// <summary>
        /// Finds the key whose string value equals moduleID, which is a "UniqueID" key, and reads
        /// the module number from its last two characters. Returns 0 when nothing matches.
        /// </summary>
        private static int GetModuleNo(Hashtable ModuleInfos, string moduleID)
        {
            int nModuleNo = 0;

            // search the module number corresponding to type:serial
            foreach (string key in ModuleInfos.Keys)
            {
                if ((ModuleInfos[key] is string) && ((string)ModuleInfos[key] == moduleID))
                {
                    // Characters are turned into digits by subtracting '0': "UniqueID12" gives
                    // 1*10+2 = 12, while in "UniqueID7" the 'D' falls outside 0..9, so only 7 is
                    // used.
                    int number = (key[key.Length - 2] - '0');
                    int idx = (key[key.Length - 1] - '0');

                    if (number <= 9 && number >= 0)
                    {
                        nModuleNo = number * 10 + idx;
                    }
                    else
                    {
                        nModuleNo = idx;
                    }

                    break;
                }
            }

            return nModuleNo;
        }

        /// <summary>
        /// Replay loop on the background thread. From the "Connected." item on, it waits for a
        /// trigger where one is required, applies channel open and close entries at once, and
        /// delays each data item until its scaled logged time before posting it. A "Disconnected."
        /// entry or losing ownership of mPlaybackDataThread ends it.
        /// </summary>
        private void PlaybackDataThread(object data)
        {
            // Starting at the "Connected." item keeps the initialization section out of the
            // replay.
            mPlaybackIdx = mnConnectedIdx; // contains information about connection-event
            for (; mPlaybackIdx < mPlayback.Count; mPlaybackIdx++)
            {
                LicopPlaybackItem item;
                lock (mPlayback)
                {
                    // A disconnect or a newer connect ends this replay thread.
                    if ((mPlaybackDataThread != Thread.CurrentThread) || (mPlaybackIdx >= mPlayback.Count))
                    {
                        return;
                    }
                    item = mPlayback[mPlaybackIdx];
                }
                // An item that expects a read proceeds only once HandlePlaybackReadSync signals;
                // the trigger becomes the new time anchor, so later delays count from it instead
                // of from connect.
                if (mbSynchronize && item.WaitForTrigger && !item.TriggerReceived)
                {
                    mWaitPlaybackSync.WaitOne();

                    mLastTriggerTime = System.DateTime.Now;
                    mTimeShift = mLastTriggerTime - item.Time;
                }

                // Discards a signal that arrived while no item was waiting, so it cannot release a
                // later item early.
                mWaitPlaybackSync.Reset();

                if (item.Type == LicopPlaybackItemType.Protocol)
                {
                    // only Opened/Closed Channel are considered
                    if (item.PayloadASCII == DisconnectedIdentifier)
                    {
                        return;
                    }
                    else if (item.PayloadASCII.StartsWith("Opened channel"))
                    {
                        OpenChannel(item.ModuleID, item.ChannelID, false);
                    }
                    else if (item.PayloadASCII.StartsWith("Closed channel"))
                    {
                        CloseChannel(item.ModuleID, item.ChannelID);
                    }
                }
                else
                {
                    // Timing
                    TimeSpan delta = item.Time + mTimeShift - mLastTriggerTime;
                    TimeSpan wait = new TimeSpan(0, 0, 0, 0, (int)(((delta.TotalMilliseconds / mnPlaybackSpeed) * 100.0)));
                    DateTime waitEndTime = mLastTriggerTime + wait;
                    DateTime now = System.DateTime.Now;
                    if (waitEndTime > now)
                    {
                        TimeSpan Wait = waitEndTime - now;
                        Thread.Sleep(Wait);
                    }

                    // Checked again under the lock because a disconnect may have happened during
                    // the sleep.
                    lock (mPlayback)
                    {
                        if (mPlaybackDataThread != Thread.CurrentThread)
                        {
                            return;
                        }
                        // The channel key "moduleID:channelID" matches the names given to the
                        // playback channels.
                        PostData(item.ModuleID + ":" + item.ChannelID, item.PayloadBytes);
                    }
                }

            }
        }

        /// <summary>
        /// Called from a channel's Read with the text it last wrote. Marks the first untriggered
        /// item in file order that waits for a trigger and matches the channel, then signals the
        /// replay thread. The text only gates the search and appears in traces. Returns null when
        /// nothing matches or nothing was written.
        /// </summary>
        internal LicopPlaybackItem HandlePlaybackReadSync(LicopPlaybackChannel channel, string data)
        {
            if (String.IsNullOrEmpty(data))
            {
                TraceData("HandleReadSync-SetEvent no matching item searched as Write was not found in lookup");
                return null;
            }

            // find matching Send-Item for read item
            TraceData("HandleReadSync searching for READ '" + data + "' in >" + mPlayback.Count + "< PlayBackItems");

            // search for item that is waiting for access trigger
            lock (mPlayback)
            {
                foreach (LicopPlaybackItem item in mPlayback)
                {
                    if (item.WaitForTrigger && !item.TriggerReceived && (item.IsMatch(channel)))
                    {

                        // this is the item that waits for the access trigger
                        TraceData("HandleReadSync-SetEvent @ " + item.ModuleID + "|'" + data + "' " + item.Data);
                        item.TriggerReceived = true;
                        mWaitPlaybackSync.Set();

                        return item;
                    }
                }
            }

            TraceData("HandleReadSync-SetEvent no matching item found for " + data);
            return null;
        }

        /// <summary>
        /// Called from the IN channel's Write. Finds the first untriggered send item for this
        /// channel whose data contains the written text and marks it, so each logged send is
        /// matched once.
        /// </summary>
        internal LicopPlaybackItem HandlePlaybackWriteSync(LicopPlaybackChannel channel, string data)
        {
            TraceData("HandleWrite searching for SENT '" + data + "' in >" + mPlayback.Count + "< PlayBackItems");

            LicopPlaybackItem result;
            lock (mPlayback)
            {
                result = mPlayback.Find(item => item.Send && item.IsMatch(channel) && item.Data.Contains(data) && !item.TriggerReceived);
            }

            if (result != null)
            {
                result.TriggerReceived = true;
                TraceData("HandleWrite @ " + result.ModuleID + "|'" + data + "' " + result.Data);
                return result;
            }

            TraceData("HandleWrite no matching item found for " + data);
            return null;
        }

        protected override bool IsConnected()
        {
            // Connected means a module table was built; ResetPlayer empties it.
            return mModuleInfos.Count > 0;
        }

        protected override ILicopChannel GetLicopChannel(string strModuleID, string strChannelName, bool bUseEvents)
        {
            // The channel cuts this name at fixed positions, so strModuleID must be six
            // characters, ':' and ten characters.
            return new LicopPlaybackChannel(strModuleID + ":" + strChannelName, bUseEvents, 0, this);
        }

        #endregion

        #region Session data support

        /// <summary>
        /// gets instrument data from a session-data file (e.g. a Licop-Log-file)
        /// </summary>
        /// <param name="SessionDataFile">the file which contains the instrument's data</param>
        /// <returns>LCMeas-Data as contained in the session-data file </returns>
        public List<LCBaseData> GetSessionData(string SessionDataFile)
        {
            string SessionDataFileUsed = SessionDataFile;
            // Same default file rule as Connect; the reader is disposed once parsing returns.
            if (string.IsNullOrEmpty(SessionDataFileUsed) || (SessionDataFileUsed == "*"))
            {
                FileInfo ModuleName = new FileInfo(Assembly.GetExecutingAssembly().Location);
                SessionDataFileUsed = Path.Combine(ModuleName.Directory.FullName, "Agilent.Licop.log");
            }

            using (var sessionDataStream = new StreamReader(SessionDataFileUsed))
            {
                return GetSessionData(sessionDataStream);
            }
        }

        /// <summary>
        /// gets instrument data from a session-data stream (e.g. a Licop-Log-file-stream)
        /// </summary>
        /// <param name="sessionDataStream">the stream which contains the instrument's data</param>
        /// <returns>LCMeas-Data as contained in the session-data stream </returns>
        public List<LCBaseData> GetSessionData(StreamReader sessionDataStream)
        {
            // Offline pass independent of the replay list: collects items up to and including the
            // first "Disconnected." entry, remembers the first "Connected." index above 0, then
            // converts them.
            List<LCBaseData> LCBaseDataItems = new List<LCBaseData>();

            int nConnectedIdx = 0;

            List<LicopPlaybackItem> playbackItems = new List<LicopPlaybackItem>();
            LicopPlaybackItem licopPlaybackItem = null;

            while (!sessionDataStream.EndOfStream)
            {
                string strLine = sessionDataStream.ReadLine();

                LicopPlaybackItem item = new LicopPlaybackItem(strLine);
                if (item.Valid)
                {
                    // New item
                    playbackItems.Add(item);
                    licopPlaybackItem = item;

                    // As in Connect, index 0 means "not found".
                    if (nConnectedIdx == 0 && IsSessionStart(item))
                    {
                        nConnectedIdx = playbackItems.Count - 1;
                    }

                    // Reading stops at the first "Disconnected." even if it comes before the
                    // session start, in which case the result is empty.
                    if (IsSessionEnd(item))
                    {
                        break;
                    }
                }
                else
                {
                    // current item data continues
                    if (null != licopPlaybackItem)
                        licopPlaybackItem.AddData(strLine);
                }
            }

            LCBaseDataItems = CreateLCBaseDataItems(nConnectedIdx, playbackItems);

            return LCBaseDataItems;
        }


        private static bool IsSessionEnd(LicopPlaybackItem licopPlaybackItem)
        {
            return (licopPlaybackItem.Type == LicopPlaybackItemType.Protocol) &&
                   (licopPlaybackItem.PayloadASCII == DisconnectedIdentifier);
        }

        private bool IsSessionStart(LicopPlaybackItem licopPlaybackItem)
        {
            return (licopPlaybackItem.Type == LicopPlaybackItemType.Protocol) &&
                   (licopPlaybackItem.PayloadASCII == ConnectedIdentifier);
        }

        /// <summary>
        /// Turns session items into result objects. Data that PostDataTest integrates is taken as
        /// is. Otherwise sends are remembered per socket and IN replies become LCReplyData paired
        /// with the last send on the same socket. A LIST command's reply is held in
        /// parseState.CurrentReply until the LI entries ending with "LIX" are stitched into it.
        /// </summary>
        private List<LCBaseData> CreateLCBaseDataItems(int connectedIdx, List<LicopPlaybackItem> playbackItems)
        {
            var parseState = new ParserContext();

            // contains all integrated results
            var LCBaseDataItems = new List<LCBaseData>();

            if (connectedIdx > 0)
            {
                // Starts at the "Connected." item so initialization entries are skipped; without
                // one the result stays empty.
                for (int i = connectedIdx; i < playbackItems.Count; i++)
                {
                    LicopPlaybackItem item = playbackItems[i];
                    if (item.Type == LicopPlaybackItemType.Protocol)
                    {
                        // only Opened/Closed Channel are considered
                        if (item.PayloadASCII == DisconnectedIdentifier)
                        {
                            break;
                        }
                        else if (item.PayloadASCII.StartsWith("Opened channel"))
                        {
                            // Channel open and close entries are applied to the connector's
                            // channels, as in the replay thread.
                            OpenChannel(item.ModuleID, item.ChannelID, false);
                        }
                        else if (item.PayloadASCII.StartsWith("Closed channel"))
                        {
                            CloseChannel(item.ModuleID, item.ChannelID);
                        }
                    }
                    else
                    {
                        // A non-null result is taken as a finished result item; null sends the
                        // item through the manual handling below.
                        LCBaseData integratedReply = PostDataTest(item.ModuleID + ":" + item.ChannelID, item.PayloadBytes);
                        // if the PostDataTest returns a reply, integration was ok
                        if (integratedReply != null)
                        {
                            LCBaseDataItems.Add(integratedReply);
                        }
                        else
                        {
                            // the read was not integrated, check if it needs to be for handling lists
                            if (item.Send)
                            {
                                // this is a send (and no matching read) -> make a note
                                parseState.AddCommand(item);
                                if (IsListCommand(item))
                                {
                                    parseState.WaitForListResult = true;
                                }
                            }
                            else if (item.Received && item.ChannelID == "IN")
                            {
                                var data = new LCReplyData();
                                // ModuleID must hold "type:serial"; a value without ':' makes the
                                // [1] index throw.
                                data.ModuleType = item.ModuleID.Split(':')[0];
                                data.ModuleSerial = item.ModuleID.Split(':')[1];
                                data.ChannelName = item.ChannelID;

                                data.CreatedData = item.Time;
                                // remove the last instrument data terminator, use the outbuffer for this
                                data.CopyReplyData(item.PayloadASCII);

                                // get the corresponding command to the current reply
                                data.Command = parseState.GetLastSendCommandForSocket(item.SocketId).PayloadASCII;

                                if (IsListReply(item))
                                {
                                    // if it is the answer of a list query, we need to make a note
                                    if (data.IsAcceptedCommand)
                                    {
                                        var listData = new LCListData();
                                        string listNames = ListReplyParser.GetListNames(item);
                                        parseState.ListNames.AddRange(listNames.Split(','));
                                        listData.Items = listNames;
                                        data.AdditionalLabDeviceData = listData;
                                        parseState.CurrentReply = data;
                                    }
                                    else
                                    {
                                        // A rejected LIST ends list waiting, so this reply is
                                        // added below like any other.
                                        parseState.WaitForListResult = false;
                                    }
                                }
                                // While a LIST answer is pending the reply is not added here; it
                                // is added once, complete, at the "LIX" entry.
                                if (!parseState.WaitForListResult)
                                {
                                    // otherwise (weird case) we simply skip it
                                    LCBaseDataItems.Add(data);
                                }
                            }
                            else if (item.Received && item.ChannelID == "LI" && parseState.WaitForListResult)
                            {
                                // this is an answer to LIS
                                string listEntryName = ListReplyParser.GetListEntryListName(item);
                                // LI entries are grouped by list name in arrival order until the
                                // "LIX" entry arrives.
                                parseState.AddListEntry(listEntryName, item);

                                // The LIX entry itself was just added to its group, so its data is
                                // stitched too.
                                if (item.PayloadASCII.StartsWith("LIX", true, CultureInfo.InvariantCulture)) // "LIST" query answer end
                                {
                                    // stitch list entries in prepared list structure
                                    foreach (var listEntry in parseState.ListEntries)
                                    {
                                        // Per list name, the first entry opens a record named
                                        // after the list, and later entries append their values to
                                        // the most recently added record.
                                        var firstEntry = true;

                                        foreach (var playbackEntry in listEntry.Value)
                                        {
                                            string[] data = ListReplyParser.GetListReplyData(playbackEntry);

                                            if (firstEntry)
                                            {
                                                firstEntry = false;

                                                var record = new LCListDataRecord();
                                                record.Item = ListReplyParser.GetListEntryListName(playbackEntry);

                                                record.Values.AddRange(data);
                                                ((LCListData)parseState.CurrentReply.AdditionalLabDeviceData).Data.Add(record);
                                            }
                                            else
                                            {
                                                int recordCount = ((LCListData)parseState.CurrentReply.AdditionalLabDeviceData).Data.Count - 1;
                                                if (recordCount >= 0)
                                                {
                                                    ((LCListData)parseState.CurrentReply.AdditionalLabDeviceData).Data[recordCount].Values.AddRange(data);
                                                }
                                            }
                                        }
                                    }
                                    // clean up and postprocessing
                                    parseState.WaitForListResult = false;
                                    // Clearing readies the context for the next LIST command, and
                                    // with WaitForListResult false later IN replies are added
                                    // directly again.
                                    parseState.ListEntries.Clear();
                                    parseState.ListNames.Clear();

                                    LCBaseDataItems.Add(parseState.CurrentReply);
                                }
                            }
                        }
                    }
                }
            }

            return LCBaseDataItems;
        }

        /// <summary>
        /// True when the payload contains " LIST " with a space on both sides, which marks the
        /// instrument's answer to a LIST command.
        /// </summary>
        private bool IsListReply(LicopPlaybackItem playbackItem)
        {
            if (playbackItem == null)
                return false;
            if (playbackItem.PayloadASCII == null)
                return false;
            if (playbackItem.PayloadASCII.Contains(" LIST "))  
            {
                // list reply command e.g. "EV HANDLE 0,00415dc: LIST 15,15,(@1,1,1,2,12:@1,1,1,3,34),TIME"
                // each list is a singular reply. For the message retrieval these single list replies need to be 
                // stitched together to one message. To avoid blowing up the ammount of command fields, the
                // names of the lists are stored in a string (there can be 10 list replies per command).
                return true;
            }
            return false;
        }

        private bool IsListCommand(LicopPlaybackItem playbackItem)
        {
            if (playbackItem == null)
            {
                return false;
            }
            if (String.IsNullOrEmpty(playbackItem.PayloadASCII))
            {
                return false;
            }
            // Case-insensitive, so "list 1" also counts; null or empty payloads never do.
            return playbackItem.PayloadASCII.StartsWith("LIST ", true, CultureInfo.InvariantCulture);
        }

        #endregion
    }

    /// <summary>
    /// Parser for the specific results for the "LIST" command and answer dealing with lists.
    /// </summary>
    internal class ListReplyParser
    {
        /// <summary>
        /// the names of the lists are stored as given answer to a "LIST:CATALOG?"
        /// </summary>
        /// <param name="entry">listname answer playbackItem</param>
        /// <returns>the list names as returned by the instrument ("1,@0002")</returns>
        static public string GetListNames(LicopPlaybackItem entry)
        {
            // Licop.log: ">192.168.47.167;Listen>Listen> LIST:CATALOG? "1,@0002""
            string strListNames = entry.PayloadASCII;
            // Takes everything from the first '"' and strips quotes at both ends: LIST:CATALOG?
            // "1,@0002" gives 1,@0002; a payload without '"' makes Substring throw.
            int pos = strListNames.IndexOf('"');
            strListNames = strListNames.Substring(pos);
            strListNames = strListNames.Trim('"');
            return strListNames;
        }

        /// <summary>
        /// gets the Listname, as every reply starts with the list name.
        /// </summary>
        /// <param name="entry">a single list reply</param>
        /// <returns>the beginning list names e.g. "@0002"</returns>
        static public string GetListEntryListName(LicopPlaybackItem entry)
        {
            string strListName = entry.PayloadASCII.Trim();

            // now split it by sapce
            string[] strWords = strListName.Split(' ');
            // e.g. "EV HANDLE 0,00415f8: LI 118,@0004,;1.33333298E+02;1.00003050E+02;1.66663940E+02"
            string strList = strListName.StartsWith("LI ") ? strWords[2] : strWords[1];
            // remove "," if exists
            strList = strList.Trim(',');

            return strList;
        }

        /// <summary>
        /// splits the list reply at the ';' separator. returns a "1" at the first empty reply. (W351)
        /// </summary>
        /// <param name="entry">list entry answer</param>
        /// <returns>list data</returns>
        public static string[] GetListReplyData(LicopPlaybackItem entry)
        {
            // E.g. ">192.168.50.61;Listen" "656030.token4.token8.token9;Listen>Listen>  0,15,(@1,1,1,1,1,10,1,11,66,3,2,1,4,2),TIME" "=\"@0001\";0.0002;9.999813303E"
            string[] strData = entry.PayloadASCII.Split('\n');
            string[] strPureData;
            // Only a payload with exactly one '\n' yields data: "head\n0.1;0.2;" gives "0.1" and
            // "0.2"; any other shape gives an empty array.
            if (strData.Length == 2)
            {
                // remove the trailing ';'
                var strPart = strData[1].TrimEnd(';');
                strPureData = strPart.Split(';');
            }
            else
            {
                strPureData = new string[0];
            }
            return strPureData;
        }
    }

    /// <summary>
    /// Keeps the state while session data is parsed: the last sent command per socket
    /// and the list entries collected for a pending "LIST" reply.
    /// </summary>
    internal class ParserContext
    {
        /// <summary>
        /// Last unanswered send item per socket id.
        /// </summary>
        private readonly Dictionary<string, LicopPlaybackItem> mSendDataDictionary = new Dictionary<string, LicopPlaybackItem>();
        /// <summary>
        /// List reply items grouped by list name.
        /// </summary>
        private readonly Dictionary<string, List<LicopPlaybackItem>> mListEntries = new Dictionary<string, List<LicopPlaybackItem>>();

        /// <summary>
        /// Reply to the pending LIST command; it receives the stitched records.
        /// </summary>
        public LCReplyData CurrentReply;
        /// <summary>
        /// Names from the list catalog reply, cleared together with the entries.
        /// </summary>
        public List<string> ListNames;
        public bool WaitForListResult;

        public Dictionary<string, List<LicopPlaybackItem>> ListEntries
        {
            get { return mListEntries; }
        }

        public ParserContext()
        {
            ListNames = new List<string>();
        }

        public void AddCommand(LicopPlaybackItem command)
        {
            // A newer send on the same socket replaces the older one.
            mSendDataDictionary[command.SocketId] = command;
        }

        /// <summary>
        /// Returns the stored send once and removes it; without one, a placeholder item built from
        /// an empty line is returned, so callers never get null.
        /// </summary>
        public LicopPlaybackItem GetLastSendCommandForSocket(string socketId)
        {
            // default
            LicopPlaybackItem ret = new LicopPlaybackItem(string.Empty);

            if (mSendDataDictionary.ContainsKey(socketId))
            {
                ret = mSendDataDictionary[socketId] ?? new LicopPlaybackItem(string.Empty);
                mSendDataDictionary.Remove(socketId);
            }
            return ret;
        }

        public void AddListEntry(string listName, LicopPlaybackItem playbackItem)
        {
            // Keeps arrival order within each list name.
            if (ListEntries.ContainsKey(listName))
            {
                ListEntries[listName].Add(playbackItem);
            }
            else
            {
                var listEntries = new List<LicopPlaybackItem>();
                listEntries.Add(playbackItem);
                ListEntries.Add(listName, listEntries);
            }
        }
    }
}
