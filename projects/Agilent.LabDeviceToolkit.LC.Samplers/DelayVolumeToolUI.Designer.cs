namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class DelayVolumeToolUI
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DelayVolumeToolUI));
            this.afracoDelayVolumeControl = new Agilent.LabDeviceToolkit.LC.Samplers.AfracoDelayVolumeControl();
            this.SuspendLayout();
            // 
            // afracoDelayVolumeControl
            // 
            resources.ApplyResources(this.afracoDelayVolumeControl, "afracoDelayVolumeControl");
            this.afracoDelayVolumeControl.Name = "afracoDelayVolumeControl";
            this.afracoDelayVolumeControl.ShowAvailableDevices = true;
            // 
            // DelayVolumeToolUI
            // 
            this.AutoDisabledIfInstrumentLocked = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.afracoDelayVolumeControl);
            this.Name = "DelayVolumeCalibrationUI";
            this.ResumeLayout(false);

        }

        #endregion

        private AfracoDelayVolumeControl afracoDelayVolumeControl;
    }
}
