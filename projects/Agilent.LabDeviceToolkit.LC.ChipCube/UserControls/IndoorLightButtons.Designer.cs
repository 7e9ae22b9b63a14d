namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    partial class IndoorLightButtons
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IndoorLightButtons));
            this.OffButton = new System.Windows.Forms.CheckBox();
            this.OnButton = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // OffButton
            // 
            resources.ApplyResources(this.OffButton, "OffButton");
            this.OffButton.Name = "OffButton";
            this.OffButton.UseVisualStyleBackColor = true;
            this.OffButton.Click += new System.EventHandler(this.OffButton_CheckedChanged);
            // 
            // OnButton
            // 
            resources.ApplyResources(this.OnButton, "OnButton");
            this.OnButton.Name = "OnButton";
            this.OnButton.UseVisualStyleBackColor = true;
            this.OnButton.Click += new System.EventHandler(this.OnButton_CheckedChanged);
            // 
            // IndoorLightButtons
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.OffButton);
            this.Controls.Add(this.OnButton);
            this.Name = "IndoorLightButtons";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckBox OffButton;
        private System.Windows.Forms.CheckBox OnButton;
    }
}
