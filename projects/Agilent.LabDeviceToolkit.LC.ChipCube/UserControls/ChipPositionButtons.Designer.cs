namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    partial class ChipPositionButtons
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChipPositionButtons));
            this.StandbyButton = new System.Windows.Forms.CheckBox();
            this.EjectButton = new System.Windows.Forms.CheckBox();
            this.OperateButton = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // StandbyButton
            // 
            resources.ApplyResources(this.StandbyButton, "StandbyButton");
            this.StandbyButton.Name = "StandbyButton";
            this.StandbyButton.UseVisualStyleBackColor = true;
            this.StandbyButton.CheckedChanged += new System.EventHandler(this.StandbyButton_CheckedChanged);
            // 
            // EjectButton
            // 
            resources.ApplyResources(this.EjectButton, "EjectButton");
            this.EjectButton.Name = "EjectButton";
            this.EjectButton.UseVisualStyleBackColor = true;
            this.EjectButton.CheckedChanged += new System.EventHandler(this.EjectButton_CheckedChanged);
            // 
            // OperateButton
            // 
            resources.ApplyResources(this.OperateButton, "OperateButton");
            this.OperateButton.Name = "OperateButton";
            this.OperateButton.UseVisualStyleBackColor = true;
            this.OperateButton.CheckedChanged += new System.EventHandler(this.OperateButton_CheckedChanged);
            // 
            // ChipPositionButtons
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.StandbyButton);
            this.Controls.Add(this.EjectButton);
            this.Controls.Add(this.OperateButton);
            this.Name = "ChipPositionButtons";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckBox StandbyButton;
        private System.Windows.Forms.CheckBox EjectButton;
        private System.Windows.Forms.CheckBox OperateButton;
    }
}
