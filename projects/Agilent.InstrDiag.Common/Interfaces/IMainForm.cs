using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.UIShared.NotificationBar;

namespace Agilent.InstrDiag.Common.Interfaces
{
    /// <summary>
    /// The main form.
    /// </summary>
    public interface IMainForm
    {
        /// <summary>
        /// Navigate to new screen provided by DLL. Pass the Screen Navigation Info wich was provided by the DLL.
        /// </summary>
        /// <param name="sni"></param>
        void NavigateToScreen(IScreenNavigationInfo sni);

        /// <summary>
        /// Displays a notification in the notification bar.
        /// </summary>
        /// <param name="message">The notification text.</param>
        void ShowNotification(NotificationMessage message);

        /// <summary>
        /// Removes a notification from the notification bar
        /// </summary>
        /// <param name="message">The notification text.</param>
        void RemoveNotification(NotificationMessage message);

        /// <summary>
        /// Removes the notifications with the given tag from the notification bar.
        /// </summary>
        /// <param name="tag">Tag to be removed.</param>
        void RemoveNotifications(string tag);
    }
}
