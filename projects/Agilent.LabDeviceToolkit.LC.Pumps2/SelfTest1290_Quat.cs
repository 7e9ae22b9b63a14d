/*
 * Runs a pump self-test as a chain of public step methods that the test automation calls in turn.
 * Preparation picks a sampler or a blank-nut setup and starts recording pressure and flow, purge
 * flushes the selected channels, and then leak and restriction measurements work out each
 * component's value by subtracting earlier results. The private leak fields and the stored
 * restriction results carry values from one step to the next, so the steps must run in their
 * declared order. Each measurement places X markers on the pressure and flow plots near the
 * current end of the recorded trace. A Finished handler registered in the constructor stops
 * recording, unregisters the flow handler, stops valve activity and returns the sampler needle to
 * its seat.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class SelfTest1290_Quat : PumpSamplerTestBase
    {
        // Variables which transport results to the User Interface and which have to
        // be reset for a new run are defined as instance variables.
        #region Instance variables

        private bool _BlockRequired;
        /// <summary>
        /// Set only on the attended path without a sampler, just before the user is asked to attach
        /// a tube; the Finished handler then asks the user to remove it, even if that attach prompt
        /// was cancelled.
        /// </summary>
        private bool _WasteTubeAttached;
        /// <summary>
        /// Created in SelfTest_Prepare and read by every later step for the user's test choices and
        /// sampler ID, so Prepare must run before any other step or those reads hit null.
        /// </summary>
        SelfTestDlg _InitDlg;

        /// <summary>
        /// Raw measured leaks shared between steps; each stays at the default 0 when its step is
        /// skipped. _SystemLeak is the baseline subtracted by the filter and total steps.
        /// </summary>
        private double _SystemLeak;
        /// <summary>
        /// Set by the pump-leak step even when only the mixer or total test was chosen, because
        /// both of those steps subtract it.
        /// </summary>
        private double _SecondaryLeak;
        /// <summary>
        /// Raw mixer measurement before the secondary leak is subtracted; the total-leak step uses
        /// this raw value as a lower bound.
        /// </summary>
        private double _MixerLeak;
        /// <summary>
        /// Raw filter measurement before the system leak is subtracted; the total-leak step also
        /// uses it as a lower bound.
        /// </summary>
        private double _FilterLeak;

        #endregion

        /// <summary>
        /// Registers the accepted firmware range 6.50 to 99.99 for the listed module types, selects
        /// a single channel, and subscribes the cleanup handler, which unsubscribes itself so it
        /// runs once per instance.
        /// </summary>
        public SelfTest1290_Quat()
        {
            _FwCheck.AddModule("4204A|7104A", "4204A|7104A", new ICL_FWRevision(6, 50), new ICL_FWRevision(99, 99));
            _ChannelConfig = SelectionRule.CHANNEL_SINGLE;
            TestAutomation.Finished += TestAutomation_Finished;
        }
        #region Overrides
        /// <summary>
        /// Unattended preparation: unless this is a final test run, it sends two valve commands to
        /// a fixed module 500 ms apart and preselects a fixed sampler in the dialog. _InitDlg must
        /// already exist, which SelfTest_Prepare ensures by creating it before calling here.
        /// </summary>
        protected override void AutoPrepareRun()
        {
            base.AutoPrepareRun();
            if (mUnattendedFlag)
            {
                if (_FinalTestRun) return;
                var mr = mICLInstr.GetModule<ICL_BaseDevice>("G1316C:DE00000009");
                mr.SendCommand("VALV 2");
                System.Threading.Thread.Sleep(500);
                mr.SendCommand("VALV 4");
                var selectedSampler = new List<SelfTestDlg.ComboBoxItem>();
                selectedSampler.Add(new SelfTestDlg.ComboBoxItem("G4226A:PP00055050", string.Empty));
                _InitDlg.SetSampler(selectedSampler);
                // The pressure cap drops to 600 only when the preselected identifier contains this
                // type string.
                if (selectedSampler[0].ModuleUniqueIdentifier.Contains("G1367E"))
                    _MaxPressure = 600; // 1260 Infinity no Tower-In-Valve
            }
        }

        /// <summary>
        /// Stops flow, switches the valve with posCommand, restarts flow at 1 and waits 3 s to
        /// settle. It then places two markers one second apart so they bracket the sampled window,
        /// and returns the mean of the latest pressure points. Each call blocks for about 8 s in
        /// total.
        /// </summary>
        double MeasureRestriction(string posCommand, string markerTitle)
        {
            HandleReply(mICLPump.SendCommand("FLOW 0"));
            System.Threading.Thread.Sleep(1000);
            HandleReply(mICLPump.SendCommand(posCommand));
            System.Threading.Thread.Sleep(2000);
            HandleReply(mICLPump.SendCommand("FLOW 1"));
            System.Threading.Thread.Sleep(3000);
            AddXMarker(markerTitle, System.Drawing.Color.Olive);
            System.Threading.Thread.Sleep(1000);
            AddXMarker(markerTitle, System.Drawing.Color.Olive);
            // Takes as many trailing points as the signal's Interval property, truncated to an
            // integer.
            var stable4 = _PressureSignal.GetLastPoints((int)_PressureSignal.Interval);
            System.Threading.Thread.Sleep(1000);
            return Analysis.Math.Mean(stable4);
        }

        /// <summary>
        /// With a sampler, the base class releases pressure. Without one, the system is unblocked,
        /// the valve is moved for one second and stopped, and the system is blocked again, so the
        /// next leak measurement starts blocked.
        /// </summary>
        protected override void ReleasePressure()
        {
            if (mICLSampler != null) // Q run
                base.ReleasePressure();
            else // Hplus
            {
                AutoUnblockSystem();
                HandleReply(mICLPump.SendCommand("VAPO 7,3"));
                System.Threading.Thread.Sleep(1000);
                HandleReply(mICLPump.SendCommand("VAPO:STOP"));
                AutoBlockSystem();
            }
        }

        void AddXMarker(string text, System.Drawing.Color color)
        {
            AddXMarker(text, color, 0);
        }

        /// <summary>
        /// Places a marker at the current end of the pressure trace: the point count times X_STEP,
        /// minus xOffset, clamped at 0. For example, 600 points with an X_STEP of 0.01 give 6.0,
        /// and an offset of 0.75 moves the marker to 5.25. With no data yet, the marker goes to
        /// 0.01. Both plots get the same X position.
        /// </summary>
        void AddXMarker(string text, System.Drawing.Color color, double xOffset)
        {
            var pressureSignal = PluginData.Signals["Pressure"];
            var flowSignal = PluginData.Signals["Flow"];
            var xPos = 0.01;    // to make sure that the marker is not placed at X-Axis position 0
            if (pressureSignal.YValues != null)
            {
                xPos = pressureSignal.YValues.Length * pressureSignal.TestXmlItem.X_STEP;
                xPos -= xOffset;
                if (xPos < 0)
                    xPos = 0;
            }
            pressureSignal.TestXmlItem.AddSignalMarkerX(text, xPos, color);
            flowSignal.TestXmlItem.AddSignalMarkerX(text, xPos, color);
        }

        /// <summary>
        /// Only the displayed XML value is replaced by the minimum-leak text; the numeric Value
        /// stays as computed. Negative differences, such as a mixer result below the secondary
        /// leak, also fall under 0.1 and display as the minimum.
        /// </summary>
        void ReplaceLeakValue(DataResultValue resultVal)
        {
            if (resultVal.Value < 0.1)
                resultVal.TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;
        }
        #endregion
        #region Test steps

        /// <summary>
        /// Get environment via InitForm.
        /// </summary>
        public void SelfTest_Prepare()
        {
            _InitDlg = new SelfTestDlg();
            // Boolean.Parse throws on any text other than true or false, and this line sits
            // outside the try block below.
            _FinalTestRun = Boolean.Parse(PluginData.TestValues["FinalTestRun"].ValueStr);

            // Unattended runs skip all dialogs; the maximum pressure goes into the results and is
            // sent to the pump as its pressure limit.
            if (mUnattendedFlag)
            {
                AutoPrepareRun();
                PluginData.ResultValues["MaxSystemPressure"].Value = _MaxPressure;
                mICLPump.SendCommand("HIPR " + _MaxPressure);
            }
            else
            {
                var availableSampler = mICLInstr.GetModules<ICL_Sampler>("1367E|4226A|7167");
                var selectableSampler = new List<SelfTestDlg.ComboBoxItem>();
                foreach (var sampler in availableSampler)
                {
                    // Dual-needle modules of this type get a formatted display label; all others
                    // get an empty label.
                    if (sampler.LcModule.ModuleType.Contains("7167") && sampler.LcModule.ModuleOptions.Contains("DUAL_NEEDLE"))
                        selectableSampler.Add(new SelfTestDlg.ComboBoxItem(sampler.ModuleID, string.Format(Strings.SelfTestComboboxItemDualNeedleRight, sampler.ModuleID)));
                    else
                        selectableSampler.Add(new SelfTestDlg.ComboBoxItem(sampler.ModuleID, string.Empty));
                }
                var mixerState = mICLPump.SendCommand<int>("MIX?", 0);
                _InitDlg.SetMixer(mixerState == 1); // 1=Mixer; 0=Hplus
                _InitDlg.SetSampler(selectableSampler);
                // A cancelled dialog aborts before any hardware is configured.
                if (DialogResult.Cancel == ShowDlgModal(_InitDlg))
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }

                // By De Morgan's law this equals filter OR mixer OR pump-leak OR total-leak test,
                // so any leak test requires a blocked system.
                _BlockRequired = !(!_InitDlg.DoFilterLeakTest && !_InitDlg.DoMixerLeakTest && !_InitDlg.DoPumpLeakTest)
                                    || _InitDlg.DoTotalPumpLeakTest;
				// Blanknut needs to be mounted before the run starts
                if (_InitDlg.SamplerID == string.Empty && _BlockRequired)
                {
				// Shown only when no sampler was chosen and blocking is needed, because the user
				// must then block the outlet by hand before the run starts.
				var mountPrompt = new MessageDlg();
				mountPrompt.Message = Strings.SelfTest_BlanknutPrompt;
				if (DialogResult.Cancel == ShowDlgModal(mountPrompt))
				{
						TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
						return;
					}
				}
                else
                {
                    // A chosen sampler whose module family matches the checked string caps the
                    // test pressure at 600.
                    var chosenSampler = _InitDlg.SamplerID != string.Empty ? mICLInstr.GetModule<ICL_Sampler>(_InitDlg.SamplerID) : null;
                    if (chosenSampler != null && chosenSampler.LcModule.ModuleFamily == "1260")
                        _MaxPressure = 600;
                }
                // A false result ends Prepare before the pump is switched on.
                if (!ConfigurePumpTest(false))
                    return;
            }
            try // configure hardware
            {
                if (!mICLPump.SwitchOn())
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                // Pressure signal 2 is recorded into _PressureSignal, which MeasureRestriction
                // averages; signal 3 feeds OnSignal_Flow, which updates CurrentFlow.
                _PressureSignal = new SignalContainer();
                mICLPump.RecordSignal(2, _PressureSignal);
                mICLPump.RegisterRecvHandler(new RecvSignal(new int[] { 3 }, OnSignal_Flow));

            }
            catch (Exception ex)
            {
                // Any configuration exception is logged, stored as the test comment, and aborts
                // the run.
                EPTrace.Error("Prepare: " + ex.Message);
                TestResult.SET_COMMENT = ex.Message;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        /// <summary>
        /// Purge with the system blocked and filter with blanknut on the pump.
        /// </summary>
        public void SelfTest_Purge()
        {

            // With a sampler, purging runs through the sampler's needle path; without one, the
            // base DoPurge is used.
            if (_InitDlg.SamplerID != string.Empty)
            {
                // Later steps test mICLSampler for null to choose between sampler-based blocking
                // and blank-nut or automatic blocking.
                mICLSampler = mICLInstr.GetModule<ICL_Sampler>(_InitDlg.SamplerID);
                if (mICLSampler == null)
                {
                    TestResult.SET_COMMENT = String.Format(Strings.ErrSamplerMissing, _InitDlg.SamplerID);
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }
                // Without purge parameters the step is marked skipped, but the needle is still
                // moved to the blind seat below.
                if (mPurgeParams != null)
                {
                    SwitchSamplerToMainpassNeedleInWaste();
                    foreach (ChannelStruct channel in mPurgeParams)
                        if (channel.Selected)
                        {
                            TestResult.NAMEDVALUES.Add(Strings.RemainingPurgeTimeLabel, "", "");
                            var timeout = new PurgeTimerClass();
                            // The timer counts down the channel's minutes into the named value row
                            // while the thread sleeps.
                            timeout.InitializePurgeTimer(channel.Time, TestResult.NAMEDVALUES[Strings.RemainingPurgeTimeLabel]);
                            timeout.StartPurgeTimer();
                            mICLPump.SendCommand("FLOW 1");
                            // Blocks for the whole purge; for example, 3 minutes gives 180000 ms.
                            System.Threading.Thread.Sleep(channel.Time * 1000 * 60); // purge time in minutes converted to milliseconds
                            mICLPump.SendCommand("FLOW 0");
                            timeout.StopPurgeTimer();
                        }
                }
                else
                    Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                // Leaves the needle in the blind seat so the system is blocked for the following
                // leak steps.
                SwitchSamplerToMainpassNeedleInBlindseat();
            }
            else
                DoPurge();
        }

        /// <summary>
        /// Runs when the pump, mixer or total leak test is selected, because all three need the
        /// secondary-piston leak.
        /// </summary>
        public void SelfTest_PumpLeak()
        {
            // Test has not been started by UI.
            if (!_InitDlg.DoPumpLeakTest && !_InitDlg.DoMixerLeakTest && !_InitDlg.DoTotalPumpLeakTest)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            EPTrace.Info("====== Start pump leak check ======");
            try
            {
                if (mICLSampler == null)
                {
                    // Without a sampler, the pump is blocked automatically before leak
                    // measurement.
                    AutoBlockSystem();
                }
                // Clamps the configured test pressure to _MaxPressure and writes it back; for
                // example, 1300 with a cap of 600 becomes 600.
                PluginData.ResultValues["SecondarySystemPressure"].Value = System.Math.Min(PluginData.ResultValues["SecondarySystemPressure"].Value, _MaxPressure);
                var leakSecondary = (mICLPump as ICL_Pump_Wildcat).LeakSecondaryPiston(PluginData.ResultValues["SecondarySystemPressure"].Value);
                if (!leakSecondary.Succeeded)
                {
                    TestResult.SET_COMMENT = leakSecondary.ErrorMessage;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    return;
                }
                _SecondaryLeak = leakSecondary.ReturnValue;
                // The first marker is shifted back by 1 so it sits at the pressure phase, which
                // comes before the flow phase.
                AddXMarker(Strings.Marker_SecondaryLeak, System.Drawing.Color.Gold, 1); // Text, Color, xOffset => pressure is before flow
                AddXMarker(Strings.Marker_SecondaryLeak, System.Drawing.Color.Gold);

                // The secondary result is reported, and the primary piston is measured, only when
                // the pump-leak test itself was chosen.
                if (_InitDlg.DoPumpLeakTest)
                {
                    PluginData.ResultValues["SecondaryLeak"].Value = leakSecondary.ReturnValue;
                    ReplaceLeakValue(PluginData.ResultValues["SecondaryLeak"]);

                    PluginData.ResultValues["PrimarySystemPressure"].Value = System.Math.Min(PluginData.ResultValues["PrimarySystemPressure"].Value, _MaxPressure);
                    var leakPrimary = (mICLPump as ICL_Pump_Wildcat).LeakPrimaryPiston(PluginData.ResultValues["PrimarySystemPressure"].Value);
                    if (!leakPrimary.Succeeded)
                    {
                        TestResult.SET_COMMENT = leakPrimary.ErrorMessage;
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                        return;
                    }
                    PluginData.ResultValues["PrimaryLeak"].Value = leakPrimary.ReturnValue;
                    ReplaceLeakValue(PluginData.ResultValues["PrimaryLeak"]);
                    // The two primary markers use offsets of 0.36 and 0.06, which places both of
                    // them before the end of the trace.
                    AddXMarker(Strings.Marker_PrimaryLeak, System.Drawing.Color.Aqua, 0.36); // Text, Color, xOffset => pressure is before flow
                    AddXMarker(Strings.Marker_PrimaryLeak, System.Drawing.Color.Aqua, 0.06);
                }
            }
            catch (Exception ex)
            {
                EPTrace.Error("Pump leak: " + ex.Message);
                TestResult.SET_COMMENT = ex.Message;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        /// <summary>
        /// Runs for the filter or total test, because both subtract _SystemLeak.
        /// </summary>
        public void SelfTest_SystemLeak()
        {
            // Test has not been started by UI
            if (!_InitDlg.DoFilterLeakTest && !_InitDlg.DoTotalPumpLeakTest)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            EPTrace.Info("====== Start system leak check ======");
            try
            {
                // Pressure is released before the valve is switched, and released again after
                // measuring so the next step starts relieved.
                ReleasePressure();
                HandleReply(mICLPump.SendCommand("VAPO 4, 3"));
                _SystemLeak = MeasureSysLeak();
                PluginData.ResultValues["SystemLeak"].Value = _SystemLeak;
                AddXMarker(Strings.Marker_SystemLeak, System.Drawing.Color.Red, 0.75); // Text, Color, xOffset => pressure is before flow
                AddXMarker(Strings.Marker_SystemLeak, System.Drawing.Color.Red);
                ReleasePressure();
                // report to log
                EPTrace.Info("System Leak: " + PluginData.ResultValues["SystemLeak"].Value + " ul/min");
                // A system leak above the MajorLeak limit aborts the run with a major-leak
                // comment.
                if (_SystemLeak > PluginData.Limits["MajorLeak"].XmlItemAsValue.LIMITVAL)
                {
                    TestResult.SET_COMMENT = Strings.ErrMajorLeak;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
            }
            catch (Exception ex)
            {
                EPTrace.Error("Pump leak: " + ex.Message);
                TestResult.SET_COMMENT = ex.Message;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        public void SelfTest_MixerLeak()
        {
            // Test has not been started by UI
            if (!_InitDlg.DoMixerLeakTest)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            EPTrace.Info("====== Start mixer leak check ======");
            try
            {
                HandleReply(mICLPump.SendCommand("VAPO 1, 3"));
                _MixerLeak = MeasureSysLeak();
                // Mixer leak is the measured value minus the secondary leak. For example, 0.35 −
                // 0.20 = 0.15; a measurement of 0.25 gives 0.05, which is shown as the minimum.
                PluginData.ResultValues["MixerLeak"].Value = _MixerLeak - _SecondaryLeak;
                ReplaceLeakValue(PluginData.ResultValues["MixerLeak"]);
                AddXMarker(Strings.Marker_MixerLeak, System.Drawing.Color.Blue, 0.75); // Text, Color, xOffset => pressure is before flow
                AddXMarker(Strings.Marker_MixerLeak, System.Drawing.Color.Blue);
                EPTrace.Info("Mixer Leak: " + _MixerLeak + " ul/min");
            }
            catch (Exception ex)
            {
                EPTrace.Info("Mixer: " + ex.Message);
                // Only a final test run aborts here; otherwise the failure is recorded in
                // MixerFail as an invalid value carrying the message, and later steps continue.
                if (_FinalTestRun)
                {
                    TestResult.SET_COMMENT = ex.Message;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
                else
                {
                    PluginData.ResultValues["MixerFail"].ValueStr = "1";
                    PluginData.ResultValues["MixerFail"].TestXmlItem.SET_VALUE = ex.Message;
                    PluginData.ResultValues["MixerFail"].TestXmlItem.SET_ISVALID = false;
                    PluginData.ResultValues["MixerFail"].TestXmlItem.ISVALIDSpecified = true;
                }

            }
        }

        public void SelfTest_FilterLeak()
        {
            // Test has not been started by UI
            if (!_InitDlg.DoFilterLeakTest)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            EPTrace.Info("====== Start filter leak check ======");
            try
            {
                HandleReply(mICLPump.SendCommand("VAPO 8, 3"));
                _FilterLeak = MeasureSysLeak();
                // Filter leak is the measured value minus the system leak baseline from
                // SelfTest_SystemLeak.
                PluginData.ResultValues["FilterLeak"].Value = _FilterLeak - _SystemLeak;
                ReplaceLeakValue(PluginData.ResultValues["FilterLeak"]);
                AddXMarker(Strings.Marker_FilterLeak, System.Drawing.Color.Green, 0.75); // Text, Color, xOffset => pressure is before flow
                AddXMarker(Strings.Marker_FilterLeak, System.Drawing.Color.Green);
                ReleasePressure();
                EPTrace.Info("Filter Leak: " + _FilterLeak + " ul/min");
            }
            catch (Exception ex)
            {
                EPTrace.Info("Filter: " + ex.Message);
                if (_FinalTestRun)
                {
                    TestResult.SET_COMMENT = ex.Message;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
                else
                {
                    // Outside a final test run, the error is recorded as an invalid FilterFail
                    // entry instead of aborting.
                    PluginData.ResultValues["FilterFail"].ValueStr = "1";
                    PluginData.ResultValues["FilterFail"].TestXmlItem.SET_VALUE = ex.Message;
                    PluginData.ResultValues["FilterFail"].TestXmlItem.SET_ISVALID = false;
                    PluginData.ResultValues["FilterFail"].TestXmlItem.ISVALIDSpecified = true;
                }
            }
        }

        public void SelfTest_TotalValveLeak()
        {
            // Test has not been started by UI
            if (!_InitDlg.DoTotalPumpLeakTest)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            EPTrace.Info("====== Start total pump leak check ======");
            try
            {
                // The valve position used depends on whether the dialog reports an installed
                // mixer.
                if (_InitDlg.MixerInstalled)
                    HandleReply(mICLPump.SendCommand("VAPO 2, 3"));
                else HandleReply(mICLPump.SendCommand("VAPO 8, 3"));
                var val = MeasureSysLeak();
                AddXMarker(Strings.Marker_TotalValveLeak, System.Drawing.Color.Orange, 0.75); // Text, Color, xOffset => pressure is before flow
                AddXMarker(Strings.Marker_TotalValveLeak, System.Drawing.Color.Orange);
                EPTrace.Info("Total pump Leak: " + val + " ul/min");
                // subtract other leakage contributions
                val = val - (_SystemLeak - _SecondaryLeak);
                // If the result falls below any single raw component, the sum of the raw filter,
                // mixer and secondary leaks is used instead. For example, 0.7 against a filter
                // leak of 0.8 becomes 0.8 plus the mixer and secondary leaks.
                if (val < _FilterLeak || val < _MixerLeak || val < _SecondaryLeak)
                    val = _FilterLeak + _MixerLeak + _SecondaryLeak;
                PluginData.ResultValues["TotalValveLeak"].Value = val;
                ReplaceLeakValue(PluginData.ResultValues["TotalValveLeak"]);
                ReleasePressure();
            }
            catch (Exception ex)
            {
                EPTrace.Info("Total pump: " + ex.Message);
                if (_FinalTestRun)
                {
                    TestResult.SET_COMMENT = ex.Message;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
                else
                {
                    PluginData.ResultValues["TotalValveFail"].ValueStr = "1";
                    PluginData.ResultValues["TotalValveFail"].TestXmlItem.SET_VALUE = ex.Message;
                    PluginData.ResultValues["TotalValveFail"].TestXmlItem.SET_ISVALID = false;
                    PluginData.ResultValues["TotalValveFail"].TestXmlItem.ISVALIDSpecified = true;
                }
            }
        }

        /// <summary>
        /// Runs when the filter or mixer restriction test is selected, since both subtract this
        /// result; otherwise it returns without changing the step status.
        /// </summary>
        public void SelfTest_SystemRestriction()
        {
            // Test has not been started by UI
            if (!_InitDlg.DoFilterRestrictionTest && !_InitDlg.DoMixerRestrictionTest)
                return;
            EPTrace.Info("====== System restriction check ======");
            try
            {
                // 1290 with Qsampler
                if (mICLSampler != null)
                    SwitchSamplerToMainpassNeedleInWaste();
                else if(mUnattendedFlag)
                    AutoUnblockSystem();
                else // Hplus
                {
                    if (mICLSampler == null)
                    {
                        if (_BlockRequired)
                        {
                            var removeBlind = new MessageDlg();
                            removeBlind.Message = Strings.DlgSelfTest_MoveBlanknut;
                            if (DialogResult.Cancel == ShowDlgModal(removeBlind))
                            {
                                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                                return;
                            }
                        }
                        // The flag is set before the prompt so that cleanup asks for tube removal
                        // even if this prompt is cancelled.
                        _WasteTubeAttached = true;
                        var connectTube = new MessageDlg();
                        connectTube.Message = Strings.DlgSelfTest_AttachTube;
                        if (DialogResult.Cancel == ShowDlgModal(connectTube))
                        {
                            TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                            return;
                        }
                    }
                }
                // The stored value is the baseline subtracted by the filter and mixer restriction
                // steps.
                PluginData.ResultValues["SystemRestriction"].Value = MeasureRestriction("VAPO 4,1", Strings.Marker_SystemRestriction);
            }
            catch (Exception ex)
            {
                EPTrace.Info("Filter Rest: " + ex.Message);
                // A failure here aborts the run, because both later restriction results depend on
                // this value.
                TestResult.SET_COMMENT = Strings.ErrSysRestriction;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        public void SelfTest_FilterRestriction()
        {
            // Test has not been started by UI
            if (!_InitDlg.DoFilterRestrictionTest)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            EPTrace.Info("====== Filter restriction check ======");
            try
            {
                var val = MeasureRestriction("VAPO 8,1", Strings.SelfTest_FilterRestriction);
                // Example: 12.0 − 10.5 = 1.5, and a measured 10.0 is clamped to 0.
                val -= PluginData.ResultValues["SystemRestriction"].Value; // restriction incl. autoblock => no blockades in the initial process phase
                val = val < 0 ? 0 : val;
                PluginData.ResultValues["FilterRestriction"].Value = val;
            }
            catch (Exception ex)
            {
                EPTrace.Info("Filter Rest: " + ex.Message);
                // A failed filter restriction is stored as NaN instead of aborting.
                PluginData.ResultValues["FilterRestriction"].Value = double.NaN;
            }
        }

        public void SelfTest_MixerRestriction()
        {
            // Test has not been started by UI
            if (!_InitDlg.DoMixerRestrictionTest)
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }
            EPTrace.Info("====== Mixer restriction check ======");
            try
            {
                var val = MeasureRestriction("VAPO 2,1", Strings.SelfTest_MixerRestriction);
                // Subtracts both earlier restrictions. If FilterRestriction is NaN, the result
                // stays NaN, because NaN < 0 is false and the clamp leaves it unchanged.
                val = val - PluginData.ResultValues["FilterRestriction"].Value
                    - PluginData.ResultValues["SystemRestriction"].Value; // restriction incl. autoblock => no blockades in the initial process phase
                val = val < 0 ? 0 : val;
                PluginData.ResultValues["MixerRestriction"].Value = val;
                // Flow and the pump are stopped once the last restriction measurement is done.
                HandleReply(mICLPump.SendCommand("FLOW 0"));
                HandleReply(mICLPump.SendCommand("PUMP 0"));
            }
            catch (Exception ex)
            {
                EPTrace.Info("Mixer Rest: " + ex.Message);
                PluginData.ResultValues["SelfTest_MixerRestriction"].Value = double.NaN;
            }
        }
        #endregion
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Unsubscribes first so that this cleanup runs only once, then stops signal recording
            // and the flow handler.
            TestAutomation.Finished -= TestAutomation_Finished;
            if (_PressureSignal != null)
                _PressureSignal.Recording = false;
            mICLPump.RemoveRecvHandler(OnSignal_Flow);
            try
            {
                // Stops any running valve or pressure activity before the sampler is touched.
                mICLPump.SendCommand("TIVO:STOP");
                mICLPump.SendCommand("VAPO:STOP");
                mICLPump.SendCommand("BKPR:STOP");
                if (mICLSampler != null)
                {
                    // wait for end of any plunger movement (e.g. Internal wash), if so cleaning is not possible
                    mICLSampler.WaitForDefinedState(129, 15);

                    // Both sampler kinds return the needle to the seat; for samplers of other
                    // types, the code also waits up to 10000 for the listed event and reports a
                    // failure through HandleEvent.
                    if (mICLSampler is ICL_Houdini)
                        SwitchSamplerToMainpassNeedleInSeat(true);
                    else
                    {
                        SwitchSamplerToMainpassNeedleInSeat(false);
                        HandleEvent(mICLSampler.WaitForEvent(true, new string[] { "4260" }, 10000), Strings.ErrSamplerUnblock);
                    }
                }
                // Remove tube
                if (_WasteTubeAttached)
                {
                    var dlg = new MessageDlg();
                    dlg.Message = Strings.DlgSelfTest_RemoveTube;
                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Cleanup errors are logged and abort the run.
                EPTrace.Error("Cleanup: " + ex.Message);
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        /// <summary>
        /// Updates CurrentFlow with the last scaled point of each LC signal packet, overwriting the
        /// previous value; other data types and empty packets are ignored.
        /// </summary>
        void OnSignal_Flow(object sender, ComponentDataEventArgs e)
        {
            if (e.Data is LCSignalData)
            {
                var data = e.Data as LCSignalData;
                if (data.ScaledDataPoints.Length == 0)
                    return;
                var val = data.ScaledDataPoints[data.ScaledDataPoints.Length - 1];
                PluginData.ResultValues["CurrentFlow"].Value = val;
            }
        }

    }
}
