namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class BCRCleaningToolUI
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.rightSidePanel.SuspendLayout();
            this.hintBox.SuspendLayout();
            this.hintBackgroundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.procedureGroupBox.SuspendLayout();
            this.confirmationBox.SuspendLayout();
            this.confirmationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.confirmationPictureBox)).BeginInit();
            this.leftPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(4, 3);
            // 
            // rightSidePanel
            // 
            this.rightSidePanel.Location = new System.Drawing.Point(7, 3);
            this.rightSidePanel.Size = new System.Drawing.Size(771, 547);
            // 
            // hintBox
            // 
            this.hintBox.Size = new System.Drawing.Size(771, 66);
            // 
            // hintBackgroundPanel
            // 
            this.hintBackgroundPanel.Size = new System.Drawing.Size(753, 40);
            // 
            // hintLabel
            // 
            this.hintLabel.Size = new System.Drawing.Size(666, 38);
            // 
            // groupBox3
            // 
            this.groupBox3.Size = new System.Drawing.Size(771, 83);
            // 
            // statusBox
            // 
            this.statusBox.Location = new System.Drawing.Point(662, 37);
            // 
            // StatusLabel
            // 
            this.StatusLabel.Location = new System.Drawing.Point(487, 38);
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(0, 215);
            this.panel2.Size = new System.Drawing.Size(771, 11);
            // 
            // procedureGroupBox
            // 
            this.procedureGroupBox.Location = new System.Drawing.Point(0, 354);
            this.procedureGroupBox.Size = new System.Drawing.Size(771, 193);
            // 
            // procedureView
            // 
            this.procedureView.Size = new System.Drawing.Size(753, 162);
            // 
            // confirmationBox
            // 
            this.confirmationBox.Size = new System.Drawing.Size(771, 66);
            // 
            // confirmationPanel
            // 
            this.confirmationPanel.Size = new System.Drawing.Size(753, 40);
            // 
            // taskSelectionGroupBox
            // 
            this.taskSelectionGroupBox.Size = new System.Drawing.Size(1, 547);
            // 
            // instrumentControlGroupBox
            // 
            this.instrumentControlGroupBox.Size = new System.Drawing.Size(771, 128);
            // 
            // leftPanel
            // 
            this.leftPanel.Size = new System.Drawing.Size(1, 547);
            this.leftPanel.Visible = false;
            // 
            // BCRCleaningToolUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "HathiReWetPumpToolUI";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.rightSidePanel.ResumeLayout(false);
            this.hintBox.ResumeLayout(false);
            this.hintBackgroundPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.procedureGroupBox.ResumeLayout(false);
            this.confirmationBox.ResumeLayout(false);
            this.confirmationPanel.ResumeLayout(false);
            this.confirmationPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.confirmationPictureBox)).EndInit();
            this.leftPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
