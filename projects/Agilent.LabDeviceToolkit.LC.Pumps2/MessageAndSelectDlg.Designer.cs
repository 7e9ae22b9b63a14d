namespace Agilent.LabDeviceToolkit.LC.Pumps2 {
	
    public partial class MessageAndSelectDlg : System.Windows.Forms.Form {
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components = null;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelMessage;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.Panel panelRight;
        protected internal System.Windows.Forms.TextBox txtPrompt;
        internal System.Windows.Forms.Panel panelDialogIcon;
        internal System.Windows.Forms.ImageList listDialogImages;
        protected internal System.Windows.Forms.Button btnNegativ;
        protected internal System.Windows.Forms.Button btnPositiv;
            private System.Windows.Forms.Label lblTxtInput;
            private System.Windows.Forms.TextBox txtInput;
            private System.Windows.Forms.ComboBox cmBoxSelection;
            private System.Windows.Forms.Label lblSelection;
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageAndSelectDlg));
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelMessage = new System.Windows.Forms.Panel();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.cmBoxSelection = new System.Windows.Forms.ComboBox();
            this.lblSelection = new System.Windows.Forms.Label();
            this.lblTxtInput = new System.Windows.Forms.Label();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.btnNegativ = new System.Windows.Forms.Button();
            this.btnPositiv = new System.Windows.Forms.Button();
            this.txtPrompt = new System.Windows.Forms.TextBox();
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.listDialogImages = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelMessage.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.panelRight.SuspendLayout();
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
            this.panelRight.Controls.Add(this.cmBoxSelection);
            this.panelRight.Controls.Add(this.lblSelection);
            this.panelRight.Controls.Add(this.lblTxtInput);
            this.panelRight.Controls.Add(this.txtInput);
            this.panelRight.Controls.Add(this.btnNegativ);
            this.panelRight.Controls.Add(this.btnPositiv);
            this.panelRight.Controls.Add(this.txtPrompt);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // cmBoxSelection
            // 
            this.cmBoxSelection.FormattingEnabled = true;
            resources.ApplyResources(this.cmBoxSelection, "cmBoxSelection");
            this.cmBoxSelection.Name = "cmBoxSelection";
            // 
            // lblSelection
            // 
            resources.ApplyResources(this.lblSelection, "lblSelection");
            this.lblSelection.Name = "lblSelection";
            // 
            // lblTxtInput
            // 
            resources.ApplyResources(this.lblTxtInput, "lblTxtInput");
            this.lblTxtInput.Name = "lblTxtInput";
            // 
            // txtInput
            // 
            resources.ApplyResources(this.txtInput, "txtInput");
            this.txtInput.Name = "txtInput";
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
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panelMessage);
            this.Name = "MessageAndSelectDlg";
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelMessage.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            this.ResumeLayout(false);

		}
	}
	
}
