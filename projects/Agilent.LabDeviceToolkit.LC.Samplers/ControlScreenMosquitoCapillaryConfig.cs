/*
 * Works only once a change to the base's Instrument or Item property finds both a driver and a
 * module. It then builds a MosquitoDevice, fills both lists from the device's known capillaries
 * and selects the installed pair. Each list item shows a display text and keeps a tag, and the
 * tags are what the set command sends. Send reports its command and reply through the base, and an
 * accepted send marks the configuration as changed. RestorePreviousSetting sends the command built
 * from the first readback again.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

    /// <summary>
    /// Seat and loop capillary of a vial sampler (G7129, G7157), as the multisampler's loop
    /// configuration sets them for a needle: the capillaries the sampler knows (its ODF object
    /// data), the ones installed (METER:CAP?), and METER:CAP "seat","loop" to set them. The settings
    /// found first can be restored.
    /// </summary>
    public class ControlScreenMosquitoCapillaryConfig : LCCustomControlBase
    {
        /// <summary>
        /// Null until both driver and module are known, and sendButton_Click checks for that.
        /// RestorePreviousSetting is reached only after an accepted send, and that send needed a
        /// device.
        /// </summary>
        private MosquitoDevice mosquitoDevice;
        /// <summary>
        /// Empty when the readback is rejected or missing, and then nothing is restored.
        /// </summary>
        private string restoreCommand = string.Empty;
        /// <summary>
        /// Only ever set to true, after an accepted send, and not reset when the lists are filled
        /// again.
        /// </summary>
        private bool isConfigurationChanged;

        private GroupBox groupBox;
        private Label seatLabel;
        private Label loopLabel;
        private ComboBox seatCapillaryComboBox;
        private ComboBox loopCapillaryComboBox;
        private Button sendButton;

        public ControlScreenMosquitoCapillaryConfig()
        {
            this.InitializeComponent();
            // Stays off until both lists have a selection made after filling.
            this.sendButton.Enabled = false;
            this.PropertyChanged += this.ControlScreenMosquitoCapillaryConfig_PropertyChanged;
        }

        private void ControlScreenMosquitoCapillaryConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to either property rebuilds the device and refills both lists.
            if ((e.PropertyName == "Instrument" || e.PropertyName == "Item") && this._deviceDriver != null && this._module != null)
            {
                this.mosquitoDevice = new MosquitoDevice(this._deviceDriver, this._module);
                this.InitializeComboBoxes();
            }
        }

        /// <summary>The capillaries are read when the sampler is set; there is no setpoint to query.</summary>
        public override void PerformQuerySetpoint()
        {
        }

        /// <summary>Sets the capillaries found first again, if they were changed; true when the sampler takes them.</summary>
        public bool RestorePreviousSetting()
        {
            if (this.isConfigurationChanged && !string.IsNullOrEmpty(this.restoreCommand))
            {
                return this.mosquitoDevice.SendCommandSynchronously(this.restoreCommand).IsAcceptedCommand;
            }

            return false;
        }

        private void InitializeComboBoxes()
        {
            // The handlers are detached while the lists are filled and selected, so selecting the
            // installed pair does not enable Send. They are attached again at the end.
            this.seatCapillaryComboBox.SelectedIndexChanged -= this.capillaryComboBox_SelectedIndexChanged;
            this.loopCapillaryComboBox.SelectedIndexChanged -= this.capillaryComboBox_SelectedIndexChanged;

            // The keys "seat" and "loop" lead to maps whose keys become item tags and whose values
            // become the shown texts.
            Dictionary<string, Dictionary<string, string>> possibleCapillaries = this.mosquitoDevice.QueryPossibleCapillaries();
            Fill(this.seatCapillaryComboBox, possibleCapillaries, "seat");
            Fill(this.loopCapillaryComboBox, possibleCapillaries, "loop");

            this.restoreCommand = string.Empty;
            // Reply parameters 0 and 1 are the installed seat and loop tags. Tags s1 and l2 give
            // the restore command METER:CAP "s1","l2".
            LCReplyData data = this.mosquitoDevice.SendCommandSynchronously("METER:CAP?");
            if (data != null && data.IsAcceptedCommand)
            {
                Select(this.seatCapillaryComboBox, data.GetStringParam(0));
                Select(this.loopCapillaryComboBox, data.GetStringParam(1));
                this.restoreCommand = string.Format("METER:CAP \"{0}\",\"{1}\"", data.GetStringParam(0), data.GetStringParam(1));
            }

            this.sendButton.Enabled = false;
            this.seatCapillaryComboBox.SelectedIndexChanged += this.capillaryComboBox_SelectedIndexChanged;
            this.loopCapillaryComboBox.SelectedIndexChanged += this.capillaryComboBox_SelectedIndexChanged;
        }

        private static void Fill(ComboBox comboBox, Dictionary<string, Dictionary<string, string>> possibleCapillaries, string type)
        {
            comboBox.Items.Clear();
            // A missing type leaves the list empty, so Send cannot become enabled.
            if (possibleCapillaries.ContainsKey(type))
            {
                foreach (KeyValuePair<string, string> capillary in possibleCapillaries[type])
                {
                    comboBox.Items.Add(new TaggedComboBoxItem(capillary.Value, capillary.Key));
                }
            }
        }

        private static void Select(ComboBox comboBox, string capillary)
        {
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                // The string == here compares ordinally. If no tag matches, the selection stays as
                // it was, which after Fill's Clear is none.
                if (((TaggedComboBoxItem)comboBox.Items[i]).Tag == capillary)
                {
                    comboBox.SelectedIndex = i;
                    return;
                }
            }
        }

        private void capillaryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With DropDownList style there is no free text, so a selected item in each list is
            // all Send needs.
            this.sendButton.Enabled = this.seatCapillaryComboBox.SelectedItem != null && this.loopCapillaryComboBox.SelectedItem != null;
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            if (this.mosquitoDevice == null || this.seatCapillaryComboBox.SelectedItem == null || this.loopCapillaryComboBox.SelectedItem == null)
            {
                return;
            }

            string command = string.Format("METER:CAP \"{0}\",\"{1}\"", ((TaggedComboBoxItem)this.seatCapillaryComboBox.SelectedItem).Tag, ((TaggedComboBoxItem)this.loopCapillaryComboBox.SelectedItem).Tag);
            // Instruction and its user-friendly name are set before the send and before
            // RaiseCommandSent.
            this.Instruction = command;
            this.InstructionUserFriendlyName = Strings.ControlScreenSetCapillaries;
            LCReplyData data = this.mosquitoDevice.SendCommandSynchronously(command);
            this.RaiseCommandSent(data);
            // After a rejected reply Send stays enabled for a retry. After an accepted one it is
            // disabled until the selection changes, and restoring becomes possible.
            if (data.IsAcceptedCommand)
            {
                this.sendButton.Enabled = false;
                this.isConfigurationChanged = true;
            }
        }

        private void InitializeComponent()
        {
            this.groupBox = new GroupBox();
            this.seatLabel = new Label();
            this.loopLabel = new Label();
            this.seatCapillaryComboBox = new ComboBox();
            this.loopCapillaryComboBox = new ComboBox();
            this.sendButton = new Button();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            this.seatLabel.Text = "Seat capillary:";
            this.seatLabel.SetBounds(10, 24, 100, 20);
            this.seatCapillaryComboBox.Name = "seatCapillaryComboBox";
            this.seatCapillaryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.seatCapillaryComboBox.SetBounds(115, 20, 250, 21);
            this.loopLabel.Text = "Loop capillary:";
            this.loopLabel.SetBounds(10, 53, 100, 20);
            this.loopCapillaryComboBox.Name = "loopCapillaryComboBox";
            this.loopCapillaryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.loopCapillaryComboBox.SetBounds(115, 49, 250, 21);
            this.sendButton.Name = "sendButton";
            this.sendButton.Text = "Send";
            this.sendButton.SetBounds(290, 80, 75, 23);
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += this.sendButton_Click;
            this.groupBox.Text = "Capillaries";
            this.groupBox.Dock = DockStyle.Fill;
            this.groupBox.Controls.AddRange(new Control[] { this.seatLabel, this.seatCapillaryComboBox, this.loopLabel, this.loopCapillaryComboBox, this.sendButton });
            this.Controls.Add(this.groupBox);
            this.Name = "ControlScreenMosquitoCapillaryConfig";
            this.Size = new System.Drawing.Size(380, 115);
            this.groupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// ComboBox shows an item by its ToString when no DisplayMember is set, so the list shows
        /// Text while Tag holds the value for the command.
        /// </summary>
        private class TaggedComboBoxItem
        {
            public TaggedComboBoxItem(string text, string tag)
            {
                this.Text = text;
                this.Tag = tag;
            }

            public string Text { get; private set; }

            public string Tag { get; private set; }

            public override string ToString()
            {
                return this.Text;
            }
        }
    }
}
