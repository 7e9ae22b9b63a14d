/*
 * Drives a pump leak-rate test by sending text commands to the pump and waiting for its events.
 * PrepareLeakTest must run first: it picks channel A or B from the pump's COMP? reply, fills the
 * placeholders in the four sequence arrays, downloads them and stores the two COMP commands.
 * DetermineVolume then sets damperInstalled, which chooses the path MeasurePrimary and
 * MeasureSecondary take. Both measure methods end in MeasureLeak, which writes a scaled leak value
 * into the result table, and they pass any exception to PumpTests.ErrorAction. Releasing the
 * automation deletes the downloaded sequences again.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Contains meta data definitions, HP method text definitions, error code definitions
    /// </summary>
    public class LeakRate1260_Bin : PumpTestBase
    {
        // some defines
        private int compressPacks = 0;
        /// <summary>
        /// Stays false unless DetermineVolume sets it, so DetermineVolume must run before
        /// MeasurePrimary and MeasureSecondary for the damper path to be taken.
        /// </summary>
        private bool damperInstalled = false;

        /// <summary>
        /// Each sequence array starts with COSY:RSET, creates one numbered sequence, inserts its
        /// steps and ends with an EVNT entry; the measure methods start a sequence with STRS and
        /// the same number, then wait for "300," plus that EVNT number (here 8 and 4998). The {0}
        /// placeholder is filled in place by PrepareLeakTest, so a second PrepareLeakTest call on
        /// the same instance finds no placeholder and keeps the first value.
        /// </summary>
        private string[] cosyDelPos = new string[] { 
                    "COSY:RSET",
                    "COSY:NEW 8",
                    "COSY:ISEQ 8,'FLOW 0.4'",
                    "COSY:ISEQ 8,'WDEL {0},5'",
                    "COSY:ISEQ 8,'FLOW 0.001'",
                    "COSY:EVNT 8,4998"
            };

        /// <summary>
        /// Sequence 6; its {0} gets "1" for channel B or "0" for channel A, and MeasureSecondary
        /// waits on event 300,4996 after starting it.
        /// </summary>
        private string[] cosySucPos = new string[] { 
                    "COSY:RSET",
                    "COSY:NEW 6",
                    "COSY:ISEQ 6,'FLOW 0.4'",
                    "COSY:ISEQ 6,'WSUC {0},5'",
                    "COSY:ISEQ 6,'FLOW 0.001'",
                    "COSY:EVNT 6,4996"
            };

        /// <summary>
        /// Sequence 9 has no placeholder and is downloaded unchanged by PrepareLeakTest.
        /// </summary>
        private string[] pumpVolPack = new string[] { 
                    "COSY:RSET",
                    "COSY:NEW 9",
                    "COSY:ISEQ 9,'FLOW 0.2'",                   
                    "COSY:WAIT 9,0.05",          
                    "COSY:ISEQ 9,'FLOW 0.001'",
                    "COSY:EVNT 9,4999"
            };

        /// <summary>
        /// Sequence 5; {0} becomes _MaxPressure - 100, e.g. 600 gives "WPRS 500,3". Entry 2 is
        /// overwritten with a FLOW 0.4 step by the measure methods before each resend.
        /// </summary>
        private string[] cosyWaitPres = new string[] { 
                    "COSY:RSET",
                    "COSY:NEW 5",
                    "COSY:ISEQ 5,'FLOW 0.1'",
                    "COSY:ISEQ 5,'WPRS {0},3'",
                    "COSY:ISEQ 5,'FLOW 0.001'",
                    "COSY:EVNT 5,4995"
            };
        /// <summary>
        /// pressureComp is sent before the pressure build-up and measureComp before the leak
        /// measurement; both are set only by PrepareLeakTest and stay null until it has run.
        /// </summary>
        private string pressureComp;
        private string measureComp;

        /// <summary>
        /// Initializes a new instance of the <see cref="LeakRate1260_Bin"/> class.
        /// </summary>
        public LeakRate1260_Bin()
        {
            _FwCheck.AddModule("1312[AB]", "1312B",
                               new ICL_FWRevision(6, 51),
                               new ICL_FWRevision(99, 99));

            _ChannelConfig = SelectionRule.CHANNEL_SINGLE;
        }

        /// <summary>
        /// Automation_Releasings the internal.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected override void Automation_ReleasingInternal(object sender, EventArgs e)
        {            
            try
            {
                // Deletes the four sequence numbers that PrepareLeakTest downloaded (5, 6, 8, 9).
                mICLPump.SendCommand("COSY:DEL 5");
                mICLPump.SendCommand("COSY:DEL 6");
                mICLPump.SendCommand("COSY:DEL 8");
                mICLPump.SendCommand("COSY:DEL 9");
            
            }
            catch (Exception ex)
            {   // swallow this exception, just log it
                // Any exception is only logged, so the base release on the next line still runs.
                EPTrace.Error("Release Error: " + ex.Message);
            }
            base.Automation_ReleasingInternal(sender, e);
        }

        /// <summary>
        /// Asks the user to close the purge valve
        /// </summary>
        private void ClosePurgeValve()
        {
            // Unattended runs block the system automatically and mark the trend; attended runs ask
            // the user, and Cancel aborts the test.
            if (mUnattendedFlag)
            {
                AutoBlockSystem();

                // put markers to the trend that the blocking has been done
                AddXMarker("Close Purge Valve", System.Drawing.Color.Blue);
            }
            else
            {
                DialogResult result = MessageDlg.ShowDialog(
                                                Strings.ConfigurePurging_StepName,
                                                Strings.ClosePurgeValve_StepDesc);
                if (result == DialogResult.Cancel)
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }
            }
        }

        /// <summary>
        /// Asks the user to open the purge valve
        /// </summary>
        private void OpenPurgeValve()
        {
            // Mirror of ClosePurgeValve: automatic unblocking with a red marker when unattended,
            // otherwise the open-purge dialog.
            if (mUnattendedFlag)
            {                
                AutoUnblockSystem();

                // put markers to the trend that the blocking has been canceled
                AddXMarker("Open Purge Valve", System.Drawing.Color.Red);
            }
            else
            {
                DoShowOpenPurgeDialog();
            }

        }

        /// <summary>
        /// Gets the leak value from the instrument
        /// </summary>
        /// <returns>the measured leak value</returns>
        private double MeasureLeak()
        {
            // Builds e.g. "LKMA 27" for channel A, using the channel stored by PrepareLeakTest.
            mICLPump.SendCommand("LKM" + PluginData.ResultValues["Channel"].ValueStr + " 27");
            // Waits up to 5 * 60 * 1000 = 300000 ms for any of the three codes; a null reply means
            // none arrived in time.
            LCEventData evdata = mICLPump.WaitForEvent(false, new string[] {
                                                                           "2245",
                                                                           "2246",
                                                                           "2247"},
                                                                           5 * 60 * 1000);
            if (evdata == null)
            {
                throw new Exception(Strings.ErrMeasureLeakTimedOut);
            }

            // Codes 2246 and 2247 mean a major leak: a final test run logs it and returns 100 as
            // the leak value, any other run throws so the caller's catch aborts the test.
            if ((evdata.Code == "2246") || (evdata.Code == "2247"))
            {
                if (_FinalTestRun)
                {
                    AddLogLine(string.Format("Major leak at channel {0}", PluginData.ResultValues["Channel"].ValueStr),
                               LOG_CATEGORY.LogMessage);
                    return 100;
                }

                throw new Exception(evdata.CodeDescriptionLocalized + ". " + Strings.ErrMajorLeak);
            }

            // Reads the leak value with 0 as default and divides by 1000, e.g. a reply of 2500
            // yields 2.5.
            return ((double)mICLPump.SendCommand<double>("LKML?", 0)) / 1E3;
        }
        
        /// <summary>
        /// Adds the X marker.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="color">The color.</param>
        private void AddXMarker(string text, System.Drawing.Color color)
        {
            LC.Data.DataSignal ds_pr = PluginData.Signals["Pressure"];
            LC.Data.DataSignal ds_fl = PluginData.Signals["Flow"];

            // Places the marker at the current end of the pressure trace: sample count times
            // X_STEP, e.g. 200 samples at 0.5 gives 100; with no samples yet the marker sits at
            // 0.01.
            double stepsize = 0.01;
            if (ds_pr.YValues != null)
            {
                stepsize = ds_pr.YValues.Length * ds_pr.TestXmlItem.X_STEP;

                // stepsize could be negative, if one shot received after a new run is initiated
                if (stepsize < 0)
                    stepsize = 0;
            }

            // Flow and pressure get the same x position so the markers line up in both traces.
            ds_pr.TestXmlItem.AddSignalMarkerX(text, stepsize, color);
            ds_fl.TestXmlItem.AddSignalMarkerX(text, stepsize, color);
        }

        /// <summary>
        /// Does the leak test preparation.
        /// </summary>
        public void PrepareLeakTest()
        {
            AutoPrepareRun();
            
            mICLPump.SendCommand("STRK 40");
            mICLPump.SendCommand("CSTR 40");
            mICLPump.SendCommand("FRMP 100");

            // Sets the minimum pressure used by the base class for this test to 200.
            _MinPressure = 200.0;

            if (!mUnattendedFlag)
            {
                DialogResult result3 = MessageDlg.ShowDialog(
                    Strings.LeakRateTestStepNamePrepare, Strings.DialogPromptBlanknutPumpOutlet);

                if (result3 == DialogResult.Cancel)
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }

                DialogResult result = MessageDlg.ShowDialog(
                Strings.LeakRateTestStepNamePrepare, Strings.OpenPurgeValveForPurging_StepDesc);

                if (result == DialogResult.Cancel)
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }
            }

            // Each check returns early on failure, so no sequence is downloaded and the channel
            // and COMP fields are left unset.
            if (!CheckPumpReady())
                return;

            // setup tst mode
            if (!ConfigurePumpTest(true))
                return;

            // Reads the current COMP setting with 0 as default; the sign of this value chooses the
            // channel for the whole test.
            double curSetting = mICLPump.SendCommand<double>("COMP?", 0);

            if (curSetting > 0.0)
            {
                PluginData.ResultValues["Channel"].ValueStr = "B";
            }
            else
            {
                PluginData.ResultValues["Channel"].ValueStr = "A";
            }

            // Example: a reply of 0 selects channel A with pressureComp "COMP 99,0,0" and
            // measureComp "COMP 0,0,0"; a reply of 50 selects B with "COMP 1,0,0" and "COMP
            // 100,0,0".
            if (curSetting <= 0)
            {
                PluginData.ResultValues["Channel"].ValueStr = "A";
                pressureComp = "COMP 99,0,0";
                measureComp = "COMP 0,0,0";
            }
            else
            {
                PluginData.ResultValues["Channel"].ValueStr = "B";
                pressureComp = "COMP 1,0,0";
                measureComp = "COMP 100,0,0";
            }

            // Working pressure is the maximum system pressure less 100, e.g. 600 gives 500.
            PluginData.ResultValues["WorkingPressure"].Value = PluginData.ResultValues["MaxSystemPressure"].Value - 100;

            // fill in the cosyso strings
            cosyDelPos[3] = string.Format(cosyDelPos[3], curSetting > 0.0 ? "1" : "0");
            cosySucPos[3] = string.Format(cosySucPos[3], curSetting > 0.0 ? "1" : "0");
            cosyWaitPres[3] = string.Format(cosyWaitPres[3], _MaxPressure - 100.0);

            // setup the trend and pack compresor cosysos
            mICLPump.SendCommand(cosyDelPos);
            // Sequences must be downloaded before any STRS call; sequence 6 is started right
            // below.
            mICLPump.SendCommand(cosySucPos);
            mICLPump.SendCommand(cosyWaitPres);
            mICLPump.SendCommand(pumpVolPack);

            // Raw-data recording is restarted only when the RD channel opens; otherwise the test
            // continues without it.
            if (Instrument.OpenChannel(mICLPump.LcModule, "RD"))
            {
                mICLPump.SendCommand("RAWD:STOP;RAWD:RSET;"
                                         + string.Format("RAWS {0};RAWD:STRT;", 899));
            }

            // Runs sequence 6 twice, each time waiting up to 300000 ms for 0111 or the sequence's
            // 300,4996 event; the wait results are not checked here.
            mICLPump.SendCommand("STRS 6");
            mICLPump.WaitForEvent(true, new string[] { "0111", "300,4996" }, 300000);

            mICLPump.SendCommand("STRS 6");
            mICLPump.WaitForEvent(true, new string[] { "0111", "300,4996" }, 300000);


        }

        public void DetermineVolume()
        {

            // Attended runs ask the user; unattended runs assume a damper only during a final test
            // run. Any other case leaves the flag as it was.
            if (!mUnattendedFlag && DamperDlg.ShowDialog() == DialogResult.Yes)
            {
                damperInstalled = true;
            }
            else if(mUnattendedFlag && _FinalTestRun)
            {
                damperInstalled = true;
            }
        }

        /// <summary>
        /// Does the actual test
        /// </summary>
        public void MeasurePrimary()
        {
            try
            {

            // With a damper the purge valve is closed first and stays closed until
            // MeasureSecondary reopens it; without one, sequence 8 runs before the valve is closed
            // and the valve is reopened at the end of this method.
            if (damperInstalled)
            {
                ClosePurgeValve();

                // Replaces the flow step of sequence 5 (0.1 in the initial array) with 0.4 and
                // downloads the sequence again before starting it.
                cosyWaitPres[2] = "COSY:ISEQ 5,'FLOW 0.4'";
                HandleReply(mICLPump.SendCommand(cosyWaitPres));
                HandleReply(mICLPump.SendCommand("FLOW 0.001"));


            
                HandleReply(mICLPump.SendCommand("STRS 5"));
                // Pressure build-up (sequence 5) must finish before sequence 8 starts; each wait
                // allows 300000 ms.
                HandleEvent(mICLPump.WaitForEvent(true, new string[] { "0111", "300,4995" }, 300000), Strings.ErrCosyWPRS);
                HandleReply(mICLPump.SendCommand("STRS 8"));
                HandleEvent(mICLPump.WaitForEvent(true, new string[] { "0111", "300,4998" }, 300000), Strings.ErrCosyWDEL);

                PluginData.ResultValues["LeakValueDeliveryPhase"].Value = MeasureLeak();
                mICLPump.WaitForDefinedState(111, 15000);
            }
            else
            {
                HandleReply(mICLPump.SendCommand("FLOW 0.001"));
                HandleReply(mICLPump.SendCommand("STRS 8"));
                HandleEvent(mICLPump.WaitForEvent(true, new string[] { "0111", "300,4998" }, 300000), Strings.ErrCosyWDEL);

                ClosePurgeValve();
                // Switches to pressureComp for the pressure build-up and to measureComp just
                // before the leak is measured.
                HandleReply(mICLPump.SendCommand(pressureComp));

                cosyWaitPres[2] = "COSY:ISEQ 5,'FLOW 0.4'";
                HandleReply(mICLPump.SendCommand(cosyWaitPres));
                HandleReply(mICLPump.SendCommand("FLOW 0.001"));


            
                HandleReply(mICLPump.SendCommand("STRS 5"));
                HandleEvent(mICLPump.WaitForEvent(true, new string[] { "0111", "300,4995" }, 300000), Strings.ErrCosyWPRS);
                HandleReply(mICLPump.SendCommand(measureComp));

                PluginData.ResultValues["LeakValueDeliveryPhase"].Value = MeasureLeak();
                mICLPump.WaitForDefinedState(111, 15000);

                OpenPurgeValve();
            }
            }
            catch (Exception e)
            {
                // Any exception from the steps above is logged and aborts the test; the purge
                // valve is then not reopened here.
                EPTrace.Info("Measure Primary: " + e.Message);
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, e.Message);
            }
        }

        /// <summary>
        /// Does the actual test
        /// </summary>
        public void MeasureSecondary()
        {
            try
            {
            if (damperInstalled)
            {
                HandleReply(mICLPump.SendCommand("STRS 6"));
                // Sequence 6 gets 600000 ms, twice the other waits.
                HandleEvent(mICLPump.WaitForEvent(true, new string[] { "0111", "300,4996" }, 600000), Strings.ErrCosyWSUC);
                PluginData.ResultValues["LeakValueIntakePhase"].Value = MeasureLeak();
            }
            else
            {
                HandleReply(mICLPump.SendCommand("STRS 6"));
                HandleEvent(mICLPump.WaitForEvent(true, new string[] { "0111", "300,4996" }, 600000), Strings.ErrCosyWSUC);

                // Without a damper the purge valve is closed again after sequence 6, and pressure
                // is rebuilt with pressureComp before measuring with measureComp.
                ClosePurgeValve();
                HandleReply(mICLPump.SendCommand(pressureComp));
				
                cosyWaitPres[2] = "COSY:ISEQ 5,'FLOW 0.4'";
                HandleReply(mICLPump.SendCommand(cosyWaitPres));
                HandleReply(mICLPump.SendCommand("FLOW 0.001"));


            
                HandleReply(mICLPump.SendCommand("STRS 5"));
                HandleEvent(mICLPump.WaitForEvent(true, new string[] { "0111", "300,4995" }, 300000), Strings.ErrCosyWPRS);
                HandleReply(mICLPump.SendCommand(measureComp));

                PluginData.ResultValues["LeakValueIntakePhase"].Value = MeasureLeak();
                mICLPump.WaitForDefinedState(111, 15000);
            }
            }
            catch (Exception ex)
            {
                EPTrace.Info("Measure Secondary: " + ex.Message);
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, ex.Message);
                // Returns so the purge valve stays as it is after a failure; on success both paths
                // reach OpenPurgeValve below.
                return;
            }

            OpenPurgeValve();
        }
    }
}
