using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// A notice for the host: its text, how severe it is, how long it stays (ms), the buttons it
    /// offers (text and action) and what runs when the user closes it.
    /// </summary>
    public class NotificationMessageEventArgs : EventArgs
    {
        public enum SeverityType
        {
            Information,
            Warning,
            Error
        }

        public NotificationMessageEventArgs(string message, SeverityType severity, int timeout)
            : this(message, severity, timeout, new Dictionary<string, MethodInvoker>())
        {
        }

        public NotificationMessageEventArgs(string message, SeverityType severity, int timeout, Dictionary<string, MethodInvoker> actions)
        {
            Message = message;
            Severity = severity;
            Timeout = timeout;
            Actions = actions;
        }

        public string Message { get; private set; }
        public SeverityType Severity { get; private set; }
        public int Timeout { get; private set; }
        public Dictionary<string, MethodInvoker> Actions { get; private set; }
        public EventHandler OnClose { get; set; }
    }

    /// <summary>
    /// One trace line of the firmware update: the instrument address it belongs to (Source), its
    /// text, type and level, and its category (given, or the calling class and method).
    /// </summary>
    public class FirmwareDownloadTraceEventArgs : EventArgs
    {
        public FirmwareDownloadTraceEventArgs(string source, string message, TraceEventType eventType, TraceLevel level, int callingMethodBackTrack)
            : this(source, message, eventType, level, GetCallingMethodName(callingMethodBackTrack))
        {
        }

        public FirmwareDownloadTraceEventArgs(string source, string message, TraceEventType eventType, TraceLevel level, string category)
        {
            TimeStamp = DateTime.Now;
            Source = source;
            Message = message;
            EventType = eventType;
            Level = level;
            Category = category;
        }

        public DateTime TimeStamp { get; private set; }
        public string Source { get; private set; }
        public string Message { get; private set; }
        public TraceEventType EventType { get; private set; }
        public TraceLevel Level { get; private set; }
        public string Category { get; private set; }

        private static string GetCallingMethodName(int callingMethodBackTrack)
        {
            // The count starts at the constructor (this method is frame 0).
            System.Reflection.MethodBase method = new StackFrame(callingMethodBackTrack + 1).GetMethod();
            return (method == null || method.DeclaringType == null) ? string.Empty : method.DeclaringType.Name + "." + method.Name;
        }
    }

    /// <summary>
    /// The progress of the whole update (percent) and the text that goes with it.
    /// </summary>
    public class FirmwareDownloadOverallProgressEventArgs : EventArgs
    {
        public FirmwareDownloadOverallProgressEventArgs(int progress, string message)
        {
            Progress = progress;
            Message = message;
        }

        public int Progress { get; private set; }
        public string Message { get; private set; }
    }

    /// <summary>
    /// Raised while connecting when another controller uses or locks the instrument. A handler
    /// sets DoDisconnect to refuse the connection; Message then tells the user why.
    /// </summary>
    public class OtherControllerConnectedEventArgs : EventArgs
    {
        public OtherControllerConnectedEventArgs(OtherControllerState state, List<string> otherInstrumentAddresses)
        {
            State = state;
            OtherInstrumentAddresses = otherInstrumentAddresses;
            Message = string.Empty;
        }

        public OtherControllerState State { get; private set; }
        public List<string> OtherInstrumentAddresses { get; private set; }
        public bool DoDisconnect { get; set; }
        public string Message { get; set; }
    }

    public class CommandFinishedEventArgs : EventArgs
    {
        public CommandFinishedEventArgs(LCReplyData reply, object tag)
        {
            Reply = reply;
            Tag = tag;
        }

        public LCReplyData Reply { get; private set; }
        public object Tag { get; private set; }
    }

    public class FinishedWaitingEventArgs : EventArgs
    {
        public FinishedWaitingEventArgs(bool timedOut, object tag)
        {
            TimedOut = timedOut;
            Tag = tag;
        }

        public bool TimedOut { get; private set; }
        public object Tag { get; private set; }
    }

    /// <summary>
    /// A text command for a module's channel.
    /// </summary>
    public class LicopCommand
    {
        public LicopCommand()
        {
            ModuleUniqueIdentifier = string.Empty;
            Command = string.Empty;
            ChannelName = "IN";
        }

        public string ModuleUniqueIdentifier { get; set; }
        public string Command { get; set; }
        public string ChannelName { get; set; }
    }

    /// <summary>
    /// A command that reboots a module; ModuleUniqueIdentifierAfterBoot is how the module shows up
    /// once it runs again (empty: it need not be waited for).
    /// </summary>
    public class LicopBootCommand : LicopCommand
    {
        public LicopBootCommand()
        {
            ModuleUniqueIdentifierAfterBoot = string.Empty;
        }

        public string ModuleUniqueIdentifierAfterBoot { get; set; }
    }

    /// <summary>
    /// The system a module runs: its main firmware or its resident (boot) firmware.
    /// </summary>
    public enum FirmwareXFERModeType
    {
        Main,
        Resident
    }

    /// <summary>
    /// One entry of a module's firmware history: when (seconds since 1970) which version came in.
    /// </summary>
    public class FirmwareHistoryItem
    {
        public FirmwareHistoryItem(long time, string version)
        {
            Time = new DateTime(1970, 1, 1).AddSeconds(time);
            Version = version;
        }

        public DateTime Time { get; private set; }
        public string Version { get; private set; }
    }
}
