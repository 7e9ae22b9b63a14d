/*
 * Lets the operator run a multisampler's auto referencing and see how it ends.
 * HoudiniAutoReferencingControl holds the chosen kind and the write flag. It runs
 * HoudiniDevice.DoAutoReferencing on a worker task and moves State to Executing, then Done or
 * Error on the UI thread, raising StateChanged on each change. The dialog hosts that control and
 * follows StateChanged to enable OK and Cancel. It also forwards each change as a PropertyChanged
 * for State and refuses to close while the run is Executing.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Agilent.LabDeviceToolkit.IO;

    /// <summary>How far the auto referencing of a multisampler has come.</summary>
    public enum AutoReferencingExecutionState
    {
        /// <summary>
        /// This is the enum's default value, so a new control reports NotStarted until its first
        /// run.
        /// </summary>
        NotStarted,
        Executing,
        Done,
        Aborted,
        Error
    }

    /// <summary>
    /// Runs the auto referencing of a multisampler (HoudiniDevice.DoAutoReferencing) of the chosen
    /// kind, on Start or at once (DoAutoStart), and tells how it went.
    /// </summary>
    public class HoudiniAutoReferencingControl : UserControl
    {
        private readonly ComboBox kindComboBox;
        private readonly Button startButton;
        private readonly Label stateLabel;
        private HoudiniDevice houdiniDevice;
        private AutoReferencingExecutionState state;

        public HoudiniAutoReferencingControl()
        {
            this.kindComboBox = new ComboBox { Name = "kindComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(0, 4), Width = 220 };
            // Lists the enum member names. The AutoReferencingKind property converts between these
            // strings and the enum.
            this.kindComboBox.Items.AddRange(Array.ConvertAll(Enum.GetNames(typeof(HoudiniDevice.AutoReferencingKind)), name => (object)name));
            this.startButton = new Button { Name = "startButton", Text = "Start", Location = new Point(230, 3), UseVisualStyleBackColor = true };
            this.stateLabel = new Label { Name = "stateLabel", Location = new Point(0, 34), AutoSize = true };
            this.startButton.Click += (sender, e) => this.Start();
            this.Controls.AddRange(new Control[] { this.kindComboBox, this.startButton, this.stateLabel });
            this.Size = new Size(310, 56);
            this.DoAutoReferencingWriteToDevice = true;
            // Selects an item, so the AutoReferencingKind getter has one to parse from the start.
            this.AutoReferencingKind = HoudiniDevice.AutoReferencingKind.Complete;
        }

        /// <summary>Raised when the state changes.</summary>
        public event EventHandler StateChanged;

        /// <summary>Starts the auto referencing as soon as the device is set.</summary>
        public bool DoAutoStart { get; set; }

        /// <summary>The values found are written to the device (else only measured).</summary>
        public bool DoAutoReferencingWriteToDevice { get; set; }

        public HoudiniDevice.AutoReferencingKind AutoReferencingKind
        {
            // Parses the selected name back into the enum, so the combo box items must match the
            // enum names exactly.
            get { return (HoudiniDevice.AutoReferencingKind)Enum.Parse(typeof(HoudiniDevice.AutoReferencingKind), (string)this.kindComboBox.SelectedItem); }
            set { this.kindComboBox.SelectedItem = value.ToString(); }
        }

        /// <summary>The reply of the auto referencing command, null before it ran.</summary>
        public LCReplyData ReplyData { get; private set; }

        public AutoReferencingExecutionState State
        {
            get
            {
                return this.state;
            }

            private set
            {
                this.state = value;
                this.stateLabel.Text = value.ToString();
                // Start and the kind choice are locked only while executing, and come back on Done
                // or Error.
                this.startButton.Enabled = this.kindComboBox.Enabled = value != AutoReferencingExecutionState.Executing;
                if (this.StateChanged != null)
                {
                    this.StateChanged(this, EventArgs.Empty);
                }
            }
        }

        public HoudiniDevice HoudiniDevice
        {
            get
            {
                return this.houdiniDevice;
            }

            set
            {
                this.houdiniDevice = value;
                // Goes through BeginInvokeWhenShown rather than calling Start directly. Start then
                // runs on the UI thread after the current message, and its continuation binds to
                // that thread's context.
                if (value != null && this.DoAutoStart)
                {
                    this.BeginInvokeWhenShown(this.Start);
                }
            }
        }

        /// <summary>Runs the auto referencing in the background; the state follows it.</summary>
        public void Start()
        {
            // A Start during a run, or before any device is set, does nothing.
            if (this.houdiniDevice == null || this.State == AutoReferencingExecutionState.Executing)
            {
                return;
            }

            // The kind and the write flag are read here on the UI thread and captured. The worker
            // therefore never touches the combo box, and later changes do not affect the running
            // call.
            HoudiniDevice.AutoReferencingKind kind = this.AutoReferencingKind;
            bool writeToDevice = this.DoAutoReferencingWriteToDevice;
            // Set before the task starts, so the buttons are already locked and the guard above
            // already sees Executing.
            this.State = AutoReferencingExecutionState.Executing;
            // Start must be called on the UI thread: the continuation is scheduled on the
            // synchronization context current here, so it can update the label and buttons.
            Task.Run(() => this.houdiniDevice.DoAutoReferencing(kind, writeToDevice)).ContinueWith(
                task =>
                {
                    // An exception thrown by the call counts like a rejected command: ReplyData is
                    // null and the state becomes Error.
                    this.ReplyData = task.IsFaulted ? null : task.Result;
                    this.State = this.ReplyData != null && this.ReplyData.IsAcceptedCommand ? AutoReferencingExecutionState.Done : AutoReferencingExecutionState.Error;
                },
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void BeginInvokeWhenShown(MethodInvoker action)
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(action);
            }
            else
            {
                // Without a handle BeginInvoke cannot be used yet, so the action is queued for
                // when the handle is created.
                this.HandleCreated += (sender, e) => this.BeginInvoke(action);
            }
        }
    }

    /// <summary>
    /// The dialog of a multisampler's auto referencing: a text for the operator (the simple user
    /// interface) or the choice of the kind, and the auto referencing control. It closes with OK
    /// once the auto referencing is done; Cancel (if shown) leaves it.
    /// </summary>
    public class ControlScreenHoudiniAutoReferencingDialog : Form, INotifyPropertyChanged
    {
        private readonly Label messageLabel;
        private readonly Button okButton;
        private readonly Button cancelButton;
        private bool simpleUserInterface;

        public ControlScreenHoudiniAutoReferencingDialog()
        {
            this.Text = "Auto Referencing";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.messageLabel = new Label { Name = "messageLabel", Location = new Point(12, 12), Size = new Size(310, 60) };
            this.AutoReferencingControl = new HoudiniAutoReferencingControl { Name = "autoReferencingControl", Location = new Point(12, 80) };
            // OK stays disabled until a run reports Done.
            this.okButton = new Button { Name = "okButton", Text = Strings.Ok, DialogResult = DialogResult.OK, Location = new Point(166, 146), Enabled = false };
            this.cancelButton = new Button { Name = "cancelButton", Text = Strings.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(247, 146) };
            this.Controls.AddRange(new Control[] { this.messageLabel, this.AutoReferencingControl, this.okButton, this.cancelButton });
            this.ClientSize = new Size(334, 180);
            // Esc presses the Cancel button, though closing is still refused during a run.
            this.CancelButton = this.cancelButton;
            this.AutoReferencingControl.StateChanged += (sender, e) =>
            {
                // Both buttons are reset on every state change: OK only on Done, and Cancel on
                // anything but Executing.
                this.okButton.Enabled = this.State == AutoReferencingExecutionState.Done;
                this.cancelButton.Enabled = this.State != AutoReferencingExecutionState.Executing;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("State"));
                }

                // In the simple user interface a successful run ends the dialog with OK. Error
                // leaves it open.
                if (this.State == AutoReferencingExecutionState.Done && this.simpleUserInterface)
                {
                    this.DialogResult = DialogResult.OK;
                }
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public HoudiniAutoReferencingControl AutoReferencingControl { get; private set; }

        public HoudiniDevice HoudiniDevice
        {
            get { return this.AutoReferencingControl.HoudiniDevice; }
            set { this.AutoReferencingControl.HoudiniDevice = value; }
        }

        /// <summary>Only the text and the start are shown; the kind stays as set, and the dialog closes when done.</summary>
        public bool SimpleUserInterface
        {
            get
            {
                return this.simpleUserInterface;
            }

            set
            {
                this.simpleUserInterface = value;
                // Found by the Name set in the control's constructor. The combo box is hidden, not
                // disabled, so its selected kind still decides what Start runs.
                this.AutoReferencingControl.Controls["kindComboBox"].Visible = !value;
            }
        }

        public string SimpleUserInterfaceText
        {
            get { return this.messageLabel.Text; }
            set { this.messageLabel.Text = value; }
        }

        public bool ShowCancel
        {
            get { return this.cancelButton.Visible; }
            set { this.cancelButton.Visible = value; }
        }

        public AutoReferencingExecutionState State
        {
            get { return this.AutoReferencingControl.State; }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // the auto referencing runs on: the dialog stays until it ends
            if (this.State == AutoReferencingExecutionState.Executing)
            {
                // Closing by any route, including Cancel or Esc, is refused until the state leaves
                // Executing.
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }
    }
}
