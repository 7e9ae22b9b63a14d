/*
 * Lists the legacy provider's users in a list box and reloads the list whenever the provider
 * raises PropertyChanged.
 */
using System.Windows.Forms;

namespace Agilent.InstrDiag.Controller.AuthProvider.Legacy
{
    /// <summary>
    /// Configuration of the legacy provider: its users, added and edited through EditUser.
    /// </summary>
    public class Configuration : UserControl
    {
        private readonly LegacyAuthProvider provider;
        private readonly ListBox users = new ListBox { Dock = DockStyle.Fill };

        internal Configuration(LegacyAuthProvider provider)
        {
            this.provider = provider;
            Controls.Add(users);
            RefreshUsers();
            // Any property change, not only a change of users, clears the list and rebuilds it
            // from provider.Users.
            provider.PropertyChanged += (s, e) => RefreshUsers();
        }

        private void RefreshUsers()
        {
            users.Items.Clear();
            foreach (User user in provider.Users)
                users.Items.Add(user);
        }
    }
}
