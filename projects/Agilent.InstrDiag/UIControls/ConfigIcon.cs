using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// An entry of the configuration list: an image and a text. Name is the page it stands for.
    /// </summary>
    public class ConfigIcon : UserControl
    {
        private readonly PictureBox picture;
        private readonly Label label;

        public ConfigIcon(string text, Image image, string name)
        {
            Name = name;
            Height = 44;
            picture = new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.Zoom, Dock = DockStyle.Left, Width = 40 };
            label = new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(label);
            Controls.Add(picture);
            // A click anywhere on the entry counts as a click on the entry.
            picture.Click += (s, e) => OnClick(e);
            label.Click += (s, e) => OnClick(e);
        }

        public override string Text
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                if (label != null)
                {
                    label.ForeColor = value;
                }
            }
        }
    }
}
