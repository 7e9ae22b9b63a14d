/*
 * Runs a seven-step pressure test on an instrument module: it vents the system, builds pressure,
 * checks tightness up to one valve and measures a pressure drop through it, then builds pressure
 * again, checks tightness of the whole system and measures a second drop. Procedure_NextStep sends
 * each new step's commands and valve switches and, for most steps, sets the start index of the
 * measurement window. IRPPressureSystem_OnEvent opens the window for steps that wait for an
 * instrument event. IRPPressureSystem_OnSignalData appends each pressure packet to one result
 * signal and, while _EvaluateSignal is set, judges the samples from _LowerBoundIndex onward
 * against the limits, then advances the procedure, finishes it as passed or aborts it.
 * TestAutomation_Finished stops signal monitoring and releases the valves.
 */
namespace G7101A
{
    using System;
    using Agilent.LabDeviceToolkit;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.Xml;
    using System.Drawing;
    using G7101A.Resources;
    using math = Agilent.LabDeviceToolkit.Analysis.Math;

    /// <summary>
    /// The fields carry measurement state from one packet to the next, so each step's checks in the
    /// signal handler rely on Procedure_NextStep having reset that state first.
    /// </summary>
    public class IRPPressureSystem : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// The members are compared with Procedure.CurrentStepIndex, so their order from 0 to 6
        /// must match the order of the procedure's steps; inserting or reordering a member shifts
        /// every later index.
        /// </summary>
        enum ProcedureSteps { VerifyPressurelessSystem = 0, CreatePressure_1, TightnessTestUpToFlushValve, FlushValveDropPressure, CreatePressure_2, TightnessTestSystem, AmbientValveDropPressure }

        /// <summary>
        /// Result graph whose first signal holds every stored pressure sample. It is set to null at
        /// the first step, so the next matching packet builds a new collection, and every step
        /// reads it through SIGNALS[0].
        /// </summary>
        private SIGNALCOLLECTION _SigColPressureSystem;
        /// <summary>
        /// Gate for the limit checks in the signal handler. It is set when a step's window starts
        /// and cleared when that step reaches a verdict, so later packets of the same step are
        /// stored but not judged again.
        /// </summary>
        private bool _EvaluateSignal;
        /// <summary>
        /// False while a tightness step is still waiting for steady pressure. Procedure_NextStep
        /// clears it on every step change, and once it is true the signal handler switches to
        /// measuring the leak.
        /// </summary>
        private bool _StableSystem;
        /// <summary>
        /// Index into the stored pressure samples where the current evaluation window starts;
        /// elapsed time, maximum and minimum are all taken from here to the newest sample.
        /// </summary>
        private int _LowerBoundIndex;
        /// <summary>
        /// Set once the first step's pressure build-up has reported its completion event; until
        /// then the first step ignores both events and samples.
        /// </summary>
        private bool _IsSystemPressurePrepared;

        /// <summary>
        /// Constructor for IRPPressureSystem.
        /// </summary>
        public IRPPressureSystem()
        {            
            this.IsTest = true;

            this.TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);

            // Both instrument handlers return at once when the automation is not running, so
            // packets and events that arrive outside a run are dropped.
            this.OnSignalData += new EventHandler<ComponentDataEventArgs>(IRPPressureSystem_OnSignalData);
            this.OnEvent += new EventHandler<ComponentDataEventArgs>(IRPPressureSystem_OnEvent);

            // The step handler is not attached here but in Automation_Initializing, which hooks it
            // to Procedure.
            this.Automation.Initializing += new EventHandler(this.Automation_Initializing);


        }


        private void Automation_Initializing(object sender, EventArgs e)
        {
            // From here on, every step change of the procedure calls Procedure_NextStep, which
            // sends that step's commands and opens its evaluation window.
            this.Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(this.Procedure_NextStep);

        }

        /// <summary>
        /// The override is empty; the test is driven entirely by Procedure_NextStep and the two
        /// instrument handlers.
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Method handles the finished event of the instument automation.
        /// It will be called before the procedure is finished.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Monitoring is switched off first, then its signal configuration is removed and the
            // channel closed, reversing the order used to set it up in the first step.
            this.Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            this.Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            this.Instrument.CloseChannel(CEModule, "RDSIGMON");

            // Releases the valves that the steps switched on; its return value is not checked
            // here, unlike in Procedure_NextStep.
            this.DeactivateValves();

            //only execute command if inletlifter test is to be carried out
            if (Values["EnableInletLiftTightnessTest"].VALUEVAL.ToUpper() == "YES")
            {
                // This is the same command sent after a passed system tightness test, so an
                // enabled inlet lifter also gets it when the run ends before that point.
                this.Instrument.SendCommand(CEModule, "rinl");
            }

            // Progress is recalculated with true here, while Procedure_NextStep passes false at
            // each step change.
            this.CalculateAndSetTestProgress(true);

        }

        /// <summary>
        /// Only sets state for steps that start on an instrument event; it never judges samples.
        /// </summary>
        void IRPPressureSystem_OnEvent(object sender, ComponentDataEventArgs e)
        {

            //If the test is already finished -> exit methode
            if (!this.TestAutomation.IsRunning) return;

            // Only the event type and code number are read. An event counts when its type equals
            // "ES" in any letter case and its code matches the one the current step waits for.
            LCEventData lcED = e.Data as LCEventData;
            // Steps without a code here start their window directly in Procedure_NextStep, so
            // their cases do nothing.
            switch (this.Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.VerifyPressurelessSystem:

                    // The first step reacts only after its build-up command has completed, and its
                    // window then opens at event code 15065.
                    if (this._IsSystemPressurePrepared && lcED.EventType.ToUpper()=="ES")
                    {
                        if (lcED.CodeNumber == 15065)
                        {
                            //Zeitanfang
                            this._LowerBoundIndex = this._SigColPressureSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                            // Setting the start index to the last stored sample means elapsed time
                            // counts from the samples that follow. For example, with 200 samples
                            // stored, the window starts at index 199.
                            this._EvaluateSignal = true;
                        }
                    }

                    break;

                case (int)ProcedureSteps.CreatePressure_1:

                    if (lcED.EventType.ToUpper() == "ES")
                    {
                        // Both pressure build-up steps wait for event code 15051 before judging
                        // samples, so the time to reach operating pressure is measured from that
                        // event.
                        if (lcED.CodeNumber == 15051)
                        {
                            //Zeitanfang
                            this._LowerBoundIndex = this._SigColPressureSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                            this._EvaluateSignal = true;
                        }
                    }

                    break;

                case (int)ProcedureSteps.TightnessTestUpToFlushValve:

                    break;

                case (int)ProcedureSteps.FlushValveDropPressure:

                    break;

                case (int)ProcedureSteps.CreatePressure_2:


                    // Same start rule as the first build-up step.
                    if (lcED.EventType.ToUpper() == "ES")
                    {
                        if (lcED.CodeNumber == 15051)
                        {
                            //Zeitanfang
                            this._LowerBoundIndex = this._SigColPressureSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                            this._EvaluateSignal = true;
                        }
                    }

                    break;

                case (int)ProcedureSteps.TightnessTestSystem:

                    break;

                case (int)ProcedureSteps.AmbientValveDropPressure:

                    break;
            }

        }
        /// <summary>
        /// This method handles the OnSignalData event form the instrument communication.
        /// It will be called if the instrument sends data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void IRPPressureSystem_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            // The payload is read as LCSignalData. Only packets with signal ID 11, the channel
            // configured for monitoring in the first step, are processed.
            LCSignalData signalData = e.Data as LCSignalData;

            if (!this.TestAutomation.IsRunning || !(signalData.SignalID== 11/*RDSIGMON Module*/))
                return;

            // Work on the collection and the state fields runs under the base-class lock
            // _LockFinishTest, which serializes it with any other code that takes the same lock.
            lock (_LockFinishTest)
            {
                #region Create SignalCollection

                // The collection is built from the first accepted packet after a reset. That
                // packet only sets up the graph, with a y-axis from -100 to 1000 and one blue
                // signal; the return below means its samples are not stored.
                if (this._SigColPressureSystem == null)
                {
                    this._SigColPressureSystem = this.TestResult.SIGNALCOLLECTIONS.Add(Strings.SystemPressure);
                    this._SigColPressureSystem.X_LABEL = Strings.TimeInSeconds;
                    this._SigColPressureSystem.Y_LABEL = Strings.PressureInMbar;

                    this._SigColPressureSystem.SET_GRAPH_YAXIS_SCALE(-100, 1000);
                    this._SigColPressureSystem.AddSignal(Strings.ActualSystemPressure, Color.Blue);

                    if (!this._SigColPressureSystem.SIGNALS[0].X_STEPSpecified)
                    {
                        // The x step is the packet's sample interval in milliseconds converted to
                        // seconds. For example, an interval of 100 gives 0.1 s per sample, the
                        // factor behind every elapsed time below.
                        this._SigColPressureSystem.SIGNALS[0].SET_XSTEP(0, (signalData.Interval) / 1000.0);
                    }

                    return;
                }

                #endregion

                // A scale above 1 is replaced by its reciprocal, so 1000 becomes 0.001; a scale of
                // 1 or below is left as it is before ScaledDataPoints is read.
                if (signalData.Scale > 1)
                {
                    signalData.Scale = 1 / signalData.Scale;
                }

                // Samples are appended in arrival order, so an index into the stored data stands
                // for a point in time at X_STEP seconds per sample.
                this._SigColPressureSystem.SIGNALS[0].AddDataPointsY(signalData.ScaledDataPoints);

                // These locals are reused differently per branch: Steigung holds either a time
                // allowance or a rate, and deltaSignalTime holds either the window time or the
                // time between two threshold positions.
                double[] yValues;
                int indexLowBound;
                int indexHighBound;
                double deltaSignalTime;
                double deltaSignal;
                double Steigung;


                yValues = this._SigColPressureSystem.SIGNALS[0].GetSignalDataY();

                // Judging needs the flag and at least two samples in the window. For example, with
                // the window starting at 199, nothing is judged until 201 samples are stored.
                if (this._EvaluateSignal && this._LowerBoundIndex < yValues.Length - 1)
                {
                    // Elapsed window time counts the samples from the start index to the end. For
                    // example, X_STEP 0.1 s, start 199 and 230 samples give 0.1 * 31 = 3.1 s.
                    deltaSignalTime = this._SigColPressureSystem.SIGNALS[0].X_STEP * (yValues.Length - this._LowerBoundIndex);

                    // Maximum and minimum are taken over the window only, so pressure recorded
                    // before the current window does not affect the verdict.
                    double actualPressure = math.MaxArray(yValues, this._LowerBoundIndex, yValues.Length - 1);//Actual Pressure Value
                    double minPressure = math.MinArray(yValues, this._LowerBoundIndex, yValues.Length - 1);

                    switch (this.Procedure.CurrentStepIndex)
                    {
                        // The first step scans only the samples of the newest packet, in order. A
                        // sample in the AllowedPressureToStart range passes the step. Otherwise,
                        // once the elapsed time has reached TimeForPressurelessSystem, the first
                        // sample outside the range fails the test.
                        case (int)ProcedureSteps.VerifyPressurelessSystem:

                            if (this._IsSystemPressurePrepared)
                            {

                                foreach (double DataPoint in signalData.ScaledDataPoints)
                                {

                                    // A CompareTo result of 0 is treated as within the range, here
                                    // and in the other limit checks below.
                                    if (Limits.GetLimitRange("AllowedPressureToStart").CompareTo(DataPoint)==0)
                                    {
                                        //Absenken des Druckes auf 0 mbar innerhalb von t Sek.
                                        this._EvaluateSignal = false;

                                        this.SetTestInformation(Strings.SysPressReachedValueWithinTime);
                                        this.AddNamedValue(Strings.SysPressValueAfterPressRelease, ConvertDoubleToString(DataPoint), Strings.Mbar, true);
                                        this.AddNamedValue(Strings.NeededTime, ConvertDoubleToString(deltaSignalTime), Strings.Seconds, true);

                                        // Returning right after the step change ends the loop, so
                                        // the packet's remaining samples are not checked against
                                        // the first step's rules.
                                        this.Procedure.PerformNextStep();
                                        return;
                                    }else if (deltaSignalTime >= ConvertStringToDouble(Values["TimeForPressurelessSystem"].VALUEVAL))
                                    {
                                        //The signal maginitud has to be within a range so the step is aborted with timeout
                                        this._EvaluateSignal = false;


                                        // The failed values are the sample that met the timeout
                                        // and the elapsed window time.
                                        this.AddNamedValue(Strings.SysPressValueAfterPressRelease, ConvertDoubleToString(DataPoint), Strings.Mbar, false);
                                        this.AddNamedValue(Strings.NeededTime, ConvertDoubleToString(deltaSignalTime), Strings.Seconds, false);
                                        this.SetTroubleShootingInfo("tube 1 plugged",
                                                                    "air valve block internally plugged",
                                                                    "flush bypass valve plugged or defective",
                                                                    "ambient valve plugged or defective");


                                        AbortTest(Strings.TimeoutSysPressRelease, TESTSTATUS.Failed);
                                        

                                        return;

                                    }


                                }

                            }

                            break;

                        // The build-up step has three outcomes per packet. Pressure above the
                        // operating range fails at once. Within the time limit, the step passes
                        // once the pressure is in range and the state query with index 1 returns
                        // 0. Past the time limit, the step fails.
                        case (int)ProcedureSteps.CreatePressure_1:

                            // A positive result, reported as pressure higher than the limit, ends
                            // the test even before the time limit is reached.
                            if (Limits.GetLimitRange("OperatingSystemPressure").CompareTo(actualPressure) > 0)
                            {
                                AddNamedValue(Strings.MaximumMeasuredSystemPressure, ConvertDoubleToString(actualPressure), Strings.Mbar, false);

                                SetTroubleShootingInfo("pressure reg valve leaky or defective", "tube 1 plugged", "tube between pressure reg valve and electrolyte bottle plugged");

                                AbortTest(Strings.ActSysPressHigherThanLimit, TESTSTATUS.Failed);

                                return;
                            }
                            else if (Limits.GetLimitRange("MaxTimeReachOperatingSystemPressure").CompareTo(deltaSignalTime) <= 0)
                            {
                                // Both conditions must hold in the same packet. If either one
                                // fails while the time limit is not yet exceeded, nothing is
                                // recorded and the next packet is judged again.
                                if (Limits.GetLimitRange("OperatingSystemPressure").CompareTo(actualPressure) == 0 &&
                                    base.Instrument.SendCommand(CEModule, "VALVE:GETACTUALSTATE? 1").GetDoubleParam(1) == 0)
                                {
                                    this._EvaluateSignal = false;

                                    // The passing time is recorded under the key
                                    // TimeToCreateSysPressure, together with the time limit range.
                                    AddNamedValue(Strings.TimeReachSysOperatingPress, ConvertDoubleToString(deltaSignalTime), Strings.Seconds, true, "TimeToCreateSysPressure", this.Limits.GetLimitRange("MaxTimeReachOperatingSystemPressure"));

                                    AddNamedValue(Strings.MaximumMeasuredSystemPressure, ConvertDoubleToString(actualPressure), Strings.Mbar, true);

                                    SetTestInformation(Strings.CreateSystemPressurePassed);

                                    Procedure.PerformNextStep();

                                    return;
                                }
                            }
                            else
                            {
                                // This branch means the elapsed time lies outside the
                                // MaxTimeReachOperatingSystemPressure range, so both the time and
                                // the highest pressure are recorded as failed.
                                this.AddNamedValue(Strings.TimeReachSysOperatingPress, ConvertDoubleToString(deltaSignalTime), Strings.Seconds, false, "TimeToCreateSysPressure", this.Limits.GetLimitRange("MaxTimeReachOperatingSystemPressure"));

                                AddNamedValue(Strings.MaximumMeasuredSystemPressure, ConvertDoubleToString(actualPressure), Strings.Mbar, false);

                                this.SetTroubleShootingInfo("air pump defective"
                                    , "tube C plugged"
                                    , "pressure reg valve defective or not responding"
                                    , "tube between pressure reg valve and electrolyte bottle leaky"
                                    , "elektrolyte bottle open or leaky"
                                    , "tube 5 leaky"
                                    , "fill valve leaky"
                                    , "tube 1 leaky"
                                    , "sensor EMS#1 defective"
                                    , "air valve block leaky"
                                    , "flush bypass valve leaky");
                                AbortTest(Strings.SysPressNotCreatedWithinTime, TESTSTATUS.Failed);

                                return;
                            }

                            break;

                        // Tightness runs in two phases that share the window: first wait for
                        // steady pressure, then restart the window and watch how far the pressure
                        // falls.
                        case (int)ProcedureSteps.TightnessTestUpToFlushValve:


                            //Wait for stable signal
                            if (!this._StableSystem)
                            {
                                // A nonzero result means the elapsed wait lies outside the allowed
                                // range. No return follows the abort, so the stability check below
                                // still runs for this packet.
                                if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(deltaSignalTime) != 0)
                                {
                                    this.AddNamedValue(Strings.ElapsedTimeWaitForStableSysPress, ConvertDoubleToString(deltaSignalTime), Strings.Seconds, false);
                                    this._EvaluateSignal = false;

                                    SetTroubleShootingInfo("tube between pressure reg valve and electrolyte bottle leaky"
                                        , "elektrolyte bottle open or leaky"
                                        , "tube 5 leaky"
                                        , "fill valve leaky"
                                        , "tube 1 leaky"
                                        , "sensor EMS#1 defective"
                                        , "air valve block leaky"
                                        , "flush bypass valve leaky");
                                    AbortTest(Strings.TimeoutWaitingForStableSysPress, TESTSTATUS.Failed);
                                }

                                // Has the current signal achieved the stability criteria ? */
                                this._StableSystem = CheckStableValue(yValues, 1, 100);
                                // Once the pressure is stable, the window restarts at the newest
                                // sample, so the leak phase measures time and pressure loss from
                                // here only; the start pressure checked is the sample just before
                                // it.
                                if (this._StableSystem)
                                {
                                    // Setting the lower index to the current position in circular buffer */
                                    this._LowerBoundIndex = yValues.Length - 1;

                                    //Comprobation pressure >=  ActualSysPress->Switch off system
                                    if (Limits.GetLimitRange("OperatingSystemPressure").CompareTo(yValues[this._LowerBoundIndex - 1])!=0)
                                    {
                                        // A start pressure outside the operating range fails the
                                        // step before any leak is measured.
                                        this.AddNamedValue(Strings.SysPressStartTightnessTest, ConvertDoubleToString(yValues[this._LowerBoundIndex - 1]), Strings.Mbar, false);
                                        this.SetTroubleShootingInfo("pressure reg valve leaky", "tube between pressure reg valve and electrolyte bottle leaky"
                                                                    , "elektrolyte bottle open or leaky"
                                                                    , "tube 5 leaky"
                                                                    , "fill valve leaky"
                                                                    , "tube 1 leaky"
                                                                    , "sensor EMS#1 defective"
                                                                    , "air valve block leaky"
                                                                    , "flush bypass valve leaky");
                                        AbortTest(Strings.SysPressNotValidForTightnessTest, TESTSTATUS.Failed);
                                    }
                                    else
                                    {
                                        // The start pressure is recorded as passed, and the leak
                                        // phase begins with the next packet because _StableSystem
                                        // is now true.
                                        this.AddNamedValue(Strings.SysPressStartTightnessTest, ConvertDoubleToString(yValues[this._LowerBoundIndex - 1]), Strings.Mbar, true);
                                        this.SetTestInformation(Strings.SysPressValidForTightnessTest);
                                    }
                                }
                            }
                            else
                            {


                                //Start Tightness Test
                                deltaSignal = actualPressure - minPressure;

                                // The allowed leak rate in mbar per second becomes an allowed
                                // total drop by multiplying both limits by TimeForTightnessTest.
                                // For example, 0 to 0.5 mbar/s over 60 s allows a drop of 0 to 30
                                // mbar.
                                LIMITRANGE pressureLimit = new LIMITRANGE();
                                pressureLimit.UPPERLIMIT = this.Limits.GetLimitRange("AllowedPressureLeakRate").UPPERLIMIT * ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL);
                                pressureLimit.LOWERLIMIT = this.Limits.GetLimitRange("AllowedPressureLeakRate").LOWERLIMIT * ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL);



                                // The drop is checked on every packet, so a leak fails the step as
                                // soon as the drop leaves the range, while a pass is declared only
                                // once the full test time has elapsed.
                                if (pressureLimit.CompareTo(deltaSignal) != 0)
                                {
                                    this._EvaluateSignal = false;

                                    // The reported figure is the window drop divided by the
                                    // elapsed time, that is, the average rate. For example, 6 mbar
                                    // over 30 s gives 0.2 mbar/s, recorded under the key
                                    // LeakUpToFlushValve.
                                    AddNamedValue(Strings.PressureLeakRate, ConvertDoubleToString(deltaSignal / deltaSignalTime), Strings.MbarPerSecond, false, "LeakUpToFlushValve", this.Limits.GetLimitRange("AllowedPressureLeakRate"));

                                    SetTroubleShootingInfo("pressure reg valve leaky", "tube between pressure reg valve and electrolyte bottle leaky"
                                                        , "elektrolyte bottle open or leaky"
                                                        , "tube 5 leaky"
                                                        , "fill valve leaky"
                                                        , "tube 1 leaky"
                                                        , "sensor EMS#1 defective"
                                                        , "air valve block leaky"
                                                        , "flush bypass valve leaky");
                                    AbortTest(Strings.LeakIsHigherThanTheLimit, TESTSTATUS.Failed);
                                }
                                else
                                {

                                    //DroppressureTest completed after ... seconds   withinLimit -> PASS
                                    if (deltaSignalTime >= ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL))
                                    {
                                        // A pass records the average rate under the same key and
                                        // moves on to the pressure drop through the valve.
                                        AddNamedValue(Strings.PressureLeakRate, ConvertDoubleToString(deltaSignal / deltaSignalTime), Strings.MbarPerSecond, true, "LeakUpToFlushValve", this.Limits.GetLimitRange("AllowedPressureLeakRate"));
                                        SetTestInformation(Strings.LeakIsWithinTheLimit);
                                        this._EvaluateSignal = false;
                                        this.Procedure.PerformNextStep();
                                    }

                                }
                            }


                            break;

                        // A drop step keeps watching the window until its lowest pressure falls to
                        // PressureDropSwitchOffValue, then computes the drop rate between two
                        // threshold positions once.
                        case (int)ProcedureSteps.FlushValveDropPressure:




                            // Until the switch-off value is reached, Steigung serves as a time
                            // allowance in seconds: the pressure still to fall divided by the
                            // lowest allowed drop rate, plus 10. For example, from 800 to 50 mbar
                            // at 25 mbar/s gives 30 + 10 = 40 s.
                            Steigung = ((ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL) - actualPressure) / Limits.GetLimitRange("AllowedPressureDropRate").LOWERLIMIT);


                            // The absolute value makes the allowance positive when the quotient is
                            // negative, as it is for a switch-off value below the window maximum
                            // with a positive lower limit.
                            Steigung = Math.Abs(Steigung) + 10;


                            deltaSignal = actualPressure - minPressure;

                            // The positions are searched within the window only, from
                            // _LowerBoundIndex to the last sample.
                            if (minPressure <= ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL))
                            {
                                // indexHighBound is the window position returned for
                                // HighValueThreshold and indexLowBound the one for the switch-off
                                // value; both are offset by _LowerBoundIndex so they index the
                                // full array.
                                indexHighBound = GetThresholdIndex(ConvertStringToDouble(Values["HighValueThreshold"].VALUEVAL), SubArray(yValues, this._LowerBoundIndex, yValues.GetLength(0) - 1), true) + this._LowerBoundIndex;

                                indexLowBound = GetThresholdIndex(ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL), SubArray(yValues, this._LowerBoundIndex, yValues.GetLength(0) - 1), true) + this._LowerBoundIndex;

                                // The time is recomputed from the two positions. For example,
                                // positions 120 and 170 at 0.1 s per sample give 5.0 s.
                                deltaSignalTime = (indexLowBound - indexHighBound) * this._SigColPressureSystem.SIGNALS[0].X_STEP;


                                // The rate is the pressure difference between those two samples
                                // over that time. For example, 600 and 50 mbar over 5.0 s give 110
                                // mbar/s.
                                Steigung = Math.Abs((yValues[indexHighBound] - yValues[indexLowBound]) / deltaSignalTime);

                                // The verdict is made once, because the flag is cleared before the
                                // pass or fail branch.
                                this._EvaluateSignal = false;

                                if (Limits.GetLimitRange("AllowedPressureDropRate").CompareTo(Steigung) == 0)
                                {
                                    //OK
                                    AddNamedValue(Strings.PressureDropRate, ConvertDoubleToString(Steigung), Strings.MbarPerSecond, true, "PressureDropFlushValve", this.Limits.GetLimitRange("AllowedPressureDropRate"));



                                    this.SetTestInformation(Strings.SysPressReachedSwitchOffPressDropFlushOK);

                                    // On a pass, valve 8, switched on in Procedure_NextStep for
                                    // this step, is switched off again before the next step
                                    // starts.
                                    base.Instrument.SendCommand(CEModule, "VALVE:SWITCH 8,0");

                                    this.Procedure.PerformNextStep();

                                }
                                else
                                {
                                    //Fail
                                    AddNamedValue(Strings.PressureDropRate, ConvertDoubleToString(Steigung), Strings.MbarPerSecond, false, "PressureDropFlushValve", this.Limits.GetLimitRange("AllowedPressureDropRate"));
                                    SetTroubleShootingInfo("flush bypass valve defective or plugged", "Air valve block internally plugged", "ambient valve defective or plugged", "sensor EMS#1 defective");

                                    AbortTest(Strings.SysPressReachedSwitchOffPressDropFlushNotOK, TESTSTATUS.Failed);
                                }
                            }
                            else if (deltaSignalTime > Steigung)
                            {
                                //Fail
                                AddNamedValue(Strings.PressureDropRate, ConvertDoubleToString(deltaSignal / deltaSignalTime), Strings.MbarPerSecond, false, "PressureDropFlushValve", this.Limits.GetLimitRange("AllowedPressureDropRate"));
                                SetTroubleShootingInfo("flush bypass valve defective or plugged", "Air valve block internally plugged", "ambient valve defective or plugged", "sensor EMS#1 defective");

                                // This branch runs only when the switch-off value was not reached
                                // and the elapsed time exceeds the allowance in Steigung; the
                                // reported rate is then the window drop over the elapsed time.
                                AbortTest(Strings.SysPressNotReachedSwitchOffWithinTime, TESTSTATUS.Failed);
                            }



                            break;

                        // Same three-way check as the first build-up step, but here the passing
                        // time is recorded without a key or limit range.
                        case (int)ProcedureSteps.CreatePressure_2:


                            if (Limits.GetLimitRange("OperatingSystemPressure").CompareTo(actualPressure) > 0)
                            {
                                AddNamedValue(Strings.MaximumMeasuredSystemPressure, ConvertDoubleToString(actualPressure), Strings.Mbar, false);
                                SetTroubleShootingInfo("pressure reg valve leaky or defective" 
                                                        , "tube 1 plugged"
                                                        , "tube between pressure reg valve and electrolyte bottle plugged");

                                AbortTest(Strings.ActSysPressHigherThanLimit, TESTSTATUS.Failed);

                                return;
                            }
                            else if (Limits.GetLimitRange("MaxTimeReachOperatingSystemPressure").CompareTo(deltaSignalTime) <= 0)
                            {

                                // Again, the pressure range and the valve state query must both
                                // hold in the same packet; otherwise the step keeps waiting until
                                // the time limit is exceeded.
                                if (Limits.GetLimitRange("OperatingSystemPressure").CompareTo(actualPressure) == 0 && base.Instrument.SendCommand(CEModule, "VALVE:GETACTUALSTATE? 1").GetDoubleParam(1) == 0)
                                {
                                    this._EvaluateSignal = false;

                                    AddNamedValue(Strings.TimeReachSysOperatingPress, ConvertDoubleToString(deltaSignalTime), Strings.Seconds, true);
                                    AddNamedValue(Strings.MaximumMeasuredSystemPressure, ConvertDoubleToString(actualPressure), Strings.Mbar, true);

                                    SetTestInformation(Strings.CreateSystemPressurePassed);

                                    Procedure.PerformNextStep();

                                    return;
                                }

                            }
                            else
                            {

                                //Fail
                                AddNamedValue(Strings.TimeReachSysOperatingPress, ConvertDoubleToString(deltaSignalTime), Strings.Seconds, false);
                                AddNamedValue(Strings.MaximumMeasuredSystemPressure, ConvertDoubleToString(actualPressure), Strings.Mbar, false);


                                // The list of parts to inspect extends that of the first build-up
                                // step by four entries.
                                this.SetTroubleShootingInfo("air pump defective"
                                    , "tube C plugged"
                                    , "pressure reg valve defective or not responding"
                                    , "tube between pressure reg valve and electrolyte bottle leaky"
                                    , "electrolyte bottle open or leaky"
                                    , "tube 5 leaky"
                                    , "fill valve leaky"
                                    , "tube 1 leaky"
                                    , "sensor EMS#1 defective"
                                    , "air valve block leaky"
                                    , "flush bypass valve leaky"
                                    , "ambient valve leaky"
                                    , "tube 4 leaky"
                                    , "sensor EMS#4 leaky"
                                    , "junction valve leaky");


                                AbortTest(Strings.SysPressNotCreatedWithinTime, TESTSTATUS.Failed);

                                return;

                            }


                            break;

                        // System tightness repeats the two-phase scheme of the first tightness
                        // step, with its own parts list and the key LeakPressureSystem.
                        case (int)ProcedureSteps.TightnessTestSystem:


                            //Wait for stable signal
                            if (!this._StableSystem)
                            {
                                // As in the first tightness step, an out-of-range wait aborts
                                // without returning, so the stability check still runs afterwards.
                                if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(deltaSignalTime) != 0)
                                {
                                    this.AddNamedValue(Strings.ElapsedTimeWaitForStableSysPress, ConvertDoubleToString(deltaSignalTime), Strings.Seconds, false);
                                    this._EvaluateSignal = false;

                                    SetTroubleShootingInfo("pressure reg valve defective or not responding"
                                                            , "tube between pressure reg valve and electrolyte bottle leaky"
                                                            , "electrolyte bottle open or leaky"
                                                            , "tube 5 leaky"
                                                            , "fill valve leaky"
                                                            , "tube 1 leaky"
                                                            , "sensor EMS#1 defective"
                                                            , "air valve block leaky"
                                                            , "flush bypass valve leaky"
                                                            , "ambient valve leaky"
                                                            , "tube 4 leaky"
                                                            , "sensor EMS#4 leaky"
                                                             , "junction valve leaky");
                                    AbortTest(Strings.TimeoutWaitingForStableSysPress, TESTSTATUS.Failed);
                                }

                                // Has the current signal achieved the stability criteria ? */
                                this._StableSystem = CheckStableValue(yValues, 1, 100);
                                // Stability restarts the window at the newest sample and checks
                                // the sample before it against the operating range.
                                if (this._StableSystem)
                                {
                                    // Setting the lower index to the current position in circular buffer */
                                    this._LowerBoundIndex = yValues.Length - 1;

                                    //Comprobation pressure >=  ActualSysPress->Switch off system
                                    if (Limits.GetLimitRange("OperatingSystemPressure").CompareTo(yValues[this._LowerBoundIndex - 1]) != 0)
                                    {
                                        this.AddNamedValue(Strings.SysPressStartTightnessTest, ConvertDoubleToString(yValues[this._LowerBoundIndex - 1]), Strings.Mbar, false);

                                        SetTroubleShootingInfo("pressure reg valve defective or not responding"
                                                                , "tube between pressure reg valve and electrolyte bottle leaky"
                                                                , "electrolyte bottle open or leaky"
                                                                ,  "tube 5 leaky"
                                                                , "fill valve leaky"
                                                                , "tube 1 leaky"
                                                                , "sensor EMS#1 defective"
                                                                , "air valve block leaky"
                                                                , "flush bypass valve leaky"
                                                                , "ambient valve leaky"
                                                                , "tube 4 leaky"
                                                                , "sensor EMS#4 leaky"
                                                                , "junction valve leaky");
                                        AbortTest(Strings.SysPressNotValidForTightnessTest, TESTSTATUS.Failed);
                                        
                                    }
                                    else
                                    {
                                        this.AddNamedValue(Strings.SysPressStartTightnessTest, ConvertDoubleToString(yValues[this._LowerBoundIndex - 1]), Strings.Mbar, true);
                                        this.SetTestInformation(Strings.SysPressValidForTightnessTest);
                                    }
                                }

                            }
                            else
                            {

                                deltaSignal = actualPressure - minPressure;


                                // The allowed leak rate is converted into an allowed total drop
                                // over TimeForTightnessTest, as in the first tightness step.
                                LIMITRANGE pressureLimit = new LIMITRANGE();
                                pressureLimit.UPPERLIMIT = this.Limits.GetLimitRange("AllowedPressureLeakRate").UPPERLIMIT * ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL);
                                pressureLimit.LOWERLIMIT = this.Limits.GetLimitRange("AllowedPressureLeakRate").LOWERLIMIT * ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL);


                                // A drop outside the range fails immediately, while a pass waits
                                // for the full test time.
                                if (pressureLimit.CompareTo(deltaSignal) != 0)
                                {
                                    this._EvaluateSignal = false;

                                    AddNamedValue(Strings.PressureLeakRate, ConvertDoubleToString(deltaSignal / deltaSignalTime), Strings.MbarPerSecond, false, "LeakPressureSystem", this.Limits.GetLimitRange("AllowedPressureLeakRate"));

                                    SetTroubleShootingInfo("pressure reg valve defective or not responding"
                                                            , "tube between pressure reg valve and electrolyte bottle leaky"
                                                            , "electrolyte bottle open or leaky"
                                                            , "tube 5 leaky"
                                                            , "fill valve leaky"
                                                            , "tube 1 leaky"
                                                            , "sensor EMS#1 defective"
                                                            , "air valve block leaky"
                                                            , "flush bypass valve leaky"
                                                            , "ambient valve leaky"
                                                            , "tube 4 leaky"
                                                            , "sensor EMS#4 leaky"
                                                            , "junction valve leaky");
                                    AbortTest(Strings.LeakIsHigherThanTheLimit, TESTSTATUS.Failed);
                                }
                                else
                                {

                                    //DroppressureTest completed after ... seconds   withinLimit -> PASS
                                    if (deltaSignalTime >= ConvertStringToDouble(Values["TimeForTightnessTest"].VALUEVAL))
                                    {
                                        AddNamedValue(Strings.PressureLeakRate, ConvertDoubleToString(deltaSignal / deltaSignalTime), Strings.MbarPerSecond, true, "LeakPressureSystem", this.Limits.GetLimitRange("AllowedPressureLeakRate"));
                                        SetTestInformation(Strings.LeakIsWithinTheLimit);
                                        this._EvaluateSignal = false;

                                        //Open inlet lifter

                                        if (Values["EnableInletLiftTightnessTest"].VALUEVAL.ToUpper() == "YES")
                                        {

                                            //soft unloading of inlet lifter
                                            if(CheckForTimeout(SendWaitEvent(CEModule, "valve:switch 10,0"
                                                                                    , 5000
                                                                                    , "15068")))//Deaktivate Junction Valve
                                                AbortTest(Strings.TimeoutDeactivateJunctionValve, TESTSTATUS.AbortedbySystem);


                                            // Each command waits for its own completion code: up
                                            // to 5000 ms for the valve and 40000 ms for this one.
                                            // A timeout aborts with the system as cause, and no
                                            // return follows the abort here.
                                            if(CheckForTimeout(SendWaitEvent(CEModule, "rinl"
                                                                                    , 40000
                                                                                    , "15550")))//To remove vial from inlet lifter
                                                AbortTest(Strings.TimeoutRemoveVialFromInletLifter, TESTSTATUS.AbortedbySystem);
                                            
                                        }
                                                                     

                                    

                                        // Moves on to the last step, the second pressure drop.
                                        this.Procedure.PerformNextStep();
                                    }

                                }
                            }


                            break;

                        // The second drop is computed like the first; a pass here ends the whole
                        // test as passed instead of advancing.
                        case (int)ProcedureSteps.AmbientValveDropPressure:


                            Steigung = ((ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL) - actualPressure) / Limits.GetLimitRange("AllowedPressureDropRate").LOWERLIMIT);


                            Steigung = Math.Abs(Steigung) + 10;


                            deltaSignal = actualPressure - minPressure;

                            if (minPressure <= ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL))
                            {
                                indexHighBound = GetThresholdIndex(ConvertStringToDouble(Values["HighValueThreshold"].VALUEVAL), SubArray(yValues, this._LowerBoundIndex, yValues.GetLength(0) - 1), true) + this._LowerBoundIndex;

                                indexLowBound = GetThresholdIndex(ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL), SubArray(yValues, this._LowerBoundIndex, yValues.GetLength(0) - 1), true) + this._LowerBoundIndex;

                                deltaSignalTime = (indexLowBound - indexHighBound) * this._SigColPressureSystem.SIGNALS[0].X_STEP;


                                Steigung = Math.Abs((yValues[indexHighBound] - yValues[indexLowBound]) / deltaSignalTime);

                                this._EvaluateSignal = false;

                                if (Limits.GetLimitRange("AllowedPressureDropRate").CompareTo(Steigung) == 0)
                                {
                                    //OK
                                    AddNamedValue(Strings.PressureDropRate, ConvertDoubleToString(Steigung), Strings.MbarPerSecond, true, "PressureDropAmbientValve", this.Limits.GetLimitRange("AllowedPressureDropRate"));
                                    this.SetTestInformation(Strings.SysPressReachedSwitchOffPressDropAmbientOK);

                                    // This is the only place in the class where the test is
                                    // finished as passed; every other verdict either advances the
                                    // procedure or aborts.
                                    base.TestAutomation.Finish(TESTSTATUS.Passed);

                                }
                                else
                                {
                                    //Fail
                                    AddNamedValue(Strings.PressureDropRate, ConvertDoubleToString(Steigung), Strings.MbarPerSecond, false, "PressureDropAmbientValve", this.Limits.GetLimitRange("AllowedPressureDropRate"));
                                    SetTroubleShootingInfo("flush bypass valve defective or plugged", "Air valve block internally plugged", "ambient valve defective or plugged", "sensor EMS#1 defective");

                                    AbortTest(Strings.SysPressReachedSwitchOffPressDropAmbientNotOK, TESTSTATUS.Failed);
                                }
                            }
                            else if (deltaSignalTime > Steigung)
                            {
                                //Fail
                                AddNamedValue(Strings.PressureDropRate, ConvertDoubleToString(deltaSignal / deltaSignalTime), Strings.MbarPerSecond, false, "PressureDropAmbientValve", this.Limits.GetLimitRange("AllowedPressureDropRate"));
                                SetTroubleShootingInfo("flush bypass valve defective or plugged", "Air valve block internally plugged", "ambient valve defective or plugged", "sensor EMS#1 defective");

                                // Both failure branches of this step list the same parts as the
                                // first drop step.
                                AbortTest(Strings.SysPressNotReachedSwitchOffWithinTime, TESTSTATUS.Failed);
                            }




                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Method handles the next step event of the procedure.
        /// It will be called before the procedure starts a new test step.
        /// </summary>
        void Procedure_NextStep()
        {
            // Progress and stability are reset before any step-specific work, so a tightness step
            // always starts in its waiting phase.
            this.CalculateAndSetTestProgress(false);
            this._StableSystem = false;


            // Each case prepares the new step's hardware. For steps judged from signals without a
            // start event, it also sets the window start and enables evaluation.
            switch (this.Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.VerifyPressurelessSystem://Create System Pressureless
                    // Clearing the collection makes the signal handler build a fresh graph from
                    // the next packet; the build-up flag is not reset here.
                    this._SigColPressureSystem = null;
                    this._LowerBoundIndex = 0;
                    this._StableSystem = false;


                    // Build-up is stopped before monitoring is set up; the monitor is then
                    // configured for signal 11 and started.
                    this.Instrument.SendCommand(CEModule, "PRSC 0");
                    this.Instrument.OpenChannel(CEModule, "RDSIGMON");
                    this.Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                    this.Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 11");          //EMS #3
                    this.Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                    this.Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");

                    // Build-up is started, and the step waits for completion code 15020 for at
                    // most the upper time limit in milliseconds. The cast truncates the limit
                    // before multiplying, so an upper limit of 30.7 gives 30000 ms.
                    if (CheckForTimeout(SendWaitEvent(CEModule, "PRSC 1"
                                                            , (int)this.Limits.GetLimitRange("MaxTimeReachOperatingSystemPressure").UPPERLIMIT * 1000
                                                            , "15020")))
                        AbortTest(Strings.SysPressNotCreatedWithinTime, TESTSTATUS.AbortedbySystem);
                    else
                    {
                        // Only after completion may the first step react to event 15065; build-up
                        // is then stopped again.
                        this._IsSystemPressurePrepared = true;
                        this.Instrument.SendCommand(CEModule, "PRSC 0");
                    }
                            
                    break;


                case (int)ProcedureSteps.CreatePressure_1://Create Pressure

                    // Build-up is restarted from a stopped state. The window opens on event 15051
                    // in IRPPressureSystem_OnEvent rather than here.
                    this.Instrument.SendCommand(CEModule, "PRSC 0");
                    this.Instrument.SendCommand(CEModule, "PRSC 1");
                    
                    break;


                case (int)ProcedureSteps.TightnessTestUpToFlushValve://TightnessTest

                    // A failed valve release aborts the step, but the window start and evaluation
                    // below are still set.
                    this.Instrument.SendCommand(CEModule, "PRSC 2");

                    //All valves will be closed
                    if (!this.DeactivateValves())
                    {
                        AbortTest(Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
                    }

                    // The window starts at the newest sample, and since _StableSystem was just
                    // cleared, the first packets are spent waiting for stability.
                    this._LowerBoundIndex = this._SigColPressureSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                    this._EvaluateSignal = true;

                    break;

                case (int)ProcedureSteps.FlushValveDropPressure://PressureDrop 

                    //All valves will be closed
                    if (!this.DeactivateValves())
                    {
                        AbortTest(Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
                    }

                    // The drop is measured with valve 8 switched on; the pass branch in the signal
                    // handler switches it off again.
                    base.Instrument.SendCommand(CEModule, "valve:switch 8,1");


                    this._LowerBoundIndex = this._SigColPressureSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                    this._EvaluateSignal = true;

                    break;

                case (int)ProcedureSteps.CreatePressure_2:

                    // Unlike the first build-up step, no "PRSC 0" precedes the start command.
                    this.Instrument.SendCommand(CEModule, "PRSC 1");
                    
                    break;


                case (int)ProcedureSteps.TightnessTestSystem:

                    this.Instrument.SendCommand(CEModule, "PRSC 2");

                    //All valves will be closed
                    if (!this.DeactivateValves())
                    {
                        AbortTest(Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
                    }

                    //load the vial that seals the inlet lifter
                    if(Values["EnableInletLiftTightnessTest"].VALUEVAL.ToUpper()=="YES")
                    {
                        //Seal rinl
                        if (CheckForTimeout(SendWaitEvent(CEModule, "Vialhandler:Loadvial 1,3," + _UsedVialsList["VialN"].VialPos.ToString()
                                                                , 40000
                                                                , "15550")))
                            AbortTest(Strings.TimeoutSealingInletLifter, TESTSTATUS.AbortedbySystem);

                        //Activate Junction Valve
                        if (CheckForTimeout(SendWaitEvent(CEModule, "valve:switch 10,1"
                                                                , 5000
                                                                , "15069")))
                            AbortTest(Strings.TimeoutActivateJunctionValve, TESTSTATUS.AbortedbySystem);
                    }

                    // The vial position for the optional sealing above comes from the
                    // _UsedVialsList entry VialN. After that, valves 9 and 8 are switched on
                    // before the window starts.
                    base.Instrument.SendCommand(CEModule, "valve:switch 9,1");
                    base.Instrument.SendCommand(CEModule, "valve:switch 8,1");


                    // The window restarts and evaluation is enabled, as in the first tightness
                    // step.
                    this._LowerBoundIndex = this._SigColPressureSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                    this._EvaluateSignal = true;

                 
                    break;
                    

                case (int)ProcedureSteps.AmbientValveDropPressure:
                    
                    //All valves will be closed
                    if (!this.DeactivateValves())
                    {
                        AbortTest(Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
                    }

                    // After all valves are released, valve 8 is switched on and valve 9 explicitly
                    // off before the window starts; the ambient-valve case of the signal handler
                    // judges this drop.
                    base.Instrument.SendCommand(CEModule, "valve:switch 8,1");
                    base.Instrument.SendCommand(CEModule, "valve:switch 9,0");


                    this._LowerBoundIndex = this._SigColPressureSystem.SIGNALS[0].GetSignalDataY().Length - 1;
                    this._EvaluateSignal = true;



                    break;
            }
        }

        

    }
}
