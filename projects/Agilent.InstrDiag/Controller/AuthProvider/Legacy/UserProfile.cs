/*
 * Edits a legacy user's display name, e-mail and phone. OK writes the boxes into the given User
 * object, stores it with AddReplaceUser and closes the box, unless provider.Settings cannot be
 * written.
 */
using System.Windows.Forms;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.AuthProvider.Legacy
{
    /// <summary>
    /// Profile editor of a legacy user: display name, e-mail and phone; Save stores the user.
    /// </summary>
    internal class UserProfile : UserControl
    {
        public UserProfile(LegacyAuthProvider provider, IProfileEditorBox box, User user)
        {
            TextBox name = new TextBox { Text = user.DisplayName, Dock = DockStyle.Top };
            TextBox mail = new TextBox { Text = user.EMail, Dock = DockStyle.Top };
            TextBox phone = new TextBox { Text = user.Phone, Dock = DockStyle.Top };
            Button save = new Button { Text = "OK", Dock = DockStyle.Bottom };
            save.Click += (s, e) =>
            {
                // Checked before the user is touched, so a refused save leaves both the user
                // object and the open box unchanged, ready to try again.
                if (!provider.Settings.CanWrite)
                {
                    MessageBox.Show(Strings.legacyAuthUserNotSaved, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                user.DisplayName = name.Text;
                user.EMail = mail.Text;
                user.Phone = phone.Text;
                provider.AddReplaceUser(user);
                box.Close();
            };
            // Top-docked controls that come earlier in the collection sit lower, so this order
            // shows name, mail and phone from the top down.
            Controls.AddRange(new Control[] { phone, mail, name, save });
        }
    }
}
