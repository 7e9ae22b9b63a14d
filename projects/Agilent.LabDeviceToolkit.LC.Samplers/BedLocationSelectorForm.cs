namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The drop-down of a bed location edit box: the bed location selector of the fraction
    /// collector or sampler, with a button that closes it.
    /// </summary>
    public class BedLocationSelectorForm : Form
    {
        private readonly Button closeButton;

        /// <summary>Raised when the operator closes the drop-down with its button.</summary>
        public event EventHandler CloseButtonClick;

        public BedLocationSelectorForm()
        {
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ControlBox = false;
            this.BedLocationSelector = new HathiBedLocationSelector { Name = "bedLocationSelector", Dock = DockStyle.Fill };
            this.closeButton = new Button { Name = "closeButton", Text = "Close", Dock = DockStyle.Bottom };
            this.closeButton.Click += (sender, e) =>
            {
                this.Hide();
                if (this.CloseButtonClick != null)
                {
                    this.CloseButtonClick(this, EventArgs.Empty);
                }
            };
            this.Controls.Add(this.BedLocationSelector);
            this.Controls.Add(this.closeButton);
            this.ClientSize = new Size(Math.Max(this.BedLocationSelector.Width, 200), this.BedLocationSelector.Height + this.closeButton.Height);
        }

        public HathiBedLocationSelector BedLocationSelector { get; private set; }

        /// <summary>The device whose bed the selector shows.</summary>
        public HathiDevice Device
        {
            get { return this.BedLocationSelector.Device; }
            set { this.BedLocationSelector.Device = value; }
        }

        public bool ShowReferenceVials
        {
            get { return this.BedLocationSelector.ShowReferenceVials; }
            set { this.BedLocationSelector.ShowReferenceVials = value; }
        }
    }
}
