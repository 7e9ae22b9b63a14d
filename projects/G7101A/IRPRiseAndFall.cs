/*
 * Runs a five-step injection pressure rise-and-fall test on the CE module: it reads signal 14 from
 * a raw signal monitor, stores it in a graph signal collection, and judges each step against named
 * ranges from Limits and values from Values. Procedure_NextStep runs as each procedure step
 * begins, switching valves and resetting the evaluation window. IRPRiseAndFall_OnSignalData runs
 * for every incoming data packet and decides, for the current step, whether to abort, keep waiting
 * or call Procedure.PerformNextStep. Both share _SigColRiseAndFall, _LowerBoundIndex and
 * _StableSystem: steps 1 to 4 first wait for a stable signal, then measure max, min and elapsed
 * time only from _LowerBoundIndex onward. On the automation's Finished event,
 * TestAutomation_Finished stops the monitor, closes its channel and deactivates the valves.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Drawing;

namespace G7101A
{
    /// <summary>
    /// Implementation of the Injection Pressure Rise and Fall Test
    /// </summary>
    public class IRPRiseAndFall : G7101AFinalTestBaseClass
    {
        /// <summary>signal collection for diplaying of the graph</summary>
        private SIGNALCOLLECTION _SigColRiseAndFall;
        /// <summary>
        /// False at the start of every step, because Procedure_NextStep clears it; the signal
        /// handler sets it from CheckStableValue, and once it is true the handler switches from the
        /// wait-for-stable branch to the evaluation branch of the current step.
        /// </summary>
        private bool _StableSystem;
        /// <summary>
        /// index of the first data point of the current evaluation window
        /// </summary>
        private int _LowerBoundIndex;

        /// <summary>
        /// Current steps of the test
        /// </summary>
        private enum ProcedureSteps
        {
            /// <summary>Check pressure and vacuum system for ready</summary>
            CheckReadySystem = 0,
            /// <summary>
            /// Step 1: valve 9 is switched on when the step starts, valve 7 is switched on once the
            /// signal is stable, and valve 7 is switched off again when the vacuum range is
            /// reached.
            /// </summary>
            CreateInjectionVacuum = 1,
            /// <summary>
            /// Step 2: starts from the vacuum left by step 1; valve 6 is switched on once the
            /// signal is stable and off when the pressure range is reached.
            /// </summary>
            CreateInjectionPressure = 2,
            /// <summary>
            /// Step 3: holds the built-up pressure and compares the pressure change over
            /// TimeForTightnessTest with the allowed leak.
            /// </summary>
            TightnessTest = 3,
            /// <summary>
            /// Step 4: switches valve 9 off once the signal is stable and rates how fast the
            /// pressure falls to PressureDropSwitchOffValue; passing this step finishes the test.
            /// </summary>
            ReleasePressure = 4
        }

        /// <summary>
        /// Creates a new instance of this testing class and initializes event handling 
        /// </summary>
        public IRPRiseAndFall()
        {
            IsTest = true;
            // Nothing in this class removes the handlers registered here, so they stay attached
            // for the lifetime of the object.
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            OnSignalData += new EventHandler<ComponentDataEventArgs>(IRPRiseAndFall_OnSignalData);
            // Procedure_NextStep is not hooked here but in Automation_Initializing, so step
            // actions start only after the automation has raised Initializing.
            Automation.Initializing += Automation_Initializing;
        }

        /// <summary>
        /// Occurs when the automation initializes, assigns the <see cref="Procedure_NextStep"/> handler
        /// </summary>
        /// <param name="sender">A reference to the object that throws the event</param>
        /// <param name="e">Empty <see cref="EventArgs"/> object</param>
        private void Automation_Initializing(object sender, EventArgs e)
        {
            // Each raise of Initializing adds one more subscription, because += does not skip a
            // handler that is already attached.
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        /// <summary>
        /// Not needed at the moment, no implementation
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Switches off the signal monitor, removes its settings, closes the channel and deactivates all valves,
        /// this method redirects to <see cref="CalculateAndSetTestProgress(bool)"/>, for calculating the test progress
        /// </summary>
        /// <param name="sender">A reference to the automation object that throws the event</param>
        /// <param name="e">Contains information about what got finished and how it happened</param>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Stops the monitor and removes its signal selection before RDSIGMON is closed, which
            // is the reverse of the order in which step 0 opened and configured it.
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            // Runs on every finish, whatever the outcome; unlike in Procedure_NextStep, the return
            // value of DeactivateValves is not checked here.
            DeactivateValves();
            // Progress is passed true here, while every step start in Procedure_NextStep passes
            // false.
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Handles the signal data and scaling, displays the parameters for injection pressure and vacuum
        /// </summary>
        /// <param name="sender">A reference to the object that throws the event</param>
        /// <param name="e">Container for the updated signal data</param>
        void IRPRiseAndFall_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            // The as cast yields null for packets that are not LCSignalData; because the running
            // check comes first, such packets return before SignalID is read whenever no test is
            // running.
            LCSignalData sigData = e.Data as LCSignalData;
            // Signal 14 is the one selected with RAWD:CSIGMON:SET 14 in step 0; packets for any
            // other signal are ignored.
            if (!TestAutomation.IsRunning
                || sigData.SignalID != 14) return;


            // The whole evaluation of a packet runs inside this lock, including every call to
            // AbortTest and PerformNextStep.
            lock (_LockFinishTest)
            {
                // The collection is null at first and again after step 0 resets it, so the first
                // packet of each run builds the collection; that packet only sets up the graph,
                // and its data points are not stored.
                if (_SigColRiseAndFall == null)
                {
                    // The collection is added to TestResult, so it is part of the stored result;
                    // each new run adds another collection.
                    _SigColRiseAndFall = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.InjectionPressureSensor);
                    _SigColRiseAndFall.X_LABEL = Resources.Strings.TimeInSeconds;
                    _SigColRiseAndFall.Y_LABEL = Resources.Strings.PressureInMbar;
                    // The y-axis range is fixed at -55 to 55, in the mbar units named by the
                    // label.
                    _SigColRiseAndFall.SET_GRAPH_YAXIS_SCALE(-55, 55);
                    _SigColRiseAndFall.AddSignal(Resources.Strings.ActualInjectionVacuum, Color.Blue);
                    // The packet Interval is divided by 1000 to give the x-step in seconds,
                    // matching the axis label; for example, an interval of 100 gives 0.1 s per
                    // point. Every later time in this handler is a point count multiplied by this
                    // step.
                    if (!_SigColRiseAndFall.SIGNALS[0].X_STEPSpecified)
                    {
                        _SigColRiseAndFall.SIGNALS[0].SET_XSTEP(0, sigData.Interval / 1000d);
                    }
                    return;
                }


                // A scale above 1 is replaced by its reciprocal before ScaledDataPoints is read,
                // so 20 becomes 0.05; a scale of 1 or less is used as sent.
                if (sigData.Scale > 1)
                {
                    sigData.Scale = 1 / sigData.Scale;
                }

                // Points accumulate in a single signal for the whole test; steps never clear it
                // and only move _LowerBoundIndex forward.
                _SigColRiseAndFall.SIGNALS[0].AddDataPointsY(sigData.ScaledDataPoints);
                // Elapsed time of the current window is the number of points from _LowerBoundIndex
                // to the end, multiplied by the step. With X_STEP 0.1, 250 stored points and
                // _LowerBoundIndex 50, it is 0.1 × 200 = 20 s. It restarts near zero whenever
                // _LowerBoundIndex is moved to the last point.
                double elapsedTime = _SigColRiseAndFall.SIGNALS[0].X_STEP * (_SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - _LowerBoundIndex);
                // Max and min cover only the current window, from _LowerBoundIndex to the last
                // point inclusive, so values from earlier steps do not affect them.
                double max = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
                double min = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);


                // The step index selects which evaluation runs for this packet; each
                // PerformNextStep call below sends the next packet to the following case.
                switch (Procedure.CurrentStepIndex)
                {
                    // Step 0 is advanced at once by Procedure_NextStep, so its packets need no
                    // evaluation.
                    case (int)ProcedureSteps.CheckReadySystem:
                        break;
                    case (int)ProcedureSteps.CreateInjectionVacuum:
                        #region Injection Vacuum
                        // Each step has two phases: while _StableSystem is false, the handler
                        // waits for a stable signal within AllowedTimeWaitForStableSystem;
                        // afterwards it evaluates the vacuum build-up.
                        if (!_StableSystem)
                        {
                            // Allowed Time to stabilize injection vacuum in seconds 
                            if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(elapsedTime) != 0)
                            {
                                // Any elapsed time for which the range's CompareTo returns
                                // something other than 0 fails the step with a timeout, so the
                                // wait is judged against the whole allowed range.
                                AddNamedValue(Resources.Strings.ElapsedTimeWaitForStableInjVac, ConvertDoubleToString(elapsedTime), Resources.Strings.Seconds, false);
                                SetTroubleShootingInfo(new[]
                                    {
                                        "rise valve defective or leaky",
                                        "fall valve defective or leaky",
                                        "flush bypass valve defective or leaky",
                                        "tube 4 plugged",
                                        "Sensor EMS#4 defective"
                                    });
                                AbortTest(Resources.Strings.TimeoutWaitingForStableInjVac, TESTSTATUS.Failed);
                            }
                            else
                            {
                                // Stability is checked over the whole stored signal, passing 0.1
                                // and 100 to CheckStableValue; until it reports true, each packet
                                // repeats the timeout and stability checks.
                                _StableSystem = CheckStableValue(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY(), 0.1, 100);


                                if (_StableSystem)
                                {
                                    SetTestInformation(Resources.Strings.InjectionVacuumIsStableNow);
                                    // The last stored point must lie inside
                                    // AllowedInjectionVacuumToStart before vacuum is created;
                                    // otherwise the step fails.
                                    if (Limits.GetLimitRange("AllowedInjectionVacuumToStart").CompareTo(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[_SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1]) == 0)
                                    {
                                        // Restarting the window at the last point makes
                                        // elapsedTime, max and min measure only the vacuum
                                        // build-up from here on.
                                        _LowerBoundIndex = _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().Length - 1;
                                        SetTestInformation(Resources.Strings.InjVacReadyToEvaluate);
                                        AddNamedValue(Resources.Strings.ActualInjectionVacuum, Convert.ToString(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[_SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1]), Resources.Strings.Mbar, true);


                                        // Valve 7 stays on until the window minimum reaches the
                                        // InjectionVacuum range, where the evaluation branch
                                        // switches it off.
                                        Instrument.SendCommand(CEModule, "Valve:Switch 7,1");
                                    }
                                    else
                                    {
                                        AddNamedValue(Resources.Strings.ActualInjectionVacuum, Convert.ToString(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[_SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1]), Resources.Strings.Mbar, false);
                                        SetTroubleShootingInfo(new[]
                                       {
                                         "flush bypass valve defective or leaky",
                                         "ambient valve defective or plugged",
                                         "tube 4 plugged",
                                         "Sensor EMS#4 defective"
                                       });


                                        AbortTest(Resources.Strings.InjVacNotReadyToEvaluate, TESTSTATUS.Failed);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The window began at the stable start point, so max minus min is the
                            // vacuum built up so far.
                            double rangeOfValues = max - min;
                            // The timeout is the time needed to cover the distance from the window
                            // maximum to the vacuum range's upper limit at the slowest allowed
                            // slope, plus 10 s. With an upper limit of -50, max 0 and slope lower
                            // limit 5, it is |−50 / 5| + 10 = 20 s. A slope lower limit of 0 gives
                            // an infinite or NaN value, and then the timeout branch is never
                            // taken.
                            double timeOutSlopeTest = System.Math.Abs((Limits.GetLimitRange("InjectionVacuum").UPPERLIMIT - max) / Limits.GetLimitRange("AllowedVacuumSlopeRate").LOWERLIMIT) + 10;
                            // Check max injection vacuum
                            if (Limits.GetLimitRange("InjectionVacuum").CompareTo(min) < 0)
                            {
                                // A negative CompareTo result on the window minimum counts as the
                                // vacuum having gone beyond the limit; that minimum is reported as
                                // the maximum measured vacuum.
                                AddNamedValue(Resources.Strings.MaximumMeasuredInjectionVacuum, ConvertDoubleToString(min), Resources.Strings.Mbar, false);
                                SetTroubleShootingInfo(new[]
                                    {
                                        "fall valve leaky or defective",
                                        "fall restriction defective",
                                        "tube 4 plugged",
                                        "Sensor EMS#4 defective"
                                    });
                                AbortTest(Resources.Strings.InjVacHigherThanLimit, TESTSTATUS.Failed);


                            }
                            else if (Limits.GetLimitRange("InjectionVacuum").CompareTo(min) == 0)
                            {
                                // The vacuum has been reached, so valve 7 is switched off before
                                // the slope is judged, whatever the outcome.
                                Instrument.SendCommand(CEModule, "Valve:Switch 7,0");




                                // The slope is the built-up vacuum divided by the build-up time,
                                // so 50 mbar in 10 s gives 5 mbar/s; it must lie in
                                // AllowedVacuumSlopeRate.
                                if (Limits.GetLimitRange("AllowedVacuumSlopeRate").CompareTo(rangeOfValues / elapsedTime) == 0)
                                {
                                    AddNamedValue(Resources.Strings.VacuumSlopeRate, ConvertDoubleToString(rangeOfValues / elapsedTime), Resources.Strings.MbarPerSecond, true, "FallValveSlopeRate", Limits.GetLimitRange("AllowedVacuumSlopeRate"));
                                    SetTestInformation(Resources.Strings.InjVacReachedSwitchOffSlopeOK);


                                    // Moves on to the pressure step; Procedure_NextStep clears
                                    // _StableSystem there, so the next packet starts in the
                                    // wait-for-stable branch.
                                    Procedure.PerformNextStep();
                                }
                                else
                                {
                                    AddNamedValue(Resources.Strings.VacuumSlopeRate, ConvertDoubleToString(rangeOfValues / elapsedTime), Resources.Strings.MbarPerSecond, false, "FallValveSlopeRate", Limits.GetLimitRange("AllowedVacuumSlopeRate"));
                                    SetTroubleShootingInfo(new[]
                                        {
                                            "rise valve leaky or defective",
                                            "fall valve plugged or defective",
                                            "Fall restriction defective",
                                            "Chamber of air valve block leaky",
                                            "flush bypass valve leaky or defective",
                                            "ambient valve leaky",
                                            "tube 4 plugged or leaky",
                                            "Sensor EMS#4 defective",
                                            "junction valve leaky or defective"
                                        });
                                    AbortTest(Resources.Strings.InjVacReachedSwitchOffSlopeNotOK, TESTSTATUS.Failed);
                                }
                            }
                            else if (elapsedTime > timeOutSlopeTest)
                            {
                                // This branch is reached only while the minimum is still above the
                                // vacuum range and the timeout computed above has passed; the
                                // reported rate is the average so far.
                                AddNamedValue(Resources.Strings.VacuumSlopeRate, ConvertDoubleToString(rangeOfValues / elapsedTime), Resources.Strings.MbarPerSecond, false, "FallValveSlopeRate", Limits.GetLimitRange("AllowedVacuumSlopeRate"));
                                SetTroubleShootingInfo(new[]
                                    {
                                        "rise valve leaky or defective",
                                        "fall valve plugged or defective",
                                        "Fall restriction plugged",
                                        "Chamber of air valve block leaky",
                                        "flush bypass valve leaky or defective",
                                        "tube 4 plugged or leaky",
                                        "Sensor EMS#4 defective",
                                        "junction valve leaky or defective"
                                    });
                                AbortTest(Resources.Strings.InjVacNotCreatedWithinTime, TESTSTATUS.Failed);
                            }


                        }
                        #endregion
                        break;
                    case (int)ProcedureSteps.CreateInjectionPressure:
                        #region Injection Pressure
                        // Uses the same two-phase scheme as the vacuum step, this time for the
                        // pressure build-up.
                        if (!_StableSystem)
                        {
                            // Allowed Time to stabilize injection pressure  in seconds 
                            if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(elapsedTime) != 0)
                            {
                                // Follows the same rule as the vacuum wait: a CompareTo result
                                // other than 0 on the elapsed time aborts the step.
                                AddNamedValue(Resources.Strings.ElapsedTimeWaitForStableInjPress, ConvertDoubleToString(elapsedTime), Resources.Strings.Seconds, false);
                                SetTroubleShootingInfo(new[]
                                    {
                                        "rise valve leaky or defective",
                                        "fall valve leaky or defective",
                                        "Chamber of air valve block leaky",
                                        "flush bypass valve leaky or defective",
                                        "ambient valve defective or leaky",
                                        "tube 4 leaky",
                                        "Sensor EMS#4 defective",
                                        "junction valve leaky or defective"
                                    });
                                AbortTest(Resources.Strings.TimeoutWaitingForStableInjPress, TESTSTATUS.Failed);
                            }
                            else
                            {
                                _StableSystem = CheckStableValue(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY(), 0.1, 100);


                                if (_StableSystem)
                                {
                                    SetTestInformation(Resources.Strings.InjectionPressureIsStableNow);
                                    // The pressure build starts from the vacuum left by step 1,
                                    // where valve 7 was switched off, so the last point is checked
                                    // against the InjectionVacuum range rather than a pressure
                                    // range.
                                    if (Limits.GetLimitRange("InjectionVacuum").CompareTo(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[_SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1]) == 0)
                                    {
                                        // The window restarts at this point, so the slope below
                                        // covers only the rise from vacuum to pressure.
                                        _LowerBoundIndex = _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().Length - 1;
                                        SetTestInformation(Resources.Strings.InjPressReadyToEvaluate);
                                        AddNamedValue(Resources.Strings.ActualInjectionPressure, Convert.ToString(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[_SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1]), Resources.Strings.Mbar, true);
                                        // Valve 6 builds the pressure and is switched off once the
                                        // window maximum reaches the InjectionPressure range.
                                        Instrument.SendCommand(CEModule, "Valve:Switch 6,1");
                                    }
                                    else
                                    {
                                        AddNamedValue(Resources.Strings.ActualInjectionPressure, Convert.ToString(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[_SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1]), Resources.Strings.Mbar, false);
                                        SetTroubleShootingInfo(new[]
                                                {
                                                      "rise valve leaky or defective",
                                                      "fall valve leaky or defective",
                                                      "Chamber of air valve block leaky",
                                                      "flush bypass valve leaky or defective",
                                                      "ambient valve leaky",
                                                      "tube 4 plugged or leaky",
                                                      "Sensor EMS#4 defective",
                                                      "junction valve leaky or defective"
                                                });
                                        AbortTest(Resources.Strings.InjPressNotReadyToEvaluate, TESTSTATUS.Failed);
                                    }
                                }

                            }
                        }
                        else
                        {
                            // Here max minus min spans from the starting vacuum to the current
                            // pressure.
                            double rangeOfValues = max - min;
                            // The timeout mirrors the vacuum step but uses the distance from the
                            // window minimum to the pressure range's lower limit. With lower limit
                            // 50, min -50 and slope lower limit 10, it is |100 / 10| + 10 = 20 s.
                            double timeOutSlopeTest = System.Math.Abs((Limits.GetLimitRange("InjectionPressure").LOWERLIMIT - min) / Limits.GetLimitRange("AllowedPressureSlopeRate").LOWERLIMIT) + 10;
                            // Check max injection pressure
                            if (Limits.GetLimitRange("InjectionPressure").CompareTo(max) > 0)
                            {
                                // A positive CompareTo result on the window maximum counts as the
                                // pressure having gone beyond the limit.
                                AddNamedValue(Resources.Strings.MaximumMeasuredInjectionPressure, ConvertDoubleToString(max), Resources.Strings.Mbar, false);
                                SetTroubleShootingInfo(new[]
                                   {
                                     "rise valve defective or leaky",
                                     "rise restriction defective",
                                     "flush bypass valve leaky or defective",
                                     "tube 4 plugged",
                                     "Sensor EMS#4 defective"
                                   });
                                AbortTest(Resources.Strings.InjPressHigherThanLimit, TESTSTATUS.Failed);
                            }
                            else if (Limits.GetLimitRange("InjectionPressure").CompareTo(max) == 0)
                            {
                                // Valve 6 is switched off before the slope is judged, in both
                                // outcomes.
                                Instrument.SendCommand(CEModule, "Valve:Switch 6,0");


                                // The rise rate is rangeOfValues / elapsedTime, so 100 mbar over 8
                                // s gives 12.5 mbar/s.
                                if (Limits.GetLimitRange("AllowedPressureSlopeRate").CompareTo(rangeOfValues / elapsedTime) == 0)
                                {
                                    AddNamedValue(Resources.Strings.InjPressureSlopeRate, ConvertDoubleToString(rangeOfValues / elapsedTime), Resources.Strings.MbarPerSecond, true, "RiseValveSlopeRate", Limits.GetLimitRange("AllowedPressureSlopeRate"));
                                    SetTestInformation(Resources.Strings.InjPressReachedSwitchOffSlopeOK);
                                    // Moves on to the tightness test without switching any valve,
                                    // so the built-up pressure is held.
                                    Procedure.PerformNextStep();
                                }
                                else
                                {
                                    AddNamedValue(Resources.Strings.InjPressureSlopeRate, ConvertDoubleToString(rangeOfValues / elapsedTime), Resources.Strings.MbarPerSecond, false, "RiseValveSlopeRate", Limits.GetLimitRange("AllowedPressureSlopeRate"));
                                    SetTroubleShootingInfo(new[]
                                         {
                                             "rise valve leaky or defective",
                                             "fall valve leaky or defective",
                                             "rise restriction defective",
                                             "Chamber of air valve block leaky",
                                             "flush bypass valve leaky or defective",
                                             "ambient valve leaky",
                                             "tube 4 plugged or leaky",
                                             "Sensor EMS#4 defective",
                                             "junction valve leaky or defective"
                                         });
                                    AbortTest(Resources.Strings.InjPressReachedSwitchOffSlopeNotOK, TESTSTATUS.Failed);
                                }


                            }
                            else if (elapsedTime > timeOutSlopeTest)
                            {
                                // This branch is taken when the maximum is still below the
                                // pressure range after the timeout has passed.
                                AddNamedValue(Resources.Strings.InjPressureSlopeRate, ConvertDoubleToString(rangeOfValues / elapsedTime), Resources.Strings.MbarPerSecond, false, "RiseValveSlopeRate", Limits.GetLimitRange("AllowedPressureSlopeRate"));
                                SetTroubleShootingInfo(new[]
                                       {
                                      "rise valve defective",
                                      "fall valve leaky or defective",
                                      "rise restriction plugged",
                                      "Chamber of air valve block leaky",
                                      "ambient valve defective or leaky",
                                      "tube 4 plugged or leaky",
                                      "Sensor EMS#4 defective",
                                      "junction valve leaky or defective"
                                       });
                                AbortTest(Resources.Strings.InjPressNotCreatedWithinTime, TESTSTATUS.Failed);
                            }



                        }
                        #endregion
                        break;
                    case (int)ProcedureSteps.TightnessTest:
                        #region Tightness test step
                        if (!_StableSystem)
                        {
                            // Allowed Time to stabilize tightness test in seconds 
                            if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(elapsedTime) != 0)
                            {
                                // Follows the same timeout rule as the earlier steps, reported
                                // with the injection pressure wait texts.
                                AddNamedValue(Resources.Strings.ElapsedTimeWaitForStableInjPress, ConvertDoubleToString(elapsedTime), Resources.Strings.Seconds, false);
                                SetTroubleShootingInfo(new[]
                                     {
                                        "rise valve leaky or defective",
                                        "fall valve leaky or defective",
                                        "Chamber of air valve block leaky",
                                        "flush bypass valve leaky or defective",
                                        "ambient valve leaky",
                                        "tube 4 plugged or leaky",
                                        "Sensor EMS#4 defective",
                                        "junction valve leaky or defective"
                                     });
                                AbortTest(Resources.Strings.TimeoutWaitingForStableInjPress, TESTSTATUS.Failed);
                            }
                            // Passes 50 instead of 100 as the second CheckStableValue argument,
                            // unlike the other steps.
                            _StableSystem = CheckStableValue(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY(), 0.1, 50);


                            if (_StableSystem)
                            {
                                // The leak window starts at the stable point, so elapsedTime and
                                // rangeOfValues in later packets measure only the hold phase.
                                _LowerBoundIndex = _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().Length - 1;
                                // The point just before the new window start, which is the
                                // second-to-last stored point, must lie in the InjectionPressure
                                // range.
                                if (Limits.GetLimitRange("InjectionPressure").CompareTo(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[_LowerBoundIndex - 1]) != 0)
                                {
                                    // min was computed at the top of the handler from the window
                                    // before the reset above, so it is the lowest value since the
                                    // step began, not the start pressure itself.
                                    AddNamedValue(Resources.Strings.InjPressStartTightnessTest, ConvertDoubleToString(min), "mbar", false);
                                    SetTroubleShootingInfo(new[]
                                {
                                    "rise valve leaky or defective",
                                    "fall valve leaky or defective",
                                    "Chamber of air valve block leaky",
                                    "flush bypass valve leaky or defective",
                                    "ambient valve leaky",
                                    "tube 4 plugged or leaky",
                                    "Sensor EMS#4 defective",
                                    "junction valve leaky or defective"
                                });
                                    AbortTest(Resources.Strings.InjPressNotValidForTightnessTest, TESTSTATUS.Failed);
                                }
                                else
                                {
                                    AddNamedValue(Resources.Strings.InjPressStartTightnessTest, ConvertDoubleToString(min), "mbar", true);
                                    SetTestInformation(Resources.Strings.InjPressValidForTightnessTest);
                                }
                            }
                        }
                        else
                        {
                            // This is the pressure change since the start of the hold window; a
                            // drop and a rise count alike.
                            double rangeOfValues = max - min;
                            LIMITRANGE allowedLeakRate = new LIMITRANGE();
                            // AllowedLeakRate is a per-second range, so multiplying both limits by
                            // TimeForTightnessTest gives an absolute allowed change; for example,
                            // an upper limit of 0.5 mbar/s over 30 s allows 15 mbar. The time
                            // value is parsed from its string on every packet.
                            allowedLeakRate.UPPERLIMIT = Limits.GetLimitRange("AllowedLeakRate").UPPERLIMIT * ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL);
                            allowedLeakRate.LOWERLIMIT = Limits.GetLimitRange("AllowedLeakRate").LOWERLIMIT * ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL);

                            // A change outside the scaled range fails the step at once, even
                            // before the hold time is over.
                            if (allowedLeakRate.CompareTo(rangeOfValues) != 0)
                            {
                                // The leak is reported as an average rate, the change divided by
                                // the elapsed time, against the per-second AllowedLeakRate.
                                AddNamedValue(Resources.Strings.InjectionPressureLeakRate, ConvertDoubleToString(rangeOfValues / elapsedTime), "mbar/sec", false, "LeakInjectionSystem", Limits.GetLimitRange("AllowedLeakRate"));
                                SetTroubleShootingInfo(new[]
                                     {
                                         "fall valve leaky or defective",
                                         "rise valve leaky",
                                         "Chamber of air valve block leaky",
                                         "flush bypass valve leaky",
                                         "ambient valve leaky",
                                         "tube 4 leaky",
                                         "Sensor EMS#4 defective",
                                         "junction valve leaky or defective"
                                     });
                                AbortTest(Resources.Strings.LeakIsHigherThanTheLimit, TESTSTATUS.Failed);

                            }
                            else if (elapsedTime >= ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL))
                            {
                                // The step passes once the hold has lasted at least
                                // TimeForTightnessTest seconds with the change still in range.
                                AddNamedValue(Resources.Strings.InjectionPressureLeakRate, ConvertDoubleToString(rangeOfValues / elapsedTime), "mbar/sec", true, "LeakInjectionSystem", Limits.GetLimitRange("AllowedLeakRate"));
                                SetTestInformation(Resources.Strings.LeakIsWithinTheLimit);
                                Procedure.PerformNextStep();
                            }
                        }
                        #endregion
                        break;
                    case (int)ProcedureSteps.ReleasePressure:
                        #region Release Pressure
                        // Before the release, the step again waits for a stable signal under the
                        // usual timeout.
                        if (!_StableSystem)
                        {
                            // Allowed Time to stabilize before releasing the pressure in seconds 
                            if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(elapsedTime) != 0)
                            {
                                AddNamedValue(Resources.Strings.ElapsedTimeWaitForStableInjPress, ConvertDoubleToString(elapsedTime), Resources.Strings.Seconds, false);
                                SetTroubleShootingInfo(new[]
                                    {
                                       "rise valve leaky or defective",
                                       "fall valve leaky or defective",
                                       "Chamber of air valve block leaky",
                                       "flush bypass valve leaky or defective",
                                       "ambient valve leaky",
                                       "tube 4 plugged or leaky",
                                       "Sensor EMS#4 defective",
                                       "junction valve leaky or defective"
                                    });
                                AbortTest(Resources.Strings.TimeoutWaitingForStableInjPress, TESTSTATUS.Failed);


                            }
                            _StableSystem = CheckStableValue(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY(), 0.1, 100);
                            if (_StableSystem)
                            {
                                // Valve 9 has been on since step 1 began; switching it off starts
                                // the release, and the window restarts at the same point so the
                                // drop is measured from here.
                                Instrument.SendCommand(CEModule, "valve:switch 9,0");
                                _LowerBoundIndex = _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().Length - 1;
                            }
                        }
                        else
                        {
                            double rangeOfValues = max - min;
                            // The timeout is the time needed to fall from the window maximum to
                            // PressureDropSwitchOffValue at the slowest allowed drop rate, plus 10
                            // s. With switch-off 10, max 50 and rate lower limit 8, it is |−40 /
                            // 8| + 10 = 15 s.
                            double timeOutSlopeTest = System.Math.Abs((ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL) - max) / Limits.GetLimitRange("AllowedPressureDropRate").LOWERLIMIT) + 10;
                            // The drop is judged once the window minimum has fallen to or below
                            // the switch-off value.
                            if (min <= ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL))
                            {
                                // GetThresholdIndex works on a slice of the window from
                                // _LowerBoundIndex to the last point, so _LowerBoundIndex is added
                                // to turn its result into an index into the whole signal.
                                int InjPressLowerLimitIndex = GetThresholdIndex(Limits.GetLimitRange("InjectionPressure").LOWERLIMIT,
                                                           SubArray(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1), true) + _LowerBoundIndex;
                                // The same conversion is applied to the crossing of
                                // PressureDropSwitchOffValue, which marks the end of the measured
                                // drop.
                                int switchOffIndex = GetThresholdIndex(ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL),
                                                           SubArray(_SigColRiseAndFall.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().GetLength(0) - 1), true) + _LowerBoundIndex;
                                // The drop time is the point count between the two crossings
                                // multiplied by the x-step; for indices 120 and 170 at 0.1 s per
                                // point, it is 5 s.
                                double timeForPressureDrop = (switchOffIndex - InjPressLowerLimitIndex) * _SigColRiseAndFall.SIGNALS[0].X_STEP;
                                // The drop rate is the absolute difference between the values at
                                // both indices divided by that time, so 50 and 10 mbar over 5 s
                                // give 8 mbar/s.
                                double slopePressureDrop = System.Math.Abs((_SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[InjPressLowerLimitIndex] - _SigColRiseAndFall.SIGNALS[0].GetSignalDataY()[switchOffIndex]) / timeForPressureDrop);


                                // Only this rate, measured between the InjectionPressure lower
                                // limit and the switch-off value, is compared with
                                // AllowedPressureDropRate, not the window average.
                                if (Limits.GetLimitRange("AllowedPressureDropRate").CompareTo(slopePressureDrop) == 0)
                                {
                                    AddNamedValue(Resources.Strings.InjectionPressureDropRate, ConvertDoubleToString(slopePressureDrop), Resources.Strings.MbarPerSecond, true, "PressureDropInjectionSystem", Limits.GetLimitRange("AllowedPressureDropRate"));
                                    SetTestInformation(Resources.Strings.InjPressReachedSwitchOffPressDropAmbientOK);
                                    // This is the only place in this class that ends the test as
                                    // passed.
                                    TestAutomation.Finish(TESTSTATUS.Passed);
                                }
                                else
                                {
                                    AddNamedValue(Resources.Strings.InjectionPressureDropRate, ConvertDoubleToString(slopePressureDrop), Resources.Strings.MbarPerSecond, false, "PressureDropInjectionSystem", Limits.GetLimitRange("AllowedPressureDropRate"));
                                    SetTroubleShootingInfo(new[]
                                   {
                                      "rise valve leaky or defective",
                                      "fall valve leaky or defective",
                                      "Chamber of air valve block leaky",
                                      "flush bypass valve leaky or defective",
                                      "ambient valve leaky",
                                      "tube 4 plugged or leaky",
                                      "Sensor EMS#4 defective",
                                      "junction valve plugged or defective",
                                      "tube 7 plugged or not connected",
                                      "inlet prepuncher plugged or net connected"
                                   });
                                    AbortTest(Resources.Strings.InjPressReachedSwitchOffPressDropAmbientNotOK, TESTSTATUS.Failed);
                                }


                            }
                            else if (elapsedTime > timeOutSlopeTest)
                            {
                                // On this timeout path, unlike the passing path, the reported rate
                                // is the window average: range divided by elapsed time.
                                AddNamedValue(Resources.Strings.InjectionPressureDropRate, ConvertDoubleToString(rangeOfValues / elapsedTime), Resources.Strings.MbarPerSecond, false, "PressureDropInjectionSystem", Limits.GetLimitRange("AllowedPressureDropRate"));
                                SetTroubleShootingInfo(new[]
                                   {
                                      "flush bypass valve leaky or defective",
                                      "tube 4 plugged",
                                      "Sensor EMS#4 defective",
                                      "junction valve plugged or defective",
                                      "tube 7 plugged",
                                      "inlet prepuncher plugged"
                                   });
                                AbortTest(Resources.Strings.InjPressNotReachedSwitchOffWithinTime, TESTSTATUS.Failed);
                            }
                        }
                        #endregion
                        break;
                }
            }
        }
        /// <summary>
        /// Implementation for every step of the procedure, normally activate valves and create pressure or vacuum
        /// </summary>
        private void Procedure_NextStep()
        {
            // Updates progress with false at every step start.
            CalculateAndSetTestProgress(false);
            // Every step starts in the wait-for-stable phase of the signal handler.
            _StableSystem = false;
            switch (Procedure.CurrentStepIndex)
            {
                #region Step 0 Check Ready for pressure & vacuum system
                case (int)ProcedureSteps.CheckReadySystem:
                    // Dropping the collection makes the next signal packet build a new one, so a
                    // rerun starts its graph and its window indices from zero.
                    _SigColRiseAndFall = null;
                    _LowerBoundIndex = 0;
                    _StableSystem = false;
                    // A false result from DeactivateValves aborts with TESTSTATUS.NotSet rather
                    // than Failed.
                    if (!DeactivateValves())
                    {
                        AbortTest(Resources.Strings.TimeoutDeactivateValves, TESTSTATUS.NotSet);
                    }
                    // The reply to the system pressure activation decides whether the monitor is
                    // started; if it did not succeed, its message becomes the abort text.
                    CommandReply responseFlushPressure = ActivateSystemPressure(_ActivateSystemPressureTimeLimit);
                    if (responseFlushPressure.IsSucceeded)
                    {
                        SetTestInformation(Resources.Strings.SystemPressAndVacReady);
                        // Opens the channel, stops the monitor, selects signal 14, sets its time
                        // to 1 and starts the monitor again; this is what makes
                        // IRPRiseAndFall_OnSignalData receive signal 14.
                        Instrument.OpenChannel(CEModule, "RDSIGMON");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                        Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 14");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 1");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
                    }
                    else
                    {
                        AbortTest(responseFlushPressure.Message, TESTSTATUS.NotSet);
                    }
                    // Step 0 moves on at once, because the signal handler does nothing in this
                    // step.
                    Procedure.PerformNextStep();
                    break;
                #endregion
                #region Step 1 build up injection vacuum
                case (int)ProcedureSteps.CreateInjectionVacuum:
                    // All valves are reset before valve 9 is switched on; valve 9 then stays on
                    // until the release step switches it off.
                    if (!DeactivateValves())
                    {
                        AbortTest(Resources.Strings.TimeoutDeactivateValves, TESTSTATUS.NotSet);
                    }
                    Instrument.SendCommand(CEModule, "Valve:Switch 9,1");
                    // The collection can still be null or without data here, because it is created
                    // only by the first signal packet and filled from the next.
                    if (_SigColRiseAndFall?.SIGNALS?[0].GetSignalDataY() == null)
                    {
                        _LowerBoundIndex = 0;
                    }
                    else
                    {
                        // The window starts at the last point stored so far, so elapsedTime counts
                        // only the stability wait of this step.
                        _LowerBoundIndex = _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().Length - 1;
                    }
                    break;
                #endregion
                #region Step 2 Create Pressure
                case (int)ProcedureSteps.CreateInjectionPressure:
                    // When this step is reached through PerformNextStep in the signal handler, the
                    // collection already exists; the window restarts at the point where valve 7
                    // was switched off.
                    _LowerBoundIndex = _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().Length - 1;
                    break;
                #endregion
                #region Step 3 Tightness test
                case (int)ProcedureSteps.TightnessTest:
                    // The window restarts where valve 6 was switched off, so the stability wait of
                    // the tightness test is timed from here.
                    _LowerBoundIndex = _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().Length - 1;
                    break;
                #endregion
                #region Step 4 Release Pressure
                case (int)ProcedureSteps.ReleasePressure:
                    // Skipped in module tests; otherwise sends rinl and waits with a limit of
                    // 40000 for the listed event, aborting with NotSet if the wait times out.
                    if (!IsModuleTest)
                    {
                        if (CheckForTimeout(SendWaitEvent(CEModule, "rinl", 40000, new[] { "15550" })))
                        {
                            AbortTest(Resources.Strings.TimeoutRemoveVialFromInletLifter, TESTSTATUS.NotSet);
                        }
                    }
                    // Set after the optional wait, so the window starts at the point stored when
                    // the wait ends.
                    _LowerBoundIndex = _SigColRiseAndFall.SIGNALS[0].GetSignalDataY().Length - 1;
                    break;
                #endregion
            }
        }
    }
}
