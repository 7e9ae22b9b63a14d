/*
 * Builds a login panel from the enabled authentication providers and logs the user in through
 * whichever provider is selected. OnLoad fills the provider combo box and selects the last used
 * provider, or the first one if none is stored. Selecting a provider stores its id in the
 * "authentication" settings and, if the provider supplies one, docks its custom login control into
 * the action panel. The login button and PerformLogin both go through HandleLoginRequest, which
 * asks that control for a user, updates AuthController and the audit log, and closes the hosting
 * overlay.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.AuditLog;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIShared;
using System;
using System.Linq;
using System.Windows.Forms;
using Resources_UI = Agilent.InstrDiag.Properties.Resources;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// Main LoginBox control
    /// </summary>
    public partial class LoginBox : UserControl, ILoginBox
    {
        /// <summary>
        /// Combo box entry for one provider. ToString returns Name, which is the text the combo box
        /// shows.
        /// </summary>
        internal class ProviderItem
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public IAuthProvider Provider { get; set; }
            public override string ToString()
            {
                return Name;
            }
        }

        public bool LoginButtonEnabled { set => loginBtn.Enabled = value; }
        public bool LoginButtonVisible { set => loginBtn.Visible = value; }

        private IUserSettings Settings = null;
        /// <summary>
        /// Stays null when the parameterless constructor is used, so a successful login then closes
        /// nothing.
        /// </summary>
        private OverlayWindow OverlayWindow = null;
        private IAuthProvider selectedProvider = null;
        /// <summary>
        /// While this is null, HandleLoginRequest does nothing. It is set only for providers that
        /// supply their own login control.
        /// </summary>
        private AuthProviderCustomLoginControl currentCustomLoginControl = null;

        public LoginBox() : base()
        {
            InitializeComponent();
            Settings = UserSettings.GetInstance("authentication");
        }
        public LoginBox(OverlayWindow olw) : this()
        {
            OverlayWindow = olw;
        }

        /// <summary>
        /// Perform the login using current selected provider
        /// </summary>
        public void PerformLogin()
        {
            // Takes the same path as a click on the login button.
            HandleLoginRequest();
        }

        #region Events
        /// <summary>
        /// Selecting an item here raises SelectedIndexChanged, which builds the login control. A
        /// stored id that matches no item leaves nothing selected. If several items share that id,
        /// the last one wins, because the loop does not stop at a match.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (IAuthProvider provider in AuthController.Instance.EnabledProviders)
            {
                authProviderSelector.Items.Add(new ProviderItem() { Id = provider.AddonId, Name = provider.AddonName, Provider = provider });
            }
            string lastUsedProvider = Settings.Get<string>("lastUsedProvider");
            if (lastUsedProvider != null)
            {
                foreach (ProviderItem item in authProviderSelector.Items)
                {
                    if (item.Id.Equals(lastUsedProvider)) authProviderSelector.SelectedItem = item;
                }
            }
            else
            {
                if (authProviderSelector.Items.Count > 0) authProviderSelector.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// After this runs, the panel holds the new provider's control, or nothing if the provider
        /// supplies none. In that case login attempts are ignored.
        /// </summary>
        private void authProviderSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedProvider = (authProviderSelector.SelectedItem as ProviderItem)?.Provider;
            // An empty selection returns here and leaves the old panel content and login control
            // in place.
            if (selectedProvider == null) return;
            authActionPanel.Controls.Clear();

            if (currentCustomLoginControl != null)
            {
                currentCustomLoginControl = null;
            }
            Settings.Set("lastUsedProvider", selectedProvider?.AddonId);
            if (selectedProvider is IAuthProviderCustomLoginControlProvider)
            {
                IAuthProviderCustomLoginControlProvider cloginProv = selectedProvider as IAuthProviderCustomLoginControlProvider;
                AuthProviderCustomLoginControl control = cloginProv.GetLoginControl(this);
                currentCustomLoginControl = control;
                currentCustomLoginControl.Dock = System.Windows.Forms.DockStyle.Fill;
                authActionPanel.Controls.Add(currentCustomLoginControl);
            }
        }
        private void loginBtn_Click(object sender, EventArgs e)
        {
            HandleLoginRequest();
        }
        #endregion
        #region Private methods
        private void HandleLoginRequest()
        {
            if (currentCustomLoginControl != null)
            {
                // The custom control returns the logged-in user, or null when the login failed.
                IUser user = currentCustomLoginControl.Login();
                if (user != null)
                {
                    // While authentication is still off, only a user in the "admin" group can log
                    // in. That login switches authentication on and writes an IMPORTANT audit
                    // entry.
                    if (!AuthController.Instance.Enabled)
                    {
                        if (!user.GroupIdentifiers.Contains("admin"))
                        {
                            MessageBox.Show(Resources_UI.AuthPleaseLoginAsAdmin, Resources_UI.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        AuthController.Instance.Enabled = true;
                        AuthController.Instance.SetCurrentUserAndProvider(selectedProvider, user);
                        StatsController.Instance.TrackEvent("Core.Auth.Enabled");
                        AuditLogController.Log(new LogData()
                        {
                            Facility = "auth",
                            Id = "systemEnabled",
                            MessageLocalized = Resources_UI.AuthSystemEnabledAuditLog,
                            Severity = Controller.AuditLog.Severity.IMPORTANT
                        });
                    }
                    else
                    {
                        AuthController.Instance.SetCurrentUserAndProvider(selectedProvider, user);
                    }
                    // Written on both paths: when the login switched authentication on and when it
                    // was already on.
                    AuditLogController.Log(new LogData()
                    {
                        Severity = Controller.AuditLog.Severity.INFO,
                        Facility = "auth",
                        Id = "loginSuccess",
                        MessageLocalized = Resources_UI.AuthUserLoggedInAuditLog
                    });
                    OverlayWindow?.ForceClose();
                }
                else
                {
                    // A failed login only writes a warning to the file log. The overlay stays open
                    // so the user can try again.
                    FileLogger.Write(LogCategory.All, LogLevel.Warning, "Failed login attempt!");
                }
            }
        }
        #endregion
    }
}
