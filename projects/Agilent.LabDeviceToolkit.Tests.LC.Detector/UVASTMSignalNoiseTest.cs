/*
 * Wraps a detector test so the module's settings are captured before the run and sent back when it
 * finishes. Failures in either step are only traced, so the base start and finish handlers still
 * run.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	using System;

	using Agilent.LabDeviceToolkit.LC;
	using Agilent.LabDeviceToolkit.Windows.Forms;
	using Agilent.LabDeviceToolkit.Xml;

    public class UVASTMSignalNoiseTest : DetectorTests
    {
        private Agilent.LabDeviceToolkit.LC.RestoreModule mutProperties;

        protected override void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
        {
            this.EPTrace.Info("Storing DUT settings");
                try
                {
                // Capture happens before the base start handler so it records the settings as they
                // were before the test.
                mutProperties = new Agilent.LabDeviceToolkit.LC.RestoreModule(this, this.ModuleUnderTest);
                    mutProperties.GetRestoreInstructions(new string[0]);
                }
                catch (Exception ex)
                {
                    this.EPTrace.Error("Failed to get restore instructions: " + ex.ToString());
                }
                base.TestAutomation_StartingInternal(sender, e);
        }

            protected override void TestAutomation_Finishing(object sender, TestFinishEventArgs e)
        {
            this.EPTrace.Info("Restoring DUT settings");
                try
                {
                // Null when capture threw at start, in which case nothing is sent back.
                if (mutProperties != null)
                    {
                    mutProperties.SendRestoreInstructions();
                    }
                }
                catch (Exception ex)
                {
                    this.EPTrace.Error("Failed to send restore instructions: " + ex.ToString());
                }
                // Runs after the restore attempt, whether or not it succeeded.
                base.TestAutomation_Finishing(sender, e);
        }
    }
}
