namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    partial class CmdCtrlBase
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdCtrlBase));
            this.SuspendLayout();
            // 
            // CmdCtrlBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CmdCtrlBase";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
