namespace Agilent.LabDeviceToolkit.LC.Samplers.Pump
{
    partial class PrepareChannelCompressibilityControl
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepareChannelCompressibilityControl));
            this.lblCompressbility = new System.Windows.Forms.Label();
            this.panelChannels = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // lblCompressbility
            // 
            resources.ApplyResources(this.lblCompressbility, "lblCompressbility");
            this.lblCompressbility.Name = "lblCompressbility";
            // 
            // panelChannels
            // 
            resources.ApplyResources(this.panelChannels, "panelChannels");
            this.panelChannels.Name = "panelChannels";
            // 
            // PrepareChannelCompressibilityControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelChannels);
            this.Controls.Add(this.lblCompressbility);
            this.Name = "PrepareChannelCompressibilityControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panelChannels;
        private System.Windows.Forms.Label lblCompressbility;
    }
}
