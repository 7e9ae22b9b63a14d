using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Controller;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// The tile of one app on the apps screen: its icon, name and description. A click starts
    /// the app (StartApp), unless the tile is inactive; then it is greyed and tells why.
    /// </summary>
    public class AppPanel : UserControl
    {
        private readonly PictureBox icon;
        private readonly Label lblName;
        private readonly Label lblDesc;
        private readonly ToolTip tip = new ToolTip();
        private bool active = true;
        private string grayOutReason = string.Empty;

        /// <summary>
        /// Raised with the panel as sender when the user starts the app.
        /// </summary>
        public event EventHandler StartApp;

        public AppPanel()
        {
            Height = 64;
            Cursor = Cursors.Hand;
            BackColor = Color.White;
            Padding = new Padding(4);
            icon = new PictureBox { Dock = DockStyle.Left, Width = 56, SizeMode = PictureBoxSizeMode.Zoom };
            lblName = new Label { Dock = DockStyle.Top, Height = 22, Font = new Font(Font.FontFamily, 10f, FontStyle.Bold) };
            lblDesc = new Label { Dock = DockStyle.Fill, AutoEllipsis = true };
            Controls.Add(lblDesc);
            Controls.Add(lblName);
            Controls.Add(icon);
            foreach (Control c in new Control[] { this, icon, lblName, lblDesc })
            {
                c.Click += (s, e) => PerformClick();
            }
        }

        public string AppName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        public string AppDesc
        {
            get { return lblDesc.Text; }
            set { lblDesc.Text = value; }
        }

        public Image AppIcon
        {
            get { return icon.Image; }
            set { icon.Image = value; }
        }

        public int AppPrio { get; set; }

        /// <summary>
        /// The app's type; starting makes a new instance of it.
        /// </summary>
        public Type AppType { get; set; }

        /// <summary>
        /// The extension the app comes from.
        /// </summary>
        public PluginInfo PluginInfo { get; set; }

        /// <summary>
        /// An inactive app is shown greyed and does not start.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                ForeColor = value ? SystemColors.ControlText : SystemColors.GrayText;
                Cursor = value ? Cursors.Hand : Cursors.Default;
            }
        }

        /// <summary>
        /// Why the app is inactive; shown as the tile's tool tip.
        /// </summary>
        public string GrayOutReason
        {
            get { return grayOutReason; }
            set
            {
                grayOutReason = value ?? string.Empty;
                foreach (Control c in new Control[] { this, icon, lblName, lblDesc })
                {
                    tip.SetToolTip(c, grayOutReason);
                }
            }
        }

        /// <summary>
        /// Starts the app as a click does.
        /// </summary>
        public void PerformClick()
        {
            if (active)
            {
                StartApp?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
