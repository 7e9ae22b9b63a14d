/*
 * Collects diagnostic text from the modules of an LC instrument through its device driver.
 * GetDiagBufferInfos lists the diagnostic and list buffers each module offers, and
 * GetBuffersFromModules reads them in parallel and joins their text. GetFirmwareDebugInformation
 * runs trace functions and extra commands for each module and gathers one text per module
 * identifier. Trace functions go through CallTraceFunction, which sends on the module's TR channel
 * and blocks until Instrument_OnData sees the closing success line. CallTraceFunction and
 * Instrument_OnData share per-module reply state in mTraceCommandReplies, and the Progress event
 * reports buffer reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    /// <summary>
    /// Trace output only reaches CallTraceFunction through the DataReceived handler that the
    /// constructor attaches, so an instrument without a device driver at construction gets no trace
    /// replies.
    /// </summary>
    public class DiagBuffers
    {
        /// <summary>
        /// Its DeviceDriver sends every command, and its Modules are what the collection methods
        /// iterate.
        /// </summary>
        private ICL_Instrument instrument;

        /// <summary>
        /// Bit values that select built-in trace functions; each TraceFunctionItem carries one
        /// alias and the switch in GetFirmwareDebugInformation matches them one at a time, so a
        /// combined value matches no case and runs nothing.
        /// </summary>
        public enum TraceFunctionAlias
        {
            LanStatus = 0x1,
            LastPanic = 0x2,
            ModuleInformation = 0x4,
            OSTrace = 0x8,
            OSTraceOther = 0x10,
            OSDiagFile = 0x20,
            AssertionList = 0x40,
            RAMLog = 0x80,
            Volumes = 0x100
        }
        /// <summary>
        /// Flags tested with bitwise AND against the module's active system: Resident matches a
        /// module with IsResidentSystemActive, Main one with IsMainSystemActive, and Default
        /// accepts both.
        /// </summary>
        public enum FirmwareMode
        {
            Resident = 0x1,
            Main = 0x2,
            Default = Resident | Main
        }
        /// <summary>
        /// Values meant as the first parameter of an OSTrace or OSTraceOther item; they become the
        /// session argument through Convert.ToInt32, and the negative ones are raised to 0 on
        /// firmware below revision 7.30.
        /// </summary>
        public enum OSTraceSessionKind
        {
            SessionBeforeLastPanic = -2,
            SessionOfLastPanic = -1,
            LastSession = 0,
            CurrentSystem = 1
        }

        /// <summary>
        /// Payload of the Progress event; Progress counts buffers handled out of ProgressMax, and
        /// ErrorMessage holds exception text in the Error state and is empty in every other state.
        /// </summary>
        public class ProgressEventArgs : EventArgs
        {
            public enum StateType { ReadBuffers, Error, Finished, Aborted }

            public int Progress { get; private set; }
            public int ProgressMax { get; private set; }
            public StateType State { get; private set; }
            public string ErrorMessage { get; private set; }

            public ProgressEventArgs(int progress, int progressMax, StateType state, string errorMessage)
            {
                Progress = progress;
                ProgressMax = progressMax;
                State = state;
                ErrorMessage = errorMessage;
            }
        }

        /// <summary>
        /// One requested trace function; Parameters is only read by the OSTrace and OSTraceOther
        /// cases, where element 0 is the session filter.
        /// </summary>
        public class TraceFunctionItem
        {
            public TraceFunctionAlias Alias { get; set; }
            public List<object> Parameters { get; set; }

            public TraceFunctionItem(TraceFunctionAlias alias, params object[] parameters)
            {
                this.Alias = alias;
                Parameters = new List<object>();
                // A null params array leaves Parameters empty, which the OSTrace cases treat as
                // session 0.
                if (parameters != null) Parameters.AddRange(parameters);
            }
        }

        /// <summary>
        /// Bundles the arguments of GetFirmwareDebugInformation; IsValidModule, when set, excludes
        /// every module for which it returns false.
        /// </summary>
        public class DebugInformationConfiguration
        {
            public FirmwareMode FirmwareMode { get; set; } = FirmwareMode.Default;
            public List<TraceFunctionItem> TraceFunctionItems { get; set; } = new List<TraceFunctionItem>();
            public List<TraceCommand> AdditionalCommands = new List<TraceCommand>();
            public Predicate<LC1100Module> IsValidModule;
        }

        /// <summary>
        /// An extra command run after the trace functions; CU picks the route (TR sends Command as
        /// a trace function with TimeoutMS, IN sends it as a plain query), and FirmwareMode and
        /// IsValidModule filter the modules it applies to.
        /// </summary>
        public class TraceCommand
        {
            public string Title { get; set; }
            public string Command { get; set; }
            public string CU { get; set; }
            public int TimeoutMS { get; set; }
            public FirmwareMode FirmwareMode { get; set; }
            public Predicate<LC1100Module> IsValidModule { get; set; }

            public TraceCommand(string title, string command, string cu, FirmwareMode firmwareMode, int timeoutMS, Predicate<LC1100Module> isValidModule)
            {
                this.Title = title;
                this.Command = command;
                this.CU = cu;
                this.TimeoutMS = timeoutMS;
                this.FirmwareMode = firmwareMode;
                this.IsValidModule = isValidModule;
            }
        }

        /// <summary>
        /// Per-module reply state shared by CallTraceFunction and Instrument_OnData: Reply collects
        /// trace output, IsExecuting says whether incoming chunks belong to the running command,
        /// and ResetEvent is set when the success line arrives.
        /// </summary>
        private class TraceCommandInfo {
            /// <summary>
            /// Held reset while a trace call on this module is in progress, so another caller
            /// blocks in WaitUntilFinished.
            /// </summary>
            private ManualResetEvent waitForFinished;
            private bool isInUse;

            public int ModuleID { get; private set; }
            public ManualResetEvent ResetEvent { get; private set; }
            public string Reply { get; set; }
            public bool IsExecuting { get; set; }
            public bool IsInUse {
                get {
                    return isInUse;
                }
                // Only a change of value touches the event: true resets it to block other callers,
                // false sets it to release them.
                set {
                    if (isInUse == value) return;
                    isInUse = value;
                    if (value)
                        waitForFinished.Reset();
                    else 
                        waitForFinished.Set();
                }
            }

            public TraceCommandInfo(int id, bool initialResetEventState, bool isInUse) {
                waitForFinished = new ManualResetEvent(true);
                this.ModuleID = id;
                this.Reply = string.Empty;
                this.IsExecuting = false;
                // The field starts false so the property assignment below sees a change and resets
                // waitForFinished when the entry is created in use.
                this.isInUse = false;
                this.IsInUse = isInUse;
                this.ResetEvent = new ManualResetEvent(initialResetEventState);
                this.ResetEvent = new ManualResetEvent(true);
            }

            /// <summary>
            /// Waits with no timeout until the current holder sets IsInUse to false.
            /// </summary>
            public void WaitUntilFinished() {
                waitForFinished.WaitOne();
            }
        }

        /// <summary>
        /// Keyed by ModuleID, one entry per module that has run a trace function; no code here
        /// removes entries.
        /// </summary>
        private Dictionary<int, TraceCommandInfo> mTraceCommandReplies;

        /// <summary>
        /// Also raised inside the work items handed to ParallelRunner, not only from the calling
        /// thread.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        public DiagBuffers(ICL_Instrument instrument)
        {
            this.instrument = instrument;
            mTraceCommandReplies = new Dictionary<int, TraceCommandInfo>();
            // Instrument_OnData must be attached before any trace call, because it is the only
            // path by which trace output comes back.
            if (this.instrument != null && this.instrument.DeviceDriver != null)
            {
                this.instrument.DeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(Instrument_OnData);
            }
        }

        // get LS and optional lists
        public List<DiagBufferInfo> GetDiagBufferInfos()
        {
            // Builds one DiagBufferInfo per buffer each module offers, without reading contents:
            // modules with the DI CU add each value of their LS record, and modules with LI add
            // HOME, SYS and TT, plus LICENSES, COSY:* and one COSY:n entry per positive index when
            // they also have RAWD.
            List<DiagBufferInfo> diagBufferInfos = new List<DiagBufferInfo>();
            // Returns an empty list instead of throwing when there is no instrument or driver.
            if (instrument?.DeviceDriver == null) return diagBufferInfos;
            foreach (LC1100Module module in instrument.DeviceDriver.Modules)
            {
                // fixed diag list
                if (module.HasCU("DI"))
                {
                    // Each value of the LS record is one buffer descriptor, parsed by
                    // CreateDiagBufferInfo.
                    LCReplyData replyCode = instrument.DeviceDriver.Send(module, "DIAG:LIST \"LS\"");
                    if (replyCode.IsAcceptedCommand && replyCode.AdditionalLabDeviceData != null)
                    {
                        LCDiagData diagData = replyCode.AdditionalLabDeviceData as LCDiagData;
                        if (diagData != null && diagData.Data != null)
                        {
                            foreach (LCDiagDataRecord data in diagData.Data)
                            {
                                if (data.Item == "LS")
                                {
                                    foreach (string split in data.Values)
                                    {
                                        diagBufferInfos.Add(CreateDiagBufferInfo(split, module, false));
                                    }
                                }
                            }
                        }
                    }
                }

                // optional list
                if (module.HasCU("LI"))
                {
                    // Optional-list entries are flagged so UpdateDiagData later reads them with
                    // LIST instead of DIAG:LIST.
                    diagBufferInfos.Add(CreateDiagBufferInfo("HOME", module, true));
                    diagBufferInfos.Add(CreateDiagBufferInfo("SYS", module, true));
                    diagBufferInfos.Add(CreateDiagBufferInfo("TT", module, true));
                    if (module.HasCU("RAWD"))
                    {
                        diagBufferInfos.Add(CreateDiagBufferInfo("LICENSES", module, true));
                        diagBufferInfos.Add(CreateDiagBufferInfo("COSY:*", module, true));

                        // The COSY:* record in the reply lists the available COSY indices.
                        LCReplyData replyCode = instrument.DeviceDriver.Send(module, "LIST \"COSY:*\"");
                        if (replyCode.IsAcceptedCommand && replyCode.AdditionalLabDeviceData != null && replyCode.AdditionalLabDeviceData is LCListData)
                        {
                            LCListData listData = (LCListData)replyCode.AdditionalLabDeviceData;
                            if (listData.Data != null)
                            {
                                foreach (LCListDataRecord data in listData.Data)
                                {
                                    if (data.Item == "COSY:*")
                                    {
                                        foreach (string split in data.Values)
                                        {
                                            int cosy = 0;
                                            // Values that aren't integers, and 0 or negatives, add
                                            // no entry; for example the values 0, 1 and 2 add
                                            // COSY:1 and COSY:2.
                                            if (int.TryParse(split, out cosy))
                                            {
                                                if (cosy > 0)
                                                    diagBufferInfos.Add(CreateDiagBufferInfo("COSY:" + split, module, true));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return diagBufferInfos;
        }

        /// <summary>
        /// Same as the overload below with no token; that overload then makes its own token, which
        /// nothing outside can cancel.
        /// </summary>
        public string GetBuffersFromModules(List<DiagBufferInfo> diagBufferInfos)
        {
            return GetBuffersFromModules(diagBufferInfos, null);
        }

        /// <summary>
        /// Reads the contents of the given buffers in two parallel passes and returns their
        /// ToString texts joined. On abort or error it raises Aborted or Error and returns empty
        /// text; a null or empty list raises Finished at 100 of 100 and returns empty text.
        /// </summary>
        public string GetBuffersFromModules(List<DiagBufferInfo> diagBufferInfos, ICLCancellationToken cancellationToken)
        {
            if (diagBufferInfos == null || diagBufferInfos.Count == 0)
            {
                RaiseProgressEvent(100, 100, ProgressEventArgs.StateType.Finished, string.Empty);
                return string.Empty;
            }
            if (cancellationToken == null)
            {
                // A private token keeps the later IsCancellationRequested checks and StartRun2
                // calls working on a non-null object.
                cancellationToken = new ICLCancellationToken();
            }

            // One progress step per buffer.
            int progressMax = diagBufferInfos.Count;
            RaiseProgressEvent(0, progressMax, ProgressEventArgs.StateType.ReadBuffers, string.Empty);
            ParallelRunner parallelRunner = new ParallelRunner();

            // First pass: entries named IINS are read now and every other entry has DiagData and
            // ListData cleared, before the second pass reads each entry whose DiagDataAvailable
            // and ListDataAvailable are both false.
            foreach(DiagBufferInfo bufferInfo in diagBufferInfos)
            {
                parallelRunner.AddWork(new ParallelRunner.ParallelAction(
                    (token, variable) => {
                        // string.Equals here is ordinal and case-sensitive, so only exactly IINS
                        // matches.
                        if (bufferInfo.NameShort.Equals("IINS"))
                        {
                            UpdateDiagData(bufferInfo, cancellationToken);
                        }
                        else {
                            bufferInfo.DiagData = null;
                            bufferInfo.ListData = null;
                        }
                        return null;
                    }), null);
            }
            try
            {
                // A false result is treated as an abort, and the second pass is then never
                // started.
                bool result = parallelRunner.StartRun2(cancellationToken);
                if (!result)
                {
                    RaiseProgressEvent(0, progressMax, ProgressEventArgs.StateType.Aborted, string.Empty);
                    return string.Empty;
                }
            } catch (Exception ex)
            {
                RaiseProgressEvent(0, progressMax, ProgressEventArgs.StateType.Error, ex.ToString());
                return string.Empty;
            }

            // Removes the first pass's work before the second pass is queued on the same runner.
            parallelRunner.Clear();
            int count = 0;
            foreach(DiagBufferInfo bufferInfo in diagBufferInfos)
            {
                parallelRunner.AddWork(new ParallelRunner.ParallelAction(
                        (token, variable) => {
                            try
                            {
                                // count is captured by every work item of this pass and
                                // incremented as each starts, so each report carries the number of
                                // items begun so far, up to progressMax.
                                count++;
                                if (!bufferInfo.DiagDataAvailable && !bufferInfo.ListDataAvailable)
                                    UpdateDiagData(bufferInfo, cancellationToken);
                            }
                            catch (Exception e)
                            {
                                // A failure in one buffer is reported without stopping the other
                                // items, and the finally block still reports ReadBuffers
                                // afterwards.
                                RaiseProgressEvent(count, progressMax, ProgressEventArgs.StateType.Error, e.ToString());
                            }
                            finally
                            {
                                RaiseProgressEvent(count, progressMax, ProgressEventArgs.StateType.ReadBuffers, string.Empty);
                            }
                            return null;
                        }), null);
            }
            try
            {
                bool result = parallelRunner.StartRun2(cancellationToken);
                if (!result)
                {
                    RaiseProgressEvent(0, progressMax, ProgressEventArgs.StateType.Aborted, string.Empty);
                    return string.Empty;
                }
            } catch (Exception ex)
            {
                RaiseProgressEvent(0, progressMax, ProgressEventArgs.StateType.Error, ex.ToString());
                return string.Empty;
            }

            // Texts are joined in the order of the input list, not in the order the reads
            // finished.
            StringBuilder sb = new StringBuilder();
            foreach (DiagBufferInfo buffer in diagBufferInfos)
            {
                sb.Append(buffer.ToString());
            }

            string buffersText = sb.ToString();
            RaiseProgressEvent(progressMax, progressMax, ProgressEventArgs.StateType.Finished, string.Empty);
            return buffersText;
        }

        /// <summary>
        /// Same as the overload below with residentModulesOnly false.
        /// </summary>
        public Dictionary<string, string> GetPanicHistoryFromModules()
        {
            return GetPanicHistoryFromModules(false);
        }

        /// <summary>
        /// Runs LastPanic one module after another, only on modules that have the TR CU and no
        /// active resident system, and returns the formatted text per ModuleUniqueIdentifier; a
        /// module whose output is empty gets no entry.
        /// </summary>
        public Dictionary<string, string> GetPanicHistoryFromModules(bool residentModulesOnly)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (LC1100Module module in instrument.DeviceDriver.Modules)
            {
                if (residentModulesOnly && !module.IsResidentSystemActive) continue;

                if (!module.HasCU("TR"))
                    continue;
                // Do not call LastPanic on module in boot mode
                if (module.IsResidentSystemActive) continue;
                
                // Waits up to 10 seconds per module for the trace output.
                string lastPanicMessage = CallTraceFunction(module, 10000, "call LastPanic()");
                if (!String.IsNullOrEmpty(lastPanicMessage))
                {
                    string str = Environment.NewLine + Environment.NewLine;
                    str += "===============================================================================" + Environment.NewLine;
                    str += "Panic History" + Environment.NewLine;
                    str += "Module:" + module.ToString() + Environment.NewLine;
                    // Splitting on the newline alone keeps any carriage return at line ends, and
                    // empty lines are dropped.
                    string[] strArray = lastPanicMessage.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
                    if (strArray != null)
                    {
                        foreach (string splitString in strArray)
                        {
                            // Echo lines starting with COMMAND are dropped and a success line is
                            // replaced by fixed text on any line, unlike GetTraceFunctionOutput,
                            // which does so only on the last line.
                            if (!splitString.ToUpper().StartsWith("COMMAND"))
                            {
                                if (splitString.ToLower().StartsWith("successfully executed '"))
                                {
                                    str += "Successfully executed trace command" + Environment.NewLine;
                                }
                                else
                                {
                                    str = str + splitString + Environment.NewLine;
                                }
                            }
                        }
                    }
                    // Add throws if two modules share an identifier.
                    dictionary.Add(module.ModuleUniqueIdentifier, str);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Builds one text per module with a header, the identifier and the manufacturing date,
        /// read with MFGD? and converted from seconds by ConvertModuleTimeToDateTime; a reply that
        /// isn't a number gives that method's fixed fallback date.
        /// </summary>
        public Dictionary<string, string> GetModuleInformations(string headerTitle)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (LC1100Module module in instrument.DeviceDriver.Modules)
            {
                string str = CreateFunctionHeader(headerTitle, module);
                str = (str + "==============================================" + Environment.NewLine + "Identifier: " + module.ModuleUniqueIdentifier + Environment.NewLine);
                string mfgd = instrument.DeviceDriver.Send(module, "MFGD?").Reply;
                DateTime dt = ConvertModuleTimeToDateTime(mfgd);
                dt = dt.ToUniversalTime();
                string key = "Mfg. Date (UTC): ";
                DateTime dateTime = dt;
                // ToString formats the date with the current culture.
                str = str + (key + dateTime.ToString() + Environment.NewLine);
                // The indexer keeps the last module's text when identifiers repeat, where Add
                // would throw.
                dictionary[module.ModuleUniqueIdentifier] = str;
            }
            return dictionary;
        }

        /// <summary>
        /// Unpacks the configuration into the overload below; configuration must not be null.
        /// </summary>
        public Dictionary<string, string> GetFirmwareDebugInformation(DebugInformationConfiguration configuration, ICLCancellationToken cancellationToken)
        {
            return GetFirmwareDebugInformation(configuration.FirmwareMode, configuration.TraceFunctionItems, configuration.AdditionalCommands, cancellationToken, configuration.IsValidModule);
        }
        
        /// <summary>
        /// Runs, for each module accepted by isValidModule, the selected trace functions and then
        /// the additional commands, each module as one ParallelRunner work item, and returns the
        /// combined text per ModuleUniqueIdentifier. A module whose text is empty after trimming
        /// gets no entry. A false result from StartRun2 returns what was gathered so far; an
        /// exception from it returns an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetFirmwareDebugInformation(FirmwareMode firmwareMode, List<TraceFunctionItem> items, List<TraceCommand> additionalCommands, ICLCancellationToken cancellationToken, Predicate<LC1100Module> isValidModule)
        {
            if (cancellationToken == null)
            {
                cancellationToken = new ICLCancellationToken();
            }

            if (items == null)
            {
                // A null list still lets the additional commands run.
                items = new List<TraceFunctionItem>();
            }

            ParallelRunner parallelRunner = new ParallelRunner();
            Dictionary<string, string> messages = new Dictionary<string, string>();
            foreach (LC1100Module module in instrument.DeviceDriver.Modules)
            {
                if (isValidModule != null && !isValidModule(module)) continue;

                parallelRunner.AddWork(new ParallelRunner.ParallelAction(
                    (token, variable) => {
                        string result = string.Empty;
                        try
                        {
                            // Trace functions run only if firmwareMode allows the module's active
                            // system; for example Main alone skips a module whose resident system
                            // is active, though its additional commands can still run under their
                            // own FirmwareMode.
                            if ((module.IsResidentSystemActive && (firmwareMode & FirmwareMode.Resident) > 0) ||
                                (module.IsMainSystemActive && (firmwareMode & FirmwareMode.Main) > 0))
                            {
                                // Shared by both OS trace cases; each sets it from its own item
                                // before use.
                                int sessionFilter = 0;
                                foreach (TraceFunctionItem item in items)
                                {
                                    // Cancellation is checked between items, not during a running
                                    // trace call.
                                    if (cancellationToken.IsCancellationRequested) break;
                                    switch (item.Alias)
                                    {
                                        case TraceFunctionAlias.ModuleInformation:
                                            result += CreateFunctionHeader("Module Information", module);
                                            result = result + "==============================================" + Environment.NewLine;
                                            result = result + "TYPE: " + instrument.DeviceDriver.Send(module, "TYPE?").Reply + Environment.NewLine;
                                            result = result + "VER:  " + instrument.DeviceDriver.Send(module, "VER?").Reply + Environment.NewLine;
                                            result = result + "AREV: " + instrument.DeviceDriver.Send(module, "AREV?").Reply + Environment.NewLine;
                                            result = result + "ABLD: " + instrument.DeviceDriver.Send(module, "ABLD?").Reply + Environment.NewLine;
                                            result = result + "DATE: " + instrument.DeviceDriver.Send(module, "DATE?").Reply + Environment.NewLine;
                                            result += Environment.NewLine;
                                            break;
                                        case TraceFunctionAlias.LastPanic:
                                            result += GetTraceFunctionOutput("Panic History", module, 10000, "call LastPanic()");
                                            break;
                                        case TraceFunctionAlias.OSTrace:
                                            // Parameters[0] may be an int or an
                                            // OSTraceSessionKind, since Convert.ToInt32 accepts
                                            // either, and no parameter means session 0.
                                            sessionFilter = (item.Parameters.Count > 0) ? Convert.ToInt32(item.Parameters[0]) : 0;
                                            if (!module.IsFWRevisionAtLeast(7, 30))
                                            {
                                                sessionFilter = Math.Max(0, sessionFilter); // params -1 and -2 are not supported on older firmware
                                            }
                                            // Allows up to 180 seconds. Example:
                                            // SessionOfLastPanic on firmware 7.30 or later sends
                                            // call OS_GetOSTrace(-1); on older firmware it is
                                            // raised to 0 and sends call OS_GetOSTrace(0).
                                            result += GetTraceFunctionOutput(string.Format("OS Trace ({0})", sessionFilter), module, 180000, string.Format("call OS_GetOSTrace({0})", sessionFilter));
                                            break;
                                        case TraceFunctionAlias.OSTraceOther:
                                            sessionFilter = (item.Parameters.Count > 0) ? Convert.ToInt32(item.Parameters[0]) : 0;
                                            if (!module.IsFWRevisionAtLeast(7, 30))
                                            {
                                                sessionFilter = Math.Max(0, sessionFilter); // params -1 and -2 are not supported on older firmware
                                            }
                                            result += GetTraceFunctionOutput(string.Format("OS Trace Others ({0})", sessionFilter), module, 180000, string.Format("call OS_GetOSTraceOthers({0})", sessionFilter));
                                            break;
                                        case TraceFunctionAlias.LanStatus:
                                            result += GetTraceFunctionOutput("LAN Status", module, 20000, "call OS_ShellCmd(\"/\")");
                                            break;
                                        case TraceFunctionAlias.AssertionList:
                                            result += GetTraceFunctionOutput("Assertion List", module, 20000, "call OS_ShellCmd(\"cat /ffx/System/AssertionList.txt\")");
                                            break;
                                        case TraceFunctionAlias.RAMLog:
                                            result += GetTraceFunctionOutput("RAM Log", module, 20000, "call Ramlog()");
                                            break;
                                        case TraceFunctionAlias.Volumes:
                                            result += GetTraceFunctionOutput("Volumes", module, 20000, "call OS_ShellCmd(\"vols\")");
                                            break;
                                        case TraceFunctionAlias.OSDiagFile:
                                            // Runs only on a module whose main system is active,
                                            // even when firmwareMode also allows resident.
                                            if (module.IsMainSystemActive)
                                            {
                                                // Allows up to 300 seconds and keeps none of this
                                                // call's output; the next call prints
                                                // /ram/reslog.osDiag.txt with cat, and the one after
                                                // removes that file.
                                                GetTraceFunctionOutput("Parse DIAG File", module, 300000, "call OS_ShellCmd(\"bcmd 0 8000 ''parse DIAG:~FILE '*',3,'reslog.osDiag.txt',1''\")");
                                                result += GetTraceFunctionOutput("List osDiag.txt File", module, 20000, "call OS_ShellCmd(\"cat /ram/reslog.osDiag.txt\")");
                                                result += GetTraceFunctionOutput("Delete osDiag.txt File", module, 20000, "call OS_ShellCmd(\"rm /ram/reslog.osDiag.txt\")");
                                            }
                                            break;
                                    }
                                }
                            }

                            // Skipped once cancellation is requested; each command is then
                            // filtered on its own, independent of the firmwareMode check above.
                            if (!cancellationToken.IsCancellationRequested && additionalCommands != null)
                            {
                                foreach (TraceCommand info in additionalCommands)
                                {
                                    if (info.IsValidModule != null && !info.IsValidModule(module)) continue;
                                    // Skips the command unless the module's active system matches
                                    // one of the command's FirmwareMode bits; a FirmwareMode of 0
                                    // matches nothing.
                                    if ((!module.IsResidentSystemActive || (info.FirmwareMode & FirmwareMode.Resident) <= 0) &&
                                        (!module.IsMainSystemActive || (info.FirmwareMode & FirmwareMode.Main) <= 0))
                                    {
                                        continue;
                                    }
                                    // The CU comparison ignores case, and a command with any CU
                                    // other than TR or IN is skipped.
                                    switch (info.CU.ToUpper())
                                    {
                                        case "TR":
                                            result += GetTraceFunctionOutput(info.Title, module, info.TimeoutMS, info.Command);
                                            continue;
                                        case "IN":
                                            result += CreateFunctionHeader(info.Title, module);
                                            result = result + "==============================================" + Environment.NewLine;
                                            result = result + instrument.DeviceDriver.Send(module, info.Command).Reply + Environment.NewLine;
                                            result += Environment.NewLine;
                                            continue;
                                        default:
                                            continue;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // An exception ends this module's work but keeps the text gathered so
                            // far, followed by the exception.
                            result += Environment.NewLine + e.ToString();
                        }
                        // Removes trailing CR and LF characters, so text made only of line breaks
                        // becomes empty and is not stored.
                        result = result.TrimEnd(Environment.NewLine.ToCharArray());
                        if (!string.IsNullOrEmpty(result))
                        {
                            // Work items can run at the same time, so additions to messages go
                            // through this lock.
                            lock (messages)
                            {
                                try
                                {
                                    // A duplicate identifier makes Add throw, and the empty catch
                                    // drops that module's text.
                                    messages.Add(module.ModuleUniqueIdentifier, result);
                                }
                                catch { }
                            }
                        }
                        return null;
                    }), null);
            }
            try
            {
                bool result = parallelRunner.StartRun2(cancellationToken, 1);
                if (!result)
                {
                    return messages;
                }
            }
            catch (Exception)
            {
                return new Dictionary<string, string>();
            }
            return messages;
        }

        /// <summary>
        /// Calls a trace function and returns its output under a header, or empty text when the
        /// module is null, lacks the TR CU or the call returned nothing. Timeouts and send failures
        /// come back from CallTraceFunction as message text, so they still appear under the header.
        /// </summary>
        public string GetTraceFunctionOutput(string title, LC1100Module module, int timeout, string function)
        {
            if (module == null || !module.HasCU("TR"))
            {
                return string.Empty;
            }
            string result = CreateFunctionHeader(title, module);
            result = result + "==============================================" + Environment.NewLine;
            try
            {
                string message = CallTraceFunction(module, timeout, function);
                // Both forms of the function text are masked; for call Ramlog() both call Ramlog()
                // and Ramlog() become trace command.
                string functionWithoutCall = function.Replace("call ", string.Empty);

                if (!string.IsNullOrEmpty(message))
                {
                    string[] strArray = message.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
                    if (strArray != null)
                    {
                        int lineNumber = 0;
                        foreach (string splitString in strArray)
                        {
                            lineNumber++;
                            if (!splitString.ToUpper().StartsWith("COMMAND"))
                            {
                                // Only a success line that is the last non-empty line is replaced,
                                // and it gets no line break; earlier success lines are kept with
                                // masking.
                                if ((lineNumber == strArray.Length) && splitString.ToLower().StartsWith("successfully executed '"))
                                {
                                    result = result + "Successfully executed trace command";
                                }
                                else
                                {
                                    result = result + splitString.Replace(function, "trace command").Replace(functionWithoutCall, "trace command") + Environment.NewLine;
                                }
                            }
                        }
                    }
                    return (result + Environment.NewLine);
                }
            }
            catch (Exception err)
            {
                // An exception returns the header plus exception text instead of empty text.
                result = result + Environment.NewLine + err.ToString();
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Parses the module's seconds count; text that isn't a long gives a fixed fallback date
        /// instead of throwing.
        /// </summary>
        public DateTime ConvertModuleTimeToDateTime(string secondsSince1970)
        {
            DateTime time;
            long result = 0;
            if (long.TryParse(secondsSince1970, out result))
            {
                time = this.ConvertModuleTimeToDateTime(result);
            }
            else
            {
                time = new DateTime(0x7b1, 12, 0x1f);
            }
            return time;
        }

        /// <summary>
        /// Adds the seconds to a fixed base date; negative values give earlier dates, and a result
        /// outside DateTime's range throws ArgumentOutOfRangeException.
        /// </summary>
        public DateTime ConvertModuleTimeToDateTime(long secondsSince1970)
        {
            return new DateTime(0x7b2, 1, 1).AddSeconds(secondsSince1970);
        }

        /// <summary>
        /// Header shared by every output block: two line breaks, a rule, the title and the module's
        /// ToString text.
        /// </summary>
        private string CreateFunctionHeader(string title, LC1100Module module)
        {
            return (Environment.NewLine + Environment.NewLine + "===============================================================================" + Environment.NewLine + title + Environment.NewLine + "Module:" + module.ToString() + Environment.NewLine);
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void RaiseProgressEvent(int progress, int progressMax, ProgressEventArgs.StateType state, string errorMessage)
        {
            Progress?.Invoke(this, new ProgressEventArgs(progress, progressMax, state, errorMessage));
        }

        /// <summary>
        /// Parses a descriptor whose first comma field is the short name and whose third, when
        /// there are exactly three fields, is the line limit; for example A,1,500 gives NameShort A
        /// and MaxLines 500, while HOME leaves MaxLines unset. NameLong comes from the instrument's
        /// English description lookup, using the list-buffer table for optional lists.
        /// </summary>
        private DiagBufferInfo CreateDiagBufferInfo(string strBufferInfo, LC1100Module module, bool isOptionalList)
        {
            DiagBufferInfo bufferInfo = new DiagBufferInfo();
            bufferInfo.IsOptionalList = isOptionalList;
            bufferInfo.Instrument = instrument;
            bufferInfo.Module = module;
            string[] split = strBufferInfo.Split(new char[]{','});
            bufferInfo.NameShort = split[0];
            if (split.Length == 3)
            {
                // Convert.ToInt32 throws when the third field isn't an integer.
                bufferInfo.MaxLines = Convert.ToInt32(split[2]);
            }
            bufferInfo.NameLong = instrument.LookupDescriptionEnglish(bufferInfo.IsOptionalList ? IxteVexDevDrv.LookupTypes.ListBuffers : IxteVexDevDrv.LookupTypes.DiagBuffers, bufferInfo.NameShort, module.ModuleType);
            return bufferInfo;
        }

        /// <summary>
        /// Reads one buffer into DiagData (DIAG:LIST) or ListData (LIST), keeping only the first
        /// record of the reply. Both are cleared first, so a rejected or empty reply leaves the
        /// buffer without data; a pending cancellation returns before anything is cleared.
        /// </summary>
        private void UpdateDiagData(DiagBufferInfo bufferInfo, ICLCancellationToken cancellationToken)
        {
            if (cancellationToken != null && cancellationToken.IsCancellationRequested)
            {
                return;
            }

            bufferInfo.DiagData = null;
            bufferInfo.ListData = null;
            if (bufferInfo.IsOptionalList)
            {
                if (bufferInfo.Module.HasCU("LI") && bufferInfo.NameShort.Length > 0)
                {
                    LCReplyData replyCode = instrument.DeviceDriver.Send(bufferInfo.Module, "LIST \"" + bufferInfo.NameShort + "\"");
                    if (replyCode.IsAcceptedCommand && replyCode.AdditionalLabDeviceData != null)
                    {
                        LCListData listData = replyCode.AdditionalLabDeviceData as LCListData;
                        if (listData != null && listData.Data != null && listData.Data.Count > 0)
                        {
                            bufferInfo.ListData = listData.Data[0];
                        }
                    }
                }
            }
            else
            {
                if (bufferInfo.Module.HasCU("DI") && bufferInfo.NameShort.Length > 0)
                {
                    LCReplyData replyCode = instrument.DeviceDriver.Send(bufferInfo.Module, "DIAG:LIST \"" + bufferInfo.NameShort + "\"");
                    if (replyCode.IsAcceptedCommand && replyCode.AdditionalLabDeviceData != null)
                    {
                        LCDiagData diagData = replyCode.AdditionalLabDeviceData as LCDiagData;
                        if (diagData != null && diagData.Data != null && diagData.Data.Count > 0)
                        {
                            bufferInfo.DiagData = diagData.Data[0];
                            // Only diagnostic buffers get time columns detected; list buffers
                            // don't.
                            CheckOnDateTimeColumns(bufferInfo, cancellationToken);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Guesses which comma-separated columns hold timestamps from the first three value rows.
        /// Column j (1-based) stays as +j only if every integer seen in it is above 100000000; any
        /// smaller integer records -j and drops +j, and fields that aren't integers are ignored.
        /// DateTimeColumns gets the list, negatives included, only if some entry is positive;
        /// cancellation returns with it left null.
        /// </summary>
        private void CheckOnDateTimeColumns(DiagBufferInfo bufferInfo, ICLCancellationToken cancellationToken)
        {
            bufferInfo.DateTimeColumns = null;
            List<int> columnIndex = new List<int>();
            for (int i = 0; (i < 3) && (i < bufferInfo.DiagData.Values.Count); i++)
            {
                if (cancellationToken != null && cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                string[] split = bufferInfo.DiagData.Values[i].Split(new char[]{','});
                for (int j = 1; j <= split.Length; j++)
                {
                    if (cancellationToken != null && cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    int value = 0;
                    if (int.TryParse(split[j - 1], out value))
                    {
                        if (value > 100000000)
                        {
                            // Once -j is recorded the column can't become positive again. Example:
                            // rows 5,1700000000 and 7,1700000100 give DateTimeColumns [-1, 2]; a
                            // later row with 3 in column 2 would turn that into [-1, -2].
                            if (!columnIndex.Contains(j) && !columnIndex.Contains(-j))
                            {
                                columnIndex.Add(j);
                            }
                        }
                        else
                        {
                            if (!columnIndex.Contains(-j))
                            {
                                columnIndex.Add(-j);
                            }
                            if (columnIndex.Contains(j))
                            {
                                columnIndex.Remove(j);
                            }
                        }
                    }
                }
            }
            if (columnIndex.Count > 0)
            {
                bool found = false;
                foreach (int i in columnIndex)
                {
                    if (i > 0)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    bufferInfo.DateTimeColumns = columnIndex;
                }
            }
        }

        /// <summary>
        /// Runs one trace function on the module's TR channel and returns the collected output, or
        /// error text on rejection, timeout, channel failure or exception. Calls for the same
        /// module wait on the entry's in-use event first, and a timeout of 0 waits without limit.
        /// </summary>
        private string CallTraceFunction(LC1100Module module, int timeout, string function)
        {
            string message = string.Empty;
            try
            {
                TraceCommandInfo traceCommandInfo;
                if (DictionaryGetValue(mTraceCommandReplies, module.ModuleID, out traceCommandInfo))
                {
                    // Waits for an earlier call on this module to release the entry, then claims
                    // it.
                    traceCommandInfo.WaitUntilFinished();
                    traceCommandInfo.IsInUse = true;
                }
                else
                {
                    // A new entry is created already in use.
                    traceCommandInfo = new TraceCommandInfo(module.ModuleID, false, true);
                    mTraceCommandReplies.Add(module.ModuleID, traceCommandInfo);
                }

                if (instrument.DeviceDriver.OpenChannel(module, "TR"))
                {
                    LCReplyData replyCode = instrument.DeviceDriver.SendEx(module, function, "TR");
                    if (replyCode.IsAcceptedCommand)
                    {
                        // Clears the signal so the wait below ends only when Instrument_OnData
                        // sees a success line.
                        traceCommandInfo.ResetEvent.Reset();
                        if ((timeout == 0) ? traceCommandInfo.ResetEvent.WaitOne() : traceCommandInfo.ResetEvent.WaitOne(timeout))
                        {
                            message = traceCommandInfo.Reply;
                            // Empties the collected output so the next call on this module starts
                            // fresh.
                            traceCommandInfo.Reply = string.Empty;
                        }
                        else
                        {
                            // Returns the timeout text instead of any partial output.
                            message = Strings.ErrTimeout;
                        }
                    }
                    else
                    {
                        message = replyCode.Reply;
                    }
                    // The channel is closed whether or not the command was accepted.
                    instrument.DeviceDriver.CloseChannel(module, "TR");
                }
                else
                {
                    message = Strings.ErrCouldNotOpenTraceCU;
                }

                // Releases the entry so a waiting call on the same module can go on.
                traceCommandInfo.IsInUse = false;

            }
            catch (Exception ex)
            {
                message = ex.ToString();
            }
            return message;
        }

        /// <summary>
        /// Looks up a module's entry, giving null and false when the module has none yet.
        /// </summary>
        private bool DictionaryGetValue(Dictionary<int, TraceCommandInfo> dictionary, int id, out TraceCommandInfo value)
        {
            if (dictionary.ContainsKey(id))
            {
                value = dictionary[id];
                return true;
            }
            else
            {
                value = null;
                return false;
            }
        }

        /// <summary>
        /// Handles every DataReceived event but uses only unparsed string data on the TR channel of
        /// a module that has an entry. A chunk starting with COMMAND marks the start of output and
        /// is stored only if it already holds the success line, which completes the reply. Later
        /// chunks are appended while IsExecuting is true, and one containing a newline followed by
        /// successfully executed ' ends the reply and sets ResetEvent.
        /// </summary>
        private void Instrument_OnData(object sender, ComponentDataEventArgs e)
        {
            LCUnparsedStringData stringData = e.Data as LCUnparsedStringData;
            if (stringData == null)
            {
                return;
            }

            TraceCommandInfo info;
            if ((stringData.ChannelName.ToUpper() == "TR") && DictionaryGetValue(mTraceCommandReplies, stringData.ModuleID, out info))
            {
                // Leading whitespace is ignored when spotting the COMMAND echo.
                if (stringData.Data.Trim().ToUpper().StartsWith("COMMAND"))
                {
                    if (stringData.Data.ToLower().Contains("\nsuccessfully executed '"))
                    {
                        info.Reply += stringData.Data;
                        info.IsExecuting = false;
                        info.ResetEvent.Set();
                        return;
                    }
                    info.IsExecuting = true;
                    return;
                }
                if (info.IsExecuting)
                {
                    info.Reply += stringData.Data;
                }
                // Output that arrives while IsExecuting is false is dropped, but it can still
                // signal completion.
                if (stringData.Data.ToLower().Contains("\nsuccessfully executed '"))
                {
                    info.IsExecuting = false;
                    info.ResetEvent.Set();
                }
            }
        }
    }
}
