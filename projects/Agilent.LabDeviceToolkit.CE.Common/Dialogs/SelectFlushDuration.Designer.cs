namespace Agilent.LabDeviceToolkit.CE.Common.Dialogs
{
    partial class SelectFlushDuration
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectFlushDuration));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblTimeUnit = new System.Windows.Forms.Label();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.numTimeSeconds = new System.Windows.Forms.NumericUpDown();
            this.lblFlushTime = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numTimeSeconds)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblTimeUnit
            // 
            resources.ApplyResources(this.lblTimeUnit, "lblTimeUnit");
            this.lblTimeUnit.Name = "lblTimeUnit";
            // 
            // lblInstructions
            // 
            resources.ApplyResources(this.lblInstructions, "lblInstructions");
            this.lblInstructions.Name = "lblInstructions";
            // 
            // numTimeSeconds
            // 
            resources.ApplyResources(this.numTimeSeconds, "numTimeSeconds");
            this.numTimeSeconds.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numTimeSeconds.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numTimeSeconds.Name = "numTimeSeconds";
            this.numTimeSeconds.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // lblFlushTime
            // 
            resources.ApplyResources(this.lblFlushTime, "lblFlushTime");
            this.lblFlushTime.Name = "lblFlushTime";
            // 
            // SelectFlushDuration
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblFlushTime);
            this.Controls.Add(this.numTimeSeconds);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.lblTimeUnit);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectFlushDuration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.numTimeSeconds)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblTimeUnit;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.NumericUpDown numTimeSeconds;
        private System.Windows.Forms.Label lblFlushTime;
    }
}
