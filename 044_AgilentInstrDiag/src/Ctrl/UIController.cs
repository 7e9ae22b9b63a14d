using Agilent.InstrDiag.Common.Interfaces;
using Agilent.InstrDiag.UIShared.NotificationBar;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// The core's way to the main window: notifications go to the main form
    /// that registers itself as MainForm; without one they are dropped.
    /// </summary>
    public class UIController
    {
        private static readonly UIController instance = new UIController();

        public static UIController Instance => instance;

        public IMainForm MainForm { get; set; }

        public void ShowNotification(NotificationMessage message)
        {
            MainForm?.ShowNotification(message);
        }

        public void RemoveNotificationsById(string id)
        {
            MainForm?.RemoveNotifications(id);
        }

    }
}
