namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class PositionAccuracyCalibrationUI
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionAccuracyCalibrationUI));
            this.afracoPositionAccuracyControl = new Agilent.LabDeviceToolkit.LC.Samplers.AfracoPositionAccuracyControl();
            this.SuspendLayout();
            // 
            // afracoPositionAccuracyControl
            // 
            resources.ApplyResources(this.afracoPositionAccuracyControl, "afracoPositionAccuracyControl");
            this.afracoPositionAccuracyControl.Name = "afracoPositionAccuracyControl";
            this.afracoPositionAccuracyControl.PersistOnLeave = false;
            this.afracoPositionAccuracyControl.TestComment = "No changes made.";
            this.afracoPositionAccuracyControl.TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed;
            // 
            // PositionAccuracyCalibrationUI
            // 
            this.AutoDisabledIfInstrumentLocked = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.afracoPositionAccuracyControl);
            this.Name = "PositionAccuracyCalibrationUI";
            this.ResumeLayout(false);

        }

        #endregion

        private AfracoPositionAccuracyControl afracoPositionAccuracyControl;
    }
}
