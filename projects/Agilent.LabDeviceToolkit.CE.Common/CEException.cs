using System;
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.CE.Common
{
    /// <summary>
    /// CEException is a thrown exception to signal an abnormal operation of Agilent CE.
    /// It is recommended that all error conditions that require a thrown
    /// exception use this class.
    /// </summary>
    public class CEException : Exception
    {
        #region static data

        /// <summary>
        /// Whether the message of an inner exception is appended to the message
        /// </summary>
        public static bool ShowMessageFromInnerException = true;

        /// <summary>
        /// Whether we want extra user instruction to "contact technical support"
        /// </summary>
        public static bool ShowTryAgain = false;

        /// <summary>
        /// NullException resource
        /// </summary>
        public static string NullException = Agilent.LabDeviceToolkit.CE.Common.Resources.Error_NullException;

        /// <summary>
        /// TryAgain resource
        /// </summary>
        public static string TryAgain = Agilent.LabDeviceToolkit.CE.Common.Resources.Error_TryAgainOrContactVendor;

        /// <summary>
        /// HintFurtherInformation resource
        /// </summary>
        public static string HintFurtherInformation = Agilent.LabDeviceToolkit.CE.Common.Resources.Error_HintFurtherInformation;

        // Define the Application Event ID counter
        private static int EventIdCounter = 0;

        /// <summary>
        /// Do we log debug messages?
        /// </summary>
        public static bool LogDebugMessages = true;

        /// <summary>
        /// the designated source to reference in the Event log  
        /// </summary>
        public static string EventLogSource = "Agilent CE maintainance";

        /// <summary>
        /// Default Event Log category
        /// </summary>
        public const string EventLogCategory = "Application";
        #endregion state

        #region constructors

        /// <summary>
        /// default constructor
        /// </summary>
        public CEException() : base() { }

        /// <summary>
        /// create an exception with the described message
        /// </summary>
        /// <param name="message">additional information explaining the exception</param>
        public CEException(string message) : base(message)
        {
            // Every exception built with a message is written to the event log when it is
            // constructed, even if it is never thrown; the parameterless constructor logs nothing.
            LogError(this);
        }

        /// <summary>
        /// create an exception with the described message
        /// </summary>
        /// <param name="message">additional information explaining the exception</param>
        /// <param name="innerException">exception that initiated this exception</param>
        public CEException(string message, Exception innerException)
            : base(message, innerException)
        {
            LogError(this);
        }

        #endregion constructors

        #region public methods

        /// <summary>
        /// Get the combined message information regarding this combined with any inner exception
        /// </summary>
        public override string Message
        {
            get
            {
                // When the inner message equals the outer one, the hint is left out by
                // MakeMessageWithExtraInfo, so the text is never repeated.
                if (ShowMessageFromInnerException && (null != InnerException))
                {
                    return MakeMessageWithExtraInfo(base.Message, InnerException.Message);
                }
                else return base.Message;
            }
        }

        /// <summary>
        /// Expand an extra message on to the end of a base message
        /// </summary>
        /// <param name="message">the base message</param>
        /// <param name="extraInfo">the information to expand the base message with</param>
        /// <returns>The message expanded with the extra info</returns>
        public static string MakeMessageWithExtraInfo(string message, string extraInfo)
        {
            string msg = "";
            // A null or empty base message is replaced with the generic null-exception text so the
            // user never sees a blank message.
            if (String.IsNullOrEmpty(message))
            {
                msg = Resources.Error_NullException;
            }
            else
            {
                msg = message;
            }
            // The extra info is added after a blank line, only when it is non-empty and differs
            // from the base message.
            if (!String.IsNullOrEmpty(extraInfo) && message != extraInfo)
            {
                msg += Environment.NewLine;
                msg += Environment.NewLine;
                msg += String.Format(Resources.Error_HintFurtherInformation, extraInfo);
            }
            // The try-again advice is a process-wide setting, so it is added to every message
            // built after it is switched on.
            if (ShowTryAgain)
            {
                msg += Environment.NewLine;
                msg += Environment.NewLine;
                msg += Resources.Error_TryAgainOrContactVendor;
            }

            return msg;
        }

        /// <summary>
        /// Write the exception to the event log
        /// </summary>
        /// <param name="exception">The exception to log</param>
        public static void LogError(Exception exception)
        {
            string message = string.Empty;

            if (null == exception)
            {
                message = Resources.Error_NullException;
            }
            else if (null == exception.InnerException)
            {
                message = exception.ToString();
            }
            else
            {
                // With an inner exception, only this message plus the inner exception's full text
                // is logged, so the inner stack trace is kept.
                message = exception.Message + Environment.NewLine + Environment.NewLine + exception.InnerException.ToString();
            }

            try
            {
                // Creating an event source usually needs administrator rights; when that or the
                // write fails, the catch below drops the entry silently.
                if (!EventLog.SourceExists(EventLogSource)) EventLog.CreateEventSource(EventLogSource, EventLogCategory);
                // Increment the counter
                EventIdCounter = (EventIdCounter + 1) % 65536;
                // Log message to application event log
                EventLog.WriteEntry(EventLogSource, message, EventLogEntryType.Error, EventIdCounter);
            }
            catch
            {
                // Eat this. Don't fail because we couldn't log the information
            }
        }

        /// <summary>
        /// Write a message to the Windows Event Log with debug information.
        /// </summary>
        /// <param name="message">The debug message to log</param>
        public static void LogDebug(string message)
        {
            // Debug notes go in as Information entries and can be turned off globally. Errors from
            // LogError are always written.
            if (LogDebugMessages)
            {
                try
                {
                    if (!EventLog.SourceExists(EventLogSource)) EventLog.CreateEventSource(EventLogSource, EventLogCategory);
                    // Increment the counter
                    EventIdCounter = (EventIdCounter + 1) % 65536;
                    // Log message to application event log
                    EventLog.WriteEntry(EventLogSource, message, EventLogEntryType.Information, EventIdCounter);
                }
                catch
                {
                    // Eat this. Don't fail because we couldn't log the information
                }
            }
        }
        #endregion public methods
    }
}
