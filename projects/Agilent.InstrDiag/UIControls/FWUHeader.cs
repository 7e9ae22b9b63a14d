using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.UIControls
{
    using Strings = Agilent.InstrDiag.Resources.Strings;

    /// <summary>
    /// Header of an instrument on the firmware update screen: its name, a status text, a
    /// progress bar, and the buttons that lock (connect) or unlock the instrument for the update
    /// and start the update. The buttons carry the instrument's name as Tag and are the senders of
    /// ConnectClick and UpdateClick.
    /// </summary>
    public class FWUHeader : HeaderBase
    {
        private readonly Label lblName = new Label { Location = new Point(8, 4), AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly Label lblStatus = new Label { Location = new Point(8, 22), AutoSize = true };
        private readonly ProgressBar progress = new ProgressBar { Width = 140, Height = 14, Visible = false };
        private readonly Button btnConnect = new Button { Width = 90, Name = "btnConnect" };
        private readonly Button btnUpdate = new Button { Width = 90, Name = "btnUpdate", Enabled = false };
        private bool isConnected;

        public event EventHandler ConnectClick;
        public event EventHandler UpdateClick;

        public FWUHeader(ILabInstrument instrument)
        {
            Height = 44;
            btnConnect.Tag = instrument.InstrName;
            btnUpdate.Tag = instrument.InstrName;
            btnUpdate.Text = Strings.UpdateButtonText;
            btnConnect.Anchor = btnUpdate.Anchor = progress.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Controls.AddRange(new Control[] { lblName, lblStatus, progress, btnConnect, btnUpdate });
            btnConnect.Click += (s, e) => ConnectClick?.Invoke(s, e);
            btnUpdate.Click += (s, e) => UpdateClick?.Invoke(s, e);
            IsConnected = false;
            HeaderName = instrument.InstrName;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            btnUpdate.Location = new Point(Width - btnUpdate.Width - 8, 8);
            btnConnect.Location = new Point(btnUpdate.Left - btnConnect.Width - 8, 8);
            progress.Location = new Point(btnConnect.Left - progress.Width - 8, 14);
        }

        public string HeaderName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        public string Status
        {
            get { return lblStatus.Text; }
            set { lblStatus.Text = value; }
        }

        /// <summary>
        /// The update's progress in percent.
        /// </summary>
        public int Progress
        {
            get { return progress.Value; }
            set
            {
                progress.Style = ProgressBarStyle.Continuous;
                progress.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, value));
                progress.Visible = value > 0 && value < 100;
            }
        }

        public Button BtnConnect
        {
            get { return btnConnect; }
        }

        public Button BtnUpdate
        {
            get { return btnUpdate; }
        }

        public bool BtnConnectEnabled
        {
            get { return btnConnect.Enabled; }
            set { btnConnect.Enabled = value; }
        }

        /// <summary>
        /// Whether the update control holds the instrument: the connect button then unlocks it.
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                isConnected = value;
                btnConnect.Text = value ? Strings.UnlockInstrument : Strings.LockInstrument;
            }
        }

        /// <summary>
        /// Shows a running bar while a connection is made or ended.
        /// </summary>
        public bool ShowConnectionProgress
        {
            get { return progress.Visible && progress.Style == ProgressBarStyle.Marquee; }
            set
            {
                progress.Style = ProgressBarStyle.Marquee;
                progress.Visible = value;
            }
        }

        public void HideConnectionProgress()
        {
            ShowConnectionProgress = false;
        }

        /// <summary>
        /// The instrument status this header shows.
        /// </summary>
        public Status DisplayedInstrumentStatus { get; set; }

        /// <summary>
        /// The update control's connection state this header shows.
        /// </summary>
        public InstrumentConnectionState DisplayedFirmwareUpdateConnectionStatus { get; set; }
    }
}
