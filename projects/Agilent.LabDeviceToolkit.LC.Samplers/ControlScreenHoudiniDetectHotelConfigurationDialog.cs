/*
 * Builds its controls in code, and either the Start button or, with SimpleUserInterface, the first
 * showing of the form calls Start. Start runs the device call on a thread pool thread and hands
 * its reply to a continuation on the UI thread. That continuation stores the reply in ReplyData,
 * then either sets DialogResult to OK or shows the error text and lets the user retry or cancel.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Agilent.LabDeviceToolkit.IO;

    /// <summary>
    /// The dialog that lets a multisampler sense the drawers of its hotel
    /// (HoudiniDevice.DoDetectHotelConfiguration), followed by a complete auto referencing when
    /// asked for. It closes with OK when the sampler is done, and shows its error otherwise.
    /// </summary>
    public class ControlScreenHoudiniDetectHotelConfigurationDialog : Form
    {
        /// <summary>
        /// Passed to DoDetectHotelConfiguration as its first argument; the referencing kind passed
        /// with it is always Complete.
        /// </summary>
        private readonly bool doAutoReferencing;
        private readonly Label messageLabel;
        private readonly Button startButton;
        private readonly Button cancelButton;

        public ControlScreenHoudiniDetectHotelConfigurationDialog(bool doAutoReferencing)
        {
            this.doAutoReferencing = doAutoReferencing;
            this.Text = "Detect Hotel Configuration";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.messageLabel = new Label { Name = "messageLabel", Location = new Point(12, 12), Size = new Size(310, 60) };
            this.startButton = new Button { Name = "startButton", Text = "Start", Location = new Point(166, 80), UseVisualStyleBackColor = true };
            // The button's DialogResult closes the dialog with Cancel without a click handler, and
            // CancelButton below lets Escape press it.
            this.cancelButton = new Button { Name = "cancelButton", Text = Strings.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(247, 80) };
            this.startButton.Click += (sender, e) => this.Start();
            this.Controls.AddRange(new Control[] { this.messageLabel, this.startButton, this.cancelButton });
            this.ClientSize = new Size(334, 115);
            this.CancelButton = this.cancelButton;
        }

        /// <summary>
        /// Must be set before Start runs; while it is null, Start returns at once and leaves the
        /// buttons enabled.
        /// </summary>
        public HoudiniDevice HoudiniDevice { get; set; }

        /// <summary>The sampler starts sensing as soon as the dialog shows.</summary>
        public bool SimpleUserInterface { get; set; }

        /// <summary>The reply of the sampler, null before it ran.</summary>
        public LCReplyData ReplyData { get; private set; }

        protected override void OnShown(System.EventArgs e)
        {
            // The base call comes first so Shown subscribers run before the automatic start.
            base.OnShown(e);
            if (this.SimpleUserInterface)
            {
                this.Start();
            }
        }

        private void Start()
        {
            if (this.HoudiniDevice == null)
            {
                return;
            }

            // Disabling both buttons keeps Start from running the device call twice and Cancel
            // from closing the dialog while it runs.
            this.startButton.Enabled = this.cancelButton.Enabled = false;
            this.messageLabel.Text = "Please wait...";
            // Start is only called on the UI thread, from the click handler or OnShown, so the
            // captured synchronization context lets the continuation touch the controls.
            Task.Run(() => this.HoudiniDevice.DoDetectHotelConfiguration(this.doAutoReferencing, HoudiniDevice.AutoReferencingKind.Complete)).ContinueWith(
                task =>
                {
                    // Reading Result of a faulted task would throw again, so an exception in the
                    // device call is turned into a null reply, which shows Strings.StatusError.
                    this.ReplyData = task.IsFaulted ? null : task.Result;
                    if (this.ReplyData != null && this.ReplyData.IsAcceptedCommand)
                    {
                        // When the dialog runs under ShowDialog, setting DialogResult closes it,
                        // so the buttons stay disabled.
                        this.DialogResult = DialogResult.OK;
                        return;
                    }

                    this.messageLabel.Text = this.ReplyData == null ? Strings.StatusError : this.ReplyData.CodeDescriptionLocalized;
                    this.startButton.Enabled = this.cancelButton.Enabled = true;
                },
                TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
