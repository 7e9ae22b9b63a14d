using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    ///     This class gives access to trace functionality per LDT procedure (LDT ==> LC.Common instance).
    ///     Use the ldt.EPT extension to access the methods of this class
    /// </summary>
    public class EPTrace
    {
        /// <summary>
        ///     Default constructor.
        /// </summary>
        /// <param name="myTest">Test object, the tracer was instaciated from</param>
        public EPTrace (LCBase myTest)
        {
            // The test is used for its name, log lines, tracer, active state and step count.
            // Tracing dereferences it without a null check.
            m_test = myTest;
        }

        /// <summary>
        ///     The default level to trace
        /// </summary>
        public const EPTraceLevels DefaultEPTraceLevel = EPTraceLevels.Error | EPTraceLevels.Warning;

        /// <summary>
        ///     The level to trace
        /// </summary>
        public EPTraceLevels EPTraceLevel
        {
            get { return m_epTraceLevel; }
            internal set { m_epTraceLevel = value; }
        }

        /// <summary>
        ///     Specifies whether trace information is also written to LogLines
        /// </summary>
        public bool TraceToLogLines
        {
            get { return m_traceToLogLines; }
            internal set { m_traceToLogLines = value; }
        }

        /// <summary>
        ///     Specifies whether trace information is also written to the LC.CommonLib global tracer
        /// </summary>
        public bool TraceToTracer
        {
            get { return m_traceToTracer; }
            internal set { m_traceToTracer = value; }
        }

        /// <summary>
        ///     Specifies whether trace information is also written to the Debug Output (Trace) stream
        /// </summary>
        public bool TraceToDebugOutput
        {
            get { return m_traceToDebugOutput; }
            internal set { m_traceToDebugOutput = value; }
        }

        /// <summary>
        ///     Specifies whether trace information is also written to the specified text stream
        /// </summary>
        public bool TraceToStream
        {
            // Derived from TraceStream, so assigning null to TraceStream is the only way to turn
            // stream output off.
            get { return m_traceStream != null; }
        }

        /// <summary>
        ///     Text stream, trace information are traced to
        /// </summary>
        public StreamWriter TraceStream
        {
            get { return m_traceStream; }
            internal set { m_traceStream = value; }
        }

        /// <summary>
        ///     The string prefixed to each trace to identify the calling thread and time
        /// </summary>
        public static string TracePrefix
        {
            // The thread id is padded to three digits. For example, thread 7 at 14:03:22.5 gives
            // "007, 14:03:22.500, ".
            get { return LCBase.ThreadId.ToString("000", CultureInfo.InvariantCulture) + ", " + TimestampString + ", "; }
        }

        /// <summary>
        ///     Returns the current time as a string in the form "hh:mm:ss.fff"
        /// </summary>
        public static string TimestampString
        {
            // Uses local time in 24-hour format with invariant culture, so output does not change
            // with the machine's locale.
            get { return System.DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        ///     Returns the current time as a string in the form "Time=hh:mm:ss.fff"
        /// </summary>
        public static string TimestampStringLong
        {
            get { return "Time=" + System.DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        ///     Traces an Error message
        /// </summary>
        /// <param name="message">Message to trace</param>
        public void Error (string message)
        {
            TraceLine(message, EPTraceLevels.Error, TraceLevel.Error);
        }

        /// <summary>
        ///     Traces a Warning message
        /// </summary>
        /// <param name="message">Message to trace</param>
        public void Warning (string message)
        {
            TraceLine(message, EPTraceLevels.Warning, TraceLevel.Warning);
        }

        /// <summary>
        ///     Traces a Info message
        /// </summary>
        /// <param name="message">Message to trace</param>
        public void Info (string message)
        {
            TraceLine(message, EPTraceLevels.Info, TraceLevel.Info);
        }

        /// <summary>
        ///     Traces an arbitrary message
        /// </summary>
        /// <param name="message">Message to trace</param>
        /// <param name="epTraceLevel">level to trace</param>
        public void TraceLine (string message, EPTraceLevels epTraceLevel)
        {
            TraceLevel traceLevel;
            // Only Error and Warning get their own severity. Every other flag, including
            // combinations, is traced as Info.
            switch (epTraceLevel)
            {
                case (EPTraceLevels.Error):
                {
                    traceLevel = TraceLevel.Error;
                    break;
                }
                case (EPTraceLevels.Warning):
                {
                    traceLevel = TraceLevel.Warning;
                    break;
                }
                default:
                {
                    traceLevel = TraceLevel.Info;
                    break;
                }
            }
            TraceLine(message, epTraceLevel, traceLevel);
        }

        /// <summary>
        ///     Traces User Interactions
        /// </summary>
        /// <param name="info">Interaction details to trace</param>
        [SuppressMessage ("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public void UserInteraction (string info)
        {
            TraceLine("User Interaction: " + info, EPTraceLevels.UserInteraction);
        }

        /// <summary>
        ///     Traces Procedure or script progress
        /// </summary>
        /// <param name="value">Current progress value</param>
        /// <param name="max">Maximum progress value</param>
        public void Progress (double value, double max)
        {
            TraceLine("Progress: " + value.ToString(CultureInfo.InvariantCulture) + "/" + max.ToString(CultureInfo.InvariantCulture), EPTraceLevels.Progress);
        }

        /// <summary>
        ///     Traces a method call or a method leave
        /// </summary>
        public void Method()
        {
            Method(EPCallState.None);
        }

        /// <summary>
        ///     Traces a method call or a method leave of a specific method type
        /// </summary>
        /// <param name="epMethod">type of method to trace</param>
        public void Method (EPMethod epMethod)
        {
            Method(epMethod, EPCallState.None);
        }

        /// <summary>
        ///     Traces a method call or a method leave
        /// </summary>
        /// <param name="epCallState">Enter or Leave to use</param>
        public void Method (EPCallState epCallState)
        {
            Method(EPMethod.None, epCallState);
        }

        /// <summary>
        ///     Traces a method call or a method leave of a specific method type
        /// </summary>
        /// <param name="epMethod">type of method to trace</param>
        /// <param name="epCallState">Enter or Leave to use</param>
        public void Method (EPMethod epMethod, EPCallState epCallState)
        {
            string prefix = "";
            EPTraceLevels traceLevel;
            // Only RealTime is distinguished. Any other EPMethod value falls under the general
            // Methods flag.
            switch (epMethod)
            {
                case (EPMethod.RealTime):
                {
                    prefix += "Method(Real-Time)";
                    traceLevel = EPTraceLevels.RealTimeMethods;
                    break;
                }
                default:
                {
                    prefix += "Method";
                    traceLevel = EPTraceLevels.Methods;
                    break;
                }
            }
            Method(epCallState, prefix, traceLevel);
        }

        /// <summary>
        ///     Traces an event handler call or an event handler leave
        /// </summary>
        public void EventHandler()
        {
            EventHandler(EPEvent.None);
        }

        /// <summary>
        ///     Traces an event handler call or an event handler leave of a specific type
        /// </summary>
        /// <param name="epEventHandler">Type of event to trace</param>
        public void EventHandler (EPEvent epEventHandler)
        {
            EventHandler(epEventHandler, EPCallState.None);
        }

        /// <summary>
        ///     Traces an event handler call or an event handler leave of a specific type
        /// </summary>
        /// <param name="epEventHandler">Type of event to trace</param>
        /// <param name="epCallState">Enter or Leave to use</param>
        [SuppressMessage ("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public void EventHandler (EPEvent epEventHandler, EPCallState epCallState)
        {
            string prefix = "";
            EPTraceLevels traceLevel;
            // Values other than Automation, Procedure and RealTime fall under the general
            // EventHandlers flag.
            switch (epEventHandler)
            {
                case (EPEvent.Automation):
                {
                    prefix += "Event(Automation)";
                    traceLevel = EPTraceLevels.AutomationEventHandlers;
                    break;
                }
                case (EPEvent.Procedure):
                {
                    prefix += "Event(Procedure)";
                    traceLevel = EPTraceLevels.ProcedureEventHandlers;
                    break;
                }
                case (EPEvent.RealTime):
                {
                    prefix += "Event(Real-Time)";
                    traceLevel = EPTraceLevels.RealTimeEventHandlers;
                    break;
                }
                default:
                {
                    prefix += "Event";
                    traceLevel = EPTraceLevels.EventHandlers;
                    break;
                }
            }
            Method(epCallState, prefix, traceLevel);
        }

        /// <summary>
        ///     Traces the start or end of a procedure step
        /// </summary>
        /// <param name="index">ith procedure step</param>
        /// <param name="epCallState">Enter or Leave to use</param>
        public void ProcedureStep (int index, EPCallState epCallState)
        {
            string prefix = "";
            AddCallStateToPrefix(epCallState, ref prefix);
            // Steps are traced 1-based against the total step count. For example, index 0 of 5
            // steps prints "ProcedureStep[1/5]".
            index++;
            // Requires m_test.Procedure and its Steps to be set whenever the EPProcedureSteps flag
            // path is reached. The string is built before the flag is checked.
            TraceLine(prefix + "ProcedureStep[" + index.ToString(CultureInfo.InvariantCulture) + "/" + m_test.Procedure.Steps.Length.ToString(CultureInfo.InvariantCulture) + "]", EPTraceLevels.EPProcedureSteps);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="index"></param>
        /// <param name="indexCount"></param>
        /// <param name="epCallState"></param>
        public void ScriptItem (int index, int indexCount, EPCallState epCallState)
        {
            ScriptItem(index, indexCount, epCallState, null);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="index"></param>
        /// <param name="indexCount"></param>
        /// <param name="epCallState"></param>
        /// <param name="type"></param>
        public void ScriptItem (int index, int indexCount, EPCallState epCallState, System.Type type)
        {
            ScriptItem(index, indexCount, epCallState, type, EPTraceLevels.EPScriptItems, TraceLevel.Info);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="info"></param>
        public void ScriptItem (string info)
        {
            ScriptItem(info, EPTraceLevels.EPScriptItems, TraceLevel.Info);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="parameter"></param>
        public void ScriptItemParameters (string parameter)
        {
            TraceLine("    " + parameter, EPTraceLevels.EPScriptItemsParameters);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="parameter"></param>
        public void ScriptItemParameters (Parameter parameter)
        {
            string paramStr = (parameter != null && parameter.PositionSpecified) ? parameter.Position.ToString(CultureInfo.InvariantCulture) : "<none>";
            TraceLine("    Parameter: " + paramStr, EPTraceLevels.EPScriptItemsParameters);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="outputParameter"></param>
        public void ScriptItemParameters (ParameterOutput outputParameter)
        {
            string paramStr = (outputParameter != null && outputParameter.ID != null) ? outputParameter.ID.ToString() : "<none>";
            TraceLine("    Data ID: " + paramStr, EPTraceLevels.EPScriptItemsParameters);
        }


        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="details"></param>
        public void ScriptItemDetails (string details)
        {
            TraceLine("    " + details, EPTraceLevels.EPScriptItemsDetails);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="details"></param>
        /// <param name="level"></param>
        public void ScriptItemDetails (string details, TraceLevel level)
        {
            TraceLine("    " + details, EPTraceLevels.EPScriptItemsDetails, level);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="details"></param>
        /// <param name="level"></param>
        public void ScriptItemDetails (string details, EPTraceLevels level)
        {
            TraceLine("    " + details, level, TraceLevel.Info);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="command"></param>
        public void InstrumentCommand (string command)
        {
            TraceLine("    Command: " + command, EPTraceLevels.EPInstrumentCommands);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="reply"></param>
        public void InstrumentReply (string reply)
        {
            InstrumentReply(reply, TraceLevel.Info);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="eventNo"></param>
        public void InstrumentEvent (string eventNo)
        {
            InstrumentEvent(eventNo, TraceLevel.Info);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="message"></param>
        public void ScriptItemWarning (string message)
        {
            ScriptItem(message, EPTraceLevels.EPScriptItems, TraceLevel.Warning);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="message"></param>
        public void InstrumentReplyWarning (string message)
        {
            InstrumentReply(message, TraceLevel.Warning);
        }

        /// <summary>
        ///     Internal method, do not call this method
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public bool IsTraceLevelFlagSet (EPTraceLevels flag)
        {
            // True if any bit of flag is enabled, so passing a combined mask tests for any of its
            // bits, not all of them.
            return (m_epTraceLevel & flag) != 0;
        }

        // internal methods

        private void Method (EPCallState epCallState, string prefix, EPTraceLevels epTraceLevel)
        {
            // The flag is checked before building the StackTrace, because capturing the stack is
            // costly and must not happen when this level is disabled.
            if (IsTraceLevelFlagSet(epTraceLevel))
            {
                AddCallStateToPrefix(epCallState, ref prefix);
                StackTrace st = new StackTrace();
                MethodBase method;
                string classname;
                // skip all helper methods of the EPTrace system
                int skip = 1;
                // Walks up the stack until the first frame outside EPTrace, so the trace names the
                // traced caller, not the overloads that forwarded to it.
                while (true)
                {
                    StackFrame sf = st.GetFrame(skip++);
                    // Running off the top of the stack without a non-EPTrace frame ends the walk,
                    // and no line is written.
                    if (sf == null)
                    {
                        // this breaks infinite recursaion and continues without writing a trace line
                        return;
                    }
                    method = sf.GetMethod();
                    // Only the simple class name is compared, so any other class named EPTrace in
                    // another namespace would also be skipped.
                    classname = method.DeclaringType.Name;
                    if (classname != typeof(EPTrace).Name)
                    {
                        break;
                    }
                }
                // Goes through the TraceLine overload that does no level check, because the flag
                // was already tested above. The result looks like ">>Method: MyClass::Run".
                TraceLine(prefix + ": " + classname + "::" + method.Name);
            }
        }

        private void ScriptItem (int idx, int idxCount, EPCallState epCallState, System.Type type, EPTraceLevels epTraceLevel, TraceLevel traceLevel)
        {
            string prefix = "";
            AddCallStateToPrefix(epCallState, ref prefix);
            string typeStr = (type == null) ? "" : " " + type.Name;
            // Shown 1-based. For example, idx 2 with idxCount 4 gives "ScriptItem[3/4]".
            idx++;
            TraceLine("  " + prefix + "ScriptItem[" + idx.ToString(CultureInfo.InvariantCulture) + "/" + idxCount.ToString(CultureInfo.InvariantCulture) + "]" + typeStr, epTraceLevel, traceLevel);
        }

        private void ScriptItem (string info, EPTraceLevels epTraceLevel, TraceLevel traceLevel)
        {
            TraceLine("    " + info, epTraceLevel, traceLevel);
        }

        [SuppressMessage ("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        private void InstrumentReply (string reply, TraceLevel traceLevel)
        {
            TraceLine("    Reply: " + reply, EPTraceLevels.EPInstrumentReplies, traceLevel);
        }

        private void InstrumentEvent (string eventNo, TraceLevel traceLevel)
        {
            TraceLine("Instrument Event: " + eventNo, EPTraceLevels.EPInstrumentEvents, traceLevel);
        }

        private void TraceLine (string message)
        {
            TraceLine(message, TraceLevel.Info);
        }

        private void TraceLine (string message, TraceLevel traceLevel)
        {
            // Tracing occurs in multithreaded realtime environment where events are received on threads different from
            // the thread that created the instrument, procedure, or script or is executing.
            // The procedure, script, or item invokes the EP trace methods, typically on the thread that executes its code.
            // In the case of Automation the thread is often a COM thread making it difficult
            // to identify whether the main or an auxiliary thread is referenced.
            string text = TracePrefix;
            // A null message still produces a line holding just the thread/time prefix.
            if (message != null)
            {
                text += " " + message;
            }

            LOG_CATEGORY logCategory = LOG_CATEGORY.LogMessage;
            string errTxt = "";
            TraceEventType tracerTraceLevel = TraceEventType.Information;
            // Only Warning and Error change the category and suffix. Info, Verbose and Off are all
            // logged as EP_TRACE and Information.
            switch (traceLevel)
            {
                case (TraceLevel.Warning):
                {
                    logCategory = LOG_CATEGORY.LogWarning;
                    errTxt = " [WARNING]";
                    tracerTraceLevel = TraceEventType.Warning;
                    break;
                }
                case (TraceLevel.Error):
                {
                    logCategory = LOG_CATEGORY.LogError;
                    errTxt = " [ERROR]";
                    tracerTraceLevel = TraceEventType.Error;
                    break;
                }
            }

            // The TraceSource gets the bare message without prefix or name, and it is called on
            // every line that passes the level filter. It is created with SourceLevels.Off, so
            // nothing is emitted unless configuration raises its level.
            ts.TraceEvent(tracerTraceLevel, LCBase.ThreadId, message);
            if (TraceToLogLines)
            {
                // Log lines are only added while the test is active. Traces outside a Start-Stop
                // interval reach the other sinks but not LogLines.
                if (m_test.Active) // LogLines only during a Start-Stop interval
                {
                    m_test.AddLogLine("EP_TRACE: " + text, logCategory);
                }
            }
            if (TraceToTracer)
            {
                // Passes the System.Diagnostics severity straight through. The
                // "[ERROR]"/"[WARNING]" suffix is added only to the debug output and the stream.
                m_test.Tracer.WriteLine(traceLevel, "EP_TRACE:  " + m_test.Name + ", " + text);
            }
            if (TraceToDebugOutput)
            {
                Debug.WriteLine("EP_TRACE:  " + m_test.Name + ", " + text + errTxt);
            }
            // Flushing after every line keeps the stream file complete if the process dies, at the
            // cost of one flush per line.
            if (TraceStream != null)
            {
                TraceStream.WriteLine("EP_TRACE: " + text + errTxt);
                TraceStream.Flush();
            }
        }

        private void TraceLine (string message, EPTraceLevels epTraceLevel, TraceLevel traceLevel)
        {
            if (IsTraceLevelFlagSet(epTraceLevel))
            {
                TraceLine(message, traceLevel);
            }
        }

        private static void AddCallStateToPrefix (EPCallState epCallState, ref string prefix)
        {
            // Null is treated as empty so that the marker concatenation below always yields a
            // string.
            if (prefix == null)
            {
                prefix = "";
            }

            // Enter prepends ">>", Leave prepends "<<", and None leaves the prefix unchanged.
            // Other values are also left unchanged.
            switch (epCallState)
            {
                case EPCallState.Enter:
                {
                    prefix = ">>" + prefix;
                    break;
                }
                case EPCallState.Leave:
                {
                    prefix = "<<" + prefix;
                    break;
                }
                case EPCallState.None:
                {
                    break;
                }
            }
        }

        private static readonly TraceSource ts;

        static EPTrace()
        {
            // Starts with SourceLevels.Off, so this source stays silent unless application
            // configuration enables it.
            ts = new TraceSource(typeof(EPTrace).FullName, System.Diagnostics.SourceLevels.Off);
        }

        private LCBase m_test;

        /// <summary>
        /// By default only Error and Warning are traced until the level is changed internally.
        /// </summary>
        private EPTraceLevels m_epTraceLevel = DefaultEPTraceLevel;

        private bool m_traceToLogLines;
        private bool m_traceToTracer;
        private bool m_traceToDebugOutput;
        private System.IO.StreamWriter m_traceStream;
    }
}
