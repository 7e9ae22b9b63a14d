/*
 * Shows two drop-down lists for the analytical and preparative loop capillaries of a sampler,
 * fills them from the device's list of possible capillaries, preselects the installed ones, and
 * sends the chosen pair back as one command. When the Instrument or Item property changes and both
 * driver and module are set, a new HathiDevice is built over them and the lists are reloaded. Each
 * reload also records a restore command holding the installed values at that moment. Picking an
 * entry enables the send button; a send the device accepts disables it and marks the configuration
 * changed, which lets RestorePreviousSetting replay the recorded command.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

    /// <summary>
    /// Control screen supporting ToolKit
    /// </summary>
    public partial class ControlScreenHathiSamplerCapillaryConfig : LCCustomControlBase
    {
        /// <summary>
        /// Replaced on every Instrument or Item change once driver and module both exist; while it
        /// is null, the send and reload paths return early.
        /// </summary>
        private HathiDevice hathiDevice = null;

        /// <summary>
        /// Semicolon-joined setting commands built at the last reload, for example LOOP:ANA "a";
        /// LOOP:PREP "b"; stays empty if neither list matched the device's reply.
        /// </summary>
        private string restoreCommand = string.Empty;
        /// <summary>
        /// Set only after a send the device accepted and not cleared here afterwards; it gates
        /// RestorePreviousSetting.
        /// </summary>
        private bool isConfigurationChanged = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlScreenHathiSamplerCapillaryConfig"/> class.
        /// </summary>
        public ControlScreenHathiSamplerCapillaryConfig()
        {
            this.InitializeComponent();

            Agilent.LabDeviceToolkit.UIControls2.Utilities.SetCorrectAutoScaleMode(this);

            // Starts disabled so nothing can be sent until the user changes a selection after the
            // lists are loaded.
            this.sendButton.Enabled = false;

            // Driver and module are checked only when Instrument or Item change, so device
            // creation and list loading happen from this handler rather than here.
            this.PropertyChanged += this.ControlScreenHoudiniPlateAndNeedleConfig_PropertyChanged;
            this.sendButton.Click += this.sendButton_Click;

            // Both lists share one handler that widens the drop-down to fit the longest entry.
            this.loopAnalyticalCapillaryComboBox.DropDown += this.comboBox_DropDown;
            this.loopPreparativeCapillaryComboBox.DropDown += this.comboBox_DropDown;
        }

        // for getting the enableddisabled status
        private void samplerPaletteControl1_PaletteClicked(object sender, SamplerPaletteTrayControl.PaletteClickedEventArgs e)
        {
            e.PaletteInformation.IsInUse = !e.PaletteInformation.IsInUse;
        }

        private void ControlScreenHoudiniPlateAndNeedleConfig_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Instrument":
                case "Item":
                    // Both are needed to build a HathiDevice; if either is missing, any previous
                    // device is kept unchanged.
                    if (this._deviceDriver != null && this._module != null)
                    {
                        // The old device is detached and disposed first so it no longer raises
                        // events into this control after the replacement.
                        if (this.hathiDevice != null)
                        {
                            this.hathiDevice.DeviceDriver.DataReceived -= this.deviceDriver_DataReceived;
                            this.hathiDevice.Dispose();
                        }

                        this.hathiDevice = new HathiDevice(this._deviceDriver, this._module);
                        // The handler removes itself when the startup-completed event arrives.
                        this._deviceDriver.DataReceived += this.deviceDriver_DataReceived;

                        // Reloading queries the device synchronously, so this blocks the UI thread
                        // until the replies come back.
                        this.InitializeComboBoxes();
                    }

                    break;

                case "CurrentProductLevel":
                    bool isInterude = this.IsSufficientProductLevel("IS") | this.IsSufficientProductLevel("DEV");
                    this.groupBox2.Visible = true; // Always Visible.

                    bool isFse = this.IsSufficientProductLevel("FSE");
                    // Because the group box was just made visible, the control's height becomes
                    // the group box height.
                    this.CaluculateHeight();
                    break;

                default:
                    break;
            }
        }

        private void CaluculateHeight()
        {
            // With a visible group box 120 px high, the control becomes 120 px high; a hidden one
            // would give 0.
            int checksampleheaderpanel = this.groupBox2.Visible ? this.groupBox2.Height : 0;
            this.Height = checksampleheaderpanel;
        }

        private void NeedlesInformation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.DoInvokeMethod(new MethodInvoker(delegate
               {
                   this.NeedlesInformation_PropertyChanged(sender, e);
               }));
                return;
            }

            string i;
            switch (i = e.PropertyName)
            {
                case "Needle1Exists":
                case "Needle2Exists":
                    this.InitializeComboBoxes();
                    break;
                default:
                    break;
            }
        }

        private void deviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                // Re-enters on the UI thread and blocks the calling thread until it finishes.
                this.Invoke((MethodInvoker)delegate { this.deviceDriver_DataReceived(sender, e); });
                return;
            }

            // Payloads of any other type are ignored.
            LCEventData eventData = e.Data as LCEventData;

            if (eventData == null)
            {
                return;
            }

            switch (eventData.CodeNumber)
            {
                case 0x81: // startup completed
                    // After the first startup-completed event, no further events reach this
                    // handler until the next Instrument or Item change subscribes it again.
                    this._deviceDriver.DataReceived -= this.deviceDriver_DataReceived;
                    break;
            }
        }

        /// <summary>
        /// Performs a query of the current setpoint(s) and initializes controls with these setpoints.
        /// </summary>
        public override void PerformQuerySetpoint()
        {
            // For hathi there is no default command to quering current setpoints
        }

        /// <summary>
        /// Restore previous state when cancel button is clicked after changing the state.
        /// </summary>
        /// <returns>Restore command acknowledge</returns>
        public bool RestorePreviousSetting()
        {
            // Both conditions are needed; without a prior accepted send or a recorded command it
            // returns false, the same result as a rejected command.
            if (this.isConfigurationChanged && !string.IsNullOrEmpty(this.restoreCommand))
            {
                // Sends the values recorded at the last reload; a send does not trigger a reload,
                // so these are the settings from before the user's change.
                LCReplyData replyData = this.hathiDevice.SendCommandSynchronously(this.restoreCommand);

                return replyData.IsAcceptedCommand;
            }

            return false;
        }

        private void InitializeCapillaryComboBoxes(ComboBox loopAnalyticalComboBox, ComboBox loopPreparativeComboBox)
        {
            // Stays disabled after reload, because the selection handlers are detached while the
            // installed values are selected.
            this.sendButton.Enabled = false;
            if (this.hathiDevice == null)
            {
                return;
            }

            // Detached so the selections made programmatically below do not enable the send
            // button.
            loopAnalyticalComboBox.SelectedIndexChanged -= this.capillaryComboBox_SelectedIndexChanged;
            loopPreparativeComboBox.SelectedIndexChanged -= this.capillaryComboBox_SelectedIndexChanged;

            Dictionary<string, Dictionary<string, string>> capillariesDictionary;
            // The outer key names a list group; the inner key is the capillary identifier sent to
            // the device and its value is the text shown to the user.
            capillariesDictionary = this.hathiDevice.QueryPossibleCapillaries();

            loopAnalyticalComboBox.Items.Clear();
            // If the group key is missing, the list stays empty and nothing can be selected for
            // it.
            if (capillariesDictionary.ContainsKey("loop.Ana")) // This key should be consistent with ID value in xml for HathiPluginForHPSamplerCapillary.xml
            {
                foreach (string text in capillariesDictionary["loop.Ana"].Keys)
                {
                    // The shown text is the inner value and the tag is the inner key, so the
                    // identifier, not the display text, goes into commands.
                    loopAnalyticalComboBox.Items.Add(new TaggedComboBoxItem(capillariesDictionary["loop.Ana"][text], text));
                }
            }

            loopPreparativeComboBox.Items.Clear();
            if (capillariesDictionary.ContainsKey("loop.Prep")) // This key should be consistent with ID value in xml for HathiPluginForHPSamplerCapillary.xml
            {
                foreach (string text in capillariesDictionary["loop.Prep"].Keys)
                {
                    loopPreparativeComboBox.Items.Add(new TaggedComboBoxItem(capillariesDictionary["loop.Prep"][text], text));
                }
            }

            // query the capillary currently installed
            string command = "LOOP:ANA?";
            // The reply is matched against item tags; clearing the items above reset the
            // selection, so if nothing matches, the list stays unselected.
            LCReplyData replyData = this.hathiDevice.SendCommandSynchronously(command);
            if (replyData.IsAcceptedCommand)
            {
                string selectedCapillary = replyData.Reply;
                for (int i = 0; i < loopAnalyticalComboBox.Items.Count; i++)
                {
                    TaggedComboBoxItem item = loopAnalyticalComboBox.Items[i] as TaggedComboBoxItem;
                    // Plain string equality, so the reply must equal a tag exactly, including case
                    // and any surrounding characters.
                    if (Convert.ToString(item.Tag) == selectedCapillary)
                    {
                        loopAnalyticalComboBox.SelectedIndex = i;
                        break;
                    }
                }
            }

            // The same lookup for the preparative list.
            command = "LOOP:PREP?";
            replyData = this.hathiDevice.SendCommandSynchronously(command);
            if (replyData.IsAcceptedCommand)
            {
                string selectedCapillary = replyData.Reply;
                for (int i = 0; i < loopPreparativeComboBox.Items.Count; i++)
                {
                    TaggedComboBoxItem item = loopPreparativeComboBox.Items[i] as TaggedComboBoxItem;
                    if (Convert.ToString(item.Tag) == selectedCapillary)
                    {
                        loopPreparativeComboBox.SelectedIndex = i;
                        break;
                    }
                }
            }

            // Initialize restore command
            this.restoreCommand = string.Empty;
            // With analytical tag "a" selected, the command so far is LOOP:ANA "a".
            if (loopAnalyticalComboBox.SelectedItem != null) // Restore current capillary Loop to Analytical
            {
                string capillary = Convert.ToString(((TaggedComboBoxItem)loopAnalyticalComboBox.SelectedItem).Tag);
                this.restoreCommand += string.Format("LOOP:ANA \"{0}\"", capillary);
            }

            if (loopPreparativeComboBox.SelectedItem != null) // Restore current capillary for Loop
            {
                string capillary = Convert.ToString(((TaggedComboBoxItem)loopPreparativeComboBox.SelectedItem).Tag);
                // The separator is added only when an analytical part exists; if only the
                // preparative list matched, the command is just LOOP:PREP "b".
                if (!string.IsNullOrEmpty(this.restoreCommand))
                {
                    this.restoreCommand += "; ";
                }

                this.restoreCommand += string.Format("LOOP:PREP \"{0}\"", capillary);
            }

            // Handlers are reattached last, so only user changes from here on enable sending.
            loopAnalyticalComboBox.SelectedIndexChanged += this.capillaryComboBox_SelectedIndexChanged;
            loopPreparativeComboBox.SelectedIndexChanged += this.capillaryComboBox_SelectedIndexChanged;
        }

        private void InitializeLoopComboBoxes()
        {
            // Arguments are passed in the same analytical-then-preparative order as the
            // parameters.
            this.InitializeCapillaryComboBoxes(this.loopAnalyticalCapillaryComboBox, this.loopPreparativeCapillaryComboBox);
        }

        private void InitializeComboBoxes()
        {
            this.InitializeLoopComboBoxes();
        }

        #region event handler
        private void sendButton_Click(object sender, EventArgs e)
        {
            if (this.hathiDevice == null)
            {
                return;
            }

            // The group box caption is used as the friendly name; SetCapillaries replaces it when
            // both lists have a selection.
            this.InstructionUserFriendlyName = this.groupBox2.Text;
            // On rejection the button stays enabled so the user can retry.
            if (this.SetCapillaries())
            {
                this.sendButton.Enabled = false;
                this.isConfigurationChanged = true;
            }
        }

        private void device_DeviceCommandSucceeded(object sender, DeviceEventEventArgs e)
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.DoInvokeMethod(new MethodInvoker(delegate { this.device_DeviceCommandSucceeded(sender, e); }));
                return;
            }

            this.RaiseCommandSent(e.ReplyData);
        }

        private void device_DeviceError(object sender, DeviceEventEventArgs e)
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate { this.device_DeviceError(sender, e); });
                return;
            }

            this.RaiseCommandSent(e.ReplyData);
        }

        private void comboBox7_SelectedIndexChanged(object sender, EventArgs e)
        {
            // if changing the cell also changes the capillary combobox...
            this.InitializeLoopComboBoxes();
        }

        /// <summary>
        /// Wraps a list entry: Text is what the list shows and Tag is the identifier used in device
        /// commands.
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
                get
                {
                    return this.text;
                }

                set
                {
                    this.text = value;
                }
            }

            public object Tag
            {
                get
                {
                    return this.tag;
                }

                set
                {
                    this.tag = value;
                }
            }

            /// <summary>
            /// The combo box shows an item through ToString, so the display text comes from here.
            /// </summary>
            public override string ToString()
            {
                return this.text;
            }
        }

        private void comboBox_DropDown(object sender, EventArgs e)
        {
            ComboBox senderComboBox = sender as ComboBox;

            if (senderComboBox == null)
            {
                return;
            }

            foreach (var item in senderComboBox.Items)
            {
                // The text is measured on one line with unbounded size, so the width is not cut
                // off by any limit.
                System.Drawing.Size textSize = TextRenderer.MeasureText(item.ToString(), this.Font, new System.Drawing.Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine);

                // The width only grows; entries shorter than the current drop-down width leave it
                // unchanged.
                if (senderComboBox.DropDownWidth < textSize.Width)
                {
                    senderComboBox.DropDownWidth = textSize.Width;
                }
            }
        }

        private void capillaryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any change of selection after a reload enables sending, even if the user moves back
            // to the installed value.
            this.sendButton.Enabled = true;
        }

        private bool SetCapillaries()
        {
            // Both lists must have a selection; otherwise nothing is sent, false is returned, and
            // the button stays enabled.
            if (this.loopAnalyticalCapillaryComboBox.SelectedItem == null || this.loopPreparativeCapillaryComboBox.SelectedItem == null)
            {
                return false;
            }

            string loopAnalyticalCapillary = Convert.ToString(((TaggedComboBoxItem)this.loopAnalyticalCapillaryComboBox.SelectedItem).Tag);
            string loopPreparativeCapillary = Convert.ToString(((TaggedComboBoxItem)this.loopPreparativeCapillaryComboBox.SelectedItem).Tag);

            string command = string.Empty;

            // With tags "a" and "b" this gives LOOP:ANA "a"; LOOP:PREP "b", setting both loops in
            // one exchange.
            command = string.Format("LOOP:ANA \"{0}\"; LOOP:PREP \"{1}\"", loopAnalyticalCapillary, loopPreparativeCapillary);
            this.InstructionUserFriendlyName = Strings.ControlScreenSetCapillaries;

            LCReplyData replyData = this.hathiDevice.SendCommandSynchronously(command);
            // Raised for both accepted and rejected replies; only the return value tells the
            // caller which it was.
            this.RaiseCommandSent(replyData);
            return replyData.IsAcceptedCommand;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Components such as the error provider and tooltip are released only on explicit
            // disposal.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);

            // The device is disposed whether or not disposing is true.
            if (this.hathiDevice != null)
            {
                this.hathiDevice.Dispose();
            }

            // Removes the handler in case the startup-completed event never arrived to remove it.
            if (this._deviceDriver != null)
            {
                this._deviceDriver.DataReceived -= this.deviceDriver_DataReceived;
            }
        }
    }
}
