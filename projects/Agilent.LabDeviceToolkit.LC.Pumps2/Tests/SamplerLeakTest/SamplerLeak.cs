/*
 * Runs a sampler leak test: it picks a pump, pressurises the sampler flow path against a blank
 * nut, and splits the measured leak into pump, rotor seal, metering and needle seat parts. The
 * test framework calls the public steps in order: Sampler_Prepare, Sampler_PumpLeak,
 * Sampler_Purge, Sampler_SamplerLeak, Sampler_Evaluate and Sampler_Restore. Prepare chooses
 * mICLPump and mICLSampler, sets _MaxPressure and registers the pressure and flow signal handlers.
 * Each later step reads those fields, and the leak fields pass measured rates from one step to the
 * next. The Finished handler removes the signal handlers and returns the sampler valve to mainpass
 * with the needle in the seat.
 */
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;


namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.SamplerLeakTest
{
    /// <summary>
    /// Each public step aborts through PumpTests.ErrorAction and then returns at once, so later
    /// code in that step never runs on a failed device reply.
    /// </summary>
    public class SamplerLeak : PumpSamplerTestBase
    {
        /// <summary>
        /// Firmware 0.0 to 99.99 is accepted for the three listed modules. The test uses a single
        /// channel and needs at least 200 pressure units. The Finished subscription made here is
        /// removed again in TestAutomation_Finished.
        /// </summary>
        public SamplerLeak()
        {
            //Don't put things here that can throw exceptions, ever!!!!
            //Put them into Prepare or something. Can cause crashes.
            _FwCheck.AddModule("1367E", "1367E", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
            _FwCheck.AddModule("5667A", "5667A", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
            _FwCheck.AddModule("4226A", "4226A", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));

            _ChannelConfig = SelectionRule.CHANNEL_SINGLE;
            _MinPressure = 200;
            _PreparePromt = Strings.DlgPreparePromptSamplerLeak;

            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
        }

        /// <summary>
        /// Only unattended runs that are not the final run replace mICLPump before the base
        /// preparation runs. In the end the first G1312B module is assigned, whatever the switch
        /// chose.
        /// </summary>
        protected override void AutoPrepareRun()
        {
            if (mUnattendedFlag)
            {
                if (!_FinalTestRun)
                {
                    Random rand = new Random();
                    switch (rand.Next(1, 4))
                    {
                        case 1: mICLPump = mICLInstr.GetModules<ICL_Pump_Wildcat>()[0]; break;
                        case 2: mICLPump = mICLInstr.GetModules<ICL_Pump_CougarB>()[0]; break;
                        case 3: mICLPump = mICLInstr.GetModules<ICL_Pump_G1310>()[0]; break;
                        case 4: mICLPump = mICLInstr.GetModules<ICL_Pump_G1311>()[0]; break;
                    }
                    mICLPump = mICLInstr.GetModules<ICL_Pump_G1312B>()[0];
                }
            }
            base.AutoPrepareRun();
        }

        /// <summary>
        /// Only in unattended, non-final runs is a fixed module looked up by its identifier and
        /// sent "VALV 4". Every other run leaves the valve to the operator dialogs.
        /// </summary>
        private void AutoSwitchToSampler()
        {
            if (mUnattendedFlag)
            {
                if (!_FinalTestRun)
                {
                    ICL_BaseDevice dev;
                    dev = mICLInstr.GetModule<ICL_BaseDevice>("G1316C:DE00000009");
                    dev.SendCommand("VALV 4");
                }
            }
        }
        /// <summary>
        /// Marks the current end of the recorded signals (offset 0).
        /// </summary>
        private void AddXMarker(string text, System.Drawing.Color color)
        {
            AddXMarker(text, color, 0);
        }

        /// <summary>
        /// Places the same text marker at one x position on both the pressure and the flow plot, so
        /// the two plots stay aligned.
        /// </summary>
        private void AddXMarker(string text, System.Drawing.Color color, double xOffset)
        {
            DataSignal pres = PluginData.Signals["Pressure"];
            DataSignal flow = PluginData.Signals["Flow"];
            // Used when no pressure samples have arrived yet.
            double x = 0.01;
            if (null != pres.YValues)
            {
                // The x position is the sample count times the x step, which the signal handlers
                // set to Interval/60000. For example, 1200 samples × 0.001 = 1.2, and an offset of
                // 0.75 moves it to 0.45. A result below zero is clamped to 0.
                x = pres.YValues.Length * pres.TestXmlItem.X_STEP;
                x -= xOffset;
                if (x < 0)
                    x = 0;
            }
            pres.TestXmlItem.AddSignalMarkerX(text, x, color);
            flow.TestXmlItem.AddSignalMarkerX(text, x, color);
        }

        /// <summary>
        /// Add signal handles
        /// </summary>
        private void ActivateSignals()
        {
            // The default signal indices are 0 for pressure and 1 for flow. Pumps of the 1290
            // family report pressure on index 2 and flow on index 4, or on index 3 for a Wildcat
            // pump.
            int pres = 0, flow = 1;
            if (mICLPump.LcModule.ModuleFamily == "1290")
            {
                pres = 2;
                flow = 4;
                if (mICLPump is ICL_Pump_Wildcat)
                    flow = 3;
            }
            mICLPump.RegisterRecvHandler<RecvSignal>(new RecvSignal(new int[] { pres }, new EventHandler<ComponentDataEventArgs>(OnSignal_Pres)));
            mICLPump.RegisterRecvHandler<RecvSignal>(new RecvSignal(new int[] { flow }, new EventHandler<ComponentDataEventArgs>(OnSignal_Flow)));
        }

        /// <summary>
        /// Insert Blank Nut, let pump choose pressure limit
        /// </summary>
        public void Sampler_Prepare()
        {
            // A 7167 sampler with the DUAL_NEEDLE option is refused before any pump is touched.
            if (ModuleUnderTest.ModuleUniqueIdentifier.Contains("7167") && ModuleUnderTest.ModuleOptions.Contains("DUAL_NEEDLE"))
            {
                MessageBox.Show(Application.OpenForms[0], Strings.ErrorDualNeedleNotSupported, TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Error);
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorDualNeedleNotSupported);
                return;
            }

            // Candidate pumps match the type pattern. The RemoveAll below then drops 131[01]A
            // types and pumps whose firmware is below the limit for their type, and it collects
            // the messages for the error text.
            List<ICL_Pump> listSelPumps = mICLInstr.GetModules<ICL_Pump>("131[012][ABC]|5611A|4220|4204|7120|7104");
            Regex excludedReg = new Regex("131[01]A");
            Regex isoQuat = new Regex("131[01][ABC]");
            List<string> removeReasons = new List<string>();
            listSelPumps.RemoveAll(delegate(ICL_Pump delPump)
            {
                if (excludedReg.IsMatch(delPump.LcModule.ModuleTypeOriginal))
                {
                    return true;
                }
                else
                {
                    string strRev = delPump.FWRevision.ToString();
                    if (delPump.LcModule.ModuleType == "G1312A" || delPump.LcModule.ModuleType == "K1312A" ||
                       delPump.LcModule.ModuleType == "G1312B" || delPump.LcModule.ModuleType == "K1312B")
                    {
                        // The G/K1312A/B types need firmware 06.51 or later. All other 131x A/B/C
                        // types are checked against 06.33 in the next branch.
                        bool tooOld = delPump.FWRevision < "06.51";
                        if (tooOld)
                        {
                            removeReasons.Add(string.Format(Strings.DeviceFirmwareTooOld, delPump.ModuleID, "06.50"));
                        }
                        return tooOld;
                    }
                    else if (isoQuat.IsMatch(delPump.LcModule.ModuleType))
                    {
                        bool tooOld = delPump.FWRevision < "06.33";
                        removeReasons.Add(string.Format(Strings.DeviceFirmwareTooOld, delPump.ModuleID, "06.32"));
                        return tooOld;
                    }
                    return false;
                }
            });

            // With no pump left the test aborts, and any collected firmware messages are appended
            // one per line.
            if (listSelPumps.Count == 0)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrNoValidPump+(removeReasons.Count>0?"\n"+string.Join("\n",removeReasons.ToArray()):""));
                return;
            }
            if (listSelPumps.Count == 1)
            {
                mICLPump = listSelPumps[0];
            }
            else
            {
                // With several candidates, an attended run asks the user to choose. An unattended
                // run takes the first one in the list.
                if (!mUnattendedFlag)
                {
                    //Module Selection by user
                    List<string> strModules = new List<string>();
                    foreach (ICL_Pump pump in listSelPumps)
                    {
                        strModules.Add(pump.ModuleID);
                    }

                    ModuleSelection modSelection = new ModuleSelection();
                    modSelection.SetModules(strModules.ToArray());
                    if (ShowDlgModal(modSelection) == DialogResult.Cancel)
                    {
                        PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, "");
                        return;
                    }
                    mICLPump = mICLInstr.GetModule<ICL_Pump>(modSelection.SelectedModule);
                }
                else
                {
                    mICLPump = listSelPumps[0];
                }
            }

            // The sampler under test is resolved before AutoPrepareRun, because that call may
            // still replace mICLPump in unattended runs.
            mICLSampler = mICLInstr.GetModule<ICL_Sampler>(ModuleUnderTest.ModuleUniqueIdentifier);
            AutoPrepareRun();

            Regex rex1260_1290 = new Regex("[GK]7167[AB]|[GK]7129[AB]");
            // The sampler family caps the test pressure at 600 bar for 1260 and at 800 bar for
            // matching 1290 types. A lower pump limit is used as is, e.g. a pump limit of 400
            // gives 400.
            // A final unattended run keeps the pressure that AutoPrepareRun took from the results.
            if (!(mUnattendedFlag && _FinalTestRun))
            {
                // Sampler families other than 1260 and 1290, and 1290 types outside the pattern,
                // leave _MaxPressure as it was.
                switch (mICLSampler.LcModule.ModuleFamily)
                {
                    case "1260": _MaxPressure = (mICLPump.HighPressureLimit >= 600) ? 600 : mICLPump.HighPressureLimit; break;
                    case "1290":
                        if (rex1260_1290.IsMatch(mICLSampler.LcModule.ModuleType))
                            _MaxPressure = (mICLPump.HighPressureLimit >= 800) ? 800 : mICLPump.HighPressureLimit;
                        break;
                }
            }

            // Configuration and the ready check must pass before any command is sent to the pump.
            if (!ConfigurePumpTest(true))
                return;

            if (!CheckPumpReady())
                return;

            // Pumps of the 1260 and 1100 families get "STRK 40" here. They are fitted with the
            // blank nut later, in the pump leak step. Other pumps are switched to the sampler and
            // fitted with the blank nut now.
            if (mICLPump.LcModule.ModuleFamily == "1260" || mICLPump.LcModule.ModuleFamily == "1100")
            {
                mICLPump.SendCommand("STRK 40");
            }
            else
            {
                AutoSwitchToSampler();
                ShowDialogBlanknutConditionalCall(Strings.LeakTestALSStepDescInsertBlankNut);
            }

            LCEventData evdata = mICLSampler.LookupStateMachine("FrontDoor");
            // The loop repeats the close-door prompt until the front door state code is 4351 or
            // 25048. Cancel aborts the test as a user abort.
            while (evdata.CodeNumber != 4351 && evdata.CodeNumber != 25048)
            {
                if (DialogResult.Cancel == MessageDlg.ShowDialog(string.Empty, Strings.LeakTestALSCloseFrontDoor))
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.SamplerDoorOpen);
                    return;
                }
                else
                {
                    evdata = mICLSampler.LookupStateMachine("FrontDoor");
                }
            }

            // Signals are registered last, so pressure and flow are recorded only after every
            // check has passed.
            ActivateSignals();
        }

        /// <summary>
        /// Isolate the pump and check the leakage through the check valve 1 to 3(Pump outlet to blind nut)
        /// </summary>
        public void Sampler_PumpLeak()
        {
            try
            {
                // A CougarB pump measures piston A and piston B at _MaxPressure, and its pump leak
                // is the sum of the two. A Wildcat pump makes one measurement. Pumps of the 1260
                // and 1100 families are blocked at the outlet and measured as a system.
                if (mICLPump is ICL_Pump_CougarB)
                {
                    ICL_ReplyLoad<double> rlMPB = (mICLPump as ICL_Pump_CougarB).LeakSecondaryPiston("A", _MaxPressure);
                    if (!rlMPB.Succeeded)
                    {
                        PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, rlMPB.ErrorMessage);
                        return;
                    }
                    ICL_ReplyLoad<double> rlSPB = (mICLPump as ICL_Pump_CougarB).LeakSecondaryPiston("B", _MaxPressure);
                    if (!rlSPB.Succeeded)
                    {
                        PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, rlSPB.ErrorMessage);
                        return;
                    }
                    double main_piston = rlMPB.ReturnValue;
                    double sec_piston = rlSPB.ReturnValue;
                    // For example, leaks of 0.12 and 0.08 give a pump leak of 0.20.
                    mPumpLeak = main_piston + sec_piston;
                }
                else if (mICLPump is ICL_Pump_Wildcat)
                {
                    ICL_ReplyLoad<double> load = (mICLPump as ICL_Pump_Wildcat).LeakSecondaryPiston(_MaxPressure);
                    if (!load.Succeeded)
                    {
                        PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, load.ErrorMessage);
                        return;
                    }
                    mPumpLeak = load.ReturnValue;
                }
                else if (mICLPump.LcModule.ModuleFamily == "1260" || mICLPump.LcModule.ModuleFamily == "1100")
                {
                    // The blank nut goes on the pump outlet for this measurement. The flow path to
                    // the sampler is then reconnected, so the following steps see the full path.
                    ShowDialogBlanknutConditionalCall(Strings.DialogPromptBlanknutPumpOutlet);
                    AutoBlockSystem();
                    mPumpLeak = MeasureSysLeak();
                    AutoUnblockSystem();
                    AutoSwitchToSampler();
                    ShowDialogBlanknutConditionalCall(Strings.LeakTestALSConnectFlowPathDesc);
                }

                // Pumps that match no branch leave mPumpLeak at its current value, which is 0
                // unless it was set before.
                PluginData.ResultValues["RVPumpLeak"].Value = mPumpLeak;
                AddXMarker(Strings.Marker_EndPumpCheck, System.Drawing.Color.Red);
            }
            catch(Exception ex)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, ex.Message);
            }
        }

        public void Sampler_Purge()
        {
            // Without purge parameters the step is marked Skipped, not failed.
            if (mPurgeParams != null)
            {
                SwitchSamplerToMainpassNeedleInWaste();
                foreach (ChannelStruct structChannel in mPurgeParams)
                {
                    if (structChannel.Selected)
                    {
                        mICLPump.SetChannel((PumpChannel)Enum.Parse(typeof(PumpChannel), structChannel.ID.ToString()));
                        mICLPump.SendCommand("FLOW " + structChannel.Flow);
                        // Time is in minutes, so a Time of 2 sleeps 120000 ms. This blocks the
                        // calling thread for the whole purge.
                        Thread.Sleep(structChannel.Time * 1000 * 60);
                        mICLPump.SendCommand("FLOW 0");
                        // After flow is set to 0, a wait of 1.8 s follows before the next channel
                        // or the switch back to the seat.
                        Thread.Sleep(1800);
                    }
                }
                SwitchSamplerToMainpassNeedleInSeat(true);
            }
            else
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
            }
        }

        /// <summary>
        /// Isolate the Sampler to check sampler to outlet leakage.
        /// </summary>
        public void Sampler_SamplerLeak()
        {
            try
            {
                // A Wildcat pump opens its vapor correction valve for these measurements and
                // closes it again after the last calculation.
                if (mICLPump is ICL_Pump_Wildcat)
                {
                    HandleReply(mICLPump.SendCommand("VAPO 4,10"));  //  OPEN Vapor correction valve
                }

                //Switch sampler to bypass.
                SwitchSamplerToBypass();


                // The three measurements run in a fixed order: bypass, mainpass with the needle in
                // the seat, then blind seat. Pressure is released after each one. Each part leak
                // below is the difference between two neighbouring measurements.
                mBypassLeak = MeasureSysLeak();

                EPTrace.Info("Bypass leak: " + mBypassLeak + " ul/min");
                // Each measurement gets two markers: one placed 45/60 x units before the current
                // end, and one at the end.
                AddXMarker(Strings.Marker_BypassLeak, System.Drawing.Color.Blue, 45.0 / 60);
                AddXMarker(Strings.Marker_BypassLeak, System.Drawing.Color.Blue);
                ReleasePressure();

                //Switch Sampler to mainpass, needle to seat
                SwitchSamplerToMainpassNeedleInSeat(true);
                mMainpassLeak = MeasureSysLeak();

                EPTrace.Info("Mainpass leak: " + mMainpassLeak + " ul/min");
                AddXMarker(Strings.Marker_MainpassLeak, System.Drawing.Color.Gold, 45.0 / 60);
                AddXMarker(Strings.Marker_MainpassLeak, System.Drawing.Color.Gold);
                ReleasePressure();

                //Calc Rotor seal leak
                PluginData.ResultValues["RVRotorSealLeak"].Value = (double)(mBypassLeak - mPumpLeak);

                //Block port 6
                SwitchSamplerToMainpassNeedleInBlindseat();
                // With the needle in the blind seat, port 6 is blocked. This measurement includes
                // the metering path but not the needle seat.
                double needle_block = MeasureSysLeak();

                EPTrace.Info("Blindseat leak: " + needle_block + " ul/min");
                AddXMarker(Strings.Marker_BlindseatLeak, System.Drawing.Color.Green, 45.0 / 60);
                AddXMarker(Strings.Marker_BlindseatLeak, System.Drawing.Color.Green);
                ReleasePressure();

                //Calc Metering seal leak & NeedleSeat leak
                PluginData.ResultValues["RVMeteringLeak"].Value = (double)(needle_block - mBypassLeak);
                // For example, with pump 0.2, bypass 0.5, blind seat 0.9 and mainpass 1.3: rotor
                // seal = 0.3, metering = 0.4, needle seat = 0.4.
                PluginData.ResultValues["RVNeedleSeatLeak"].Value = (double)(mMainpassLeak - needle_block);
                
                if (mICLPump is ICL_Pump_Wildcat)
                {
                    HandleReply(mICLPump.SendCommand("VAPO:STOP"));//CLOSE Vapor correction valve
                }
            }
            catch (Exception ex)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, ex.Message);
            }
        }

        public void Sampler_Evaluate()
        {
            // Only positive part leaks add to the total. For example, metering −0.1, needle seat
            // 0.4 and rotor seal 0.3 give a total of 0.7.
            PluginData.ResultValues["RVTotalSamplerLeak"].Value = 0;
            if (PluginData.ResultValues["RVMeteringLeak"].Value > 0)
                PluginData.ResultValues["RVTotalSamplerLeak"].Value += PluginData.ResultValues["RVMeteringLeak"].Value;
            if (PluginData.ResultValues["RVNeedleSeatLeak"].Value > 0)
                PluginData.ResultValues["RVTotalSamplerLeak"].Value += PluginData.ResultValues["RVNeedleSeatLeak"].Value;
            if (PluginData.ResultValues["RVRotorSealLeak"].Value > 0)
                PluginData.ResultValues["RVTotalSamplerLeak"].Value += PluginData.ResultValues["RVRotorSealLeak"].Value;

            // When the limit comparison is false for both the bypass and the mainpass leak, the
            // result gets the blank-nut comment.
            if(!PluginData.Limits["SamplerLeak"].CompareTo(mBypassLeak.ToString()) && !PluginData.Limits["SamplerLeak"].CompareTo(mMainpassLeak.ToString()))
                TestResult.SET_COMMENT = Strings.ErrorNotTightenedBlanknut;

            // Values below 0.1 are shown as the minimum-leak text. The numeric Value stays
            // unchanged for CheckLimits.
            if(PluginData.ResultValues["RVTotalSamplerLeak"].Value < 0.1)
                PluginData.ResultValues["RVTotalSamplerLeak"].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;
            if (PluginData.ResultValues["RVMeteringLeak"].Value < 0.1)
                PluginData.ResultValues["RVMeteringLeak"].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;
            if (PluginData.ResultValues["RVNeedleSeatLeak"].Value < 0.1)
                PluginData.ResultValues["RVNeedleSeatLeak"].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;
            if (PluginData.ResultValues["RVRotorSealLeak"].Value < 0.1)
                PluginData.ResultValues["RVRotorSealLeak"].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;
            
            CheckLimits();
        }

        public void Sampler_Restore()
        {
        }

        /// <summary>
        /// Runs once when the test ends, whatever the reason. It unsubscribes first, so that a
        /// later Finished event does not run the cleanup again.
        /// </summary>
        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            TestAutomation.Finished -= new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);

            try
            {
                // A new delegate for the same instance method compares equal to the registered
                // one, so it identifies the handler to remove.
                mICLPump.RemoveRecvHandler(new EventHandler<ComponentDataEventArgs>(OnSignal_Pres));
                mICLPump.RemoveRecvHandler(new EventHandler<ComponentDataEventArgs>(OnSignal_Flow));
                // Returns the sampler to mainpass with the needle in the seat. A failure in any
                // cleanup call is logged and marks the test as aborted by the system.
                SwitchSamplerToMainpassNeedleInSeat(false);
            }
            catch (Exception ex)
            {
                EPTrace.Error("Cleanup: " + ex.Message);
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }

        }

        /// <summary>
        /// Appends each non-empty pressure packet to the "Pressure" signal. Data that is not
        /// LCSignalData is ignored.
        /// </summary>
        void OnSignal_Pres(object sender, ComponentDataEventArgs e)
        {
            if(e.Data is LCSignalData)
            {
                LCSignalData data = e.Data as LCSignalData;
                if (data.ScaledDataPoints.Length == 0)
                    return;

                // For pumps that are not Nucleus pumps, the scale is set to 0.01 before the scaled
                // points are appended.
                if (!mICLPump.IsNucleus)
                {
                    data.Scale = 0.01;
                }

                DataSignal sample = PluginData.Signals["Pressure"];
                // The x step is set again from every packet's Interval. AddXMarker relies on this
                // step to turn a sample count into an x position.
                sample.TestXmlItem.SET_XSTEP(0, (double)data.Interval / 60000);
                sample.AddYValues(data.ScaledDataPoints);
            }
        }

        /// <summary>
        /// Works like OnSignal_Pres, with no scale override, and feeds the "Flow" signal.
        /// </summary>
        void OnSignal_Flow(object sender, ComponentDataEventArgs e)
        {
            if(e.Data is LCSignalData)
            {
                LCSignalData data = e.Data as LCSignalData;
                if (data.ScaledDataPoints.Length == 0)
                    return;

                DataSignal sample = PluginData.Signals["Flow"];
                sample.TestXmlItem.SET_XSTEP(0, (double)data.Interval / 60000);
                sample.AddYValues(data.ScaledDataPoints);
            }
        }

        //Private members

        private double mPumpLeak;
        /// <summary>
        /// Bypass leak, set in Sampler_SamplerLeak. It is the base for the rotor seal and metering
        /// differences and is checked against the limit in Sampler_Evaluate.
        /// </summary>
        private double mBypassLeak;
        /// <summary>
        /// Mainpass leak with the needle in the seat. Sampler_Evaluate checks it against the same
        /// limit as the bypass leak.
        /// </summary>
        private double mMainpassLeak;
    }
}
