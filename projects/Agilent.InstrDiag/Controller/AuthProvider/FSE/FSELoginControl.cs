using System;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller.Licensing;

namespace Agilent.InstrDiag.Controller.AuthProvider.FSE
{
    /// <summary>
    /// Takes the service engineer's key and checks it as a licence key: a key that is not valid or
    /// has expired is refused with its message.
    /// </summary>
    internal class FSELoginControl : AuthProviderCustomLoginControl
    {
        private readonly FSEAuthProvider provider;
        private readonly TextBox key = new TextBox { Name = "key", Dock = DockStyle.Top };

        internal FSELoginControl(FSEAuthProvider provider)
        {
            this.provider = provider;
            Controls.Add(key);
            Controls.Add(new Label { Text = Properties.Resources.AuthEnterKey, Dock = DockStyle.Top });
        }

        public override IUser Login()
        {
            LicenseKey licenseKey = new LicenseKey(key.Text);
            string refusal = !licenseKey.KeyIsValid ? Properties.Resources.AuthFSEKeyInvalid
                : licenseKey.HasExpiryDate && licenseKey.ExpiryDate < DateTime.Now ? Properties.Resources.AuthFSEKeyExpired
                : null;
            if (refusal != null)
            {
                MessageBox.Show(refusal, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            return provider.GetUserInformation(licenseKey.Identifier);
        }
    }
}
