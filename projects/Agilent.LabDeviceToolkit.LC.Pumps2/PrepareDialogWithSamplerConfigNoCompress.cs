/*
 * Shows a modal WinForms dialog that collects the settings for a pump preparation step: channels,
 * purge choice and test pressure, a sampler flow path, and a blank nut location. Three child
 * controls raise PropertyChanged. The dialog listens for "ValidState" from each and enables OK
 * only while all three report valid, and it forwards the pressure control's "Purge" value to the
 * channel control. The blank nut combo box is refilled whenever the pump is assigned or the
 * selected sampler changes. Callers configure the dialog through SetChannels, SetPressureRange or
 * SetPressureProfiles, and SetSamplers before showing it. PreparePressurePurgeControl takes the
 * test pressure either from typed input checked against a whitelisted range or from the maximum
 * pressure of a chosen profile.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.PrepareDialogs.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class PrepareDialogWithSamplerConfigNoCompress : Form, ILdtVisualStyleSupport, IPumpSamplerPrepareDialog, IPumpPrepareDialog
    {
        private ICL_Pump Pump
        {
            get => mPump;
            // Assigning the pump rebuilds the blank nut list, because the offered positions depend
            // on the pump. Every SetChannels overload goes through this setter.
            set
            {
                mPump = value;
                AddBlankNutItems();
            }
        }

        private ICL_Pump mPump = null;

        public PrepareDialogWithSamplerConfigNoCompress()
        {
            InitializeComponent();

            // A "Purge" change switches the channel control's purge configuration on or off. A
            // "ValidState" change re-evaluates whether OK can be pressed.
            CtrlPressurePurgeConfig.PropertyChanged += (sender, e) =>
            {
                // Property ValidState changed
                if (e.PropertyName.Equals("ValidState"))
                {
                    SetOkState();
                }
                else if (e.PropertyName.Equals("Purge"))
                {
                    CtrlChannelConfig.PurgeConfigEnabled = CtrlPressurePurgeConfig.Purge;
                }
            };

            CtrlChannelConfig.PropertyChanged += (sender, e) =>
            {
                // Property ValidState changed
                if (e.PropertyName.Equals("ValidState"))
                {
                    SetOkState();
                }
            };

            // The blank nut positions depend on the selected sampler, so a new sampler refills the
            // list before validity is checked again.
            CtrlSamplerSelection.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals("SelectedSampler"))
                {
                    AddBlankNutItems();
                }
                if (e.PropertyName.Equals("ValidState"))
                    SetOkState();
            };

            // Runs while Pump is still null, so the list is filled again once SetChannels assigns
            // a pump.
            AddBlankNutItems();
        }

        /// <summary>
        /// Add Items specfic for the selected sampler
        /// </summary>
        private void AddBlankNutItems()
        {
            // The index is read before Clear. When an item was selected (index 0 or above), both
            // the selection and the text are reset so no stale position is shown. When nothing was
            // selected (index -1), the reset is skipped. Example: with item 2 picked, a sampler
            // change rebuilds the list and leaves the box empty.
            int previousSelection = cBoxBlankNutLocation.SelectedIndex;
            cBoxBlankNutLocation.Items.Clear();
            cBoxBlankNutLocation.Items.AddRange(BlankNutLocation.GetPositions(Pump, CtrlSamplerSelection.SelectedSampler).ToArray());

            if (previousSelection >= 0)
            {
                cBoxBlankNutLocation.SelectedIndex = -1;
                cBoxBlankNutLocation.Text = string.Empty;
            }
        }

        #region IPumpDialog members
        public string Title { get => Text; set => Text = value; }

        public string Message { get => txtPrompt.Text; set => txtPrompt.Text = value; }

        /// <summary>
        /// LINQ ToArray builds a new array on every read, so callers get a snapshot of the channel
        /// control's list.
        /// </summary>
        public ChannelStruct[] Channels => CtrlChannelConfig.Channels.ToArray();

        public bool Purge => CtrlPressurePurgeConfig.Purge;

        public double TestPressure => CtrlPressurePurgeConfig.TestPressure;

        public SamplerFlowPath SelectedSamplerFlowPath => CtrlSamplerSelection.SelectedSamplerFlowPath;

        public Form UIForm => this;
        #endregion

        /// <summary>
        /// Force Purge usage, purge buttons will be not visible
        /// </summary>
        public bool IsPurgingEnforced
        {
            get => CtrlPressurePurgeConfig.IsPurgingEnforced;
            set => CtrlPressurePurgeConfig.IsPurgingEnforced = value;
        }

        public List<string> DefaultTimeItems { get => CtrlChannelConfig.DefaulTimeItems; }

        public BlankNutLocation BlankNutLocation
        {
            get
            {
                // No list item is selected. Typed text becomes a "UserDefined" location, for
                // example the text "Left" gives BlankNutLocation("UserDefined", "Left"). Empty
                // text gives null.
                if (cBoxBlankNutLocation.SelectedIndex < 0)
                {
                    if (!string.IsNullOrEmpty(cBoxBlankNutLocation.Text))
                    {
                        return new BlankNutLocation("UserDefined", cBoxBlankNutLocation.Text);
                    }
                    else return null;
                }
                else if (cBoxBlankNutLocation.SelectedItem is BlankNutLocation)
                {
                    return cBoxBlankNutLocation.SelectedItem as BlankNutLocation;
                }

                // Reached when the selected item is not a BlankNutLocation.
                return null;
            }
        }

        /// <summary>
        /// Init makes the pressure and channel controls recompute validity and raise ValidState if
        /// it changed, so the OK button matches the loaded values. This runs before base.OnShown,
        /// so Shown handlers see the updated state.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            // force refresh ValidState
            CtrlPressurePurgeConfig.Init();
            CtrlChannelConfig.Init();

            base.OnShown(e);
        }

        private void SetOkState()
        {
            // OK stays disabled until every one of the three child controls reports a valid state.
            btnOk.Enabled = CtrlPressurePurgeConfig.ValidState && CtrlChannelConfig.ValidState && CtrlSamplerSelection.ValidState;
        }

        #region IPumpDialog 
        public void SetChannels(ICL_Pump pump)
        {
            Pump = pump;
            CtrlChannelConfig.SetChannels(pump);
        }

        public void SetChannels(ICL_Pump pump, string[] channels)
        {
            Pump = pump;
            CtrlChannelConfig.SetChannels(pump, channels);
        }

        /// <summary>
        /// This overload hands the lists to the channel control without the pump, but the pump is
        /// still stored so blank nut positions can be resolved.
        /// </summary>
        public void SetChannels(ICL_Pump pump, string[] channels, List<string> flowItems, List<string> timeItems)
        {
            Pump = pump;
            CtrlChannelConfig.SetChannels(channels, flowItems, timeItems);
        }

        /// <summary>
        /// Switches the pressure control to direct input. Whichever of SetPressureRange and
        /// SetPressureProfiles runs last decides the mode.
        /// </summary>
        public void SetPressureRange(double min, double max)
        {
            CtrlPressurePurgeConfig.SetPressureRange(min, max);
        }

        public void SetPressureProfiles(List<PressureProfile> list)
        {
            CtrlPressurePurgeConfig.SetPressureProfiles(list);
        }

        public void SetSelectionRule(SelectionRule rule)
        {
            CtrlChannelConfig.SetSelectionRule(rule);
        }
        #endregion

        public void SetSamplers(ICL_Instrument iclInstrument, ICL_Pump pumpUnderTest, List<IIgnorePath> ignoreList, int visibilityLevel, bool addIgnoreSampler)
        {
            CtrlSamplerSelection.Configure(iclInstrument, pumpUnderTest, ignoreList, visibilityLevel, addIgnoreSampler);
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // The FlatStyle assignments follow the general style, so OK and Cancel end with System
            // flat style whatever the style set.
            visualStyle.ApplyVisualStyle(this);

            btnOk.FlatStyle = FlatStyle.System;
            btnCancel.FlatStyle = FlatStyle.System;

            CtrlChannelConfig.ApplyVisualStyle(visualStyle);
            CtrlPressurePurgeConfig.ApplyVisualStyle(visualStyle);
            CtrlSamplerSelection.ApplyVisualStyle(visualStyle);
        }

        #region Designer
        internal Panel panelDialogIcon;
        protected internal PictureBox pictureDialog;
        internal Panel panelRight;
        protected internal TextBox txtPrompt;
        private HelpProvider helpProvider1;
        private Panel panelBottom;
        private Panel panelBorder;
        protected internal Button btnOk;
        protected internal Button btnCancel;
        private PreparePressurePurgeControl CtrlPressurePurgeConfig;
        private PrepareChannelSelectionControl CtrlChannelConfig;
        private GroupBox grpBox_PumpConfig;
        private GroupBox grpBox_SamplerConfig;
        private GroupBox groupBox1;
        private PrepareSamplerControl CtrlSamplerSelection;
        private ComboBox cBoxBlankNutLocation;
        private Label lblBlanknut;

        private IContainer components = null;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base form
        /// release the controls.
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
        /// Text, sizes and positions come from the form's resources via ApplyResources. Only
        /// colors, behaviour flags and the control tree are set in code.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrepareDialogWithSamplerConfigNoCompress));
            this.panelDialogIcon = new Panel();
            this.pictureDialog = new PictureBox();
            this.panelRight = new Panel();
            this.groupBox1 = new GroupBox();
            this.lblBlanknut = new Label();
            this.cBoxBlankNutLocation = new ComboBox();
            this.txtPrompt = new TextBox();
            this.grpBox_PumpConfig = new GroupBox();
            this.CtrlChannelConfig = new PrepareChannelSelectionControl();
            this.CtrlPressurePurgeConfig = new PreparePressurePurgeControl();
            this.grpBox_SamplerConfig = new GroupBox();
            this.CtrlSamplerSelection = new PrepareSamplerControl();
            this.helpProvider1 = new HelpProvider();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.panelBottom = new Panel();
            this.panelBorder = new Panel();
            this.panelDialogIcon.SuspendLayout();
            ((ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelRight.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.grpBox_PumpConfig.SuspendLayout();
            this.grpBox_SamplerConfig.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDialogIcon
            // 
            this.panelDialogIcon.Controls.Add(this.pictureDialog);
            resources.ApplyResources(this.panelDialogIcon, "panelDialogIcon");
            this.panelDialogIcon.Name = "panelDialogIcon";
            this.helpProvider1.SetShowHelp(this.panelDialogIcon, (bool)resources.GetObject("panelDialogIcon.ShowHelp"));
            // 
            // pictureDialog
            // 
            resources.ApplyResources(this.pictureDialog, "pictureDialog");
            this.pictureDialog.Name = "pictureDialog";
            this.helpProvider1.SetShowHelp(this.pictureDialog, (bool)resources.GetObject("pictureDialog.ShowHelp"));
            this.pictureDialog.TabStop = false;
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.groupBox1);
            this.panelRight.Controls.Add(this.txtPrompt);
            this.panelRight.Controls.Add(this.grpBox_PumpConfig);
            this.panelRight.Controls.Add(this.grpBox_SamplerConfig);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            this.helpProvider1.SetShowHelp(this.panelRight, (bool)resources.GetObject("panelRight.ShowHelp"));
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblBlanknut);
            this.groupBox1.Controls.Add(this.cBoxBlankNutLocation);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, (bool)resources.GetObject("groupBox1.ShowHelp"));
            this.groupBox1.TabStop = false;
            // 
            // lblBlanknut
            // 
            resources.ApplyResources(this.lblBlanknut, "lblBlanknut");
            this.lblBlanknut.Name = "lblBlanknut";
            this.helpProvider1.SetShowHelp(this.lblBlanknut, (bool)resources.GetObject("lblBlanknut.ShowHelp"));
            // 
            // cBoxBlankNutLocation
            // 
            this.cBoxBlankNutLocation.FormattingEnabled = true;
            resources.ApplyResources(this.cBoxBlankNutLocation, "cBoxBlankNutLocation");
            this.cBoxBlankNutLocation.Name = "cBoxBlankNutLocation";
            this.helpProvider1.SetShowHelp(this.cBoxBlankNutLocation, (bool)resources.GetObject("cBoxBlankNutLocation.ShowHelp"));
            // 
            // txtPrompt
            // 
            this.txtPrompt.AcceptsReturn = true;
            this.txtPrompt.AcceptsTab = true;
            this.txtPrompt.BackColor = Color.White;
            this.txtPrompt.BorderStyle = BorderStyle.FixedSingle;
            this.txtPrompt.Cursor = Cursors.Arrow;
            resources.ApplyResources(this.txtPrompt, "txtPrompt");
            this.txtPrompt.Name = "txtPrompt";
            this.txtPrompt.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txtPrompt, (bool)resources.GetObject("txtPrompt.ShowHelp"));
            this.txtPrompt.TabStop = false;
            // 
            // grpBox_PumpConfig
            // 
            this.grpBox_PumpConfig.Controls.Add(this.CtrlChannelConfig);
            this.grpBox_PumpConfig.Controls.Add(this.CtrlPressurePurgeConfig);
            resources.ApplyResources(this.grpBox_PumpConfig, "grpBox_PumpConfig");
            this.grpBox_PumpConfig.Name = "grpBox_PumpConfig";
            this.helpProvider1.SetShowHelp(this.grpBox_PumpConfig, (bool)resources.GetObject("grpBox_PumpConfig.ShowHelp"));
            this.grpBox_PumpConfig.TabStop = false;
            // 
            // CtrlChannelConfig
            // 
            resources.ApplyResources(this.CtrlChannelConfig, "CtrlChannelConfig");
            this.CtrlChannelConfig.Name = "CtrlChannelConfig";
            this.CtrlChannelConfig.PurgeConfigEnabled = true;
            this.helpProvider1.SetShowHelp(this.CtrlChannelConfig, (bool)resources.GetObject("CtrlChannelConfig.ShowHelp"));
            // 
            // CtrlPressurePurgeConfig
            // 
            this.CtrlPressurePurgeConfig.IsPurgingEnforced = false;
            resources.ApplyResources(this.CtrlPressurePurgeConfig, "CtrlPressurePurgeConfig");
            this.CtrlPressurePurgeConfig.Name = "CtrlPressurePurgeConfig";
            this.helpProvider1.SetShowHelp(this.CtrlPressurePurgeConfig, (bool)resources.GetObject("CtrlPressurePurgeConfig.ShowHelp"));
            // 
            // grpBox_SamplerConfig
            // 
            this.grpBox_SamplerConfig.Controls.Add(this.CtrlSamplerSelection);
            resources.ApplyResources(this.grpBox_SamplerConfig, "grpBox_SamplerConfig");
            this.grpBox_SamplerConfig.Name = "grpBox_SamplerConfig";
            this.helpProvider1.SetShowHelp(this.grpBox_SamplerConfig, (bool)resources.GetObject("grpBox_SamplerConfig.ShowHelp"));
            this.grpBox_SamplerConfig.TabStop = false;
            // 
            // CtrlSamplerSelection
            // 
            resources.ApplyResources(this.CtrlSamplerSelection, "CtrlSamplerSelection");
            this.CtrlSamplerSelection.Name = "CtrlSamplerSelection";
            this.helpProvider1.SetShowHelp(this.CtrlSamplerSelection, (bool)resources.GetObject("CtrlSamplerSelection.ShowHelp"));
            this.CtrlSamplerSelection.ValidState = false;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.helpProvider1.SetShowHelp(this.btnCancel, (bool)resources.GetObject("btnCancel.ShowHelp"));
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.helpProvider1.SetShowHelp(this.btnOk, (bool)resources.GetObject("btnOk.ShowHelp"));
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.panelBorder);
            this.panelBottom.Controls.Add(this.btnOk);
            this.panelBottom.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            this.helpProvider1.SetShowHelp(this.panelBottom, (bool)resources.GetObject("panelBottom.ShowHelp"));
            // 
            // panelBorder
            // 
            resources.ApplyResources(this.panelBorder, "panelBorder");
            this.panelBorder.BackColor = Color.DarkGray;
            this.panelBorder.Name = "panelBorder";
            this.helpProvider1.SetShowHelp(this.panelBorder, (bool)resources.GetObject("panelBorder.ShowHelp"));
            // 
            // PrepareDialogWithSamplerConfigNoCompress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelDialogIcon);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrepareDialogWithSamplerConfigNoCompress";
            this.helpProvider1.SetShowHelp(this, (bool)resources.GetObject("$this.ShowHelp"));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            ((ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.grpBox_PumpConfig.ResumeLayout(false);
            this.grpBox_SamplerConfig.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// UserControl for  input of the Pump UI set up
    /// </summary>
    public class PreparePressurePurgeControl : UserControl, ILdtVisualStyleSupport, INotifyPropertyChanged
    {
        #region Properties    
        /// <summary>
        /// Starts false and changes only in SetValidState, which raises "ValidState" only when the
        /// value actually flips.
        /// </summary>
        public bool ValidState { get; private set; }

        public bool Purge { get => radioPurge.Checked; }

        public double TestPressure
        {
            get
            {
                // In profile mode the pressure is the selected profile's MaxPressure. Otherwise it
                // is the typed number, which starts as NaN until valid text is entered.
                if (PressureProfileModeOn)
                    return (comboProfiles.SelectedItem as PressureProfile).MaxPressure;
                else
                    return ntbPressurePurgeConfig_Pressure.Number;
            }
        }

        private bool _PressureProfileModeEnabled = false;

        /// <summary>
        /// Force Purge usage, purge buttons will be not visible
        /// </summary>
        public bool IsPurgingEnforced
        {
            // Enforced purging is read back from the skip button's visibility. Setting true checks
            // Purge before hiding both buttons, so Purge then reads true. Setting false only shows
            // the buttons and leaves the current choice unchanged.
            get => !radioSkip.Visible;
            set
            {
                if (value == true)
                {
                    radioPurge.Checked = true;
                    radioPurge.Visible = false;
                    radioSkip.Visible = false;
                }
                else
                {
                    radioPurge.Visible = true;
                    radioSkip.Visible = true;
                }
            }
        }

        /// <summary>
        /// Determines whether the test pressure is taken from a pressure profile or entered directly.
        /// If true, the pressure input is hidden and the profile selection is shown.
        /// Default is false.
        /// </summary>
        private bool PressureProfileModeOn
        {
            get => _PressureProfileModeEnabled;
            set
            {
                _PressureProfileModeEnabled = value;
                // Chained assignments show the typed input or the profile combo, never both.
                lblPressure.Visible = ntbPressurePurgeConfig_Pressure.Visible = !_PressureProfileModeEnabled;
                lblPressureProfile.Visible = comboProfiles.Visible = _PressureProfileModeEnabled;
            }
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        public PreparePressurePurgeControl()
        {
            InitializeComponent();

            // set state
            ValidState = false;

            // Events
            ntbPressurePurgeConfig_Pressure.ValidateOnTextChange = true;
            ntbPressurePurgeConfig_Pressure.ValidationDone += new EventHandler<NumericTextBox.ValidationEventArgs>(ntbPressurePurgeConfig_Pressure_ValidationDone);

            // CheckedChanged fires on both check and uncheck, so the dialog is notified whenever
            // the purge choice flips.
            radioPurge.CheckedChanged += (sender, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Purge"));
        }

        public void Init()
        {
            SetValidState();
        }

        /// <summary>
        /// Set state of the OK (APPLY) button depending of the values.
        /// Send Event on change
        /// </summary>
        private void SetValidState()
        {
            // The old value is kept so the event is raised only on a real change.
            bool localValidState = ValidState;

            if (PressureProfileModeOn)
            {
                ValidState = !(comboProfiles.SelectedIndex == -1);
            }
            else
            {
                // A hidden pressure box counts as valid. A visible one needs a number accepted by
                // its ranges.
                ValidState = (!ntbPressurePurgeConfig_Pressure.Visible) || ntbPressurePurgeConfig_Pressure.IsValidNumber;
            }

            if (localValidState != ValidState)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ValidState"));
            }
        }

        /// <summary>
        /// Define the valid range of the test pressure and switch to direct pressure input.
        /// </summary>
        /// <param name="min">Lower limit of the test pressure.</param>
        /// <param name="max">Upper limit of the test pressure.</param>
        public void SetPressureRange(double min, double max)
        {
            PressureProfileModeOn = false;
            // Each call adds another whitelist range to NumberRanges rather than replacing the
            // existing ones.
            ntbPressurePurgeConfig_Pressure.NumberRanges.Add(new NumericValue.Range(min, max, NumericValue.Range.RangeType.WhiteList));
            // The initial text is min when min exceeds 200, otherwise "200". Example: min 100
            // gives "200", and min 400 gives "400".
            ntbPressurePurgeConfig_Pressure.Text = (min > 200) ? min.ToString() : "200";
        }

        /// <summary>
        /// If profiles are used, valid range and purge mode (nade available) is determined by the pressure profile
        /// selecttion. Selectio has to be made before dialog is shown.
        /// </summary>
        internal void SetPressureProfiles(List<PressureProfile> list)
        {
            // The list must be non-empty, because selecting index 0 on an empty ComboBox throws
            // ArgumentOutOfRangeException. The selection makes profile mode valid as soon as
            // SetValidState runs.
            PressureProfileModeOn = true;
            comboProfiles.Items.Clear();
            comboProfiles.Items.AddRange(list.ToArray());
            comboProfiles.SelectedIndex = 0;
        }

        /// <summary>
        /// Check if something is entered numeric
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ntbPressurePurgeConfig_Pressure_ValidationDone(object sender, NumericTextBox.ValidationEventArgs e)
        {
            // Raised by the numeric box after each validation, so the control's state follows the
            // typed text.
            SetValidState();
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }

        #region Designer
        private Label lblPurge;
        private NumericTextBox ntbPressurePurgeConfig_Pressure;
        private Label lblPressure;
        private Panel pPurgeSelection;
        private RadioButton radioPurge;
        private RadioButton radioSkip;
        private Label lblPressureProfile;
        private ComboBox comboProfiles;

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The pressure box parses with the en-US culture, so a period is the decimal separator
        /// whatever the system culture.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreparePressurePurgeControl));
            this.lblPurge = new Label();
            this.ntbPressurePurgeConfig_Pressure = new NumericTextBox();
            this.lblPressure = new Label();
            this.pPurgeSelection = new Panel();
            this.radioPurge = new RadioButton();
            this.radioSkip = new RadioButton();
            this.lblPressureProfile = new Label();
            this.comboProfiles = new ComboBox();
            this.pPurgeSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPurge
            // 
            resources.ApplyResources(this.lblPurge, "lblPurge");
            this.lblPurge.Name = "lblPurge";
            // 
            // ntbPressurePurgeConfig_Pressure
            // 
            this.ntbPressurePurgeConfig_Pressure.BackColor = SystemColors.Window;
            this.ntbPressurePurgeConfig_Pressure.Culture = new CultureInfo("en-US");
            this.ntbPressurePurgeConfig_Pressure.ErrorCaptureFocus = false;
            this.ntbPressurePurgeConfig_Pressure.ErrorColor = Color.Transparent;
            this.ntbPressurePurgeConfig_Pressure.ErrorHint = null;
            this.ntbPressurePurgeConfig_Pressure.ErrorIconPosition = NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.ntbPressurePurgeConfig_Pressure, "ntbPressure");
            this.ntbPressurePurgeConfig_Pressure.MouseWheelDelta = 3D;
            this.ntbPressurePurgeConfig_Pressure.MouseWheelNumberAlternation = false;
            this.ntbPressurePurgeConfig_Pressure.Name = "ntbPressure";
            this.ntbPressurePurgeConfig_Pressure.Number = double.NaN;
            this.ntbPressurePurgeConfig_Pressure.NumberStyles = NumberStyles.Float;
            this.ntbPressurePurgeConfig_Pressure.TextReplacementKeptWhileFocused = false;
            this.ntbPressurePurgeConfig_Pressure.ValidateOnTextChange = false;
            this.ntbPressurePurgeConfig_Pressure.ValidColor = SystemColors.Window;
            // 
            // lblPressure
            // 
            resources.ApplyResources(this.lblPressure, "lblpressure");
            this.lblPressure.Name = "lblpressure";
            // 
            // pPurgeSelection
            // 
            this.pPurgeSelection.Controls.Add(this.radioPurge);
            this.pPurgeSelection.Controls.Add(this.radioSkip);
            resources.ApplyResources(this.pPurgeSelection, "pPurgeSelection");
            this.pPurgeSelection.Name = "pPurgeSelection";
            // 
            // radioPurge
            // 
            resources.ApplyResources(this.radioPurge, "radioPurge");
            this.radioPurge.Checked = true;
            this.radioPurge.Name = "radioPurge";
            this.radioPurge.TabStop = true;
            this.radioPurge.UseVisualStyleBackColor = true;
            // 
            // radioSkip
            // 
            resources.ApplyResources(this.radioSkip, "radioSkip");
            this.radioSkip.Name = "radioSkip";
            this.radioSkip.UseVisualStyleBackColor = true;
            // 
            // lblPressureProfile
            // 
            resources.ApplyResources(this.lblPressureProfile, "lblPressureProfile");
            this.lblPressureProfile.Name = "lblPressureProfile";
            // 
            // comboProfiles
            // 
            this.comboProfiles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboProfiles.FormattingEnabled = true;
            resources.ApplyResources(this.comboProfiles, "comboProfiles");
            this.comboProfiles.Name = "comboProfiles";
            // 
            // PreparePressurePurgeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.comboProfiles);
            this.Controls.Add(this.lblPressureProfile);
            this.Controls.Add(this.lblPurge);
            this.Controls.Add(this.ntbPressurePurgeConfig_Pressure);
            this.Controls.Add(this.lblPressure);
            this.Controls.Add(this.pPurgeSelection);
            this.Name = "PreparePressurePurgeControl";
            this.pPurgeSelection.ResumeLayout(false);
            this.pPurgeSelection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
