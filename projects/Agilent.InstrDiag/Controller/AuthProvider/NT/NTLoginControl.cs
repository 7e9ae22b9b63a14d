/*
 * Login panel for Windows authentication that shows the current account and display name and turns
 * that identity into a logged-in user. The constructor disables the login button and starts a
 * background task that resolves the WindowsIdentity and its NTUser. Back on the UI thread, the
 * task fills the labels and re-enables the button. Login hands back that user only if it has at
 * least one group identifier.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;

using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.AuthProvider.NT
{
    internal partial class NTLoginControl : Agilent.InstrDiag.Common.AuthProviderCustomLoginControl
    {
        Task getAuthInformationTask = null;
        WindowsIdentity wi = null;
        NTUser user = null;
        ILoginBox loginBox = null;
        private NTAuthProvider nTAuthProvider;

        public NTLoginControl()
        {
            InitializeComponent();
        }

        internal NTLoginControl(NTAuthProvider nTAuthProvider, ILoginBox loginBox): this()
        {
            this.loginBox = loginBox;
            // disable save button till windows identity is found
            this.loginBox.LoginButtonEnabled = false;
            this.nTAuthProvider = nTAuthProvider;
            
            // The identity and group lookup runs off the UI thread. Label updates are marshalled
            // back through Invoke, which needs the window handle: it is made before the task starts.
            CreateHandle();
            getAuthInformationTask = Task.Factory.StartNew(
            new Action(
              () =>
            {
                try
                {
                    wi = WindowsIdentity.GetCurrent();
                    user = NTUser.FromWindowsIdentity(nTAuthProvider, wi);

                    // The check avoids invoking on a control that was disposed while the lookup
                    // ran; in that case the labels and the button are left untouched.
                    if (!this.IsDisposed)
                    {
                        this.Invoke(new Action(() =>
                        {
                            NTUsernameLbl.Text = wi.Name;
                            NTDisplayNameLbl.Text = user.DisplayName;
                            this.loginBox.LoginButtonEnabled = true;
                        }));
                    }
                }
                catch(Exception ex)
                {
                    // On failure user may stay null and the login button stays disabled; the error
                    // is logged and also shown to the user in full.
                    Common.FileLogger.Write(LogCategory.Controller, LogLevel.Error, "Failed to get current Windows Identity", ex);
                    if (!this.IsDisposed)
                        this.Invoke(new Action(() =>
                        {
                            System.Windows.Forms.MessageBox.Show("Failed to fetch windows identity: " + ex.ToString());
                        }));
                }
            }
            ));
        }

        public override IUser Login()
        {
            // user is still null while the background lookup is running or after it failed, and
            // login then yields no user.
            if (user == null)
                return null;

            // An account with no group identifiers is refused. The attempt is written both to the
            // audit log as a failed login and to the file log before the warning box appears.
            if(user.GroupIdentifiers.Any() == false)
            {
                // Log in failure for audit logging
                AuditLogController.Log(new Controller.AuditLog.LogData() { Severity = Controller.AuditLog.Severity.WARNING, Facility = "auth", Id = "failedLogin", MessageLocalized = string.Format(Agilent.InstrDiag.Properties.Resources.AuditLogUserInNoGroups, user.DisplayName) });

                Agilent.InstrDiag.Common.FileLogger.Write(LogCategory.UI, LogLevel.Warning, "Failed Login - NT User " + user.DisplayName + " not in any linked NT-group");
                System.Windows.Forms.MessageBox.Show(Strings.ntAuthUserInNoGroups, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            return user;
        }
    }
}
