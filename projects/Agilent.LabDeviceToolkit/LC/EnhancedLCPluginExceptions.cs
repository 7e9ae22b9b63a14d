/*
 * Defines the exceptions that the test code throws. EnhancedLCPluginException keeps two texts: a
 * localized one for the operator and an invariant one for the log. Its static New overloads look
 * up resource strings in both the invariant and the current UI culture, format them, and attach a
 * status. UpdateTestStatus later applies that text and status to a running test and traces the
 * exception chain. The configuration list exceptions carry the failing list number, and
 * AlreadyStoppedException marks a stop that is already in progress.
 */
using System;
using System.Globalization;
using System.Resources;

using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC
{
    #region class EnhancedLCPluginException

    /// <summary>
    /// Error type for test failures: Message is the localized text shown to the operator, the trace
    /// message is the invariant text for the log, and the optional test status overrides the
    /// default TEST_ERROR.
    /// </summary>
    [Serializable]
    public class EnhancedLCPluginException : Exception
    {
        /// <summary>
        /// Invariant log text; it stays null when the exception is built with the parameterless or
        /// status-only constructors.
        /// </summary>
        private string m_traceMessage;
        /// <summary>
        /// NotSet means no explicit status was given; UpdateTestStatus turns it into Failed.
        /// </summary>
        private TESTSTATUS m_testStatus = TESTSTATUS.NotSet;

        internal EnhancedLCPluginException()
            : base()
        {
        }

        internal EnhancedLCPluginException(string message, string traceMessage)
            : base(message)
        {
            m_traceMessage = traceMessage;
        }

        internal EnhancedLCPluginException(string message, string traceMessage, Exception inner)
            : base(message, inner)
        {
            m_traceMessage = traceMessage;
        }

        /// <summary>
        /// Status-only form: Message is the base class default and the trace text is null.
        /// </summary>
        internal EnhancedLCPluginException(TESTSTATUS testStatus)
            : base()
        {
            m_testStatus = testStatus;
        }

        internal EnhancedLCPluginException(TESTSTATUS testStatus, string message, string traceMessage)
            : base(message)
        {
            m_testStatus = testStatus;
            m_traceMessage = traceMessage;
        }

        internal EnhancedLCPluginException(TESTSTATUS testStatus, string message, string traceMessage, Exception inner)
            : base(message, inner)
        {
            m_testStatus = testStatus;
            m_traceMessage = traceMessage;
        }

        /// <summary>
        /// The setter lets the resource-based New overloads add the status after building the
        /// exception.
        /// </summary>
        public TESTSTATUS TestStatus
        {
            set { m_testStatus = value; }
            get { return m_testStatus; }
        }

        public static EnhancedLCPluginException New(TESTSTATUS testStatus, string message, string traceMessage)
        {
            return new EnhancedLCPluginException(testStatus, message, traceMessage);
        }

        public static EnhancedLCPluginException New(TESTSTATUS testStatus, string message, Exception ex)
        {
            // The same text serves as both UI and trace message.
            return new EnhancedLCPluginException(testStatus, message, message, ex);
        }

        public static EnhancedLCPluginException New(ResourceManager resourceManager, string resourceName)
        {
            // The cast selects the overload that takes an inner exception; a bare null would also
            // fit the params array overload, so the call would be ambiguous.
            return EnhancedLCPluginException.New(resourceManager, resourceName, (Exception)null);
        }

        /// <summary>
        /// With a params array, one set of values formats both texts; for example New(rm, "X", 5)
        /// puts 5 into the log text and into the UI text.
        /// </summary>
        public static EnhancedLCPluginException New(ResourceManager resourceManager, string resourceName, params object[] args)
        {
            return New(resourceManager, resourceName, args, args);
        }

        /// <summary>
        /// Separate arrays let the log text use invariant values while the UI text uses values
        /// already formatted for the operator's culture.
        /// </summary>
        public static EnhancedLCPluginException New(ResourceManager resourceManager, string resourceName, object[] args, object[] localizedArgs)
        {
            return New(resourceManager, resourceName, args, localizedArgs, null);
        }

        public static EnhancedLCPluginException New(TESTSTATUS testStatus, ResourceManager resourceManager, string resourceName)
        {
            // As at the overload without status, the cast routes to the inner-exception overload
            // and away from the one taking an object array.
            return EnhancedLCPluginException.New(testStatus, resourceManager, resourceName, (Exception)null);
        }

        public static EnhancedLCPluginException New(TESTSTATUS testStatus, ResourceManager resourceManager, string resourceName, object[] args)
        {
            return New(testStatus, resourceManager, resourceName, args, args);
        }

        public static EnhancedLCPluginException New(TESTSTATUS testStatus, ResourceManager resourceManager, string resourceName, object[] args, object[] localizedArgs)
        {
            return New(testStatus, resourceManager, resourceName, args, localizedArgs, null);
        }

        /// <summary>
        /// Wraps any exception under the toolkit's "Error" resource and keeps it as the inner
        /// exception, so UpdateTestStatus can trace it.
        /// </summary>
        public static EnhancedLCPluginException New(Exception ex)
        {
            return New(Strings.ResourceManager, "Error", ex);
        }

        public static EnhancedLCPluginException New(ResourceManager resourceManager, string resourceName, Exception inner)
        {
            string message = null;
            string localizedMessage = null;
            if (resourceManager != null)
            {
                // The invariant lookup feeds the trace text; GetString without a culture uses the
                // current UI culture and feeds the operator text.
                message = resourceManager.GetString(resourceName, CultureInfo.InvariantCulture);
                localizedMessage = resourceManager.GetString(resourceName);
            }
            // A resource that is missing, or no resource manager at all, falls back to the
            // resource name itself, so the message is never null.
            if (message == null) message = resourceName;
            if (localizedMessage == null) localizedMessage = resourceName;
            // The inner exception is passed to the base constructor only when one is given; both
            // branches set the same two texts.
            if (inner != null)
            {
                return new EnhancedLCPluginException(localizedMessage, message, inner);
            }
            else
            {
                return new EnhancedLCPluginException(localizedMessage, message);
            }
        }

        public static EnhancedLCPluginException New(ResourceManager resourceManager, string resourceName, object[] args, Exception inner)
        {
            return New(resourceManager, resourceName, args, args, inner);
        }

        public static EnhancedLCPluginException New(ResourceManager resourceManager, string resourceName, object[] args, object[] localizedArgs, Exception inner)
        {
            string message = null;
            string localizedMessage = null;
            if (resourceManager != null)
            {
                message = resourceManager.GetString(resourceName, CultureInfo.InvariantCulture);
                localizedMessage = resourceManager.GetString(resourceName);
            }
            if (message == null) message = resourceName;
            if (localizedMessage == null) localizedMessage = resourceName;

            // A format failure keeps the unformatted text instead of hiding the original error;
            // the two formats are independent, so one may succeed alone.
            try
            {
                // Example: the resource "Value {0} too high" with args {5} gives "Value 5 too
                // high"; missing args or a bad placeholder throw, and the catch keeps the raw
                // text.
                message = string.Format(CultureInfo.InvariantCulture, message, args);
            }
            catch { }
            try
            {
                localizedMessage = string.Format(CultureInfo.CurrentUICulture, localizedMessage, localizedArgs);
            }
            catch { }

            if (inner != null)
            {
                return new EnhancedLCPluginException(localizedMessage, message, inner);
            }
            else
            {
                return new EnhancedLCPluginException(localizedMessage, message);
            }
        }

        public static EnhancedLCPluginException New(TESTSTATUS testStatus, ResourceManager resourceManager, string resourceName, Exception inner)
        {
            // The status is applied after construction through the property, so this overload
            // reuses the lookup logic unchanged.
            EnhancedLCPluginException ex = EnhancedLCPluginException.New(resourceManager, resourceName, inner);
            ex.TestStatus = testStatus;
            return ex;
        }

        public static EnhancedLCPluginException New(TESTSTATUS testStatus, ResourceManager resourceManager, string resourceName, object[] args, Exception inner)
        {
            return New(testStatus, resourceManager, resourceName, args, args, inner);
        }

        public static EnhancedLCPluginException New(TESTSTATUS testStatus, ResourceManager resourceManager, string resourceName, object[] args, object[] localizedArgs, Exception inner)
        {
            EnhancedLCPluginException ex = EnhancedLCPluginException.New(resourceManager, resourceName, args, localizedArgs, inner);
            ex.TestStatus = testStatus;
            return ex;
        }

        /// <summary>
        /// Applies the exception to a test in a fixed order: the operator comment first, then the
        /// trace entries, then the status.
        /// </summary>
        public void UpdateTestStatus(LCEnhanced test)
        {
            if (test == null) throw new ArgumentNullException("test");

            // An empty message leaves the test's existing comment as it is.
            if (!string.IsNullOrEmpty(Message))
            {
                try
                {
                    // The message may hold a {0} placeholder for the localized test name; text
                    // that is not a valid format string is used as it is.
                    test.TestResult.SET_COMMENT = string.Format(CultureInfo.CurrentUICulture, Message, test.TestXML.NameForLocalizedUI);
                }
                catch (FormatException)
                {
                    test.TestResult.SET_COMMENT = Message;
                }

            }
            try
            {
            // The trace text and the stack trace are joined before formatting, so the localized
            // test name can fill {0} in the trace text as well.
            test.EPTrace.Error(string.Format(CultureInfo.InvariantCulture, m_traceMessage + Environment.NewLine + StackTrace, test.TestXML.NameForLocalizedUI));
            }
            catch(FormatException)
            {
                // If formatting fails, the unformatted trace text and the stack trace are still
                // logged.
                test.EPTrace.Error(m_traceMessage + Environment.NewLine + StackTrace);
            }
            // Every level of the inner chain is traced with its type name, message and stack; an
            // exception wrapping A, which wraps B, writes two extra entries.
            for (Exception inner = this.InnerException; inner != null; inner = inner.InnerException)
            {
                test.EPTrace.Error("  Inner exception (" + inner.GetType().Name + "): " + inner.Message + Environment.NewLine + inner.StackTrace);
            }
            // An exception without an explicit status still fails the test as TEST_ERROR.
            test.TestStatus = (m_testStatus == TESTSTATUS.NotSet) ? TESTSTATUS.Failed : m_testStatus;
        }
    }
    #endregion


    #region class CosyListException
    /// <summary>
    /// Configuration list error that carries the list number; -1 means no number was set.
    /// </summary>
    [Serializable]
    public class CosyListException : EnhancedLCPluginException
    {
        /// <summary>
        /// Protected, so derived list exceptions share one number field; it is set only by the
        /// constructor.
        /// </summary>
        protected long cosyNumber = -1;

        /// <summary>
        /// The same text serves as the operator message and the trace message; callers such as
        /// CosyList format it with the current UI culture before passing it in.
        /// </summary>
        public CosyListException(long cosyNumber, string message)
            : base(message, message)
        {
            this.cosyNumber = cosyNumber;
        }

        public long Number
        {
            get { return cosyNumber; }
        }
    }
    #endregion

    #region class CosyListInvalidException
    /// <summary>
    /// Thrown while a list is built: for a duplicate number, for missing lines, or for a line that
    /// lacks the list number.
    /// </summary>
    [Serializable]
    public class CosyListInvalidException : CosyListException
    {
        public CosyListInvalidException(long cosyNumber, string message)
            : base(cosyNumber, message)
        { }
    }
    #endregion

    #region class CosyListDownloadException
    /// <summary>
    /// Thrown when the module answers a reset or a list line with an error or a timeout.
    /// </summary>
    [Serializable]
    public class CosyListDownloadException : CosyListException
    {
        public CosyListDownloadException(long cosyNumber, string message)
            : base(cosyNumber, message)
        { }
    }
    #endregion

    #region class CosyListNotDefinedException
    /// <summary>
    /// Thrown by the lookup by number when no list has that number.
    /// </summary>
    [Serializable]
    public class CosyListNotDefinedException : CosyListException
    {
        public CosyListNotDefinedException(long cosyNumber, string message)
            : base(cosyNumber, message)
        { }
    }
    #endregion

    #region class AlreadyStoppedException
    /// <summary>
    /// Derives directly from Exception, so a catch for EnhancedLCPluginException does not handle
    /// it; ExecuteScript catches it separately and treats it as an already traced stop.
    /// </summary>
    [Serializable]
    public class AlreadyStoppedException : Exception
    {
        /// <summary>
        /// The given text becomes the exception message; ExecuteScript traces it as a warning when
        /// it arrives wrapped in another exception.
        /// </summary>
        public AlreadyStoppedException(string trace)
            : base(trace)
        {
        }
    }
    #endregion
}
