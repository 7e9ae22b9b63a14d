/*
 * Provides a fixed modal dialog where the user picks a pump of an instrument, the channels to
 * purge, optional per-channel solvent compressibility and a backflush solvent composition, and
 * writes those choices into a MultiSamplerSeatBackflushSettings object. Initialize must run before
 * the form is shown: it stores the settings object and wraps the device driver in an instrument.
 * Showing the form fills the pump list, and selecting a pump runs SetPump, which rejects 2D-LC
 * pumps and reconfigures every child control. OK copies channels, compressibility and composition
 * commands into the settings, while Cancel clears only the purge channels and compressibility.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Samplers.Pump;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class MultiSamplerSeatBackflushPreparation : Form
    {
        #region Private Members

        /// <summary>
        /// Set by Initialize; may be null.
        /// </summary>
        private HoudiniDevice houdiniDevice = null;
        /// <summary>
        /// Null when Initialize got no device or no driver, in which case FillPumpBox leaves the
        /// pump list empty.
        /// </summary>
        private ICL_Instrument iclInstrument = null;
        /// <summary>
        /// Currently accepted pump; stays null when nothing is selected or a 2D-LC pump was
        /// rejected, and gates the OK button, purge checkbox and channel selection.
        /// </summary>
        private ICL_Pump iclPump = null;
        /// <summary>
        /// Replaced by Initialize, so the handlers and SetPump write into the object the caller
        /// passed in and the caller sees the edits through it.
        /// </summary>
        private MultiSamplerSeatBackflushSettings settings = new MultiSamplerSeatBackflushSettings();
        private bool isFullyInitialized = false;

        #endregion

        /// <summary>
        /// Empty constructor. Creates a blank dialog with no data loaded.
        /// </summary>
        public MultiSamplerSeatBackflushPreparation()
        {
            InitializeComponent();

            // The purge checkbox stays disabled until SetPump receives a usable pump.
            this.purgeChannelSelection.lblChannels.Text = string.Empty;
            this.purgeStepCheckBox.Enabled = false;

            // Add on client handlers for the various buttons on the form
            this.okButton.Click += (a, b) =>
            {
                // The lists are cleared before refilling so that pressing OK twice does not
                // duplicate entries.
                this.settings.PurgeChannels.Clear();
                this.settings.PurgeChannels.AddRange(this.purgeChannelSelection.Channels.ToArray());

                this.settings.SolventCompressibility.Clear();
                // Compressibility is taken only when the control is shown and enabled; otherwise
                // SolventCompressibility stays empty.
                if (this.channelCompressibility.Visible && this.channelCompressibility.Enabled)
                {
                    // Each purge channel gets the solvent setting chosen for its ID, or null when
                    // none was chosen.
                    foreach (var ch in this.settings.PurgeChannels)
                    {
                        if (this.channelCompressibility.SelectedSolventSettings.ContainsKey(ch.ID))
                            ch.SolventSetting = this.channelCompressibility.SelectedSolventSettings[ch.ID];
                        else
                            ch.SolventSetting = null;
                    }

                    // Every selected solvent setting is copied, including settings for channels
                    // that were not chosen for purging.
                    foreach (var ch in this.channelCompressibility.SelectedSolventSettings.Keys)
                        this.settings.SolventCompressibility.Add(ch, this.channelCompressibility.SelectedSolventSettings[ch]);                    
                }

                // Commands are collected in the order SSVA, SSVB, composition, and empty ones are
                // skipped. If only an SSVA command exists, the list holds one entry and the user
                // string stays empty.
                this.settings.BackflushCompositionCommands.Clear();
                this.settings.BackflushCompositionUserString = string.Empty;

                string commands = this.solventComposition.GetSSVACommand();
                if (!string.IsNullOrEmpty(commands))
                    this.settings.BackflushCompositionCommands.Add(commands);

                commands = this.solventComposition.GetSSVBCommand();
                if (!string.IsNullOrEmpty(commands))
                    this.settings.BackflushCompositionCommands.Add(commands);

                commands = this.solventComposition.GetCompositionCommand();
                if (!string.IsNullOrEmpty(commands))
                {
                    this.settings.BackflushCompositionCommands.Add(commands);
                    this.settings.BackflushCompositionUserString = this.solventComposition.GetCompositionUserString();
                }

                this.DialogResult = DialogResult.OK;
                this.Close();
            };

            // SetPump has already written the pump into the settings while a selection was made,
            // and Cancel does not undo that or the composition commands.
            this.cancelButton.Click += (a, b) =>
            {
                this.settings.PurgeChannels.Clear();

                this.settings.SolventCompressibility.Clear();

                this.DialogResult = DialogResult.Cancel;
                this.Close();
            };

            // Toggling purge re-derives both the channel selection's enabled state and
            // IsPurgeIncluded.
            this.purgeStepCheckBox.CheckedChanged += (a, b) =>
            {
                this.SetPurgeChannelSelectionEnabledState();
            };

            // OK is enabled only while a pump is accepted and the composition is valid.
            this.solventComposition.IsValidChanged += (a, b) => { this.SetOkButtonEnabledState(); };

            // Both providers put their icons beside the pump combo box in the same spot; the error
            // provider reports a rejected 2D-LC pump, and the info provider shows the no-pump
            // hint, which is set once here so it appears before any selection.
            this.errorProvider.SetIconPadding(pumpComboBox, 6);
            this.errorProvider.SetIconAlignment(pumpComboBox, ErrorIconAlignment.MiddleRight);

            this.infoProvider.SetIconPadding(pumpComboBox, 6);
            this.infoProvider.SetIconAlignment(pumpComboBox, ErrorIconAlignment.MiddleRight);
            this.SetPumpComboBoxInfoProvider();

            // The pump list is filled when the form becomes visible, after Initialize has supplied
            // the instrument. Checking purge afterwards raises CheckedChanged, which recomputes
            // the purge state.
            this.VisibleChanged += (a, b) =>
            {
                if (this.Visible && !this.isFullyInitialized)
                {
                    this.FillPumpBox();
                    this.purgeStepCheckBox.Checked = true;
                }
            };
        }

        public string WarningMessage
        {
            get { return this.warningTextBox.Text; }
            // A null or empty message hides both the icon and the text.
            set
            {
                this.warningTextBox.Text = value;
                this.warningPictureBox.Visible = !string.IsNullOrEmpty(value);
                this.warningTextBox.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Read by SetPump, so it must be set before a pump is selected.
        /// </summary>
        public bool ShowCompressibilityControl { get; set; }

        public MultiSamplerSeatBackflushSettings Settings
        {
            get { return this.settings; }
        }

        public PrepareChannelSelectionControl PurgeChannelSelection
        {
            get { return this.purgeChannelSelection; }
        }

        /// <summary>
        /// Initializes the dialog with the settings to be edited and the device whose pumps are offered for selection.
        /// If no settings are given, new settings are created.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="houdiniDevice"></param>
        public bool Initialize(MultiSamplerSeatBackflushSettings settings, HoudiniDevice houdiniDevice)
        {
            this.houdiniDevice = houdiniDevice;

            // A device without a driver is treated the same as no device.
            if (houdiniDevice == null || houdiniDevice.DeviceDriver == null)
                this.iclInstrument = null;
            else
                this.iclInstrument = new ICL_Instrument(houdiniDevice.DeviceDriver);

            // A null argument gets a fresh, empty settings object.
            if (settings == null)
                settings = new MultiSamplerSeatBackflushSettings();
            this.settings = settings;        

            // Returns true in every case.
            return true;
        }

        private void SetPurgeChannelSelectionEnabledState()
        {
            // Because PurgeConfigEnabled is forced to true, IsPurgeIncluded equals Enabled: a pump
            // with purge checked gives true, while no pump or an unchecked box gives false.
            this.purgeChannelSelection.Enabled = this.iclPump != null && this.purgeStepCheckBox.Checked;
            this.purgeChannelSelection.PurgeConfigEnabled = true;

            this.settings.IsPurgeIncluded = this.purgeChannelSelection.Enabled && this.purgeChannelSelection.PurgeConfigEnabled;
        }

        /// <summary>
        /// Determines if the given pump is a 2DLc pump.
        /// </summary>
        /// <param name="pump"></param>
        private bool Is2DLCPump(ICL_Pump pump)
        {
            if (pump == null)
                return false;

            bool result = false;
            // The pump counts as 2D-LC only when the command is accepted and the reply is exactly
            // "1"; any other reply means it is not.
            LCReplyData reply = pump.SendCommand("P2DLC:ENABLE?");
            result = reply.IsAcceptedCommand && reply.Reply == "1";

            return result;
        }

        /// <summary>
        /// Runs on every pump selection change; pump may be null.
        /// </summary>
        private void SetPump(ICL_Pump pump)
        {
            if (Is2DLCPump(pump))
            {
                // A 2D-LC pump is shown as an error and then handled exactly like having no pump.
                this.errorProvider.SetError(this.pumpComboBox, Strings.SBError2DLCPumpNotSupported);
                pump = null;
            }
            else
                this.errorProvider.SetError(this.pumpComboBox, string.Empty);

            // without a pump the purge step is unchecked, a pump selected where none was before checks it,
            // otherwise the current choice is kept
            this.purgeStepCheckBox.Checked = (pump == null) ? false : (this.iclPump == null) ? true : this.purgeStepCheckBox.Checked; 

            // Must come after the checkbox line above, which compares against the previously
            // accepted pump.
            this.iclPump = pump;        

            this.purgeStepCheckBox.Enabled = this.iclPump != null;
            this.purgeChannelSelection.Enabled = this.iclPump != null;
            // Channels are loaded, the ALL selection rule is applied, and only then Init is
            // called.
            this.purgeChannelSelection.SetChannels(this.iclPump);
            this.purgeChannelSelection.SetSelectionRule(SelectionRule.ALL);
            this.purgeChannelSelection.Init();

            // decide if we need to show the compressibility control
            if (this.ShowCompressibilityControl && IsCompressibilitySettingsRequired(pump))
            {
                this.channelCompressibility.Visible = true;
                this.channelCompressibility.SetChannels(this.iclPump, true);
                this.channelCompressibility.Init();
            }
            else
                this.channelCompressibility.Visible = false;

            // The composition control receives null when there is no accepted pump and is disabled
            // in that case.
            this.solventComposition.SetPump(this.iclPump);
            this.solventComposition.Enabled = this.iclPump != null;

            // Overrides the unconditional Enabled set a few lines above, so the channel selection
            // also depends on the purge checkbox.
            this.SetPurgeChannelSelectionEnabledState();

            // Stores null for a rejected pump, while the user string keeps the combo text even
            // then.
            this.settings.Pump = pump;
            this.settings.PumpUserString = this.pumpComboBox.Text;

            // Same rule as SetOkButtonEnabledState.
            this.okButton.Enabled = pump != null && this.solventComposition.IsValid;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pump"></param>
        /// <returns></returns>
        private bool IsCompressibilitySettingsRequired(ICL_Pump pump)
        {
            // the pump must support solvent compressibility settings
            if (!(pump is ISolventCompressibility))
                return false;

            bool enabled;
            // Returns true for any pump that supports compressibility settings, except a CougarB
            // pump with 2D-LC enabled. For example, a CougarB pump with Pump2DLcEnabled false
            // returns true.
            var iclCougarBPump = pump as ICL_Pump_CougarB;
            enabled = iclCougarBPump != null && iclCougarBPump.Pump2DLcEnabled;

            return !enabled;
        }


        /// <summary>
        /// Fills the pump dropdown with the pumps of the instrument
        /// </summary>
        /// <returns></returns>
        private bool FillPumpBox()
        {
            // The handler is detached so that clearing the list does not call SetPump, and it is
            // reattached once the list is filled.
            this.pumpComboBox.SelectedIndexChanged -= new EventHandler(PumpComboBox_SelectedIndexChanged);            
            this.pumpComboBox.Items.Clear();      

            if (this.iclInstrument == null)
                return false;

            var pumps = this.iclInstrument.GetModules<ICL_Pump>();
            foreach (ICL_Pump pump in pumps)
                this.pumpComboBox.Items.Add(new PumpComboBoxItem(pump));            

            this.pumpComboBox.SelectedIndexChanged += new EventHandler(PumpComboBox_SelectedIndexChanged);
            // A single pump is selected automatically, which raises the handler and thereby
            // SetPump. With several pumps nothing is selected and the user must choose.
            if (this.pumpComboBox.Items.Count == 1)
                this.pumpComboBox.SelectedIndex = 0;

            // has anything been found ?
            return this.pumpComboBox.Items.Count > 0;
        }

        private void PumpComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An item that is not a PumpComboBoxItem, or no selection at all, is passed to SetPump
            // as null.
            PumpComboBoxItem selectedItem = this.pumpComboBox.SelectedItem as PumpComboBoxItem;

            if (selectedItem != null)            
                 this.SetPump(selectedItem.Pump);                            
            else            
                 this.SetPump(null);

            // Updated after SetPump so the hint matches the new selection.
            this.SetPumpComboBoxInfoProvider();
        }

        private void SetPumpComboBoxInfoProvider()
        {
            // The hint shows while no PumpComboBoxItem is selected and is cleared once one is.
            PumpComboBoxItem item = this.pumpComboBox.SelectedItem as PumpComboBoxItem;
            if (item != null)
                infoProvider.SetError(this.pumpComboBox, string.Empty);
            else
                infoProvider.SetError(this.pumpComboBox, Strings.SeatBackflushNoPumpSelectedErrorHint);
        }

        private void SetOkButtonEnabledState()
        {
            this.okButton.Enabled = this.iclPump != null && this.solventComposition.IsValid;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox warningPictureBox;
        private System.Windows.Forms.Label warningTextBox;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox pumpComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox compositionGroupBox;
        private System.Windows.Forms.GroupBox channelsGroupBox;
        private PrepareChannelSelectionControl purgeChannelSelection;
        private System.Windows.Forms.CheckBox purgeStepCheckBox;
        private System.Windows.Forms.GroupBox purgeGroupBox;
        private NumberBox numberBox1;
        private NumberBox numberBox2;
        private NumberBox numberBox3;
        private PumpSolventComposition solventComposition;
        private PrepareChannelCompressibilityControl channelCompressibility;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ErrorProvider infoProvider;
        private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary>
        /// Disposes the container that holds the two error providers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree and applies the localized layout and text from the form's
        /// resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSamplerSeatBackflushPreparation));
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.warningTextBox = new System.Windows.Forms.Label();
            this.warningPictureBox = new System.Windows.Forms.PictureBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.channelsGroupBox = new System.Windows.Forms.GroupBox();
            this.channelCompressibility = new PrepareChannelCompressibilityControl();
            this.purgeChannelSelection = new PrepareChannelSelectionControl();
            this.purgeGroupBox = new System.Windows.Forms.GroupBox();
            this.purgeStepCheckBox = new System.Windows.Forms.CheckBox();
            this.compositionGroupBox = new System.Windows.Forms.GroupBox();
            this.solventComposition = new PumpSolventComposition();
            this.panel4 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pumpComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numberBox1 = new NumberBox();
            this.numberBox2 = new NumberBox();
            this.numberBox3 = new NumberBox();
            this.infoProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.buttonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.channelsGroupBox.SuspendLayout();
            this.purgeGroupBox.SuspendLayout();
            this.compositionGroupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonPanel.Controls.Add(this.warningTextBox);
            this.buttonPanel.Controls.Add(this.warningPictureBox);
            this.buttonPanel.Controls.Add(this.okButton);
            this.buttonPanel.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.Name = "buttonPanel";
            // 
            // warningTextBox
            // 
            resources.ApplyResources(this.warningTextBox, "warningTextBox");
            this.warningTextBox.Name = "warningTextBox";
            // 
            // warningPictureBox
            // 
            resources.ApplyResources(this.warningPictureBox, "warningPictureBox");
            this.warningPictureBox.Image = Images.warning32;
            this.warningPictureBox.Name = "warningPictureBox";
            this.warningPictureBox.TabStop = false;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.groupBox1);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.channelsGroupBox);
            this.groupBox1.Controls.Add(this.compositionGroupBox);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // channelsGroupBox
            // 
            resources.ApplyResources(this.channelsGroupBox, "channelsGroupBox");
            this.channelsGroupBox.Controls.Add(this.channelCompressibility);
            this.channelsGroupBox.Controls.Add(this.purgeChannelSelection);
            this.channelsGroupBox.Controls.Add(this.purgeGroupBox);
            this.channelsGroupBox.Name = "channelsGroupBox";
            this.channelsGroupBox.TabStop = false;
            // 
            // channelCompressibility
            // 
            resources.ApplyResources(this.channelCompressibility, "channelCompressibility");
            this.channelCompressibility.Name = "channelCompressibility";
            this.channelCompressibility.SelectedSolventSettings = ((Dictionary<PumpChannel, ISolventSetting>)(resources.GetObject("channelCompressibility.SelectedSolventSettings")));
            // 
            // purgeChannelSelection
            // 
            resources.ApplyResources(this.purgeChannelSelection, "purgeChannelSelection");
            this.purgeChannelSelection.Name = "purgeChannelSelection";
            this.purgeChannelSelection.PurgeConfigEnabled = false;
            // 
            // purgeGroupBox
            // 
            this.purgeGroupBox.Controls.Add(this.purgeStepCheckBox);
            resources.ApplyResources(this.purgeGroupBox, "purgeGroupBox");
            this.purgeGroupBox.Name = "purgeGroupBox";
            this.purgeGroupBox.TabStop = false;
            // 
            // purgeStepCheckBox
            // 
            resources.ApplyResources(this.purgeStepCheckBox, "purgeStepCheckBox");
            this.purgeStepCheckBox.Name = "purgeStepCheckBox";
            this.purgeStepCheckBox.UseVisualStyleBackColor = true;
            // 
            // compositionGroupBox
            // 
            resources.ApplyResources(this.compositionGroupBox, "compositionGroupBox");
            this.compositionGroupBox.Controls.Add(this.solventComposition);
            this.compositionGroupBox.Name = "compositionGroupBox";
            this.compositionGroupBox.TabStop = false;
            // 
            // solventComposition
            // 
            resources.ApplyResources(this.solventComposition, "solventComposition");
            this.solventComposition.IsValid = false;
            this.solventComposition.Name = "solventComposition";
            this.solventComposition.ShowInactiveChannels = true;
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.pumpComboBox);
            this.groupBox2.Controls.Add(this.label2);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // pumpComboBox
            // 
            resources.ApplyResources(this.pumpComboBox, "pumpComboBox");
            this.pumpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pumpComboBox.FormattingEnabled = true;
            this.pumpComboBox.Items.AddRange(new object[] {
            resources.GetString("pumpComboBox.Items")});
            this.pumpComboBox.Name = "pumpComboBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // numberBox1
            // 
            this.numberBox1.BackColor = System.Drawing.SystemColors.Window;
            this.numberBox1.Culture = new System.Globalization.CultureInfo("de-DE");
            this.numberBox1.ErrorCaptureFocus = false;
            this.numberBox1.ErrorColor = System.Drawing.Color.Transparent;
            this.numberBox1.ErrorIconPosition = NumberBox.ErrorIconPositionEnum.OutsideRight;
            this.numberBox1.InitalDeviceValues = "";
            this.numberBox1.InputControlType = typeof(NumericTextBox);
            resources.ApplyResources(this.numberBox1, "numberBox1");
            this.numberBox1.Name = "numberBox1";
            this.numberBox1.Number = 0D;
            this.numberBox1.NumberStyles = System.Globalization.NumberStyles.Float;
            this.numberBox1.Parameters = null;
            this.numberBox1.ReadOnly = false;
            this.numberBox1.ReadOnlyColor = System.Drawing.SystemColors.Control;
            this.numberBox1.TextReplacementKeptWhileFocused = false;
            this.numberBox1.ValidateOnTextChange = false;
            // 
            // numberBox2
            // 
            this.numberBox2.BackColor = System.Drawing.SystemColors.Window;
            this.numberBox2.Culture = new System.Globalization.CultureInfo("de-DE");
            this.numberBox2.ErrorCaptureFocus = false;
            this.numberBox2.ErrorColor = System.Drawing.Color.Transparent;
            this.numberBox2.ErrorIconPosition = NumberBox.ErrorIconPositionEnum.OutsideRight;
            this.numberBox2.InitalDeviceValues = "";
            this.numberBox2.InputControlType = typeof(NumericTextBox);
            resources.ApplyResources(this.numberBox2, "numberBox2");
            this.numberBox2.Name = "numberBox2";
            this.numberBox2.Number = 0D;
            this.numberBox2.NumberStyles = System.Globalization.NumberStyles.Float;
            this.numberBox2.Parameters = null;
            this.numberBox2.ReadOnly = false;
            this.numberBox2.ReadOnlyColor = System.Drawing.SystemColors.Control;
            this.numberBox2.TextReplacementKeptWhileFocused = false;
            this.numberBox2.ValidateOnTextChange = false;
            // 
            // numberBox3
            // 
            this.numberBox3.BackColor = System.Drawing.SystemColors.Window;
            this.numberBox3.Culture = new System.Globalization.CultureInfo("de-DE");
            this.numberBox3.ErrorCaptureFocus = false;
            this.numberBox3.ErrorColor = System.Drawing.Color.Transparent;
            this.numberBox3.ErrorIconPosition = NumberBox.ErrorIconPositionEnum.OutsideRight;
            this.numberBox3.InitalDeviceValues = "";
            this.numberBox3.InputControlType = typeof(NumericTextBox);
            resources.ApplyResources(this.numberBox3, "numberBox3");
            this.numberBox3.Name = "numberBox3";
            this.numberBox3.Number = 0D;
            this.numberBox3.NumberStyles = System.Globalization.NumberStyles.Float;
            this.numberBox3.Parameters = null;
            this.numberBox3.ReadOnly = false;
            this.numberBox3.ReadOnlyColor = System.Drawing.SystemColors.Control;
            this.numberBox3.TextReplacementKeptWhileFocused = false;
            this.numberBox3.ValidateOnTextChange = false;
            // 
            // infoProvider
            // 
            this.infoProvider.ContainerControl = this;
            resources.ApplyResources(this.infoProvider, "infoProvider");
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // MultiSamplerSeatBackflushPreparation
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultiSamplerSeatBackflushPreparation";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.buttonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.channelsGroupBox.ResumeLayout(false);
            this.purgeGroupBox.ResumeLayout(false);
            this.purgeGroupBox.PerformLayout();
            this.compositionGroupBox.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Wraps a pump so the combo box can display it while SelectedItem still returns the pump.
        /// </summary>
        private class PumpComboBoxItem
        {
            public ICL_Pump Pump { get; private set; }

            public PumpComboBoxItem(ICL_Pump pump)
            {
                this.Pump = pump;
            }

            public override string ToString()
            {
                if (this.Pump == null)
                    return string.Empty;

                // Renders as the module ID, three spaces, then the label in brackets; a wrapper
                // with a null pump renders as empty text.
                return this.Pump.ModuleID + "   [" + this.Pump.LcModule.ModuleLabelName + "]";
            }
        }
    }
}
