/*
 * Dialog for preparing a pump purge, holding a pressure and purge control and the channel
 * selection control above OK and Cancel buttons. Callers pass data through the Set methods, which
 * only forward to the child controls. OnShown then initializes both children, and after the dialog
 * closes, Purge, TestPressure and Channels read the choices back. The constructor links the
 * children: their ValidState changes drive the OK button, and the purge switch enables or disables
 * the channel flow and time boxes.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class PrepareDialogStandard : Form, ILdtVisualStyleSupport, IPumpPrepareDialog
    {
        internal System.Windows.Forms.Panel panelDialogIcon;
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelRight;
        protected internal System.Windows.Forms.TextBox txtPrompt;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel panelBorder;
        protected internal System.Windows.Forms.Button btnOk;
        protected internal System.Windows.Forms.Button btnCancel;
        private PreparePressurePurgeControl CtrlPressurePurgeConfig;
        private PrepareChannelSelectionControl CtrlChannelConfig;
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Subscriptions come after InitializeComponent because the child controls exist only once
        /// it has run.
        /// </summary>
        public PrepareDialogStandard()
        {
            InitializeComponent();
            CtrlPressurePurgeConfig.PropertyChanged +=
                (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
                {
                    if (e.PropertyName.Equals(nameof(CtrlPressurePurgeConfig.ValidState)))
                    {
                        SetOkState();
                    }
                    else if (e.PropertyName.Equals(nameof(CtrlPressurePurgeConfig.Purge)))
                    {
                        // Turning purge off disables the flow and time boxes through their Enabled
                        // bindings on PurgeConfigEnabled.
                        CtrlChannelConfig.PurgeConfigEnabled = CtrlPressurePurgeConfig.Purge;
                    }
                };
            CtrlChannelConfig.PropertyChanged +=
                (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
                {
                    if (e.PropertyName.Equals(nameof(CtrlChannelConfig.ValidState)))
                    {
                        SetOkState();
                    }
                };
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Message
        {
            get { return txtPrompt.Text; }
            set { txtPrompt.Text = value; }
        }

        /// <summary>
        /// The array holds the same ChannelStruct objects the channel control edits, so reading it
        /// after the dialog closes gives the final choices.
        /// </summary>
        public ChannelStruct[] Channels => CtrlChannelConfig.Channels.ToArray();

        public bool Purge => CtrlPressurePurgeConfig.Purge;

        public double TestPressure => CtrlPressurePurgeConfig.TestPressure;

        public Form UIForm => this;

        public bool IsPurgingEnforced
        {
            get
            {
                return CtrlPressurePurgeConfig.IsPurgingEnforced;
            }
            set
            {
                CtrlPressurePurgeConfig.IsPurgingEnforced = value;
            }
        }

        /// <summary>
        /// The channel control's live list; edits to it change the time choices offered at the next
        /// Init.
        /// </summary>
        public System.Collections.Generic.List<string> DefaultTimeItems
        {
            get { return CtrlChannelConfig.DefaulTimeItems; }
        }

        /// <summary>
        /// Both children are rebuilt before base.OnShown raises Shown, so data set through the Set
        /// methods before showing takes effect here; data set after showing waits for another Init.
        /// </summary>
        protected override void OnShown(System.EventArgs e)
        {
            CtrlPressurePurgeConfig.Init();
            CtrlChannelConfig.Init();
            base.OnShown(e);
        }

        private void SetOkState()
        {
            // OK is enabled only while both children report a valid state, and it is refreshed
            // only when either raises a ValidState change.
            btnOk.Enabled = CtrlPressurePurgeConfig.ValidState && CtrlChannelConfig.ValidState;
        }

        public void SetChannels(ICL_Pump pump)
        {
            CtrlChannelConfig.SetChannels(pump);
        }

        public void SetChannels(ICL_Pump pump, string[] channels)
        {
            CtrlChannelConfig.SetChannels(pump, channels);
        }

        public void SetChannels(ICL_Pump pump, string[] channels, System.Collections.Generic.List<string> flowItems, System.Collections.Generic.List<string> timeItems)
        {
            // Flow and time choices come from the caller's lists rather than from the pump.
            CtrlChannelConfig.SetChannels(channels, flowItems, timeItems);
        }

        public void SetPressureRange(double min, double max)
        {
            CtrlPressurePurgeConfig.SetPressureRange(min, max);
        }

        public void SetPressureProfiles(System.Collections.Generic.List<PressureProfile> list)
        {
            CtrlPressurePurgeConfig.SetPressureProfiles(list);
        }

        public void SetSelectionRule(SelectionRule rule)
        {
            CtrlChannelConfig.SetSelectionRule(rule);
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
            // Buttons get the system flat style after the general style is applied; each child
            // control is then styled through its own ApplyVisualStyle.
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            CtrlChannelConfig.ApplyVisualStyle(visualStyle);
            CtrlPressurePurgeConfig.ApplyVisualStyle(visualStyle);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK and Cancel buttons carry DialogResult values, so clicking either closes the
        /// dialog with that result.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepareDialogStandard));
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            this.CtrlChannelConfig = new PrepareChannelSelectionControl();
            this.CtrlPressurePurgeConfig = new PreparePressurePurgeControl();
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
            this.CtrlChannelConfig.PurgeConfigEnabled = true;
            this.helpProvider1.SetShowHelp(this.CtrlChannelConfig, ((bool)(resources.GetObject("CtrlChannelConfig.ShowHelp"))));
            // 
            // CtrlPressurePurgeConfig
            // 
            this.CtrlPressurePurgeConfig.IsPurgingEnforced = false;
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
            // PrepareDialogStandard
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
            this.Name = "PrepareDialogStandard";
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
    }
}
