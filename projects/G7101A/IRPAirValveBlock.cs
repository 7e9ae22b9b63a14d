/*
 * Runs a pressure test of a valve block as a sequence of procedure steps. When the procedure
 * advances, the step handler switches valves for the new step and empties the evaluation buffer,
 * and the first step also starts monitoring of pressure signal 11. Each incoming pressure batch is
 * plotted, added to that buffer and checked against a per-step timeout. Once the step has
 * collected enough seconds of data, the step is judged in one of two ways: a stability check on a
 * trailing window, or a rate computed from the pressure spread over the elapsed time. A pass
 * advances the procedure and a failure aborts the test. On finish, monitoring is stopped and the
 * valves are reset.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using System.Collections.Generic;
using System;
using System.Threading;

using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using G7101A.Resources;
using System.Drawing;

namespace G7101A
{
    class IRPAirValveBlock : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// The member order must match the procedure's step indices, because both handlers compare
        /// Procedure.CurrentStepIndex against these values cast to int; reordering or inserting a
        /// member changes which step gets which valve settings and which check.
        /// </summary>
        enum ProcedureSteps
        {
            PrepareSystem,
            ApplyPressure,
            CheckBlockTightness,
            VentSystem,
            ValveChamberTightness,
            CheckFallValve,
            VentSystem2,
            CheckRiseValve
        }

        /// <summary>
        /// Only subscribes handlers here; the Procedure step handler is attached later, in
        /// Automation_Initializing.
        /// </summary>
        public IRPAirValveBlock()
        {
            IsTest = true;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);

            OnSignalData += IRPAirValveBlock_OnSignalData;
            Automation.Initializing += Automation_Initializing;
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_Procedure_NextStep;
        }

        /// <summary>
        /// Left empty: all the work happens in the signal and step-change handlers.
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// _DataCounter counts raw points received since the current step began and drives the
        /// timeout; _EvalSignal holds the scaled values judged by the current step; both are reset
        /// at every step change.
        /// </summary>
        int _DataCounter = 0;
        SIGNAL _SigPressure = null;
        List<double> _EvalSignal;
        private void IRPAirValveBlock_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData lcd = e.Data as LCSignalData;
            double timeDiff = 0;
            // Ignores data while no test runs, batches from any signal other than 11 (the one
            // configured for monitoring), and empty batches.
            if (!TestAutomation.IsRunning || lcd.SignalID != 11 || lcd.DataPoints.Count == 0)
                return;

            // The chart signal is created lazily from the first batch after PrepareSystem resets
            // it to null, so the X step comes from the actual reply interval in seconds: an
            // Interval of 100 ms gives an X_STEP of 0.1 s.
            if (_SigPressure == null)
            {
                _SigPressure = TestResult.SIGNALS.Add("Pressure", Color.Orange);
                _SigPressure.X_LABEL = Strings.TimeInSeconds;
                _SigPressure.Y_LABEL = Strings.PressureInMbar;
                _SigPressure.SET_XSTEP(0, (double)lcd.Interval / 1000);
            }
            if (lcd.Scale > 1)
            {
                // For example, a Scale of 1000 becomes 0.001 before ScaledDataPoints is read; a
                // Scale of 1 or below is used unchanged.
                lcd.Scale = 1 / lcd.Scale; //This value is not correct, it is not the step between points but the actual magnitude of the values
            }

            _SigPressure.AddDataPointsY(lcd.ScaledDataPoints);
            _EvalSignal.AddRange(lcd.ScaledDataPoints);

            // Elapsed step time is this count times X_STEP, so 300 points at 0.1 s means 30 s. The
            // code treats a nonzero CompareTo result as outside the allowed wait, and aborts the
            // test.
            _DataCounter += lcd.DataPoints.Count;
            //Checks for a global timeout for the amout of time that the system is taking to settle
            if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(_DataCounter * _SigPressure.X_STEP) != 0)
            {
                AbortTest("Timeout waiting for stable pressure.", TESTSTATUS.AbortedbySystem);
                return;
            }

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.PrepareSystem:
                    // Waits until the buffer spans at least TimeForStablePressure seconds. If it
                    // isn't yet stable, the step keeps collecting until the timeout above aborts
                    // the test.
                    if (_EvalSignal.Count * _SigPressure.X_STEP >= ConvertStringToDouble(Values["TimeForStablePressure"].VALUEVAL)) //Checks if we have collected already the minimum amount of data at the fall valve closed position
                    {
                        // Keeps only the newest TimeForStablePressure / X_STEP samples, giving a
                        // sliding window. Example: 120 samples, 10 s and 0.1 s leave the latest
                        // 100 after removing 20.
                        _EvalSignal.RemoveRange(0, (int)(_EvalSignal.Count - ConvertStringToDouble(Values["TimeForStablePressure"].VALUEVAL) / _SigPressure.X_STEP));
                        // The allowed spread here is 2, the same as in both vent steps.
                        if (CheckPressureValuesAreInRange(Limits.GetLimitRange("AllowedPressureToStart").UPPERLIMIT, Limits.GetLimitRange("AllowedPressureToStart").LOWERLIMIT, 2))
                        {
                            Procedure.PerformNextStep();
                        }
                    }
                    break;
                // Same sliding-window stability check, but against the expected pressure limits
                // and with a spread of up to 5 allowed.
                case (int)ProcedureSteps.ApplyPressure:
                    if (_EvalSignal.Count * _SigPressure.X_STEP >= ConvertStringToDouble(Values["TimeForStablePressure"].VALUEVAL)) //Checks if we have collected already the minimum amount of data at the fall valve closed position
                    {
                        _EvalSignal.RemoveRange(0, (int)(_EvalSignal.Count - ConvertStringToDouble(Values["TimeForStablePressure"].VALUEVAL) / _SigPressure.X_STEP));
                        if (CheckPressureValuesAreInRange(Limits.GetLimitRange("ExpectedPressureValue").UPPERLIMIT, Limits.GetLimitRange("ExpectedPressureValue").LOWERLIMIT, 5))
                        {
                            Procedure.PerformNextStep();
                        }
                    }
                    break;
                // The buffer is not trimmed here, so the rate covers all data since the step
                // began.
                case (int)ProcedureSteps.CheckBlockTightness:
                    if (_EvalSignal.Count * _SigPressure.X_STEP >= ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL)) //Checks if we have collected already the minimum amount of data at the fall valve closed position
                    {
                        // Rate = spread / elapsed seconds. Example: a 2 mbar spread over 200
                        // samples at 0.1 s (20 s) gives 0.1 mbar/s. A CompareTo of 0 counts as
                        // within the limit.
                        timeDiff = CalculatePressureRange();
                        if (Limits.GetLimitRange("AllowedLeakRate").CompareTo(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)) == 0)
                        {
                            // The rate is recorded as a named value in both branches, flagged as
                            // passed or failed, before the procedure continues or aborts.
                            AddNamedValue("Block tightness leak rate", ConvertDoubleToString(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)), "mbar/s", true);
                            Procedure.PerformNextStep();
                        }
                        else
                        {
                            AddNamedValue("Block tightness leak rate", ConvertDoubleToString(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)), "mbar/s", false);
                            AbortTest(Strings.LeakIsHigherThanTheLimit, TESTSTATUS.AbortedbySystem);
                        }
                    }
                    break;
                case (int)ProcedureSteps.VentSystem:
                    if (_EvalSignal.Count * _SigPressure.X_STEP >= ConvertStringToDouble(Values["TimeForStablePressure"].VALUEVAL)) //Checks if we have collected already the minimum amount of data at the fall valve closed position
                    {
                        _EvalSignal.RemoveRange(0, (int)(_EvalSignal.Count - ConvertStringToDouble(Values["TimeForStablePressure"].VALUEVAL) / _SigPressure.X_STEP));
                        if (CheckPressureValuesAreInRange(Limits.GetLimitRange("AllowedPressureToStart").UPPERLIMIT, Limits.GetLimitRange("AllowedPressureToStart").LOWERLIMIT, 2))
                        {
                            Procedure.PerformNextStep();
                        }
                    }
                    break;
                // Same rate evaluation as CheckBlockTightness, against the valve-to-chamber leak
                // limit.
                case (int)ProcedureSteps.ValveChamberTightness:
                    if (_EvalSignal.Count * _SigPressure.X_STEP >= ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL)) //Checks if we have collected already the minimum amount of data at the fall valve closed position
                    {
                        timeDiff = CalculatePressureRange();
                        if (Limits.GetLimitRange("ValveToChamberLeakRate").CompareTo(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)) == 0)
                        {
                            AddNamedValue("Valve to chamber leak rate", ConvertDoubleToString(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)), "mbar/s", true);
                            Procedure.PerformNextStep();
                        }
                        else
                        {
                            AddNamedValue("Valve to chamber leak rate", ConvertDoubleToString(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)), "mbar/s", false);
                            AbortTest(Strings.LeakIsHigherThanTheLimit, TESTSTATUS.AbortedbySystem);
                        }
                    }
                    break;
                // Collects for TimeForPressureRamp seconds; the spread-based rate is checked
                // against the fall-valve ramp limit, and a failure reports the leak message.
                case (int)ProcedureSteps.CheckFallValve:
                    if (_EvalSignal.Count * _SigPressure.X_STEP >= ConvertStringToDouble(Values["TimeForPressureRamp"].VALUEVAL)) //Checks if we have collected already the minimum amount of data at the fall valve closed position 
                    {
                        timeDiff = CalculatePressureRange();
                        if (Limits.GetLimitRange("ExpectedFallValvePressureRampRate").CompareTo(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)) == 0)
                        {
                            AddNamedValue("Fall valve pressure ramp", ConvertDoubleToString(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)), "mbar/s", true);
                            Procedure.PerformNextStep();
                        }
                        else
                        {
                            AddNamedValue("Fall valve pressure ramp", ConvertDoubleToString(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)), "mbar/s", false);
                            AbortTest(Strings.LeakIsHigherThanTheLimit, TESTSTATUS.AbortedbySystem);
                        }
                    }
                    break;
                // Repeats the VentSystem check before the rise-valve step.
                case (int)ProcedureSteps.VentSystem2:
                    if (_EvalSignal.Count * _SigPressure.X_STEP >= ConvertStringToDouble(Values["TimeForStablePressure"].VALUEVAL)) //Checks if we have collected already the minimum amount of data at the fall valve closed position
                    {
                        _EvalSignal.RemoveRange(0, (int)(_EvalSignal.Count - ConvertStringToDouble(Values["TimeForStablePressure"].VALUEVAL) / _SigPressure.X_STEP));
                        if (CheckPressureValuesAreInRange(Limits.GetLimitRange("AllowedPressureToStart").UPPERLIMIT, Limits.GetLimitRange("AllowedPressureToStart").LOWERLIMIT, 2))
                        {
                            Procedure.PerformNextStep();
                        }
                    }
                    break;
                // Mirrors CheckFallValve, using the rise-valve ramp limit.
                case (int)ProcedureSteps.CheckRiseValve:
                    if (_EvalSignal.Count * _SigPressure.X_STEP >= ConvertStringToDouble(Values["TimeForPressureRamp"].VALUEVAL))
                    {
                        timeDiff = CalculatePressureRange();
                        if (Limits.GetLimitRange("ExpectedRiseValvePressureRampRate").CompareTo(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)) == 0)
                        {
                            AddNamedValue("Rise valve pressure ramp", ConvertDoubleToString(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)), "mbar/s", true);
                            Procedure.PerformNextStep();
                        }
                        else
                        {
                            AddNamedValue("Rise valve pressure ramp", ConvertDoubleToString(timeDiff / (_EvalSignal.Count * _SigPressure.X_STEP)), "mbar/s", false);
                            AbortTest(Strings.LeakIsHigherThanTheLimit, TESTSTATUS.AbortedbySystem);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Passes only if every buffered sample lies within [min, max] and the spread between
        /// highest and lowest is at most maxMinDeviation. Example: samples 10.5 to 11.8 with max
        /// 12, min 10 and deviation 2 pass; a 10.1 to 12.4 spread fails on both counts.
        /// </summary>
        private bool CheckPressureValuesAreInRange(double max, double min, double maxMinDeviation)
        {
            double[] signalArray = _EvalSignal.ToArray();
            double maxPressureSignal = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(signalArray);
            double minPressureSignal = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(signalArray);

            if ((maxPressureSignal <= max) && (minPressureSignal >= min) && (System.Math.Abs(maxPressureSignal - minPressureSignal) <= maxMinDeviation))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same bounds check on a given array, with no spread limit.
        /// </summary>
        private bool CheckPressureValuesAreInRange(double max, double min, double[] values)
        {
            double maxPressureSignal = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(values);
            double minPressureSignal = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(values);

            if ((maxPressureSignal <= max) && (minPressureSignal >= min))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Max minus min ignores the order of the samples, so both a rising and a falling ramp give
        /// a positive value.
        /// </summary>
        private double CalculatePressureRange()
        {
            double[] signalArray = _EvalSignal.ToArray();
            double maxPressureSignal = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(signalArray);
            double minPressureSignal = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(signalArray);
            
            return (maxPressureSignal - minPressureSignal);
        }

        /// <summary>
        /// Stops pressure monitoring and closes its channel before the valves are deactivated and
        /// switched.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");

            DeactivateValves();
            SwitchValves(new string[] { "1,0" });

            CalculateAndSetTestProgress(true); //Always start a new test here, even if it will not be repeated actually. The test result will be copied from the first test only, so we need to start a new one here to start filling the signals.
        }
   
        /// <summary>
        /// Sets up the step that Procedure.CurrentStepIndex now points at; valve changes run here,
        /// before any data for that step is judged.
        /// </summary>
        private void Procedure_Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false); //We do not want to start a new test every time a procedure step is finished, last procedure step is the one that will end the test and, therefor, a new test should be started then.

            switch (Procedure.CurrentStepIndex)
            {
                // Clearing _SigPressure makes the signal handler create a fresh chart signal for
                // the new test run.
                case (int)ProcedureSteps.PrepareSystem:
                    _EvalSignal = new List<double>();
                    _SigPressure = null;
                    DeactivateValves();
                    SwitchValves(new string[] { "1,0" });
                    Instrument.SendCommand(CEModule, "PRSC 0");
                    Instrument.OpenChannel(CEModule, "RDSIGMON");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 0"); //Stopping the signal if it was running before
                    Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 11"); //Setting the pressure to monitor
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10"); //Setting the time to reply the data on the pressure signal
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");//Starting the monitoring of the signal                
                    break;
                case (int)ProcedureSteps.ApplyPressure:
                    SwitchValves(new string[] { "1,1", "8,1", "9,1" });
                    break;
                case (int)ProcedureSteps.CheckBlockTightness:
                    SwitchValves(new string[] { "1,0" });
                    break;
                case (int)ProcedureSteps.VentSystem:
                    SwitchValves(new string[] { "8,0", "9,0" });
                    break;
                case (int)ProcedureSteps.ValveChamberTightness:
                    SwitchValves(new string[] { "1,1", "9,1" });
                    break;
                case (int)ProcedureSteps.CheckFallValve:
                    SwitchValves(new string[] { "1,1", "9,1", "7,1" });
                    break;
                case (int)ProcedureSteps.VentSystem2:
                    SwitchValves(new string[] { "1,0", "7,0", "9,0" });
                    break;
                case (int)ProcedureSteps.CheckRiseValve:
                    SwitchValves(new string[] { "1,1", "9,1", "6,1" });
                    break;
            }
            // Runs after the valve switching, so each step's evaluation buffer and timeout count
            // start from zero.
            _EvalSignal.Clear();
            _DataCounter = 0;
        }

        /// <summary>
        /// Sends one switch command per entry, in array order, pausing 1000 ms after each, so a
        /// three-entry step blocks about 3 s.
        /// </summary>
        private void SwitchValves(string[] valveCommand)
        {
            foreach (string str in valveCommand)
            {
                Instrument.SendCommand(CEModule, "valve:switch " + str);
                Thread.Sleep(1000);
            }
        }

    }
}
