using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Common.Interfaces;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.Licensing;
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

        public void RemoveNotification(NotificationMessage message)
        {
            MainForm?.RemoveNotification(message);
        }

        /// <summary>
        /// Shows a status text in the notification bar; a later text with the same id replaces it.
        /// </summary>
        public void ShowStatusMsg(string message, NotificationSeverity severity = NotificationSeverity.INFO, int timeout = 0, string id = null)
        {
            MessageSeverity[] severities = { MessageSeverity.Error, MessageSeverity.Info, MessageSeverity.Success, MessageSeverity.Warning };
            ShowNotification(new NotificationMessage { Id = id, Message = message, Severity = severities[(int)severity], Timeout = timeout });
        }

        public void RemoveStatusMsg(string id)
        {
            RemoveNotificationsById(id);
        }

        /// <summary>
        /// Raised by <see cref="NavigateToScreen"/> with the id of a screen such as "core.config.addons";
        /// the main form shows that screen.
        /// </summary>
        public event Action<string> ScreenRequested;

        public void NavigateToScreen(string screenId)
        {
            ScreenRequested?.Invoke(screenId);
        }

        /// <summary>
        /// The window that owns the core's dialogs (the main form), or null.
        /// </summary>
        public IWin32Window FormOwner { get; set; }

        public ProgressForm ProgressForm { get; private set; }

        public void CreateProgressForm()
        {
            ProgressForm?.Dispose();
            ProgressForm = new ProgressForm();
        }

        public LogForm LogForm { get; private set; }

        public void CreateErrorLogForm()
        {
            LogForm?.Dispose();
            LogForm = new LogForm();
        }

        /// <summary>
        /// The signed-in user as a contact (name, e-mail and phone where the sign-in knows them), or null.
        /// </summary>
        public Contact CurrentContact
        {
            get
            {
                Common.IUser user = AuthController.Instance.CurrentUser;
                Common.IAdvancedUserInfo info = user as Common.IAdvancedUserInfo;
                return user == null ? null : new Contact { Name = user.DisplayName, Mail = info?.EMail, Phone = info?.Phone, Admin = AuthController.Instance.InGroup(AuthController.GROUP_ADMIN) };
            }
        }

        /// <summary>
        /// None (an operator) for a signed-in user outside the administrators, else Full.
        /// </summary>
        public SecurityLevel SecurityLevel => CurrentContact == null || CurrentContact.Admin ? SecurityLevel.Full : SecurityLevel.None;

        /// <summary>
        /// True if a valid licence key is held for one of the product numbers; an app that names
        /// none (null) is bound to no key, and its licence level alone decides.
        /// </summary>
        public bool ContainsValidKey(List<int> productNumbers)
        {
            return productNumbers == null || LicenseController.Instance.Licenses.OfType<LicenseKey>()
                .Any(key => key.KeyIsValid && productNumbers.Contains((int)key.KeyProdNumber));
        }

    }
}
