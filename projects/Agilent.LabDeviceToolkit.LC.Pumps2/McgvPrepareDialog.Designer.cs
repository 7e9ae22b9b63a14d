namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    partial class McgvPrepareDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(McgvPrepareDialog));
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelMessage = new System.Windows.Forms.Panel();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ckBFlush = new System.Windows.Forms.CheckBox();
            this.lblFlushFlow = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbFlushTime = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.grpGeneral = new System.Windows.Forms.GroupBox();
            this.cmbMeasurementFlow = new System.Windows.Forms.ComboBox();
            this.lblFlow = new System.Windows.Forms.Label();
            this.lblTxtInput = new System.Windows.Forms.Label();
            this.txtMcgvSerial = new System.Windows.Forms.TextBox();
            this.grpOptional = new System.Windows.Forms.GroupBox();
            this.ckBPurge = new System.Windows.Forms.CheckBox();
            this.lblPurgeFlow = new System.Windows.Forms.Label();
            this.lblOptTime = new System.Windows.Forms.Label();
            this.cmbPurgeTime = new System.Windows.Forms.ComboBox();
            this.lblOptFlow = new System.Windows.Forms.Label();
            this.btnNegativ = new System.Windows.Forms.Button();
            this.btnPositiv = new System.Windows.Forms.Button();
            this.txtPrompt = new System.Windows.Forms.TextBox();
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.listDialogImages = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelMessage.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.grpGeneral.SuspendLayout();
            this.grpOptional.SuspendLayout();
            this.panelDialogIcon.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureDialog
            // 
            resources.ApplyResources(this.pictureDialog, "pictureDialog");
            this.pictureDialog.Name = "pictureDialog";
            this.pictureDialog.TabStop = false;
            // 
            // panelMessage
            // 
            this.panelMessage.Controls.Add(this.Panel1);
            this.panelMessage.Controls.Add(this.panelDialogIcon);
            resources.ApplyResources(this.panelMessage, "panelMessage");
            this.panelMessage.Name = "panelMessage";
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.panelRight);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.groupBox1);
            this.panelRight.Controls.Add(this.grpGeneral);
            this.panelRight.Controls.Add(this.grpOptional);
            this.panelRight.Controls.Add(this.btnNegativ);
            this.panelRight.Controls.Add(this.btnPositiv);
            this.panelRight.Controls.Add(this.txtPrompt);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ckBFlush);
            this.groupBox1.Controls.Add(this.lblFlushFlow);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cmbFlushTime);
            this.groupBox1.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // ckBFlush
            // 
            resources.ApplyResources(this.ckBFlush, "ckBFlush");
            this.ckBFlush.Checked = true;
            this.ckBFlush.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckBFlush.Name = "ckBFlush";
            this.ckBFlush.UseVisualStyleBackColor = true;
            // 
            // lblFlushFlow
            // 
            resources.ApplyResources(this.lblFlushFlow, "lblFlushFlow");
            this.lblFlushFlow.Name = "lblFlushFlow";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbFlushTime
            // 
            this.cmbFlushTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbFlushTime, "cmbFlushTime");
            this.cmbFlushTime.FormattingEnabled = true;
            this.cmbFlushTime.Name = "cmbFlushTime";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // grpGeneral
            // 
            this.grpGeneral.Controls.Add(this.cmbMeasurementFlow);
            this.grpGeneral.Controls.Add(this.lblFlow);
            this.grpGeneral.Controls.Add(this.lblTxtInput);
            this.grpGeneral.Controls.Add(this.txtMcgvSerial);
            resources.ApplyResources(this.grpGeneral, "grpGeneral");
            this.grpGeneral.Name = "grpGeneral";
            this.grpGeneral.TabStop = false;
            // 
            // cmbMeasurementFlow
            // 
            this.cmbMeasurementFlow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMeasurementFlow.FormattingEnabled = true;
            resources.ApplyResources(this.cmbMeasurementFlow, "cmbMeasurementFlow");
            this.cmbMeasurementFlow.Name = "cmbMeasurementFlow";
            this.cmbMeasurementFlow.SelectedIndexChanged += new System.EventHandler(this.cmbMeasurementFlow_SelectedIndexChanged);
            // 
            // lblFlow
            // 
            resources.ApplyResources(this.lblFlow, "lblFlow");
            this.lblFlow.Name = "lblFlow";
            // 
            // lblTxtInput
            // 
            resources.ApplyResources(this.lblTxtInput, "lblTxtInput");
            this.lblTxtInput.Name = "lblTxtInput";
            // 
            // txtMcgvSerial
            // 
            resources.ApplyResources(this.txtMcgvSerial, "txtMcgvSerial");
            this.txtMcgvSerial.Name = "txtMcgvSerial";
            // 
            // grpOptional
            // 
            this.grpOptional.Controls.Add(this.ckBPurge);
            this.grpOptional.Controls.Add(this.lblPurgeFlow);
            this.grpOptional.Controls.Add(this.lblOptTime);
            this.grpOptional.Controls.Add(this.cmbPurgeTime);
            this.grpOptional.Controls.Add(this.lblOptFlow);
            resources.ApplyResources(this.grpOptional, "grpOptional");
            this.grpOptional.Name = "grpOptional";
            this.grpOptional.TabStop = false;
            // 
            // ckBPurge
            // 
            resources.ApplyResources(this.ckBPurge, "ckBPurge");
            this.ckBPurge.Checked = true;
            this.ckBPurge.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckBPurge.Name = "ckBPurge";
            this.ckBPurge.UseVisualStyleBackColor = true;
            // 
            // lblPurgeFlow
            // 
            resources.ApplyResources(this.lblPurgeFlow, "lblPurgeFlow");
            this.lblPurgeFlow.Name = "lblPurgeFlow";
            // 
            // lblOptTime
            // 
            resources.ApplyResources(this.lblOptTime, "lblOptTime");
            this.lblOptTime.Name = "lblOptTime";
            // 
            // cmbPurgeTime
            // 
            this.cmbPurgeTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPurgeTime.FormattingEnabled = true;
            resources.ApplyResources(this.cmbPurgeTime, "cmbPurgeTime");
            this.cmbPurgeTime.Name = "cmbPurgeTime";
            // 
            // lblOptFlow
            // 
            resources.ApplyResources(this.lblOptFlow, "lblOptFlow");
            this.lblOptFlow.Name = "lblOptFlow";
            // 
            // btnNegativ
            // 
            resources.ApplyResources(this.btnNegativ, "btnNegativ");
            this.btnNegativ.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnNegativ.Name = "btnNegativ";
            this.btnNegativ.UseVisualStyleBackColor = true;
            // 
            // btnPositiv
            // 
            resources.ApplyResources(this.btnPositiv, "btnPositiv");
            this.btnPositiv.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnPositiv.Name = "btnPositiv";
            this.btnPositiv.UseVisualStyleBackColor = true;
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
            this.txtPrompt.TabStop = false;
            // 
            // panelDialogIcon
            // 
            this.panelDialogIcon.Controls.Add(this.pictureDialog);
            resources.ApplyResources(this.panelDialogIcon, "panelDialogIcon");
            this.panelDialogIcon.Name = "panelDialogIcon";
            // 
            // listDialogImages
            // 
            this.listDialogImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("listDialogImages.ImageStream")));
            this.listDialogImages.TransparentColor = System.Drawing.Color.Transparent;
            this.listDialogImages.Images.SetKeyName(0, "stop_48_h.png");
            this.listDialogImages.Images.SetKeyName(1, "warning.ico");
            this.listDialogImages.Images.SetKeyName(2, "application_icon_48.png");
            // 
            // McgvPrepareDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panelMessage);
            this.Name = "McgvPrepareDialog";
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelMessage.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.grpGeneral.ResumeLayout(false);
            this.grpGeneral.PerformLayout();
            this.grpOptional.ResumeLayout(false);
            this.grpOptional.PerformLayout();
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelMessage;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.Panel panelRight;
        protected internal System.Windows.Forms.TextBox txtPrompt;
        internal System.Windows.Forms.Panel panelDialogIcon;
        internal System.Windows.Forms.ImageList listDialogImages;
        protected internal System.Windows.Forms.Button btnNegativ;
        protected internal System.Windows.Forms.Button btnPositiv;
        private System.Windows.Forms.GroupBox grpGeneral;
        private System.Windows.Forms.Label lblFlow;
        private System.Windows.Forms.Label lblTxtInput;
        private System.Windows.Forms.TextBox txtMcgvSerial;
        private System.Windows.Forms.GroupBox grpOptional;
        private System.Windows.Forms.ComboBox cmbMeasurementFlow;
        private System.Windows.Forms.ComboBox cmbPurgeTime;
        private System.Windows.Forms.Label lblOptFlow;
        private System.Windows.Forms.Label lblPurgeFlow;
        private System.Windows.Forms.Label lblOptTime;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblFlushFlow;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbFlushTime;
        private System.Windows.Forms.Label label4;

        private System.Windows.Forms.CheckBox ckBFlush;
        private System.Windows.Forms.CheckBox ckBPurge;
    }
}
