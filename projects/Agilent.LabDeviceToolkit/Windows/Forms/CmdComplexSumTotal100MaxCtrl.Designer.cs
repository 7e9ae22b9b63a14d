namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    partial class CmdComplexSumTotal100MaxCtrl
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdComplexSumTotal100MaxCtrl));
            this.SuspendLayout();
            // 
            // btnSend
            // 
            this.btnSend.FlatAppearance.BorderSize = 0;
            // 
            // CmdComplexSumTotal100MaxCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CmdComplexSumTotal100MaxCtrl";
            this.ResumeLayout(false);
        }
    }
}
