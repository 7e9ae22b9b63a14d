using System;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// The class is abstract, so a concrete abort exception must derive from it and supply a reason
    /// code.
    /// </summary>
    public abstract class TestAbortedException : Exception
    {
        #region Members / Properties

        /// <summary>
        /// Numeric indication of the reason of the test abortion.
        /// Could be used for localization by matching the described codes.
        /// </summary>
        public int ReasonCode
        {
            // The reason values are set only by the constructor and cannot be changed after the
            // exception is thrown.
            get;
            private set;
        }

        /// <summary>
        /// Written text describing the reason of the test abortion.
        /// This will be found within the XML as an attribute of the element of the test.
        /// </summary>
        public string Reason
        {
            get;
            private set;
        }

        /// <summary>
        /// Localized text describing the reason of the test abortion.
        /// The localization shall be made according to the ReasonCode above.
        /// This will be found within the XML as an attribute of the element of the test.
        /// </summary>
        public string ReasonLocalized
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// reasonLocalized is optional; when it is left out, ReasonLocalized is null rather than a
        /// copy of reason.
        /// </summary>
        public TestAbortedException(int reasonCode, string reason, string reasonLocalized = null)
        {
            ReasonCode = reasonCode;
            Reason = reason;
            ReasonLocalized = reasonLocalized;
        }
    }
}
