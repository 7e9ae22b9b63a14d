namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class HoudiniCustomUIBase
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HoudiniCustomUIBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "HoudiniCustomUIBase";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
