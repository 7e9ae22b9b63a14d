using System.Windows.Forms;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.AuthProvider.NT
{
    /// <summary>
    /// Profile of a Windows user: name and groups come from Windows, so it only shows them.
    /// </summary>
    internal class ProfileEditor : UserControl
    {
        public ProfileEditor(NTAuthProvider provider, IProfileEditorBox box, NTUser user)
        {
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = user?.DisplayName + "\r\n" + string.Join(", ", user?.GroupIdentifiers ?? new string[0])
            });
        }
    }
}
