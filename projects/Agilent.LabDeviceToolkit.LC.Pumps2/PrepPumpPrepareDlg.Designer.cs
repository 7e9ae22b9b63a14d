namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    partial class PrepPumpPrepareDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal System.Windows.Forms.Panel panelDialogIcon;

        /// <summary>
        /// PictureBox that shows the image for the dialog.
        /// </summary>
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelRight;

        /// <summary>
        /// Gets the instance of the TextBox that displays the message text of the dialog.
        /// This field is primarily used to access the text box action, such as setting its
        /// text, focus, selecting a range of text, or calling any methods that modify the
        /// text box's behavior.
        /// </summary>
        protected internal System.Windows.Forms.TextBox txtPrompt;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel panelBorder;
        /// <summary>
        /// Gets the instance of Button that is used as OK button on the dialog. This field
        /// is primarily used to access the button action, such as Click, or calling any
        /// methods/properties. Use this field only for internal interactions.
        /// </summary>
        protected internal System.Windows.Forms.Button btnOk;
        /// <summary>
        /// Gets the instance of Button that is used as Cancel button on the dialog. This
        /// field is primarily used to access the button action, such as Click, or calling
        /// any methods/properties. Use this field only for internal interactions.
        /// </summary>
        protected internal System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private PrepHeadSelection dlgHeadSel;
        private PreparePressurePurgeControl CtrlPressurePurgeConfig;
        private PrepareChannelSelectionControl CtrlChannelConfig;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepPumpPrepareDlg));
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.dlgHeadSel = new Agilent.LabDeviceToolkit.LC.Pumps2.PrepHeadSelection();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CtrlPressurePurgeConfig = new Agilent.LabDeviceToolkit.LC.Pumps2.PreparePressurePurgeControl();
            this.CtrlChannelConfig = new Agilent.LabDeviceToolkit.LC.Pumps2.PrepareChannelSelectionControl();
            this.txtPrompt = new System.Windows.Forms.TextBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelBorder = new System.Windows.Forms.Panel();
            this.panelDialogIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelRight.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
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
            this.panelRight.Controls.Add(this.groupBox2);
            this.panelRight.Controls.Add(this.groupBox1);
            this.panelRight.Controls.Add(this.txtPrompt);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            this.helpProvider1.SetShowHelp(this.panelRight, ((bool)(resources.GetObject("panelRight.ShowHelp"))));
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.dlgHeadSel);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.helpProvider1.SetShowHelp(this.groupBox2, ((bool)(resources.GetObject("groupBox2.ShowHelp"))));
            this.groupBox2.TabStop = false;
            // 
            // dlgHeadSel
            // 
            this.dlgHeadSel.A_Enabled = true;
            this.dlgHeadSel.B_Enabled = true;
            resources.ApplyResources(this.dlgHeadSel, "dlgHeadSel");
            this.dlgHeadSel.Name = "dlgHeadSel";
            this.helpProvider1.SetShowHelp(this.dlgHeadSel, ((bool)(resources.GetObject("dlgHeadSel.ShowHelp"))));
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CtrlPressurePurgeConfig);
            this.groupBox1.Controls.Add(this.CtrlChannelConfig);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // CtrlPressurePurgeConfig
            // 
            this.CtrlPressurePurgeConfig.IsPurgingEnforced = false;
            resources.ApplyResources(this.CtrlPressurePurgeConfig, "CtrlPressurePurgeConfig");
            this.CtrlPressurePurgeConfig.Name = "CtrlPressurePurgeConfig";
            this.helpProvider1.SetShowHelp(this.CtrlPressurePurgeConfig, ((bool)(resources.GetObject("CtrlPressurePurgeConfig.ShowHelp"))));
            // 
            // CtrlChannelConfig
            // 
            resources.ApplyResources(this.CtrlChannelConfig, "CtrlChannelConfig");
            this.CtrlChannelConfig.Name = "CtrlChannelConfig";
            this.CtrlChannelConfig.PurgeConfigEnabled = false;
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
            // PrepPumpPrepareDlg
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
            this.Name = "PrepPumpPrepareDlg";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
