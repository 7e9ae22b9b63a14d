/*
 * Runs the system pressure test for another group of pump modules, capping the test pressure at
 * 200 bar through _MinPressure. Configuration prompts interactive users to prepare purging, but
 * only when mPurgeParams is set, and then to fit the blank nut. It sets stroke and FRMP, then
 * opens the RD channel and restarts raw data. Unlike the 1220 variant, automatic blocking happens
 * in ClosePurgeValve, not during configuration. RunPressureTest lowers the stroke to 40 before
 * measuring. The finish handler unblocks or shows the open-purge prompt and closes no channel.
 */
using System;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;

namespace Agilent.LabDeviceToolkit.LC.Pumps2 
{
	public class SysPressure1260 : PumpTestBase
	{
		#region Constructors and destructor

		public SysPressure1260() 
		{
			// The first two patterns need firmware 6.33 or newer, while the others accept any
			// revision up to 99.99.
			_FwCheck.AddModule("131[01]B", "131[01]B", new ICL_FWRevision(6, 33), new ICL_FWRevision(99, 99));
			_FwCheck.AddModule("1311C", "1311C", new ICL_FWRevision(6, 33), new ICL_FWRevision(99, 99));
			_FwCheck.AddModule("5611A", "5611A", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
			// Unlike the other entries, the two pattern arguments differ here.
			_FwCheck.AddModule("131[01]A", "131[01][BC]", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
			_ChannelConfig = SelectionRule.CHANNEL_SINGLE;
		}

		#endregion

		#region Public methods

		public void ConfigureSysPressureTest() 
		{
			this.AutoPrepareRun();

			// Pressure is limited to 200 bar, b/c of the pressure test for 600bar module
			_MinPressure = 200.0;
			
			if(!ConfigurePumpTest(true)) 
				return;

			if(!CheckPumpReady())
                return;

            // Prompts appear only in interactive runs; the purge prompt additionally requires
            // purge parameters.
            if (!mUnattendedFlag)
            {
                if (mPurgeParams != null)
                {
                    DialogResult wDR = MessageDlg.ShowDialog(Strings.MessagePreparePressureTest, Strings.OpenPurgeValveForPurging_StepDesc);
                    if (wDR == DialogResult.Cancel)
                    {
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                        return;
                    }
                }

                ShowDialogBlanknutConditionalCall(Strings.PressureTestStepDescInsertBlankNut);
            }

            try
            {
                // Only the stroke reply goes through HandleReply; the FRMP reply is not checked,
                // and either exception is just logged.
                HandleReply(mICLPump.SendCommand("STRK 100;"));
                mICLPump.SendCommand("FRMP 100;");
            }
            catch (Exception e)
            {
                // An error response is acceptable
                EPTrace.Error("Set Stroke: " + e.Message);
            }

            // Raw data commands are sent only if the channel opened; otherwise ErrorAction aborts
            // the test.
            if (Instrument.OpenChannel(mICLPump.LcModule, "RD"))
            {
                // This call is outside any try, so an exception here propagates out of
                // ConfigureSysPressureTest.
                mICLPump.SendCommand("RAWD:STOP;RAWD:RSET;RAWS 3;RAWD:STRT;");
            }
            else
            {
                ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorOpenRdChannel);
            }
		}

        public void ClosePurgeValve()
        {
            // Unattended runs block the system at this step, which must therefore run before
            // RunPressureTest measures against a blocked system.
            if(mUnattendedFlag)
            {
                AutoBlockSystem();
            }
            else
            {
                DialogResult wDr = MessageDlg.ShowDialog(Strings.ConfigurePurging_StepName, Strings.ClosePurgeValve_StepDesc);
                if (wDr == DialogResult.Cancel)
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        public void RunPressureTest()
        {
            try
            {
                // Stroke drops from the 100 set during configuration to 40; an exception here
                // skips the measurement and aborts the test.
                HandleReply(mICLPump.SendCommand("STRK 40"));

                PluginData.ResultValues["ResultingFlowValue"].Value = MeasureSysLeak();
            }
            catch (Exception e)
            {
                EPTrace.Info("Measure Leak: " + e.Message);
                ErrorAction(this, TESTSTATUS.AbortedbySystem, e.Message);
            }
        }

        protected override void TestAutomation_GenericFinished(object sender, TestFinishEventArgs e)
        {
            // Reverses the blocking done in ClosePurgeValve, or asks the user to reopen the purge
            // valve.
            if(mUnattendedFlag)
            {
                AutoUnblockSystem();
            }
            else 
            {
                DoShowOpenPurgeDialog();
            }
            base.TestAutomation_GenericFinished(sender, e);
        }

		#endregion
    }
}
