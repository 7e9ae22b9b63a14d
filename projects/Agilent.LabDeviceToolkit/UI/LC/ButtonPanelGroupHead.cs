using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.UI.LC
{
    /// <summary>The title bar of a button group in the control screen's button panel.</summary>
    public class ButtonPanelGroupHead : UserControl
    {
        private readonly Label titleLabel;

        public ButtonPanelGroupHead()
        {
            titleLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(Font, FontStyle.Bold) };
            Controls.Add(titleLabel);
            Height = 22;
        }

        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }
    }
}
