using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// A picture with a caption above (Header) and below (Footer), stacked top to bottom.
    /// </summary>
    public class PictureBoxWithHeader : Panel
    {
        public PictureBoxWithHeader()
        {
            Header = new Label { Dock = DockStyle.Top, AutoSize = false };
            Picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
            Footer = new Label { Dock = DockStyle.Bottom, AutoSize = false };
            Controls.Add(Picture);
            Controls.Add(Footer);
            Controls.Add(Header);
        }

        public Label Header { get; }

        public PictureBox Picture { get; }

        public Label Footer { get; }
    }
}
