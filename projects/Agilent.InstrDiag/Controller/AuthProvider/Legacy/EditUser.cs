/*
 * Edits one stored User in place through WinForms data binding, so typing changes the user object
 * before anything is saved. The constructor binds the fields and builds one check box per group.
 * Save validates the input, hashes a new password if one was typed, collects the ticked groups,
 * hands the user to the provider's AddReplaceUser and writes an audit entry. Cancel copies the
 * stored values back over the bound fields. Both buttons end by closing the overlay window, so the
 * four-argument constructor must be used for them to work.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller.AuditLog;
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.UIShared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Controller.AuthProvider.Legacy
{
    /// <summary>
    /// Dialog to edit a user instance
    /// </summary>
    public partial class EditUser : UserControl
    {
        /// <summary>
        /// The user being edited; the bound controls write into this same object, not into a copy.
        /// </summary>
        private User user;
        private Configuration config;
        private LegacyAuthProvider provider;
        /// <summary>
        /// Overlay hosting this control; both the Save and Cancel paths close it when they finish.
        /// </summary>
        private OverlayWindow olw;

        public EditUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditUser"/> class.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="config">The configuration.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="olw">The olw.</param>
        internal EditUser(User user, Configuration config, LegacyAuthProvider provider, OverlayWindow olw) : this()
        {
            this.user = user;
            this.config = config;
            this.provider = provider;
            this.olw = olw;
            // The bindings push edits straight into the user, which is why Cancel has to restore
            // values; by default a binding writes back on validation, when focus leaves the
            // control.
            username.DataBindings.Add("Text", user, "UserUniqueIdentifier");
            displayName.DataBindings.Add("Text", user, "DisplayName");
            email.DataBindings.Add("Text", user, "EMail");
            phone.DataBindings.Add("Text", user, "Phone");
            allowPasswordSetChbx.DataBindings.Add("Checked", user, "AllowToSetPassword");
            activeChbx.DataBindings.Add("Checked", user, "Active");

            // With nobody signed in, the check is skipped and the Active box stays enabled.
            if (AuthController.Instance.CurrentUser != null)
            {
                if (AuthController.Instance.CurrentUser.UserUniqueIdentifier == user.UserUniqueIdentifier)
                {
                    activeChbx.Enabled = false; // Own user can´t be deactivated
                }
            }

            // Each group's check box keeps the group in Tag so Save can read its Identifier back,
            // and it starts ticked when the user already holds that identifier.
            foreach (IAuthGroup group in AuthController.Instance.Groups)
            {
                var chbx = new CheckBox();
                chbx.Text = group.Title;
                chbx.Tag = group;
                chbx.AutoSize = true;
                chbx.Checked = user.GroupIdentifiers.Contains(group.Identifier);
                groupsFlowLayoutPanel.Controls.Add(chbx);
            }

        }

        /// <summary>
        /// Sets a value indicating whether [allow identifier change].
        /// </summary>
        /// <value><c>true</c> if [allow identifier change]; otherwise, <c>false</c>.</value>
        public bool AllowIdentifierChange
        {
            // Enabling the username box also switches Save to creation behaviour: the
            // duplicate-identifier check runs and the audit entry is logged as createUserLegacy
            // instead of editUserLegacy.
            set
            {
                username.Enabled = value;
            }
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // Re-reads the stored record to undo edits the bindings already made. Only the five
            // bound profile fields are restored, because groups and password are written only by
            // Save. A user that was never stored gets nothing restored.
            User userInfoToCheckForChanges = provider.GetUserInformation(user.UserUniqueIdentifier) as User;
            if(userInfoToCheckForChanges != null) //this data changes in the GUI and needs to be restored, because the changes were not submitted yet.
            {
                user.DisplayName = userInfoToCheckForChanges.DisplayName;
                user.EMail = userInfoToCheckForChanges.EMail;
                user.Phone = userInfoToCheckForChanges.Phone;
                user.AllowToSetPassword = userInfoToCheckForChanges.AllowToSetPassword;
                user.Active = userInfoToCheckForChanges.Active;
            }    
            olw.Close();
        }

        private void saveBtn_Click(object sender, EventArgs e)
        {
            // Whitespace-only text counts as empty, so "   " is rejected just like "".
            if (string.IsNullOrWhiteSpace(username.Text))
            {
                MessageBox.Show(Properties.Resources.AuthUsernameAtLeastOneCharacter, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (string.IsNullOrWhiteSpace(displayName.Text))
            {
                MessageBox.Show(Properties.Resources.AuthDisplaynameAtLeastOneCharacter, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (username.Enabled)
            {
                // The comparison ignores case: typing "Admin" when "admin" exists gives a count of
                // 1 and blocks the save.
                if (provider.Users.Count(u => u.UserUniqueIdentifier.ToLower() == username.Text.ToLower()) > 0)
                {
                    MessageBox.Show(Properties.Resources.AuthUserAlreadyExists, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Checked before the password and groups are touched, so with a read-only store those
            // stay unchanged; AddReplaceUser would also skip writing in this case.
            if (!provider.Settings.CanWrite)
            {
                MessageBox.Show(Strings.legacyAuthUserNotSaved, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // An empty box keeps the existing salt and hash.
            if (password.Text.Length > 0)
            {
                user.SetPassword(password.Text);
            }

            // Rebuilt from scratch, so any group left unticked is dropped from the user.
            List<string> selectedGroupIdentifiers = new List<string>();
            foreach (Control ctrl in groupsFlowLayoutPanel.Controls)
            {
                if (ctrl is CheckBox && ctrl.Tag is IAuthGroup)
                {
                    if ((ctrl as CheckBox).Checked)
                    {
                        selectedGroupIdentifiers.Add((ctrl.Tag as IAuthGroup).Identifier);
                    }
                }
            }
            user.GroupIdentifiers = selectedGroupIdentifiers;

            // Removes any stored user with the same identifier, appends this one and persists the
            // list.
            provider.AddReplaceUser(user);

            AuditLogController.Log(new LogData
            {
                Facility = "auth",
                Id = username.Enabled ?  "createUserLegacy" : "editUserLegacy",
                Severity = Severity.INFO,
                MessageLocalized = username.Enabled ? string.Format(Strings.LegacyAuthUserCreatedAuditLog, user.UserUniqueIdentifier, user.DisplayName) : string.Format(Strings.LegacyAuthUserEdittedAuditLog, user.UserUniqueIdentifier, user.DisplayName)
            });

            olw.Close();
        }

        private void allowPasswordSetChbx_CheckedChanged(object sender, EventArgs e)
        {
            // When the user may set their own password, this password box is disabled; the login
            // control then asks the user for the new password twice.
            password.Enabled = !allowPasswordSetChbx.Checked;
        }
    }
}
