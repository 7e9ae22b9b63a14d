/*
 * A modal WinForms dialog that collects pump preparation settings through three child controls:
 * channel selection, solvent compressibility, and pressure/purge. The constructor listens to
 * PropertyChanged on the pressure and channel controls so the OK button tracks both controls'
 * ValidState, and so toggling Purge switches the channel control's purge configuration on or off.
 * Callers configure the dialog through the SetChannels overloads, SetPressureRange,
 * SetPressureProfiles and SetSelectionRule, which pass the values on to the matching child
 * controls. OnShown then initializes all three controls. After the dialog closes, callers read
 * Channels, Purge and TestPressure back from the child controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Prepare Dialog
    /// </summary>
    public class PrepareDialogStandardWithCompressibility : Form, ILdtVisualStyleSupport, IPumpPrepareDialog
    {
        #region prop

        /// <summary>
        /// Form title
        /// </summary>
        public string Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        /// <summary>
        /// Message on the form
        /// </summary>
        public string Message
        {
            get { return txtPrompt.Text; }
            set { txtPrompt.Text = value; }
        }

        /// <summary>
        /// Channels selected
        /// </summary>
        public ChannelStruct[] Channels
        {
            get
            {
                // Each read overwrites every channel's SolventSetting from the solvent control's
                // current selection, keyed by channel ID. A channel with no entry gets null, so an
                // earlier selection never lingers. Assigning a member of the foreach variable
                // compiles only for a reference type, so these writes land on the objects held by
                // the channel control. ToArray returns a new array holding those same objects.
                foreach (var c in CtrlChannelConfig.Channels)
                {
                    if (CtrlSolventConfig.SelectedSolventSettings.ContainsKey(c.ID))
                    {
                        c.SolventSetting = CtrlSolventConfig.SelectedSolventSettings[c.ID];
                    }
                    else
                    {
                        c.SolventSetting = null;
                    }
                }

                return CtrlChannelConfig.Channels.ToArray();
            }
        }

        /// <summary>
        /// Purging enabled
        /// </summary>
        public bool Purge
        {
            get { return CtrlPressurePurgeConfig.Purge; }
        }

        /// <summary>
        /// Test Pressure
        /// </summary>
        public double TestPressure
        {
            get { return CtrlPressurePurgeConfig.TestPressure; }
        }

        /// <summary>
        /// Form object
        /// </summary>
        public Form UIForm => this;

        /// <summary>
        /// Pressure only profile (Purging is forced)
        /// </summary>
        public bool IsPurgingEnforced
        {
            get { return this.CtrlPressurePurgeConfig.IsPurgingEnforced; }
            set { this.CtrlPressurePurgeConfig.IsPurgingEnforced = value; }
        }

        /// <summary>
        /// Time defaulte list
        /// </summary>
        public List<string> DefaultTimeItems { get { return CtrlChannelConfig.DefaulTimeItems; } }

        #endregion

        /// <summary>
        /// Ctor
        /// </summary>
        public PrepareDialogStandardWithCompressibility()
        {
            InitializeComponent();
            // ValidState changes re-evaluate the OK button. Purge changes are copied into the
            // channel control's PurgeConfigEnabled, which the designer starts at true.
            this.CtrlPressurePurgeConfig.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals(nameof(CtrlPressurePurgeConfig.ValidState)))
                {
                    this.SetOkState();
                }
                else if (e.PropertyName.Equals(nameof(CtrlPressurePurgeConfig.Purge)))
                {
                    this.CtrlChannelConfig.PurgeConfigEnabled = this.CtrlPressurePurgeConfig.Purge;
                }
            };

            // Only ValidState matters here; other property changes from the channel control are
            // ignored.
            this.CtrlChannelConfig.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals(nameof(CtrlChannelConfig.ValidState)))
                {
                    this.SetOkState();
                }
            };

            // The solvent control is initialized here and again in OnShown, so its Init runs at
            // least twice per dialog.
            this.CtrlSolventConfig.Init();
        }

        /// <summary>
        /// Initialize dialog after display
        /// </summary>
        /// <param name="e">OnShown event</param>
        protected override void OnShown(EventArgs e)
        {
            // Init runs only once the form is displayed, after any Set calls made before
            // ShowDialog have reached the controls. base.OnShown runs last, so Shown subscribers
            // see controls that are already initialized.
            this.CtrlPressurePurgeConfig.Init();
            this.CtrlChannelConfig.Init();
            this.CtrlSolventConfig.Init();
            base.OnShown(e);
        }

        private void SetOkState()
        {
            // The solvent control's state does not take part. OK stays disabled until both the
            // pressure and channel controls report valid, e.g. valid pressure with an invalid
            // channel selection gives false.
            this.btnOk.Enabled = this.CtrlPressurePurgeConfig.ValidState && this.CtrlChannelConfig.ValidState;
        }

        /// <summary>
        /// Init channel setting based on full pump config
        /// </summary>
        /// <param name="pump">Pump to monitor</param>
        public void SetChannels(ICL_Pump pump)
        {
            // Both controls derive their channels from the full pump. The solvent control also
            // receives the flag true.
            this.CtrlChannelConfig.SetChannels(pump);
            this.CtrlSolventConfig.SetChannels(pump, true);
        }

        /// <summary>
        /// Init Channel settings based on channel label array
        /// </summary>
        /// <param name="pump">C&L Pump</param>
        /// <param name="channels">Labels</param>
        public void SetChannels(ICL_Pump pump, string[] channels)
        {
            // Both controls are limited to the given channel labels.
            this.CtrlChannelConfig.SetChannels(pump, channels);
            this.CtrlSolventConfig.SetChannels(pump, channels, true);
        }

        /// <summary>
        /// Init Channel setting with specific Flow and Time item lists
        /// </summary>
        /// <param name="pump">C&L Pump</param>
        /// <param name="channels">Labels</param>
        /// <param name="flowItems">Flow items</param>
        /// <param name="timeItems">Time items</param>
        public void SetChannels(ICL_Pump pump, string[] channels, List<string> flowItems, List<string> timeItems)
        {
            // In this overload the channel control gets no pump and builds its choices from the
            // explicit flow and time lists. The solvent control still uses the pump.
            this.CtrlChannelConfig.SetChannels(channels, flowItems, timeItems);
            this.CtrlSolventConfig.SetChannels(pump, channels, true);
        }

        /// <summary>
        /// Init pressure range
        /// </summary>
        /// <param name="min">Lower limit</param>
        /// <param name="max">uppper limit</param>
        public void SetPressureRange(double min, double max)
        {
            this.CtrlPressurePurgeConfig.SetPressureRange(min, max);
        }

        /// <summary>
        /// Set Pressure Profiles
        /// </summary>
        /// <param name="list">Profile list</param>
        public void SetPressureProfiles(List<PressureProfile> list)
        {
            this.CtrlPressurePurgeConfig.SetPressureProfiles(list);
        }

        /// <summary>
        /// Set Selection Rule
        /// </summary>
        /// <param name="rule">C_Primary or C_Any</param>
        public void SetSelectionRule(SelectionRule rule)
        {
            this.CtrlChannelConfig.SetSelectionRule(rule);
        }

        /// <summary>
        /// Visual style
        /// </summary>
        /// <param name="visualStyle"></param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // The form-wide style is applied first and the buttons are set to FlatStyle.System
            // afterwards, so this order keeps the buttons at FlatStyle.System whatever the style
            // assigned them.
            visualStyle.ApplyVisualStyle(this);
            this.btnOk.FlatStyle = FlatStyle.System;
            this.btnCancel.FlatStyle = FlatStyle.System;

            // Each child control applies the style to its own contents.
            this.CtrlChannelConfig.ApplyVisualStyle(visualStyle);
            this.CtrlPressurePurgeConfig.ApplyVisualStyle(visualStyle);
            this.CtrlSolventConfig.ApplyVisualStyle(visualStyle);
        }

        /// <summary>
        /// Clean up resources
        /// </summary>
        /// <param name="disposing">Only managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // Clean up any components being used.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer support subroutine
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepareDialogStandardWithCompressibility));
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            this.CtrlChannelConfig = new Agilent.LabDeviceToolkit.LC.Pumps2.PrepareChannelSelectionControl();
            this.CtrlSolventConfig = new Agilent.LabDeviceToolkit.LC.Pumps2.PrepareChannelCompressibilityControl();
            this.CtrlPressurePurgeConfig = new Agilent.LabDeviceToolkit.LC.Pumps2.PreparePressurePurgeControl();
            this.txtPrompt = new System.Windows.Forms.TextBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelBorder = new System.Windows.Forms.Panel();
            this.panelDialogIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelRight.SuspendLayout();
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
            this.panelRight.Controls.Add(this.CtrlChannelConfig);
            this.panelRight.Controls.Add(this.CtrlSolventConfig);
            this.panelRight.Controls.Add(this.CtrlPressurePurgeConfig);
            this.panelRight.Controls.Add(this.txtPrompt);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            this.helpProvider1.SetShowHelp(this.panelRight, ((bool)(resources.GetObject("panelRight.ShowHelp"))));
            // 
            // CtrlChannelConfig
            // 
            resources.ApplyResources(this.CtrlChannelConfig, "CtrlChannelConfig");
            this.CtrlChannelConfig.Name = "CtrlChannelConfig";
            this.CtrlChannelConfig.PurgeConfigEnabled = global::System.Convert.ToBoolean(true);
            this.helpProvider1.SetShowHelp(this.CtrlChannelConfig, ((bool)(resources.GetObject("CtrlChannelConfig.ShowHelp"))));
            // 
            // CtrlSolventConfig
            // 
            resources.ApplyResources(this.CtrlSolventConfig, "CtrlSolventConfig");
            this.CtrlSolventConfig.Name = "CtrlSolventConfig";
            this.CtrlSolventConfig.SelectedSolventSettings = ((System.Collections.Generic.Dictionary<Agilent.LabDeviceToolkit.LC.InstrumentControl.PumpChannel, Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ISolventSetting>)(resources.GetObject("CtrlSolventConfig.SelectedSolventSettings")));
            this.helpProvider1.SetShowHelp(this.CtrlSolventConfig, ((bool)(resources.GetObject("CtrlSolventConfig.ShowHelp"))));
            // 
            // CtrlPressurePurgeConfig
            // 
            this.CtrlPressurePurgeConfig.IsPurgingEnforced = global::System.Convert.ToBoolean(false);
            resources.ApplyResources(this.CtrlPressurePurgeConfig, "CtrlPressurePurgeConfig");
            this.CtrlPressurePurgeConfig.Name = "CtrlPressurePurgeConfig";
            this.helpProvider1.SetShowHelp(this.CtrlPressurePurgeConfig, ((bool)(resources.GetObject("CtrlPressurePurgeConfig.ShowHelp"))));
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
            // $this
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
            this.Name = "PrepareDialogStandardWithCompressibility";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Layout panels and the icon picture are created and positioned from resources in
        /// InitializeComponent.
        /// </summary>
        internal Panel panelDialogIcon;
        protected internal PictureBox pictureDialog;
        internal Panel panelRight;
        /// <summary>
        /// Read-only prompt box that backs the Message property.
        /// </summary>
        protected internal TextBox txtPrompt;
        private HelpProvider helpProvider1;
        private Panel panelBottom;
        private Panel panelBorder;
        /// <summary>
        /// Closes the dialog with DialogResult.OK; only SetOkState changes whether it is enabled.
        /// </summary>
        protected internal Button btnOk;
        protected internal Button btnCancel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// All selections live in these three child controls, and the dialog's public properties
        /// read through to them.
        /// </summary>
        private PreparePressurePurgeControl CtrlPressurePurgeConfig;
        private PrepareChannelSelectionControl CtrlChannelConfig;
        private PrepareChannelCompressibilityControl CtrlSolventConfig;
    }
}
