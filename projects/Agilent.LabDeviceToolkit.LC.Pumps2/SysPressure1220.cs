/*
 * Runs a system pressure (leak) test for one pump family. The constructor sets which firmware is
 * accepted and selects a single channel. ConfigureSysPressureTest opens the RDSIGMON channel,
 * blocks the system, starts signal monitoring and registers _PressureSignal for recording.
 * Blocking is automatic when unattended; otherwise the user is prompted. RunPressureTest stores
 * the MeasureSysLeak result. The finish handler undoes that setup by unblocking or asking to open
 * the purge valve, then closing the channel and sending KPRS:STOP.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;

namespace Agilent.LabDeviceToolkit.LC.Pumps2 
{
	public class SysPressure1220 : PumpTestBase
	{
		#region Constructors and destructor

		public SysPressure1220() 
		{
			// Any firmware from 0.0 to 99.99 is accepted for modules matching this pattern, which
			// is passed for both identifiers.
			_FwCheck.AddModule("428[01]B", "428[01]B", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
			_ChannelConfig = SelectionRule.CHANNEL_SINGLE;
		}

		#endregion

		#region Public methods

		public void ConfigureSysPressureTest() 
		{
			this.AutoPrepareRun();

			// A false result ends configuration here; this method reports no further error.
			if(!ConfigurePumpTest(true)) 
				return;

			if(!CheckPumpReady())
                return;

            // The channel must be open before the monitoring commands below are sent; if it fails
            // to open, the test aborts and nothing else is configured.
            if (!Instrument.OpenChannel(mICLPump.LcModule, "RDSIGMON")) 
            {
                ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorOpenRdChannel);
                return;
            }

            // Unattended runs block the system automatically; interactive runs ask for the blank
            // nut, and Cancel aborts the test.
            if (mUnattendedFlag)
            {
                AutoBlockSystem();
            }
            else
            {
                DialogResult wDR = MessageDlg.ShowDialog(Strings.MessagePreparePressureTest, Strings.PressureTestStepDescInsertBlankNut);
                if (wDR == DialogResult.Cancel)
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    return;
                }
            }
      		
            try 
            {
                // Both commands sit in one try, so a rejected reply is only logged and signal
                // recording below is still set up.
                HandleReply(mICLPump.SendCommand("RAWD:SIGMON:TIME 10;RAWD:CSIGMON:SET 0,1;RAWD:SIGMON 1"));
                HandleReply(mICLPump.SendCommand("STRK 100"));
            } 
            catch(Exception e)
            {
                // An error response is acceptable
                EPTrace.Error("Set Stroke: "+e.Message);
            }
			
            // A new container is registered on every configuration for signal index 0.
            this._PressureSignal = new SignalContainer();
            mICLPump.RecordSignal(0, _PressureSignal );
		}

		public void ClosePurgeValve() 
		{
		    // No prompt is needed when unattended, because ConfigureSysPressureTest has already
		    // blocked the system automatically.
		    if(mUnattendedFlag)
			    return;	

			DialogResult wDr = MessageDlg.ShowDialog(Strings.ConfigurePurging_StepName, Strings.ClosePurgeValve_StepDesc);
			if ( wDr == DialogResult.Cancel ) 
				TestAutomation.Abort( TESTSTATUS.AbortedbySystem );
		}

        public void RunPressureTest()
        {
            try
            {
                // If the measurement or the result lookup throws, the test is aborted with that
                // message and no value is stored.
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
            if (mUnattendedFlag)
            {
                AutoUnblockSystem();
            }
            else
            {
                DoShowOpenPurgeDialog();
            }
            // Only NullReferenceException is caught; any other exception leaves before the base
            // handler runs.
            try
            {
                Instrument.CloseChannel(mICLPump.LcModule, "RDSIGMON");
                mICLPump.SendCommand("KPRS:STOP");
            }
            catch (NullReferenceException nre)
            {
                EPTrace.Info("Cleanup error: " + nre.StackTrace);
            }
            base.TestAutomation_GenericFinished(sender, e);
        }

		#endregion
    }
}
