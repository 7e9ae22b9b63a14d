using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Dialog
{
    /// <summary>
    /// Shows the operator a hint: its text and a picture of the part it is about, closed with OK.
    /// </summary>
    public class HintDialog : Form
    {
        public HintDialog(string message, Image picture)
        {
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(520, 420);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var pictureBox = new PictureBox { Image = picture, SizeMode = PictureBoxSizeMode.Zoom, Dock = DockStyle.Fill };
            var text = new Label { Text = message, Dock = DockStyle.Top, Height = 100, Padding = new Padding(8) };
            Controls.Add(pictureBox);
            Controls.Add(text);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
