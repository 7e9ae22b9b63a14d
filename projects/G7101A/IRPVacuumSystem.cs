/*
 * Tests the CEModule vacuum system in four procedure steps and records the system vacuum (signal
 * ID 12) as one signal. Procedure_NextStep prepares each step by sending instrument commands and
 * setting _LowerBoundIndex and _EvaluateSignal. For CreateVacuum, IRPVacuumSystem_OnEvent sets
 * these two fields when event ES 15053 arrives. IRPVacuumSystem_OnSignalData appends each sample
 * block. While _EvaluateSignal is set, it judges the samples from _LowerBoundIndex onward against
 * the step's limits and values, and records named values. It then either advances the procedure,
 * finishes with Passed or aborts. The three fields therefore carry state between the step handler,
 * the event handler and the data handler.
 */
using System;
using System.Drawing;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using G7101A.Resources;
using Math = Agilent.LabDeviceToolkit.Analysis.Math;

namespace G7101A
{
    public class IRPVacuumSystem : G7101AFinalTestBaseClass
    {
        #region Nested classes

        /// <summary>
        /// Cast from Procedure.CurrentStepIndex in all three handlers, so the order must match the
        /// procedure's steps.
        /// </summary>
        private enum ProcedureSteps
        {
            VerifyVacuumlessSystem,
            CreateVacuum,
            TightnessTest,
            EmptyValveDropVacuum
        }

        #endregion

        #region Variables

        /// <summary>
        /// Reset to null at the first step; the next signal-12 packet rebuilds it with a single
        /// signal at index 0.
        /// </summary>
        private SIGNALCOLLECTION _SigColVacuumSystem;
        /// <summary>
        /// Gate for step evaluation in the data handler; each pass, fail or advance clears it, and
        /// step setup or event 15053 sets it again.
        /// </summary>
        private bool _EvaluateSignal;
        /// <summary>
        /// Used only in TightnessTest; Procedure_NextStep clears it at every step change.
        /// </summary>
        private bool _StableSystem;
        /// <summary>
        /// Index in the stored samples where the current evaluation window starts; elapsed time and
        /// the min and max values are measured from here to the end.
        /// </summary>
        private int _LowerBoundIndex;

        #endregion

        #region Constructor

        public IRPVacuumSystem()
        {
            IsTest = true;
            TestAutomation.Finished += TestAutomation_Finished;
            OnSignalData += IRPVacuumSystem_OnSignalData;
            OnEvent += IRPVacuumSystem_OnEvent;
            Automation.Initializing += Automation_Initializing;
        }

        #endregion

        #region Event handler

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Automation start event
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Automation finished event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            // Valves are released at finish in addition to the monitoring teardown.
            DeactivateValves();
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Data event handler
        /// </summary>
        /// <param name="sender">object, which send this event</param>
        /// <param name="e">Event arguments containing the data object</param>
        private void IRPVacuumSystem_OnEvent(object sender, ComponentDataEventArgs e)
        {
            if (!TestAutomation.IsRunning)
                return;

            LCEventData lcEventData = e.Data as LCEventData;
            switch ((ProcedureSteps)Procedure.CurrentStepIndex)
            {
                    case ProcedureSteps.VerifyVacuumlessSystem:
                        break;
                    case ProcedureSteps.CreateVacuum:
                        // Only in CreateVacuum does an event start evaluation: an ES event with
                        // code 15053 marks the window start at the last stored sample.
                        if (lcEventData.EventType.ToUpper() == "ES" && lcEventData.CodeNumber == 15053)
                        {
                            // Requires the signal collection to exist already, so at least one
                            // signal packet must have arrived before this event.
                            _LowerBoundIndex = _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                            _EvaluateSignal = true;
                        }
                        break;
                    case ProcedureSteps.TightnessTest:
                        break;
                    case ProcedureSteps.EmptyValveDropVacuum:
                        break;
            }
        }

        /// <summary>
        /// Data event handler
        /// </summary>
        /// <param name="sender">object, which send this event</param>
        /// <param name="e">Event arguments containing the data object</param>
        private void IRPVacuumSystem_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData lcSignalData = e.Data as LCSignalData;

            // Only signal ID 12 is used; other IDs and packets after the test stops are ignored.
            if (!TestAutomation.IsRunning || lcSignalData.SignalID != 12)
                return;

            lock (_LockFinishTest)
            {
                // The packet that creates the collection only sets the X step and is not itself
                // stored or evaluated.
                if (_SigColVacuumSystem == null)
                {
                    _SigColVacuumSystem = TestResult.SIGNALCOLLECTIONS.Add(Strings.SystemVacuum);
                    _SigColVacuumSystem.X_LABEL = Strings.TimeInSeconds;
                    _SigColVacuumSystem.Y_LABEL = Strings.VacuumInMbar;
                    _SigColVacuumSystem.SET_GRAPH_YAXIS_SCALE(-500, 100);
                    _SigColVacuumSystem.AddSignal(Strings.ActualSystemVacuum, Color.Blue);
                    if (!_SigColVacuumSystem.SIGNALS[0].X_STEPSpecified)
                    {
                        _SigColVacuumSystem.SIGNALS[0].SET_XSTEP(0, lcSignalData.Interval/(double)1000);
                    }
                    return;
                }
                // A scale above 1 is inverted; for example, a Scale of 100 becomes 0.01.
                if (lcSignalData.Scale > 1)
                {
                    lcSignalData.Scale = 1 / lcSignalData.Scale;
                }
                _SigColVacuumSystem.SIGNALS[0].AddDataPointsY(lcSignalData.ScaledDataPoints);
                if (_EvaluateSignal)
                {
                    // Elapsed time is samples since the window start times the X step; for
                    // example, 0.01 s × (550 − 50) = 5 s.
                    double elapsedTime = _SigColVacuumSystem.SIGNALS[0].X_STEP * (_SigColVacuumSystem.SIGNALS[0].GetSignalDataY().GetLength(0) - _LowerBoundIndex);
                    // Despite its name, vacuumCurrentValue is the maximum over the window from
                    // _LowerBoundIndex to the last sample.
                    double vacuumCurrentValue = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(_SigColVacuumSystem.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
                    // Despite its name, vacuumLastValue is the minimum over the same window.
                    double vacuumLastValue = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(_SigColVacuumSystem.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
                    switch ((ProcedureSteps)Procedure.CurrentStepIndex)
                    {
                        // Check vacuumless system
                        case ProcedureSteps.VerifyVacuumlessSystem:
                            // Each point of the new packet is checked on its own, but elapsedTime
                            // is the same for all of them.
                            foreach (double value in lcSignalData.ScaledDataPoints)
                            {
                                // The first point whose comparison with AllowedVacuumToStart
                                // returns 0 passes this step: VALVE:SWITCH 3,0 is sent and the
                                // procedure advances.
                                if (Limits.GetLimitRange("AllowedVacuumToStart").CompareTo(value) == 0)
                                {
                                    _EvaluateSignal = false;
                                    Instrument.SendCommand(CEModule, "VALVE:SWITCH 3,0");
                                    SetTestInformation(Strings.SysVacReachedValueWithinTime);
                                    AddNamedValue(Strings.SysVacValueAfterVacRelease, ConvertDoubleToString(value),Strings.Mbar);
                                    AddNamedValue(Strings.NeededTime, ConvertDoubleToString(elapsedTime),Strings.Seconds);
                                    Procedure.PerformNextStep();
                                    return;
                                }
                                // The value from Values is in seconds, like elapsedTime.
                                if (elapsedTime >= ConvertStringToDouble(Values["TimeForVacuumlessSystem"].VALUEVAL))
                                {
                                    _EvaluateSignal = false;
                                    AddNamedValue(Strings.SysVacValueAfterVacRelease, ConvertDoubleToString(value),Strings.Mbar,false);
                                    AddNamedValue(Strings.NeededTime, ConvertDoubleToString(elapsedTime),Strings.Seconds,false);
                                    SetTroubleShootingInfo(new[] {"EMS#2 defective", "tube between vacuum valve and waste bottle plugged", "tube '6' plugged", "empty valve not responding or defective", "tube 'A' plugged", "replenish needle 'A' plugged"});
                                    AbortTest(Strings.TimeoutSysVacRelease, TESTSTATUS.Failed);
                                    return;
                                }
                            }
                            break;

                        // Vacuum creation
                        case ProcedureSteps.CreateVacuum:
                            // If comparing the window minimum with OperatingSystemVacuum returns a
                            // negative result, the step fails at once, whatever time has elapsed.
                            if (Limits.GetLimitRange("OperatingSystemVacuum").CompareTo(vacuumLastValue) < 0)
                            {
                                AddNamedValue(Strings.MaximumMeasuredSystemVacuum, ConvertDoubleToString(vacuumLastValue), Strings.Mbar, false);
                                SetTroubleShootingInfo(new[] {"EMS#2 defective", "tube between vacuum valve and waste bottle plugged", "vacuum valve not responding or defective"});
                                AbortTest(Strings.ActSysVacHigherThanLimit, TESTSTATUS.Failed);
                            }
                            else if (Limits.GetLimitRange("MaxTimeReachOperatingSystemVacuum").CompareTo(elapsedTime) <= 0)
                            {
                                // A comparison of 0 with MaxTimeReachOperatingSystemVacuum fails
                                // to advance here unless the minimum compares as 0 with
                                // OperatingSystemVacuum and valve 2 reports state 0. Otherwise the
                                // step keeps waiting for later packets.
                                if (Limits.GetLimitRange("OperatingSystemVacuum").CompareTo(vacuumLastValue) == 0)
                                {
                                    // The first reply parameter is read as the valve state; only 0
                                    // counts as done.
                                    LCReplyData lcReplyData = Instrument.SendCommand(CEModule, "VALVE:GETACTUALSTATE? 2");
                                    if (lcReplyData.GetDoubleParam(1) == 0)
                                    {
                                        _EvaluateSignal = false;
                                        AddNamedValue(Strings.TimeReachSysOperatingVac, ConvertDoubleToString(elapsedTime), Strings.Seconds, true, "TimeToCreateSysVacuum", Limits.GetLimitRange("MaxTimeReachOperatingSystemVacuum"));
                                        AddNamedValue(Strings.MaximumMeasuredSystemVacuum, ConvertDoubleToString(vacuumLastValue), Strings.Mbar);
                                        SetTestInformation(Strings.CreateSystemVacuumPassed);
                                        Procedure.PerformNextStep();
                                    }
                                }
                            }
                            else
                            {
                                AddNamedValue(Strings.TimeReachSysOperatingVac, ConvertDoubleToString(elapsedTime), Strings.Seconds, false, "TimeToCreateSysVacuum", Limits.GetLimitRange("MaxTimeReachOperatingSystemVacuum"));
                                AddNamedValue(Strings.MaximumMeasuredSystemVacuum, ConvertDoubleToString(vacuumLastValue), Strings.Mbar, false);
                                SetTroubleShootingInfo(new[] {"air pump defective", "tube 'D' plugged or leaky", "vacuum valve not responding or defective", "EMS#2 defective", "tube '2' plugged or leaky", "waste bottle open or leaking", "tube between vacuum valve and waste bottle leaky", "tube 6 leaky", "empty valve leaky", "blue capillary leaky", "fall valve leaky"});
                                AbortTest(Strings.VacuumNotBeWithinTimeLimit, TESTSTATUS.Failed);
                            }
                            break;

                        // Do a tightness test
                        case ProcedureSteps.TightnessTest:
                            // Two phases: first wait until CheckStableValue reports a stable
                            // signal, then measure the leak over a new window that starts at that
                            // point.
                            if (_StableSystem)
                            {
                                // The leak is the spread of the window, its maximum minus its
                                // minimum.
                                double vacuumLeak = vacuumCurrentValue - vacuumLastValue;
                                LIMITRANGE allowedVacuumLeak = new LIMITRANGE();
                                // The allowed rate limits are scaled by the test duration into
                                // allowed totals; for example, rate limits of 0 and 0.5 mbar/s
                                // over 60 s give 0 and 30 mbar.
                                allowedVacuumLeak.UPPERLIMIT = Limits.GetLimitRange("AllowedVacuumLeakRate").UPPERLIMIT * ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL);
                                allowedVacuumLeak.LOWERLIMIT = Limits.GetLimitRange("AllowedVacuumLeakRate").LOWERLIMIT * ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL);
                                // Any spread outside the scaled range fails at once; otherwise the
                                // step passes once the configured test time has elapsed.
                                if (allowedVacuumLeak.CompareTo(vacuumLeak) != 0)
                                {
                                    _EvaluateSignal = false;
                                    AddNamedValue(Strings.VacuumLeakRate, ConvertDoubleToString((vacuumCurrentValue - vacuumLastValue) / elapsedTime), Strings.MbarPerSecond, false, "LeakVacuumSystem", Limits.GetLimitRange("AllowedVacuumLeakRate"));
                                    SetTroubleShootingInfo(new[] { "vacuum valve not responding or defective", "EMS#2 defective", "tube '2' leaky", "waste bottle open or leaking", "tube between vacuum valve and waste bottle leaky", "tube 6 leaky", "empty valve leaky", "blue capillary leaky", "fall valve leaky" });
                                    AbortTest(Strings.LeakIsHigherThanTheLimit, TESTSTATUS.Failed);
                                }
                                else if (elapsedTime >= ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL))
                                {
                                    // The recorded leak rate is the spread divided by the elapsed
                                    // time; for example, 3 mbar over 60 s is 0.05 mbar/s.
                                    AddNamedValue(Strings.VacuumLeakRate, ConvertDoubleToString((vacuumCurrentValue - vacuumLastValue) / elapsedTime), Strings.MbarPerSecond, true, "LeakVacuumSystem", Limits.GetLimitRange("AllowedVacuumLeakRate"));
                                    SetTestInformation(Strings.LeakIsWithinTheLimit);
                                    _EvaluateSignal = false;
                                    Procedure.PerformNextStep();
                                }
                            }
                            else
                            {
                                // Before stability, elapsedTime counts from the window start set
                                // when this step began.
                                if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(elapsedTime) != 0)
                                {
                                    AddNamedValue(Strings.ElapsedTimeWaitForStableSysVac, ConvertDoubleToString(elapsedTime), Strings.Seconds, false);
                                    _EvaluateSignal = false;
                                    SetTroubleShootingInfo(new[] { "vacuum valve not responding or defective", "EMS#2 defective", "tube '2' leaky", "waste bottle open or leaking", "tube between vacuum valve and waste bottle leaky", "tube 6 leaky", "empty valve leaky", "blue capillary leaky", "fall valve leaky" });
                                    AbortTest(Strings.TimeoutWaitingForStableSysVac, TESTSTATUS.Failed);
                                }
                                // Stability is judged on the whole stored signal, not only on the
                                // current window.
                                _StableSystem = CheckStableValue(_SigColVacuumSystem.SIGNALS[0].GetSignalDataY(), 1, 100);
                                if (_StableSystem)
                                {
                                    // The tightness window restarts at the last stored sample, so
                                    // leak time counts from the moment of stability.
                                    _LowerBoundIndex = _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().Length - 1;

                                    // The sample just before the new window start must compare as
                                    // 0 with OperatingSystemVacuum for the tightness measurement
                                    // to be valid.
                                    if (Limits.GetLimitRange("OperatingSystemVacuum").CompareTo(_SigColVacuumSystem.SIGNALS[0].GetSignalDataY()[_LowerBoundIndex - 1]) != 0)
                                    {
                                        AddNamedValue(Strings.SysVacStartTightnessTest, ConvertDoubleToString(_SigColVacuumSystem.SIGNALS[0].GetSignalDataY()[_LowerBoundIndex - 1]), Strings.Mbar, false);
                                        SetTroubleShootingInfo(new[] { "vacuum valve not responding or defective", "EMS#2 defective", "tube '2' leaky", "waste bottle open or leaking", "tube between vacuum valve and waste bottle leaky", "tube 6 leaky", "empty valve leaky", "blue capillary leaky", "fall valve leaky" });
                                        AbortTest(Strings.SysVacNotValidForTightnessTest, TESTSTATUS.Failed);
                                    }
                                    else
                                    {
                                        AddNamedValue(Strings.SysVacStartTightnessTest, ConvertDoubleToString(_SigColVacuumSystem.SIGNALS[0].GetSignalDataY()[_LowerBoundIndex - 1]), Strings.Mbar, true);
                                        SetTestInformation(Strings.SysVacValidForTightnessTest);
                                    }
                                }
                            }
                            break;

                        // Drop vacuum via empty valve
                        case ProcedureSteps.EmptyValveDropVacuum:
                            double vacuumDelta = vacuumCurrentValue - vacuumLastValue;
                            // Time limit for reaching the switch-off value: distance from the
                            // window minimum divided by the lower drop-rate limit, plus 10 s. For
                            // example, |(−50 − (−300)) / 10| + 10 = 35 s.
                            double maximumAllowedSwitchOffTime = System.Math.Abs((ConvertStringToDouble(Values["VacuumDropSwitchOffValue"].VALUEVAL) - vacuumLastValue) / Limits.GetLimitRange("AllowedVacuumDropRate").LOWERLIMIT) + 10;
                            // The drop is judged once the window maximum reaches
                            // VacuumDropSwitchOffValue.
                            if (vacuumCurrentValue >= ConvertStringToDouble(Values["VacuumDropSwitchOffValue"].VALUEVAL))
                            {
                                // GetThresholdIndex works on the window sub-array, so
                                // _LowerBoundIndex is added back to turn its result into an index
                                // of the full signal.
                                int highIndex = GetThresholdIndex(ConvertStringToDouble(Values["HighValueThreshold"].VALUEVAL), SubArray(_SigColVacuumSystem.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().GetLength(0)-1)) + _LowerBoundIndex;   
                                int lowIndex = GetThresholdIndex(ConvertStringToDouble(Values["VacuumDropSwitchOffValue"].VALUEVAL), SubArray(_SigColVacuumSystem.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().GetLength(0)-1)) + _LowerBoundIndex;
                                // For example, indices 120 and 170 with a 0.1 s step give 5 s
                                // between the two thresholds.
                                double elapsedTimeInterval = (lowIndex - highIndex) * _SigColVacuumSystem.SIGNALS[0].X_STEP;
                                // Drop rate is the absolute value difference over that interval;
                                // for example, |−250 − (−50)| / 5 = 40 mbar/s.
                                double vacuumDeltaDrop = System.Math.Abs((_SigColVacuumSystem.SIGNALS[0].GetSignalDataY()[highIndex] - _SigColVacuumSystem.SIGNALS[0].GetSignalDataY()[lowIndex]) / (elapsedTimeInterval));
                                // Evaluation stops here, so only one verdict is recorded whether
                                // the rate passes or fails.
                                _EvaluateSignal = false;
                                if (Limits.GetLimitRange("AllowedVacuumDropRate").CompareTo(vacuumDeltaDrop) == 0)
                                {
                                    AddNamedValue(Strings.VacuumDropRate, ConvertDoubleToString(vacuumDeltaDrop), Strings.MbarPerSecond, true, "VacuumDropRate", Limits.GetLimitRange("AllowedVacuumDropRate"));
                                    SetTestInformation(Strings.VacReachedSwitchOffVacDropOK);
                                    TestAutomation.Finish(TESTSTATUS.Passed);
                                }
                                else
                                {
                                    AddNamedValue(Strings.VacuumDropRate, ConvertDoubleToString(vacuumDeltaDrop), Strings.MbarPerSecond, false, "VacuumDropRate", Limits.GetLimitRange("AllowedVacuumDropRate"));
                                    SetTroubleShootingInfo(new[] { "tube '6' plugged", "empty valve not responding or defective", "tube 'A' plugged or leaky", "replenish needle 'A' plugged or fitting leaky", "fill valve leaky or not responding" });
                                    AbortTest(Strings.VacReachedSwitchOffVacDropNotOK, TESTSTATUS.Failed);
                                }
                            }
                            else if (elapsedTime > maximumAllowedSwitchOffTime)
                            {
                                // On timeout, the reported rate is the window spread over the
                                // elapsed time, not the threshold-based rate.
                                AddNamedValue(Strings.VacuumDropRate, ConvertDoubleToString(vacuumDelta / elapsedTime), Strings.MbarPerSecond, false, "VacuumDropRate", Limits.GetLimitRange("AllowedVacuumDropRate"));
                                SetTroubleShootingInfo(new[] { "tube between vacuum valve and waste bottle plugged", "tube '6' plugged", "empty valve not responding or defective", "tube 'A' plugged", "replenish needle 'A' plugged" });
                                AbortTest(Strings.SysVacNotReachedSwitchOffWithinTime, TESTSTATUS.Failed);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Procedure next step event
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress();
            // Cleared on every step change, so TightnessTest always starts in its
            // waiting-for-stability phase.
            _StableSystem = false;
            switch ((ProcedureSteps)Procedure.CurrentStepIndex)
            {
                case ProcedureSteps.VerifyVacuumlessSystem:
                    // Clearing the collection starts a new recording; the next signal-12 packet
                    // rebuilds it.
                    _SigColVacuumSystem = null;
                    _LowerBoundIndex = 0;
                    _StableSystem = false;
                    Instrument.SendCommand(CEModule, "PRSC 1");
                    Instrument.SendCommand(CEModule, "PRSC 0");
                    // This valve is switched back with VALVE:SWITCH 3,0 when the step passes.
                    Instrument.SendCommand(CEModule, "VALVE:SWITCH 3,1");
                    Instrument.OpenChannel(CEModule, "RDSIGMON");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                    // Only signal ID 12 is requested, matching the filter in
                    // IRPVacuumSystem_OnSignalData.
                    Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 12");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
                    _LowerBoundIndex = _SigColVacuumSystem == null ? 0 : _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                    // Evaluation starts right away for this step; CreateVacuum instead waits for
                    // event 15053.
                    _EvaluateSignal = true;
                    break;

                // No window is set here; IRPVacuumSystem_OnEvent sets _LowerBoundIndex and
                // _EvaluateSignal when event 15053 arrives.
                case ProcedureSteps.CreateVacuum:
                    Instrument.SendCommand(CEModule, "PRSC 1");
                    break;

                case ProcedureSteps.TightnessTest:
                    Instrument.SendCommand(CEModule, "PRSC 2");
                    // DeactivateValves returning false leads to an abort with AbortedbySystem.
                    if (!DeactivateValves())
                    {
                        AbortTest(Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
                    }
                    // The window starts at the last stored sample, so elapsed time in this step
                    // counts from here.
                    _LowerBoundIndex = _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                    _EvaluateSignal = true;
                    break;

                case ProcedureSteps.EmptyValveDropVacuum:
                    // The rrpl command runs only outside module-test mode, and waits up to 40000
                    // ms for event 15550.
                    if (!IsModuleTest)
                    {
                        if (CheckForTimeout(SendWaitEvent(CEModule, "rrpl", 40000, "15550")))
                        {
                            AbortTest(Strings.TimeoutRemoveVialFromReplenishLifter, TESTSTATUS.AbortedbySystem);
                        }
                    }
                    if (!DeactivateValves())
                    {
                        AbortTest(Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
                    }
                    // After valve 4 is switched, the drop is measured from the window that starts
                    // on the next line.
                    Instrument.SendCommand(CEModule, "valve:switch 4,1");
                    _LowerBoundIndex = _SigColVacuumSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                    _EvaluateSignal = true;
                    break;
            }
        }

        #endregion
    }
}
