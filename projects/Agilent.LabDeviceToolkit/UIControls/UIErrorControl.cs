using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.UIControls
{
    /// <summary>
    /// Shown in place of a test's user interface when the test is not valid: it shows why.
    /// </summary>
    public class UIErrorControl : UserControl
    {
        private readonly TextBox textMessage = new TextBox();

        public UIErrorControl()
        {
            textMessage.Multiline = true;
            textMessage.ReadOnly = true;
            textMessage.ScrollBars = ScrollBars.Vertical;
            textMessage.Dock = DockStyle.Fill;
            Controls.Add(textMessage);
        }

        public void SetErrorMessage(string message)
        {
            textMessage.Text = message;
        }
    }
}
