using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class PrepareDialogWithSamplerConfig : Form, Windows.Forms.VisualStyles.ILdtVisualStyleSupport, IPumpSamplerPrepareDialog, IPumpPrepareDialog
    {
        /// <summary>
        /// The pump for which this dialog box is used
        /// </summary>
        private InstrumentControl.Pumps.ICL_Pump Pump
        {
            get => mPump;
            set
            {
                mPump = value;
                AddBlankNutItems();
            }
        }
        private InstrumentControl.Pumps.ICL_Pump mPump = null;
        public bool AllowCompressibilitySelectionForPump { get; set; } = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PrepareDialogWithSamplerConfig()
        {
            InitializeComponent();
            CtrlPressurePurgeConfig.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals(nameof(CtrlPressurePurgeConfig.ValidState)))
                {
                    SetOkState();
                }
                else if (e.PropertyName.Equals(nameof(CtrlPressurePurgeConfig.Purge)))
                {
                    CtrlChannelConfig.PurgeConfigEnabled = CtrlPressurePurgeConfig.Purge;
                }
            };
            CtrlChannelConfig.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals(nameof(CtrlChannelConfig.ValidState)))
                {
                    SetOkState();
                }
            };
            CtrlSamplerSelection.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals(nameof(CtrlSamplerSelection.SelectedSampler)))
                {
                    AddBlankNutItems();
                }
                if (e.PropertyName.Equals(nameof(CtrlSamplerSelection.ValidState)))
                {
                    SetOkState();
                }
            };
            AddBlankNutItems();
        }

        private void AddBlankNutItems()
        {
            // remember if we have a selected position
            int currentSelectedIndex = cBoxBlankNutLocation.SelectedIndex;
            // remove all
            cBoxBlankNutLocation.Items.Clear();
            // add from sampler
            cBoxBlankNutLocation.Items.AddRange(Dialog.PrepareDialogs.Data.BlankNutLocation.GetPositions(Pump, CtrlSamplerSelection.SelectedSampler).ToArray());
            // reset the selection
            if (currentSelectedIndex >= 0)
            {
                cBoxBlankNutLocation.SelectedIndex = -1;
                cBoxBlankNutLocation.Text = string.Empty;
            }
        }

        /// <summary>
        /// Title of the dialog
        /// </summary>
        public string Title
        {
            get => Text;
            set => Text = value;
        }
        /// <summary>
        /// The message texts, shown on the dialog
        /// </summary>
        public string Message
        {
            get => txtPrompt.Text;
            set => txtPrompt.Text = value;
        }

        /// <summary>
        /// The selected channels for purging
        /// </summary>
        public Data.ChannelStruct[] Channels
        {
            get
            {
                foreach (var item in CtrlChannelConfig.Channels)
                {
                    if (CtrlSolventConfig.SelectedSolventSettings.ContainsKey(item.ID))
                    {
                        item.SolventSetting = CtrlSolventConfig.SelectedSolventSettings[item.ID];
                    }
                    else
                    {
                        item.SolventSetting = null;
                    }

                }
                return CtrlChannelConfig.Channels.ToArray();
            }
        }

        public bool Purge => (CtrlPressurePurgeConfig).Purge;

        public double TestPressure => (CtrlPressurePurgeConfig).TestPressure;

        /// <summary>
        /// The selected flow path
        /// </summary>
        public Data.SamplerFlowPath SelectedSamplerFlowPath => CtrlSamplerSelection.SelectedSamplerFlowPath;

        /// <summary>
        /// returns <code>this</code> form
        /// </summary>
        public Form UIForm => this;

        /// <summary>
        /// Indicates if purging is enforced
        /// </summary>
        public bool IsPurgingEnforced
        {
            get => CtrlPressurePurgeConfig.IsPurgingEnforced; set => CtrlPressurePurgeConfig.IsPurgingEnforced = value;
        }

        /// <summary>
        /// Default Time Items
        /// </summary>
        public List<string> DefaultTimeItems => CtrlChannelConfig.DefaulTimeItems;

        public Dialog.PrepareDialogs.Data.BlankNutLocation BlankNutLocation
        {
            get
            {
                if (cBoxBlankNutLocation.SelectedIndex < 0)
                {
                    if (!String.IsNullOrEmpty(cBoxBlankNutLocation.Text))
                        return new Dialog.PrepareDialogs.Data.BlankNutLocation("UserDefined", cBoxBlankNutLocation.Text);
                    return null;
                }
                else if (cBoxBlankNutLocation.SelectedItem is Dialog.PrepareDialogs.Data.BlankNutLocation)
                {
                    return cBoxBlankNutLocation.SelectedItem as Dialog.PrepareDialogs.Data.BlankNutLocation;
                }
                return null;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            CtrlPressurePurgeConfig.Init();
            CtrlChannelConfig.Init();
            CtrlSolventConfig.Init();
            base.OnShown(e);
        }

        /// <summary>
        /// Sets the state of the OK button.
        /// </summary>
        private void SetOkState()
        {
            btnOk.Enabled = CtrlPressurePurgeConfig.ValidState && CtrlChannelConfig.ValidState && CtrlSamplerSelection.ValidState;
        }

        #region Interface implementation
        /// <summary>
        /// Sets the channels for the dialog box. Creates its own port names
        /// </summary>
        /// <param name="pump">The pump for which this definition is used</param>
        public void SetChannels(InstrumentControl.Pumps.ICL_Pump pump)
        {
            Pump = pump;
            CtrlChannelConfig.SetChannels(pump);
            CtrlSolventConfig.SetChannels(pump, AllowCompressibilitySelectionForPump);
        }

        /// <summary>
        /// Sets the channel names for the dialog box. Creates its own port names
        /// </summary>
        /// <param name="pump">The pump for which this definition is used</param>
        /// <param name="channels">List of channel names</param>
        public void SetChannels(InstrumentControl.Pumps.ICL_Pump pump, string[] channels)
        {
            Pump = pump;
            CtrlSolventConfig.SetChannels(pump, channels, AllowCompressibilitySelectionForPump);
            CtrlChannelConfig.SetChannels(pump, channels);
        }
        /// <summary>
        /// Sets the channel names and ports for the dialog box.
        /// </summary>
        /// <param name="channels">List of channel names</param>
        /// <param name="pump">The pump for which this definition is used</param>
        /// <param name="flowItems">Available flowItems</param>
        /// <param name="timeItems">Available Timeitems</param>
        public void SetChannels(InstrumentControl.Pumps.ICL_Pump pump, string[] channels, List<string> flowItems, List<string> timeItems)
        {
            Pump = pump;
            CtrlChannelConfig.SetChannels(channels, flowItems, timeItems);
            CtrlSolventConfig.SetChannels(pump, channels, AllowCompressibilitySelectionForPump);
        }

        /// <summary>
        /// Sets the pressure range for the purge pressure
        /// </summary>
        /// <param name="min">minimum</param>
        /// <param name="max">maximum</param>
        public void SetPressureRange(double min, double max)
        {
            CtrlPressurePurgeConfig.SetPressureRange(min, max);
        }

        /// <summary>
        /// Sets a list of profiles
        /// </summary>
        /// <param name="list">New list</param>
        public void SetPressureProfiles(List<PressureProfile> list)
        {
            CtrlPressurePurgeConfig.SetPressureProfiles(list);
        }

        /// <summary>
        /// Sets the selection rule
        /// </summary>
        /// <param name="rule">selection rule</param>
        public void SetSelectionRule(SelectionRule rule)
        {
            CtrlChannelConfig.SetSelectionRule(rule);
        }

        public void SetSamplers(InstrumentControl.ICL_Instrument iclInstrument, InstrumentControl.Pumps.ICL_Pump pumpUnderTest, List<Data.IIgnorePath> ignoreList, int visibilityLevel, bool addIgnoreSampler)
        {
            CtrlSamplerSelection.Configure(iclInstrument, pumpUnderTest, ignoreList, visibilityLevel, addIgnoreSampler);
        }

        /// <summary>
        /// Applies the given visual style to the Control.
        /// </summary>
        /// <param name="visualStyle"></param>
        public void ApplyVisualStyle(Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
            btnOk.FlatStyle = btnCancel.FlatStyle = FlatStyle.System; // remove custom visual styles for buttons.
            CtrlChannelConfig.ApplyVisualStyle(visualStyle);
            CtrlPressurePurgeConfig.ApplyVisualStyle(visualStyle);
            CtrlSolventConfig.ApplyVisualStyle(visualStyle);
            CtrlSamplerSelection.ApplyVisualStyle(visualStyle);

        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepareDialogWithSamplerConfig));
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblBlanknut = new System.Windows.Forms.Label();
            this.cBoxBlankNutLocation = new System.Windows.Forms.ComboBox();
            this.txtPrompt = new System.Windows.Forms.TextBox();
            this.grpBox_PumpConfig = new System.Windows.Forms.GroupBox();
            this.CtrlChannelConfig = new PrepareChannelSelectionControl();
            this.CtrlSolventConfig = new PrepareChannelCompressibilityControl();
            this.CtrlPressurePurgeConfig = new PreparePressurePurgeControl();
            this.grpBox_SamplerConfig = new System.Windows.Forms.GroupBox();
            this.CtrlSamplerSelection = new PrepareSamplerControl();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelBorder = new System.Windows.Forms.Panel();
            this.panelDialogIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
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
            this.helpProvider1.SetShowHelp(this.panelDialogIcon, ((bool)(resources.GetObject("panelDialogIcon.ShowHelp"))));
            // 
            // pictureDialog
            // 
            resources.ApplyResources(this.pictureDialog, "pictureDialog");
            this.pictureDialog.Name = "pictureDialog";
            this.helpProvider1.SetShowHelp(this.pictureDialog, ((bool)(resources.GetObject("pictureDialog.ShowHelp"))));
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
            this.helpProvider1.SetShowHelp(this.panelRight, ((bool)(resources.GetObject("panelRight.ShowHelp"))));
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblBlanknut);
            this.groupBox1.Controls.Add(this.cBoxBlankNutLocation);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // lblBlanknut
            // 
            resources.ApplyResources(this.lblBlanknut, "lblBlanknut");
            this.lblBlanknut.Name = "lblBlanknut";
            this.helpProvider1.SetShowHelp(this.lblBlanknut, ((bool)(resources.GetObject("lblBlanknut.ShowHelp"))));
            // 
            // cBoxBlankNutLocation
            // 
            this.cBoxBlankNutLocation.FormattingEnabled = true;
            resources.ApplyResources(this.cBoxBlankNutLocation, "cBoxBlankNutLocation");
            this.cBoxBlankNutLocation.Name = "cBoxBlankNutLocation";
            this.helpProvider1.SetShowHelp(this.cBoxBlankNutLocation, ((bool)(resources.GetObject("cBoxBlankNutLocation.ShowHelp"))));
            // 
            // txtPrompt
            // 
            this.txtPrompt.AcceptsReturn = true;
            this.txtPrompt.AcceptsTab = true;
            this.txtPrompt.BackColor = System.Drawing.Color.White;
            this.txtPrompt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPrompt.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.txtPrompt, "txtPrompt");
            this.txtPrompt.Name = "txtPrompt";
            this.txtPrompt.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txtPrompt, ((bool)(resources.GetObject("txtPrompt.ShowHelp"))));
            this.txtPrompt.TabStop = false;
            // 
            // grpBox_PumpConfig
            // 
            this.grpBox_PumpConfig.Controls.Add(this.CtrlChannelConfig);
            this.grpBox_PumpConfig.Controls.Add(this.CtrlSolventConfig);
            this.grpBox_PumpConfig.Controls.Add(this.CtrlPressurePurgeConfig);
            resources.ApplyResources(this.grpBox_PumpConfig, "grpBox_PumpConfig");
            this.grpBox_PumpConfig.Name = "grpBox_PumpConfig";
            this.helpProvider1.SetShowHelp(this.grpBox_PumpConfig, ((bool)(resources.GetObject("grpBox_PumpConfig.ShowHelp"))));
            this.grpBox_PumpConfig.TabStop = false;
            // 
            // CtrlChannelConfig
            // 
            resources.ApplyResources(this.CtrlChannelConfig, "CtrlChannelConfig");
            this.CtrlChannelConfig.Name = "CtrlChannelConfig";
            this.CtrlChannelConfig.PurgeConfigEnabled = true;
            this.helpProvider1.SetShowHelp(this.CtrlChannelConfig, ((bool)(resources.GetObject("CtrlChannelConfig.ShowHelp"))));
            // 
            // CtrlSolventConfig
            // 
            resources.ApplyResources(this.CtrlSolventConfig, "CtrlSolventConfig");
            this.CtrlSolventConfig.Name = "CtrlSolventConfig";
            this.CtrlSolventConfig.SelectedSolventSettings = ((System.Collections.Generic.Dictionary<InstrumentControl.PumpChannel, InstrumentControl.Pumps.ISolventSetting>)(resources.GetObject("CtrlSolventConfig.SelectedSolventSettings")));
            this.helpProvider1.SetShowHelp(this.CtrlSolventConfig, ((bool)(resources.GetObject("CtrlSolventConfig.ShowHelp"))));
            // 
            // CtrlPressurePurgeConfig
            // 
            this.CtrlPressurePurgeConfig.IsPurgingEnforced = false;
            resources.ApplyResources(this.CtrlPressurePurgeConfig, "CtrlPressurePurgeConfig");
            this.CtrlPressurePurgeConfig.Name = "CtrlPressurePurgeConfig";
            this.helpProvider1.SetShowHelp(this.CtrlPressurePurgeConfig, ((bool)(resources.GetObject("CtrlPressurePurgeConfig.ShowHelp"))));
            // 
            // grpBox_SamplerConfig
            // 
            this.grpBox_SamplerConfig.Controls.Add(this.CtrlSamplerSelection);
            resources.ApplyResources(this.grpBox_SamplerConfig, "grpBox_SamplerConfig");
            this.grpBox_SamplerConfig.Name = "grpBox_SamplerConfig";
            this.helpProvider1.SetShowHelp(this.grpBox_SamplerConfig, ((bool)(resources.GetObject("grpBox_SamplerConfig.ShowHelp"))));
            this.grpBox_SamplerConfig.TabStop = false;
            // 
            // CtrlSamplerSelection
            // 
            resources.ApplyResources(this.CtrlSamplerSelection, "CtrlSamplerSelection");
            this.CtrlSamplerSelection.Name = "CtrlSamplerSelection";
            this.helpProvider1.SetShowHelp(this.CtrlSamplerSelection, ((bool)(resources.GetObject("CtrlSamplerSelection.ShowHelp"))));
            this.CtrlSamplerSelection.ValidState = false;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.helpProvider1.SetShowHelp(this.btnCancel, ((bool)(resources.GetObject("btnCancel.ShowHelp"))));
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.helpProvider1.SetShowHelp(this.btnOk, ((bool)(resources.GetObject("btnOk.ShowHelp"))));
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.panelBorder);
            this.panelBottom.Controls.Add(this.btnOk);
            this.panelBottom.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            this.helpProvider1.SetShowHelp(this.panelBottom, ((bool)(resources.GetObject("panelBottom.ShowHelp"))));
            // 
            // panelBorder
            // 
            resources.ApplyResources(this.panelBorder, "panelBorder");
            this.panelBorder.BackColor = System.Drawing.Color.DarkGray;
            this.panelBorder.Name = "panelBorder";
            this.helpProvider1.SetShowHelp(this.panelBorder, ((bool)(resources.GetObject("panelBorder.ShowHelp"))));
            // 
            // PrepareDialogWithSamplerConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelDialogIcon);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrepareDialogWithSamplerConfig";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.grpBox_PumpConfig.ResumeLayout(false);
            this.grpBox_SamplerConfig.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Outer panel of the icon
        /// </summary>
        internal Panel panelDialogIcon;
        /// <summary>
        /// Panel containing the dialog icon
        /// </summary>
        protected internal PictureBox pictureDialog;
        /// <summary>
        /// Outer panel of the right side
        /// </summary>
        internal Panel panelRight;
        /// <summary>
        /// A box containing the prompt of the dialog box
        /// </summary>
        protected internal TextBox txtPrompt;
        /// <summary>
        /// Help component
        /// </summary>
        private HelpProvider helpProvider1;
        /// <summary>
        /// Bottom panel
        /// </summary>
        private Panel panelBottom;
        /// <summary>
        /// A panel containing the control border (only used for visual style enabled check)
        /// </summary>
        private Panel panelBorder;
        /// <summary>
        /// OK button
        /// </summary>
        protected internal Button btnOk;
        /// <summary>
        /// Cancel button
        /// </summary>
        protected internal Button btnCancel;
        private PreparePressurePurgeControl CtrlPressurePurgeConfig;
        private PrepareChannelSelectionControl CtrlChannelConfig;
        private PrepareChannelCompressibilityControl CtrlSolventConfig;
        /// <summary>
        /// Groupboxcontaining pump settings
        /// </summary>
        private System.Windows.Forms.GroupBox grpBox_PumpConfig;

        /// <summary>
        /// contains all settings related to the sampler
        /// </summary>
        private System.Windows.Forms.GroupBox grpBox_SamplerConfig;
        /// <summary>
        /// Controls the Sampler settings
        /// </summary>
        private PrepareSamplerControl CtrlSamplerSelection;
        private System.Windows.Forms.ComboBox cBoxBlankNutLocation;
        private Label lblBlanknut;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
