using System.Windows.Forms;

namespace Agilent.InstrDiag.Lax.Installer
{
    /// <summary>
    /// Asks for the password of a protected package.
    /// </summary>
    public class PasswordDlg : Form
    {
        private readonly TextBox passwordBox = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };

        public PasswordDlg()
        {
            Text = Strings.PasswordTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(300, 60);
            Button ok = new Button { Text = Strings.OkButtonText, DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button cancel = new Button { Text = Strings.CancelButtonText, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(passwordBox);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Password
        {
            get { return passwordBox.Text; }
        }
    }
}
