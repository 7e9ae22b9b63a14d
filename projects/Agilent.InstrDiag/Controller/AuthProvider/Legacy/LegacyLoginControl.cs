/*
 * Login panel for the provider's stored users, working in one of two modes chosen by the
 * provider's FullTraceability flag. With the flag set, the user types an identifier (with
 * autocomplete) and a password. A user flagged AllowToSetPassword goes through a two-step flow
 * that first reveals a confirmation field and then stores the new password. Without the flag, the
 * user is picked from a drop-down and no password is asked. Login returns the User or null after
 * showing a message, failed attempts go to the audit log, and the chosen identifier is remembered
 * under "lastUser".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller.AuditLog;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIShared.NotificationBar;
using System.Security.Cryptography;

namespace Agilent.InstrDiag.Controller.AuthProvider.Legacy
{
    /// <summary>
    /// Login UI
    /// </summary>
    public partial class LegacyLoginControl : AuthProviderCustomLoginControl
    {
        private LegacyAuthProvider provider;
        /// <summary>
        /// Obtained with GetInstance, while the provider reads its users through GetSharedInstance
        /// under the same key; here it is only used for "lastUser".
        /// </summary>
        private IUserSettings Settings;

        /// <summary>
        /// Used by the Return-key handler to start the login.
        /// </summary>
        private ILoginBox loginBox = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyLoginControl"/> class.
        /// </summary>
        public LegacyLoginControl()
        {
            Settings = UserSettings.GetInstance("authentication.legacy");
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyLoginControl"/> class.
        /// </summary>
        /// <param name="authProvider">The authentication provider.</param>
        /// <param name="loginBox">Gets or sets the login box.</param>
        internal LegacyLoginControl(LegacyAuthProvider authProvider, ILoginBox loginBox) : this()
        {
            provider = authProvider;
            this.loginBox = loginBox;

            // In this mode, identifiers are sorted for the autocomplete list, and the password box
            // is shown only here.
            if (provider.FullTraceability)
            {
                IEnumerable<string> userList = provider.Users.OrderBy(u => u.UserUniqueIdentifier).Select(u => u.UserUniqueIdentifier);
                AutoCompleteStringCollection userSource = new AutoCompleteStringCollection();
                userSource.AddRange(userList.ToArray());
                userName.AutoCompleteSource = AutoCompleteSource.CustomSource;
                userName.AutoCompleteCustomSource = userSource;
                userName.Visible = true;
                userName.Text = Settings.Get("lastUser", "");
                
                passwordLbl.Visible = true;
                password.Visible = true;

                
            }
            else // else legacy logic
            {
                // Items are User objects, so the drop-down shows each one's ToString, e.g. "op1
                // (Operator One)", ordered by display name.
                userDropDown.Items.AddRange(provider.Users.OrderBy(u => u.DisplayName).ToArray());

                string lastUserName = Settings.Get("lastUser", "");
                // Preselects the remembered user by an exact, case-sensitive identifier match. If
                // that user is gone, the first entry is selected instead, and an empty list leaves
                // nothing selected.
                User lastUser = provider.Users.ToList().Find((u) => u.UserUniqueIdentifier == lastUserName);
                if (lastUser != null)
                {
                    userDropDown.SelectedItem = lastUser;
                }
                else
                {
                    if (userDropDown.Items.Count > 0)
                    {
                        userDropDown.SelectedIndex = 0;
                    }
                }
                userDropDown.Visible = true;
               
            }
        }

        /// <summary>
        /// Performs the login.
        /// </summary>
        /// <returns>IUser.</returns>
        public override IUser Login()
        {
            if (provider.FullTraceability)
            {
                // Exact, case-sensitive match on the typed text with no trimming, so "Admin" does
                // not find "admin".
                User user = provider.Users.ToList().Find((u => u.UserUniqueIdentifier == userName.Text));
                if (user == null)
                {
                    AuditLogController.Log(new LogData()
                    {
                        Severity = Severity.WARNING,
                        Facility = "auth",
                        Id = "failedLogin",
                        MessageLocalized = string.Format(Properties.Resources.AuthLoginFailedUnknownUser, userName.Text)
                    });
                    MessageBox.Show(Strings.legacyAuthUserUnknown, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }

                if (user.AllowToSetPassword)
                {
                    // The confirmation field's visibility marks the step: the first Login call for
                    // a flagged user only reveals the field and returns null, and the next call
                    // validates both fields.
                    if (!passwordConfirm.Visible)
                    {
                        passwordConfirm.Visible = true;
                        passwordConfirmLbl.Visible = true;
                        MessageBox.Show(Properties.Resources.AuthChangePasswordMessage, Properties.Resources.AuthChangePasswordCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);

                        return null;
                    }
                    else
                    {
                        // Both fields must be filled and identical; for example, "abc" and "abd"
                        // are rejected and nothing changes.
                        if (password.Text.Length == 0 || passwordConfirm.Text.Length == 0)
                        {
                            MessageBox.Show(Properties.Resources.AuthChangePasswordFillBothMessage, Properties.Resources.AuthChangePasswordCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return null;
                        }
                        else if (!password.Text.Equals(passwordConfirm.Text))
                        {
                            MessageBox.Show(Properties.Resources.AuthChangePasswordNoMatchMessage, Properties.Resources.AuthChangePasswordNoMatchCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return null;
                        }
                        else
                        {
                            // Checked before saving, so an inactive user's password and flag stay
                            // as they were.
                            if (!user.Active)
                            {
                                AuditLogController.Log(new LogData()
                                {
                                    Severity = Severity.WARNING,
                                    Facility = "auth",
                                    Id = "failedLogin",
                                    MessageLocalized = string.Format(Properties.Resources.AuditLogUserNotActive, user.ToString())
                                });
                                MessageBox.Show(Strings.legacyAuthUserNotActive, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return null;
                            }
                            user.SetPassword(password.Text);
                            // Clearing the flag before AddReplaceUser persists it means the next
                            // login takes the normal password-check path.
                            user.AllowToSetPassword = false;
                            provider.AddReplaceUser(user);
                            
                            // Add audit log message
                            AuditLogController.Log(
                            new LogData()
                            {
                                Severity = Severity.WARNING,
                                Facility = "auth",
                                Id = "passwordSet",
                                MessageLocalized = string.Format(Properties.Resources.AuditLogPasswordSet, user.DisplayName)           
                            });
                            // Any earlier notification with this id is removed before the new one
                            // is shown.
                            UIController.Instance.RemoveNotificationsById("passwordSet");
                            UIController.Instance.ShowNotification(new NotificationMessage()
                            {
                                Id = "passwordSet",
                                Severity = MessageSeverity.Info,
                                Message = Properties.Resources.NotificationPasswordUpdated,
                                Timeout = 5000
                            });

                            // This path returns without updating "lastUser".
                            return user;
                        }
                    }
                }
                else
                {
                    // Hides the confirmation field in case an earlier attempt revealed it for a
                    // flagged user.
                    passwordConfirm.Visible = false;
                    passwordConfirmLbl.Visible = false;

                    if (user.CheckPassword(password.Text))
                    {
                        // Saved before the active check, so an inactive user who typed the correct
                        // password is still prefilled next time.
                        Settings.Set("lastUser", user.UserUniqueIdentifier);
                        if (!user.Active)
                        {
                            AuditLogController.Log(new LogData()
                            {
                                Severity = Severity.WARNING,
                                Facility = "auth",
                                Id = "failedLogin",
                                MessageLocalized = string.Format(Properties.Resources.AuditLogUserNotActive, user.ToString())
                            });
                            MessageBox.Show(Strings.legacyAuthUserNotActive, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                        }
                        return user;
                    }
                    else
                    {
                        AuditLogController.Log(new LogData()
                        {
                            Severity = Severity.WARNING,
                            Facility = "auth",
                            Id = "failedLogin",
                            MessageLocalized = string.Format(Properties.Resources.AuditLogInvalidPassword, user.ToString())
                        });

                        MessageBox.Show(Strings.legacyAuthInvalidPassword, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    }
                }

               

               
            }
            else
            {
                // With no stored users at all, the login succeeds as a built-in default user.
                if (provider.Users.Count() > 0)
                {
                    // The type check also covers the case where nothing is selected.
                    if (userDropDown.SelectedItem is User)
                    {
                        User user = userDropDown.SelectedItem as User;
                        if (!user.Active)
                        {
                            AuditLogController.Log(new LogData()
                            {
                                Severity = Severity.WARNING,
                                Facility = "auth",
                                Id = "failedLogin",
                                MessageLocalized = string.Format(Properties.Resources.AuditLogUserNotActive, user.ToString())
                            });

                            MessageBox.Show(Strings.legacyAuthUserNotActive, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                        }

                        // In this mode the identifier is remembered only after the active check
                        // passes.
                        Settings.Set("lastUser", user.UserUniqueIdentifier);

                        return user;
                    }
                    else
                    {
                        MessageBox.Show(Strings.legacyAuthPleaseSelectUser, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    }
                }
                else
                {
                    // A new object is created on each call and never added to the provider; it has
                    // no password and an empty group list.
                    return new User() { UserUniqueIdentifier = "defaultuser", DisplayName = Strings.legacyAuthDefaultUserDisplayName };
                }
            }
        }

        private void inputField_KeyDown(object sender, KeyEventArgs e)
        {
            // Return in the drop-down or the password box submits the login through the login box.
            if (e.KeyCode == Keys.Return)
			{
				// Return in the username box does nothing.
				if (sender == userName) return;
                loginBox.PerformLogin();
            }
        }
    }
}
