namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Test aborted by User.
    /// </summary>
    public class AbortedByUserException: TestAbortedException
    {        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reasonCode">user defined reason code.</param>
        /// <param name="reason">test aborted reason optional but needed when logging and reporting is used.</param>
        /// <param name="reasonLocalized">test aborted reason in English optional but needed when card cage is used</param>
        public AbortedByUserException(int reasonCode = -1, string reason = null, string reasonLocalized = null) : base(reasonCode, reason, reasonLocalized)
        {
        }
    }
}
