namespace Agilent.InstrDiag.Common.Interfaces
{
    /// <summary>
    /// Notification severity.
    /// </summary>
    public enum NotificationSeverity
    {
        /// <summary>
        /// Red.
        /// </summary>
        ERROR,
        /// <summary>
        /// Blue.
        /// </summary>
        INFO,
        /// <summary>
        /// Green.
        /// </summary>
        OK,
        /// <summary>
        /// Yellow.
        /// </summary>
        WARNING
    }
}
