using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions
{
    [Serializable]
    public class ICLException : Exception
    {
        public ICLException(string message) : base(message) { }
        public ICLException(string message, Exception innerException) : base(message, innerException) { }

    }
    /// <summary>
    /// Records the command, event codes, wait mode and timeout so callers can inspect a failed
    /// send-and-wait.
    /// </summary>
    [Serializable]
    public class SendAndWaitTimeoutException : TimeoutException
    {
        internal SendAndWaitTimeoutException(
            string command,
            string[] eventCodes,
            bool waitAllEvents,
            TimeSpan timeout,
            Exception innerException = null
        ) : base(string.Format("Timeout after {0} while waiting for Events: {1} WaitAll: {2} after sending Command: \"{3}\"", timeout, string.Join(",", eventCodes), waitAllEvents, command), innerException)
        {
            this.Command = command;
            this.EventCodes = eventCodes;
            this.WaitAllEvents = waitAllEvents;
            this.Timeout = timeout;
        }

        public String Command { get; private set; }
        /// <summary>
        /// Event codes that were possibly waited for when this exception was thrown.
        /// May not include any events that were received before the exception was thrown.
        /// </summary>
        public IEnumerable<String> EventCodes { get; private set; }
        /// <summary>
        /// Whether all of the event codes were waited for, or just any one.
        /// </summary>
        public Boolean WaitAllEvents { get; private set; }
        public TimeSpan Timeout { get; private set; }

    }
}
