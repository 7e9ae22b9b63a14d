/*
 * A serializable record of one log entry or result that raises PropertyChanged, with the
 * property's name, on each set, so views bound to it update. IResultHandler is the delegate type
 * used to pass a chosen entry on.
 */
using System;
using System.ComponentModel;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// Handles a log entry or result chosen in a log list.
    /// </summary>
    public delegate void IResultHandler(object sender, ILogResult result);

    /// <summary>
    /// One log entry or result of a device: what it is (title, type, result), when, by whom,
    /// and the result file that holds its details.
    /// </summary>
    [Serializable]
    public class LogResult : ILogResult
    {
        /// <summary>
        /// String fields start empty rather than null, so a fresh entry reads as empty text.
        /// </summary>
        private string title = string.Empty;
        private string logType = string.Empty;
        /// <summary>
        /// TimeStamp is DateTime.MinValue until set.
        /// </summary>
        private DateTime timeStamp;
        private string result = string.Empty;
        private string filePath = string.Empty;
        private string user = string.Empty;
        private bool instrumentResult;
        private string deviceType = string.Empty;
        private string deviceSerial = string.Empty;

        /// <summary>
        /// The attribute targets the event's backing field, so subscribers, often forms that cannot
        /// be serialized, are left out when the entry is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return title; }
            set { title = value; Changed("Title"); }
        }

        public string LogType
        {
            get { return logType; }
            set { logType = value; Changed("LogType"); }
        }

        public DateTime TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; Changed("TimeStamp"); }
        }

        public string Result
        {
            get { return result; }
            set { result = value; Changed("Result"); }
        }

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; Changed("FilePath"); }
        }

        public string User
        {
            get { return user; }
            set { user = value; Changed("User"); }
        }

        public bool InstrumentResult
        {
            get { return instrumentResult; }
            set { instrumentResult = value; Changed("InstrumentResult"); }
        }

        public string DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; Changed("DeviceType"); }
        }

        public string DeviceSerial
        {
            get { return deviceSerial; }
            set { deviceSerial = value; Changed("DeviceSerial"); }
        }

        /// <summary>
        /// The event fires on every set, even when the value is unchanged.
        /// </summary>
        private void Changed(string name)
        {
            // With no subscribers, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
