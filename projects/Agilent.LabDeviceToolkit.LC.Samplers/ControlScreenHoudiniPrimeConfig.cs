/*
 * Edits and sends the three solvent/time pairs of the Houdini prime configuration, and reads them
 * back from the device. When the Instrument or Item property changes, the screen builds a
 * HoudiniDevice wrapper over the current driver and module. Every query and send path does nothing
 * until that wrapper exists. Each of the three solvent columns reports edits through
 * PropertyChanged, and the send button is enabled only while all three are valid. A click sends
 * "PRIME:SOLV" with six comma-separated integers. An accepted reply triggers a "PRIME:SOLV?"
 * query, which reloads the columns and disables the button again.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    ///		Control screen for Houdini Prime configuration.
    /// </summary>
    public class ControlScreenHoudiniPrimeConfig : LCCustomControlBase
    {
        private ErrorProvider errorProvider;
        private ToolTip toolTip;
        private GroupBox groupBox3;
        private Button sendButton;
        private TableLayoutPanel tableLayoutPanel1;
        private ControlScreenHoudiniPrimeConfigSolvent solvent1;
        private ControlScreenHoudiniPrimeConfigSolvent solvent3;
        private ControlScreenHoudiniPrimeConfigSolvent solvent2;
        /// <summary>
        /// Null until both the driver and the module are known, and replaced on each later
        /// Instrument or Item change.
        /// </summary>
        private HoudiniDevice houdiniDevice = null;
        private IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ControlScreenHoudiniPrimeConfig()
        {
            InitializeComponent();

            Utilities.SetCorrectAutoScaleMode(this);

            // 
            // Strings
            //
            this.groupBox3.Text = Strings.HoudiniSetPrimeParameters;

            this.InstructionUserFriendlyName = Strings.HoudiniSetPrimeParameters;
            PropertyChanged += ControlScreenHoudiniPrimeConfig_PropertyChanged;
            // All three columns share one handler, so an edit in any column re-checks all three
            // before the button state changes.
            solvent1.PropertyChanged += solvent_PropertyChanged;
            solvent2.PropertyChanged += solvent_PropertyChanged;
            solvent3.PropertyChanged += solvent_PropertyChanged;
            sendButton.Click += sendButton_Click;
        }

        void solvent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Loading values from the device also fires this handler, which is why
            // PerformQuerySetpoint disables the button again afterwards.
            sendButton.Enabled = CalculateIsValid();
        }

        // 
        // Handles the PropertyChanged event of the ControlScreenHoudiniPrimeConfig control.
        // 
        void ControlScreenHoudiniPrimeConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Instrument":
                case "Item":
                    // Before a new wrapper is built, the old one is unsubscribed and disposed.
                    // Otherwise deviceDriver_DataReceived would stay attached to the previous
                    // driver, and events from both wrappers would reach this screen.
                    if (_deviceDriver != null && _module != null)
                    {
                        if (houdiniDevice != null)
                        {
                            houdiniDevice.DeviceDriver.DataReceived -= deviceDriver_DataReceived;
                            houdiniDevice.Dispose();
                        }
                        houdiniDevice = new HoudiniDevice(_deviceDriver, _module);
                        houdiniDevice.DeviceError += this.lcDevice_DeviceError;
                        houdiniDevice.DeviceCommandSucceeded += this.lcDevice_DeviceCommandSucceeded;
                        _deviceDriver.DataReceived += deviceDriver_DataReceived;
                    }
                    break;
                case "CurrentProductLevel":
                    break;
            }
        }

        private void deviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Invoke needs a live window handle, so events that arrive before the handle exists or
            // after disposal are dropped.
            if ((IsDisposed) || (!IsHandleCreated))
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => deviceDriver_DataReceived(sender, e)));
            }
            else
            {
                LCEventData data = e.Data as LCEventData;
                if (data == null)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Performs the query setpoint.
        /// </summary>
        public override void PerformQuerySetpoint()
        {
            if (this.houdiniDevice == null)
                return;

            if (houdiniDevice != null)
            {
                // The query blocks until the device replies. A rejected reply leaves the columns
                // as they were.
                var reply = houdiniDevice.SendCommandSynchronously("PRIME:SOLV?");

                string[] replies = reply.IsAcceptedCommand ? reply.Reply.Split(',') : null;
                if (replies != null)
                {
                    AssignPrimeSettings(replies);
                }
            }
            // This runs even when the query fails. Loading the values raises column change events
            // that can re-enable the button, so it is cleared here to show that nothing is
            // pending.
            sendButton.Enabled = false;
        }

        /// <summary>
        /// Splits the replies of a wash multi command.
        /// </summary>
        /// <param name="reply">The reply.</param>
        /// <returns></returns>
        private string[] SplitWashMultiCommandReply(LCReplyData reply)
        {
            if (!reply.IsAcceptedCommand)
                return null;

            string splitter = string.Empty;
            bool commaInQuotes = true;
            string response = reply.Reply;
            for (int i = 0; i < response.Length; i++)
            {
                char character = response[i];
                if (character == ',' && commaInQuotes)
                {
                    splitter += "\t";
                }
                else
                {
                    splitter += character;
                    if (character == '"')
                        commaInQuotes = !commaInQuotes;
                }
            }

            return splitter.Split(new string[] { "\t" }, StringSplitOptions.None);
        }

        /// <summary>
        /// Calculates whether the prime configuration is valid or not.
        /// </summary>
        /// <returns></returns>
        private bool CalculateIsValid()
        {
            // A fresh column reports Solvent -1 until a value is loaded or picked, so validity
            // then rests only on its time box.
            return solvent1.IsValid && solvent2.IsValid && solvent3.IsValid;
        }

        /// <summary>
        /// The reply holds six values, as pairs of channel and time in column order:
        /// "1,30,2,0,0,15" gives column 1 channel 1 and time 30, and column 3 channel 0 and time
        /// 15. Fewer than six parts throws IndexOutOfRangeException, and a non-numeric part throws
        /// FormatException.
        /// </summary>
        private void AssignPrimeSettings(string[] replies)
        {
            AssignPrimeSettings(solvent1, Convert.ToInt32(replies[0]), Convert.ToInt32(replies[1]));
            AssignPrimeSettings(solvent2, Convert.ToInt32(replies[2]), Convert.ToInt32(replies[3]));
            AssignPrimeSettings(solvent3, Convert.ToInt32(replies[4]), Convert.ToInt32(replies[5]));
        }

        private void AssignPrimeSettings(ControlScreenHoudiniPrimeConfigSolvent solventControl, int channel, int time)
        {
            // A channel outside the combo box range is ignored by the Solvent setter, so the
            // column keeps its previous selection while the time is still applied.
            solventControl.Solvent = channel;
            solventControl.Time = time;
        }

        /// <summary>
        /// Builds the set command string.
        /// </summary>
        /// <returns></returns>
        private string BuildSetCommandString()
        {
            // The invariant culture keeps the integers free of culture-specific formatting, giving
            // for example "PRIME:SOLV 1,30,2,0,0,15". An unselected column is sent as -1.
            return string.Format(CultureInfo.InvariantCulture,
                "PRIME:SOLV {0},{1},{2},{3},{4},{5}",
                solvent1.Solvent,
                solvent1.Time,
                solvent2.Solvent,
                solvent2.Time,
                solvent3.Solvent,
                solvent3.Time);
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            if (this.houdiniDevice == null)
                return;

            Instruction = BuildSetCommandString();
            var result = PerformSendSetpoint();
            // Only an accepted LCReplyData counts as success. The re-query then shows what the
            // device actually stored. Any other result leaves the button enabled so the user can
            // resend.
            if (result != null && result.ReplyData != null &&
                result.ReplyData is LCReplyData && ((LCReplyData)result.ReplyData).IsAcceptedCommand)
            {
                sendButton.Enabled = false;
                PerformQuerySetpoint();
            }
        }

        private void lcDevice_DeviceCommandSucceeded(object sender, DeviceEventEventArgs e)
        {
            if ((IsDisposed) || (!IsHandleCreated))
            {
                return;
            }

            // The handler re-enters itself on the UI thread, so RaiseCommandSent always runs
            // there.
            if (InvokeRequired)
            {
                DoInvokeMethod(new MethodInvoker(() => lcDevice_DeviceCommandSucceeded(sender, e)));
            }
            else
            {
                RaiseCommandSent(e.ReplyData);
            }
        }

        private void lcDevice_DeviceError(object sender, DeviceEventEventArgs e)
        {
            if ((IsDisposed) || (!IsHandleCreated))
            {
                return;
            }

            // This takes the same path as the success handler: the reply data of a failed command
            // is also reported through RaiseCommandSent.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => this.lcDevice_DeviceError(sender, e)));
            }
            else
            {
                RaiseCommandSent(e.ReplyData);
            }
        }

        /// <summary> Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            // The wrapper and the driver subscription are released after base disposal, only when
            // disposing is true.
            if (disposing && houdiniDevice != null)
            {
                houdiniDevice.Dispose();
            }
            if (disposing && _deviceDriver != null)
            {
                _deviceDriver.DataReceived -= deviceDriver_DataReceived;
            }
        }

        /// <summary>
        /// solvent1 is the only column with ShowLabels true, so the row labels appear once at the
        /// left of the table. Columns 2 and 3 show only their value panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlScreenHoudiniPrimeConfig));
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.sendButton = new System.Windows.Forms.Button();
            this.solvent2 = new ControlScreenHoudiniPrimeConfigSolvent();
            this.solvent3 = new ControlScreenHoudiniPrimeConfigSolvent();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.solvent1 = new ControlScreenHoudiniPrimeConfigSolvent();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tableLayoutPanel1);
            this.groupBox3.Controls.Add(this.sendButton);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // sendButton
            // 
            resources.ApplyResources(this.sendButton, "sendButton");
            this.sendButton.Name = "sendButton";
            this.sendButton.UseVisualStyleBackColor = true;
            // 
            // solvent2
            // 
            this.solvent2.Solvent = -1;
            resources.ApplyResources(this.solvent2, "solvent2");
            this.solvent2.Name = "solvent2";
            this.solvent2.ShowLabels = false;
            this.solvent2.Time = 0;
            this.solvent2.TimeEnabled = true;
            // 
            // solvent3
            // 
            this.solvent3.Solvent = -1;
            resources.ApplyResources(this.solvent3, "solvent3");
            this.solvent3.Name = "solvent3";
            this.solvent3.ShowLabels = false;
            this.solvent3.Time = 0;
            this.solvent3.TimeEnabled = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.solvent1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.solvent3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.solvent2, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // solvent1
            // 
            this.solvent1.Solvent = -1;
            resources.ApplyResources(this.solvent1, "solvent1");
            this.solvent1.Name = "solvent1";
            this.solvent1.ShowLabels = true;
            this.solvent1.Time = 0;
            this.solvent1.TimeEnabled = true;
            // 
            // ControlScreenHoudiniPrimeConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Name = "ControlScreenHoudiniPrimeConfig";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
