namespace Agilent.InstrDiag.UIShared.NotificationBar
{
    /// <summary>
    /// Severity of a notification; it picks the bar's colour and icon.
    /// </summary>
    public enum MessageSeverity
    {
        Info,
        Success,
        Warning,
        Error
    }

    /// <summary>
    /// Called when the user presses an action button of a notification.
    /// </summary>
    public delegate void ActionButtonActionCallback(NotificationMessage message);

    /// <summary>
    /// A button shown in a notification.
    /// </summary>
    public class ActionButton
    {
        public string Text { get; set; }

        public ActionButtonActionCallback Callback { get; set; }
    }

    /// <summary>
    /// A notification shown in the main window's notification bar. A message replaces the shown
    /// one with the same Id; Timeout is in milliseconds, 0 keeps it until it is closed.
    /// </summary>
    public class NotificationMessage
    {
        public string Id { get; set; }

        public string Message { get; set; }

        public MessageSeverity Severity { get; set; }

        public int Timeout { get; set; }

        public ActionButton[] ActionButtons { get; set; }
    }
}
