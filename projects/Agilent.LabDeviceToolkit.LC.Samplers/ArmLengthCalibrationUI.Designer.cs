namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class ArmLengthCalibrationUI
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArmLengthCalibrationUI));
            this.afracoArmLengthControl = new Agilent.LabDeviceToolkit.LC.Samplers.AfracoArmLengthControl();
            this.SuspendLayout();
            // 
            // afracoArmLengthControl
            // 
            resources.ApplyResources(this.afracoArmLengthControl, "afracoArmLengthControl");
            this.afracoArmLengthControl.Name = "afracoArmLengthControl";
            this.afracoArmLengthControl.TestComment = "";
            this.afracoArmLengthControl.TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed;
            // 
            // ArmLengthCalibrationUI
            // 
            this.AutoDisabledIfInstrumentLocked = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.afracoArmLengthControl);
            this.Name = "ArmLengthCalibrationUI";
            this.ResumeLayout(false);

        }

        #endregion

        private AfracoArmLengthControl afracoArmLengthControl;
    }
}
