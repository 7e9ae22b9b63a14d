namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    partial class DiagBuffersUI
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagBuffersUI));
            this.txtBuffers = new System.Windows.Forms.TextBox();
            this.btnReadBuffers = new System.Windows.Forms.Button();
            this.btnWriteToFile = new System.Windows.Forms.Button();
            this.chkListMethod = new System.Windows.Forms.CheckBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // txtBuffers
            // 
            resources.ApplyResources(this.txtBuffers, "txtBuffers");
            this.txtBuffers.Name = "txtBuffers";
            this.txtBuffers.ReadOnly = true;
            // 
            // btnReadBuffers
            // 
            resources.ApplyResources(this.btnReadBuffers, "btnReadBuffers");
            this.btnReadBuffers.Name = "btnReadBuffers";
            this.btnReadBuffers.UseVisualStyleBackColor = true;
            this.btnReadBuffers.Click += new System.EventHandler(this.button_Click);
            // 
            // btnWriteToFile
            // 
            resources.ApplyResources(this.btnWriteToFile, "btnWriteToFile");
            this.btnWriteToFile.Name = "btnWriteToFile";
            this.btnWriteToFile.UseVisualStyleBackColor = true;
            this.btnWriteToFile.Click += new System.EventHandler(this.btnWriteToFile_Click);
            // 
            // chkListMethod
            // 
            resources.ApplyResources(this.chkListMethod, "chkListMethod");
            this.chkListMethod.Checked = true;
            this.chkListMethod.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkListMethod.Name = "chkListMethod";
            this.chkListMethod.UseVisualStyleBackColor = true;
            this.chkListMethod.CheckedChanged += new System.EventHandler(this.chkListMethod_CheckedChanged);
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // DiagBuffersUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.chkListMethod);
            this.Controls.Add(this.btnWriteToFile);
            this.Controls.Add(this.btnReadBuffers);
            this.Controls.Add(this.txtBuffers);
            this.Name = "DiagBuffersUI";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtBuffers;
        private System.Windows.Forms.Button btnReadBuffers;
        private System.Windows.Forms.Button btnWriteToFile;
        private System.Windows.Forms.CheckBox chkListMethod;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
