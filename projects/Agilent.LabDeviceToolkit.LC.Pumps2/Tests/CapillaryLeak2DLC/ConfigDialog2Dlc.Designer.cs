namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.CapillaryLeak2DLC
{
    partial class ConfigDialog2Dlc
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigDialog2Dlc));
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            this.txtTargetPressure = new System.Windows.Forms.TextBox();
            this.chk_DeckB = new System.Windows.Forms.CheckBox();
            this.chk_DeckA = new System.Windows.Forms.CheckBox();
            this.cmb_Channel = new System.Windows.Forms.ComboBox();
            this.chkIncludeASM = new System.Windows.Forms.CheckBox();
            this.chk_StopOnLeak = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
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
            this.panelRight.Controls.Add(this.txtTargetPressure);
            this.panelRight.Controls.Add(this.chk_DeckB);
            this.panelRight.Controls.Add(this.chk_DeckA);
            this.panelRight.Controls.Add(this.cmb_Channel);
            this.panelRight.Controls.Add(this.chkIncludeASM);
            this.panelRight.Controls.Add(this.chk_StopOnLeak);
            this.panelRight.Controls.Add(this.label3);
            this.panelRight.Controls.Add(this.label2);
            this.panelRight.Controls.Add(this.label1);
            this.panelRight.Controls.Add(this.txtPrompt);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            this.helpProvider1.SetShowHelp(this.panelRight, ((bool)(resources.GetObject("panelRight.ShowHelp"))));
            // 
            // txtTargetPressure
            // 
            resources.ApplyResources(this.txtTargetPressure, "txtTargetPressure");
            this.txtTargetPressure.Name = "txtTargetPressure";
            // 
            // chk_DeckB
            // 
            resources.ApplyResources(this.chk_DeckB, "chk_DeckB");
            this.chk_DeckB.Name = "chk_DeckB";
            this.helpProvider1.SetShowHelp(this.chk_DeckB, ((bool)(resources.GetObject("chk_DeckB.ShowHelp"))));
            this.chk_DeckB.UseVisualStyleBackColor = true;
            // 
            // chk_DeckA
            // 
            resources.ApplyResources(this.chk_DeckA, "chk_DeckA");
            this.chk_DeckA.Checked = true;
            this.chk_DeckA.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_DeckA.Name = "chk_DeckA";
            this.helpProvider1.SetShowHelp(this.chk_DeckA, ((bool)(resources.GetObject("chk_DeckA.ShowHelp"))));
            this.chk_DeckA.UseVisualStyleBackColor = true;
            // 
            // cmb_Channel
            // 
            this.cmb_Channel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_Channel.FormattingEnabled = true;
            resources.ApplyResources(this.cmb_Channel, "cmb_Channel");
            this.cmb_Channel.Name = "cmb_Channel";
            // 
            // chkIncludeASM
            // 
            resources.ApplyResources(this.chkIncludeASM, "chkIncludeASM");
            this.chkIncludeASM.Name = "chkIncludeASM";
            this.helpProvider1.SetShowHelp(this.chkIncludeASM, ((bool)(resources.GetObject("chkIncludeASM.ShowHelp"))));
            this.chkIncludeASM.UseVisualStyleBackColor = true;
            // 
            // chk_StopOnLeak
            // 
            resources.ApplyResources(this.chk_StopOnLeak, "chk_StopOnLeak");
            this.chk_StopOnLeak.Name = "chk_StopOnLeak";
            this.chk_StopOnLeak.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.helpProvider1.SetShowHelp(this.label3, ((bool)(resources.GetObject("label3.ShowHelp"))));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtPrompt
            // 
            this.txtPrompt.AcceptsReturn = true;
            this.txtPrompt.AcceptsTab = true;
            resources.ApplyResources(this.txtPrompt, "txtPrompt");
            this.txtPrompt.BackColor = System.Drawing.Color.White;
            this.txtPrompt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPrompt.Cursor = System.Windows.Forms.Cursors.Arrow;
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
            // ConfigDialog2Dlc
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
            this.Name = "ConfigDialog2Dlc";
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

        internal System.Windows.Forms.Panel panelDialogIcon;
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelRight;
        protected internal System.Windows.Forms.TextBox txtPrompt;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel panelBorder;
        protected internal System.Windows.Forms.Button btnOk;
        protected internal System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkIncludeASM;
        private System.Windows.Forms.CheckBox chk_StopOnLeak;
        private System.Windows.Forms.TextBox txtTargetPressure;
        private System.Windows.Forms.CheckBox chk_DeckB;
        private System.Windows.Forms.CheckBox chk_DeckA;
        internal System.Windows.Forms.ComboBox cmb_Channel;
    }
}
