/*
 * Shows four solvent sub-controls for the needle-wash multi mode and moves their values to and
 * from the instrument as one WASH:MULTI command. When the Instrument or Item property changes and
 * both a driver and a module exist, a HoudiniDevice is built, and its error and success events are
 * forwarded through RaiseCommandSent. PerformQuerySetpoint sends the WASH:MULTI? query and splits
 * the reply on commas, keeping commas inside quoted names. It then loads 18 fields into the
 * sub-controls in a fixed order. The send button formats the same 18 fields back into a set
 * command and sends it, re-querying when the reply is accepted, while edits in the sub-controls
 * toggle the button through CalculateIsValid.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class ControlScreenHoudiniMultiWashConfig : LC.InstrumentControlScreen.LCCustomControlBase
    {

        #region Private variables

        /// <summary>
        /// Null until the Instrument or Item property changes while both a driver and a module are
        /// set. Send and query return early while it is null, and each later change disposes it and
        /// replaces it.
        /// </summary>
        private HoudiniDevice houdiniDevice = null;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private ToolTip toolTip;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Each of the first three solvent controls carries five fields: channel, time, seat back
        /// flush, needle wash at flush port and name. Only these three decide whether the send
        /// button is enabled.
        /// </summary>
        private ControlScreenHoudiniMultiWashConfigSolvent controlScreenHoudiniMultiWashConfigSolvent1;
        /// <summary>
        /// Only this control's channel, seat back flush and needle wash at flush port go to and
        /// from the instrument; its time and name inputs are disabled in the designer.
        /// </summary>
        private ControlScreenHoudiniMultiWashConfigSolvent controlScreenHoudiniMultiWashConfigStartConditionSolvent;
        private ControlScreenHoudiniMultiWashConfigSolvent controlScreenHoudiniMultiWashConfigSolvent3;
        private ControlScreenHoudiniMultiWashConfigSolvent controlScreenHoudiniMultiWashConfigSolvent2;
        private Button sendButton;

        #endregion

        #region Constructor/Destructor

        public ControlScreenHoudiniMultiWashConfig()
        {

            // InitializeComponent must run first because it creates the child controls whose
            // events are hooked below; hooking them earlier would dereference null fields.
            InitializeComponent();
            UIControls2.Utilities.SetCorrectAutoScaleMode(this);

            groupBox3.Text = Strings.HoudiniSetNeedleWashMultiModeParameters;
            this.InstructionUserFriendlyName = Strings.HoudiniSetNeedleWashMultiModeParameters;

            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ControlScreenHoudiniMultiWashConfig_PropertyChanged);
            // An edit in any solvent control, including the start-condition one, re-evaluates the
            // send button, but CalculateIsValid does not consult the start-condition control's own
            // IsValid.
            controlScreenHoudiniMultiWashConfigSolvent1.PropertyChanged += controlScreenHoudiniMultiWashConfigSolvent_PropertyChanged;
            controlScreenHoudiniMultiWashConfigSolvent2.PropertyChanged += controlScreenHoudiniMultiWashConfigSolvent_PropertyChanged;
            controlScreenHoudiniMultiWashConfigSolvent3.PropertyChanged += controlScreenHoudiniMultiWashConfigSolvent_PropertyChanged;
            controlScreenHoudiniMultiWashConfigStartConditionSolvent.PropertyChanged += controlScreenHoudiniMultiWashConfigSolvent_PropertyChanged;


            sendButton.Click += new EventHandler(sendButton_Click);
        }
        #endregion

        #region Private methods
        private void startConditionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            sendButton.Enabled = CalculateIsValid();
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            sendButton.Enabled = CalculateIsValid();
        }

        private void controlScreenHoudiniMultiWashConfigSolvent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            sendButton.Enabled = CalculateIsValid();
        }

        private void samplerPaletteControl1_PaletteClicked(object sender, SamplerPaletteTrayControl.PaletteClickedEventArgs e)
        {
            // Flips the clicked palette's in-use flag in place on the PaletteInformation carried
            // by the event.
            e.PaletteInformation.IsInUse = !e.PaletteInformation.IsInUse;
        }

        private void ControlScreenHoudiniMultiWashConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Instrument":
                case "Item":
                    // Building the device needs both the driver and the module from the base
                    // class; if either is missing, the previous device, if any, stays as it is.
                    if (_deviceDriver != null && _module != null)
                    {
                        // The old device's driver is unhooked and the device disposed before a new
                        // one is built, so repeated Instrument/Item notifications do not stack
                        // DataReceived handlers or leave old devices alive.
                        if (houdiniDevice != null)
                        {
                            houdiniDevice.DeviceDriver.DataReceived -= deviceDriver_DataReceived;
                            houdiniDevice.Dispose();
                        }

                        houdiniDevice = new HoudiniDevice(_deviceDriver, _module);
                        houdiniDevice.DeviceError += lcDevice_DeviceError;
                        houdiniDevice.DeviceCommandSucceeded += lcDevice_DeviceCommandSucceeded;

                        _deviceDriver.DataReceived += deviceDriver_DataReceived;
                    }

                    break;

                case "CurrentProductLevel":
                    bool isReadOnlyAllowed = IsSufficientProductLevel("IS") | IsSufficientProductLevel("DEV");
                    bool isFSE = IsSufficientProductLevel("FSE");

                    break;
            }
        }

        private void deviceDriver_DataReceived(object sender, LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            // Invoke needs a live window handle, so events that arrive before the handle exists or
            // after disposal are dropped rather than marshalled.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            // Driver events can arrive on a non-UI thread; the handler re-enters itself on the UI
            // thread through a blocking Invoke, and the worker-thread call then returns.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() =>
                {
                    deviceDriver_DataReceived(sender, e);
                }));

                return;
            }

            var data = e.Data as LabDeviceToolkit.IO.LCEventData;
            if (data == null)
            {
                return;
            }
        }

        public override void PerformQuerySetpoint()
        {
            if (houdiniDevice == null)
            {
                return;
            }

            if (houdiniDevice != null)
            {
                // This is a blocking round trip. The reply is split and, only when the device
                // accepted the query, written into the four solvent controls.
                var reply = houdiniDevice.SendCommandSynchronously("WASH:MULTI?");

                string[] replies = SplitWashMultiCommandReply(reply);

                if (replies != null)
                {
                    AssignMultiWashSettings(replies);
                }
            }

            // Disabling comes after the assignments. If they raise PropertyChanged and the handler
            // re-enables the button, freshly loaded values still end with nothing pending to send.
            sendButton.Enabled = false;
        }

        private string[] SplitWashMultiCommandReply(LabDeviceToolkit.IO.LCReplyData reply)
        {
            // A rejected command yields null, which PerformQuerySetpoint treats as nothing to
            // load.
            if (!reply.IsAcceptedCommand)
            {
                return null;
            }

            string part = string.Empty;
            // This flag is true while the scan is outside a quoted name. Commas seen then become
            // tab separators, while commas inside quotes stay as text.
            bool isBetweenQuotes = true;
            foreach (char c in reply.Reply)
            {
                if (c == ',' && isBetweenQuotes)
                {
                    part += '\t';
                }
                else
                {
                    part += c;

                    // Quote characters are kept in the output, and each one flips the flag. An
                    // empty name "" flips it twice, leaving the state unchanged. Example:
                    // 1,2,0,1,"A,B",3 becomes 1, 2, 0, 1, "A,B", 3 joined by tabs, which splits
                    // into six parts with the quoted name intact.
                    if (c == '\"')
                    {
                        // Handles for example "", this will not add anything as scenario handles when entering ""
                        isBetweenQuotes = !isBetweenQuotes;
                    }
                }
            }

            // StringSplitOptions.None keeps empty fields, so every field stays at the position
            // AssignMultiWashSettings expects.
            string[] replies = part.Split(new[] { "\t" }, StringSplitOptions.None);
            return replies;
        }

        private bool CalculateIsValid()
        {
            // The start-condition control's IsValid is not part of this check.
            return (controlScreenHoudiniMultiWashConfigSolvent1.IsValid &&
                    controlScreenHoudiniMultiWashConfigSolvent2.IsValid &&
                    controlScreenHoudiniMultiWashConfigSolvent3.IsValid);
        }

        private void AssignMultiWashSettings(string[] replies)
        {
            // Needs at least 18 parts, with numeric text in every integer slot; otherwise indexing
            // or Convert.ToInt32 throws. Parts 0-4, 5-9 and 10-14 map to solvents 1-3 as channel,
            // time, seat back flush, needle wash at flush port and name.
            AssignMultiWashSettings(controlScreenHoudiniMultiWashConfigSolvent1,
                                    Convert.ToInt32(replies[0]),
                                    Convert.ToInt32(replies[1]),
                                    Convert.ToInt32(replies[2]),
                                    Convert.ToInt32(replies[3]),
                                    replies[4].Trim('\"'));  // removing quotes as they mess with the UI, they will be included again when the setpoint string is built

            AssignMultiWashSettings(controlScreenHoudiniMultiWashConfigSolvent2,
                                    Convert.ToInt32(replies[5]),
                                    Convert.ToInt32(replies[6]),
                                    Convert.ToInt32(replies[7]),
                                    Convert.ToInt32(replies[8]),
                                    replies[9].Trim('\"'));  // removing quotes as they mess with the UI, they will be included again when the setpoint string is built

            AssignMultiWashSettings(controlScreenHoudiniMultiWashConfigSolvent3,
                                    Convert.ToInt32(replies[10]),
                                    Convert.ToInt32(replies[11]),
                                    Convert.ToInt32(replies[12]),
                                    Convert.ToInt32(replies[13]),
                                    replies[14].Trim('\"'));  // removing quotes as they mess with the UI, they will be included again when the setpoint string is built

            // The start condition has only three fields in the reply (15-17). Its time is set to 0
            // and its name to the not-applicable text, and BuildSetCommandString sends neither
            // back.
            AssignMultiWashSettings(controlScreenHoudiniMultiWashConfigStartConditionSolvent,
                                    Convert.ToInt32(replies[15]),
                                    0,
                                    Convert.ToInt32(replies[16]),
                                    Convert.ToInt32(replies[17]),
                                    Strings.DVCNotApplicable);
        }

        private void AssignMultiWashSettings(ControlScreenHoudiniMultiWashConfigSolvent solventControl, int channel, int time, int seatBackFlush, int needleWashAtFlushPort, string solventName)
        {
            solventControl.Channel = channel;
            solventControl.Time = time;
            solventControl.SeatBackFlush = seatBackFlush;
            solventControl.NeedleWashAtFlushPort = needleWashAtFlushPort;
            solventControl.SolventName = solventName;
        }

        private string BuildSetCommandString()
        {
            // Writes the 18 fields in the order AssignMultiWashSettings reads them, wrapping each
            // name in the quotes that were trimmed on load; invariant culture keeps the numbers
            // free of locale formatting. Example: solvent 1 with channel 1, time 2, flush 0, wash
            // 1 and name Water starts the string as WASH:MULTI 1,2,0,1,"Water",...
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                "WASH:MULTI {0},{1},{2},{3},\"{4}\",{5},{6},{7},{8},\"{9}\",{10},{11},{12},{13},\"{14}\",{15},{16},{17}",
                                controlScreenHoudiniMultiWashConfigSolvent1.Channel,
                                controlScreenHoudiniMultiWashConfigSolvent1.Time,
                                controlScreenHoudiniMultiWashConfigSolvent1.SeatBackFlush,
                                controlScreenHoudiniMultiWashConfigSolvent1.NeedleWashAtFlushPort,
                                controlScreenHoudiniMultiWashConfigSolvent1.SolventName,

                                controlScreenHoudiniMultiWashConfigSolvent2.Channel,
                                controlScreenHoudiniMultiWashConfigSolvent2.Time,
                                controlScreenHoudiniMultiWashConfigSolvent2.SeatBackFlush,
                                controlScreenHoudiniMultiWashConfigSolvent2.NeedleWashAtFlushPort,
                                controlScreenHoudiniMultiWashConfigSolvent2.SolventName,

                                controlScreenHoudiniMultiWashConfigSolvent3.Channel,
                                controlScreenHoudiniMultiWashConfigSolvent3.Time,
                                controlScreenHoudiniMultiWashConfigSolvent3.SeatBackFlush,
                                controlScreenHoudiniMultiWashConfigSolvent3.NeedleWashAtFlushPort,
                                controlScreenHoudiniMultiWashConfigSolvent3.SolventName,

                                controlScreenHoudiniMultiWashConfigStartConditionSolvent.Channel,
                                controlScreenHoudiniMultiWashConfigStartConditionSolvent.SeatBackFlush,
                                controlScreenHoudiniMultiWashConfigStartConditionSolvent.NeedleWashAtFlushPort);

        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            if (houdiniDevice == null)
            {
                return;
            }

            Instruction = BuildSetCommandString();

            var setpointEventArgs = PerformSendSetpoint();

            // Only an LCReplyData marked accepted counts as success. Any other outcome leaves the
            // button enabled, so the same values can be sent again.
            if (setpointEventArgs != null && setpointEventArgs.ReplyData != null && setpointEventArgs.ReplyData is LabDeviceToolkit.IO.LCReplyData && ((LabDeviceToolkit.IO.LCReplyData)setpointEventArgs.ReplyData).IsAcceptedCommand)
            {
                sendButton.Enabled = false;

                // Refresh the UI with the settings now held by the instrument
                PerformQuerySetpoint();
            }
        }

        private void ReadMultiWashSettings()
        {
        }


        #endregion

        #region Events

        /// <summary>
        /// Both this handler and lcDevice_DeviceError pass the reply to RaiseCommandSent on the UI
        /// thread, after the same disposal and handle guard used for driver data.
        /// </summary>
        private void lcDevice_DeviceCommandSucceeded(object sender, DeviceEventEventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                DoInvokeMethod(new MethodInvoker(() =>
                {
                    lcDevice_DeviceCommandSucceeded(sender, e);
                }));
                return;
            }

            RaiseCommandSent(e.ReplyData);

        }

        private void lcDevice_DeviceError(object sender, DeviceEventEventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() =>
                {
                    lcDevice_DeviceError(sender, e);
                }));

                return;
            }

            RaiseCommandSent(e.ReplyData);
        }

        private void plateTypeBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }


        private void comboBox_DropDown(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;

            if (comboBox == null)
            {
                return;
            }

            foreach (var item in comboBox.Items)
            {
                // Each item is measured on one line with an unbounded size in the control's Font,
                // and DropDownWidth only ever grows. Example: items measuring 80 and 140 pixels
                // with a 100-pixel drop-down leave it at 140.
                var itemSize = TextRenderer.MeasureText(item.ToString(), Font, new System.Drawing.Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine);
                if (comboBox.DropDownWidth < itemSize.Width)
                {
                    comboBox.DropDownWidth = itemSize.Width;
                }
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "ControlScreenHoudiniMultiWashConfig.components", Justification = "Who knows which of the fields it's referring to")]
        protected override void Dispose(bool disposing)
        {
            // The designer components, the error provider and tooltip, are released only on the
            // disposing path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);

            // Device disposal and handler removal sit outside the disposing check and run after
            // base.Dispose. Removing the DataReceived handler stops the driver from calling back
            // into this control.
            if (houdiniDevice != null)
            {
                houdiniDevice.Dispose();
            }

            if (_deviceDriver != null)
            {
                _deviceDriver.DataReceived -= deviceDriver_DataReceived;
            }
        }
        /// <summary>
        /// Container created in InitializeComponent that owns the error provider and tooltip, so
        /// disposing it releases both.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: the four solvent controls sit in table columns 0-3 as solvent 1, 2, 3
        /// and the start condition. Only solvent 1 shows labels, and the start condition has its
        /// time and name inputs disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlScreenHoudiniMultiWashConfig));
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.sendButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.controlScreenHoudiniMultiWashConfigSolvent3 = new ControlScreenHoudiniMultiWashConfigSolvent();
            this.controlScreenHoudiniMultiWashConfigSolvent1 = new ControlScreenHoudiniMultiWashConfigSolvent();
            this.controlScreenHoudiniMultiWashConfigSolvent2 = new ControlScreenHoudiniMultiWashConfigSolvent();
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent = new ControlScreenHoudiniMultiWashConfigSolvent();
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
            this.groupBox3.Controls.Add(this.sendButton);
            this.groupBox3.Controls.Add(this.tableLayoutPanel1);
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
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.controlScreenHoudiniMultiWashConfigSolvent3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.controlScreenHoudiniMultiWashConfigSolvent1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.controlScreenHoudiniMultiWashConfigSolvent2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.controlScreenHoudiniMultiWashConfigStartConditionSolvent, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // controlScreenHoudiniMultiWashConfigSolvent3
            // 
            this.controlScreenHoudiniMultiWashConfigSolvent3.Channel = -1;
            resources.ApplyResources(this.controlScreenHoudiniMultiWashConfigSolvent3, "controlScreenHoudiniMultiWashConfigSolvent3");
            this.controlScreenHoudiniMultiWashConfigSolvent3.Name = "controlScreenHoudiniMultiWashConfigSolvent3";
            this.controlScreenHoudiniMultiWashConfigSolvent3.NeedleWashAtFlushPort = -1;
            this.controlScreenHoudiniMultiWashConfigSolvent3.NeedleWashAtFlushPortEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent3.SeatBackFlush = -1;
            this.controlScreenHoudiniMultiWashConfigSolvent3.SeatBackFlushEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent3.ShowLabels = false;
            this.controlScreenHoudiniMultiWashConfigSolvent3.SolventName = "";
            this.controlScreenHoudiniMultiWashConfigSolvent3.SolventNameEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent3.Time = 0;
            this.controlScreenHoudiniMultiWashConfigSolvent3.TimeEnabled = true;
            // 
            // controlScreenHoudiniMultiWashConfigSolvent1
            // 
            this.controlScreenHoudiniMultiWashConfigSolvent1.Channel = 0;
            resources.ApplyResources(this.controlScreenHoudiniMultiWashConfigSolvent1, "controlScreenHoudiniMultiWashConfigSolvent1");
            this.controlScreenHoudiniMultiWashConfigSolvent1.Name = "controlScreenHoudiniMultiWashConfigSolvent1";
            this.controlScreenHoudiniMultiWashConfigSolvent1.NeedleWashAtFlushPort = 0;
            this.controlScreenHoudiniMultiWashConfigSolvent1.NeedleWashAtFlushPortEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent1.SeatBackFlush = 0;
            this.controlScreenHoudiniMultiWashConfigSolvent1.SeatBackFlushEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent1.ShowLabels = true;
            this.controlScreenHoudiniMultiWashConfigSolvent1.SolventName = "";
            this.controlScreenHoudiniMultiWashConfigSolvent1.SolventNameEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent1.Time = 0;
            this.controlScreenHoudiniMultiWashConfigSolvent1.TimeEnabled = true;
            // 
            // controlScreenHoudiniMultiWashConfigSolvent2
            // 
            this.controlScreenHoudiniMultiWashConfigSolvent2.Channel = -1;
            resources.ApplyResources(this.controlScreenHoudiniMultiWashConfigSolvent2, "controlScreenHoudiniMultiWashConfigSolvent2");
            this.controlScreenHoudiniMultiWashConfigSolvent2.Name = "controlScreenHoudiniMultiWashConfigSolvent2";
            this.controlScreenHoudiniMultiWashConfigSolvent2.NeedleWashAtFlushPort = -1;
            this.controlScreenHoudiniMultiWashConfigSolvent2.NeedleWashAtFlushPortEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent2.SeatBackFlush = -1;
            this.controlScreenHoudiniMultiWashConfigSolvent2.SeatBackFlushEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent2.ShowLabels = false;
            this.controlScreenHoudiniMultiWashConfigSolvent2.SolventName = "";
            this.controlScreenHoudiniMultiWashConfigSolvent2.SolventNameEnabled = true;
            this.controlScreenHoudiniMultiWashConfigSolvent2.Time = 0;
            this.controlScreenHoudiniMultiWashConfigSolvent2.TimeEnabled = true;
            // 
            // controlScreenHoudiniMultiWashConfigStartConditionSolvent
            // 
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.Channel = -1;
            resources.ApplyResources(this.controlScreenHoudiniMultiWashConfigStartConditionSolvent, "controlScreenHoudiniMultiWashConfigStartConditionSolvent");
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.Name = "controlScreenHoudiniMultiWashConfigStartConditionSolvent";
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.NeedleWashAtFlushPort = -1;
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.NeedleWashAtFlushPortEnabled = true;
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.SeatBackFlush = -1;
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.SeatBackFlushEnabled = true;
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.ShowLabels = false;
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.SolventName = "";
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.SolventNameEnabled = false;
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.Time = 1;
            this.controlScreenHoudiniMultiWashConfigStartConditionSolvent.TimeEnabled = false;
            // 
            // ControlScreenHoudiniMultiWashConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Name = "ControlScreenHoudiniMultiWashConfig";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Pairs display text with an arbitrary tag. ToString returns the text, which is what a
        /// ComboBox shows for the item.
        /// </summary>
        private class TaggedComboBoxItem
        {
            private string text;
            private object tag;

            public TaggedComboBoxItem(string text, object tag)
            {
                this.text = text;
                this.tag = tag;
            }

            public string Text
            {
                get { return text; }
                set { text = value; }
            }

            public object Tag
            {
                get { return tag; }
                set { tag = value; }
            }

            public override string ToString()
            {
                return text;
            }
        }
    }
}
