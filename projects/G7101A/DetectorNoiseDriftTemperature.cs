/*
 * Runs a three-step detector noise and drift test driven by the procedure's step changes and by
 * detector events. Initialize checks the test cassette, turns on the raw signal monitor, saves and
 * sets the peak width, and starts prerun sequence 2801. WaitStableConditions feeds raw signal
 * blocks into two ASTM calculators until all four noise and drift values stay within limits.
 * NoiseDriftTempCheck runs sequence 2802 for the configured time and judges the final values.
 * Calculator callbacks, event markers and the signal handler share state flags, and some are
 * guarded by locks. The Finished handler restores the detector's monitor settings and peak width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Xml;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace G7101A
{
    /// <summary>
    /// Automation class of standardized final test "Detector Noise and Drift"
    /// </summary>
    public class DetectorNoiseDriftTemperature : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// The handlers compare Procedure.CurrentStepIndex against these values, so they must match
        /// the procedure's step order.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize = 0,
            WaitStableConditions = 1,
            NoiseDriftTempCheck = 2
        }

        /// <summary>
        /// Procedure_NextStep is not subscribed here but in Automation_Initializing.
        /// </summary>
        public DetectorNoiseDriftTemperature()
        {
            IsTest = true;

            this.TestAutomation.Finished += TestAutomation_Finished;
            this.Automation.Initializing += Automation_Initializing;

            this.OnSignalData += DetectorNoiseDriftTemperature_OnSignalData;
            this.OnEvent += DetectorNoiseDriftTemperature_OnEvent;

        }

        /// <summary>
        /// Called by calculator A for each new noise value. The named value is created on first
        /// use, and Initialize resets it to null so each run creates a fresh entry. During
        /// WaitStableConditions the result sets a readiness flag. During the check step it only
        /// counts as a final result once the run-stop marker has set _TestTimeElapsed. Only the
        /// signal B drift callback acts on these flags.
        /// </summary>
        void _ASTMSignalA_NewNoiseCalculation(double NoiseValue)
        {
            if (_valueNoise1 == null)
                _valueNoise1 = AddNamedValue(G7101A.Resources.Strings.Signal1Noise, "", G7101A.Resources.Strings.MAU, true, "NoiseSig1", Limits.GetLimitRange("MaxNoiseSig1"));

            _valueNoise1.SET_VALUE = ConvertDoubleToString(NoiseValue);
            // A CompareTo result of 0 is treated as inside the limit range, both here and in
            // EvaluateResults.
            _valueNoise1.SET_ISVALID = Limits.GetLimitRange("MaxNoiseSig1").CompareTo(NoiseValue) == 0;

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.WaitStableConditions:
                    _NoiseAReadyToStart = Limits.GetLimitRange("MaxNoiseSig1").CompareTo(NoiseValue) == 0;
                    break;
                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    // Calculations that arrive before the stop marker only update the displayed
                    // value; they do not mark a result as available.
                    _NoiseAResultAvailable = _TestTimeElapsed;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same pattern as the noise callback, for calculator A's drift and the MaxDriftSig1 limit.
        /// </summary>
        void _ASTMSignalA_NewDriftCalculation(double DriftValue)
        {
            if (_valueDrift1 == null)
                _valueDrift1 = AddNamedValue(G7101A.Resources.Strings.Signal1Drift, "", G7101A.Resources.Strings.MAUPerHour, true, "DriftSig1", Limits.GetLimitRange("MaxDriftSig1"));

            _valueDrift1.SET_VALUE = ConvertDoubleToString(DriftValue);
            _valueDrift1.SET_ISVALID = Limits.GetLimitRange("MaxDriftSig1").CompareTo(DriftValue) == 0;

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.WaitStableConditions:
                    _DriftAReadyToStart = Limits.GetLimitRange("MaxDriftSig1").CompareTo(DriftValue) == 0;
                    break;
                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    _DriftAResultAvailable = _TestTimeElapsed;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same pattern as signal A's noise callback, for calculator B and the MaxNoiseSig2 limit.
        /// </summary>
        void _ASTMSignalB_NewNoiseCalculation(double NoiseValue)
        {
            if (_valueNoise2 == null)
                _valueNoise2 = AddNamedValue(G7101A.Resources.Strings.Signal2Noise, "", G7101A.Resources.Strings.MAU, true, "NoiseSig2", Limits.GetLimitRange("MaxNoiseSig2"));

            _valueNoise2.SET_VALUE = ConvertDoubleToString(NoiseValue);
            _valueNoise2.SET_ISVALID = Limits.GetLimitRange("MaxNoiseSig2").CompareTo(NoiseValue) == 0;

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.WaitStableConditions:
                    _NoiseBReadyToStart = Limits.GetLimitRange("MaxNoiseSig2").CompareTo(NoiseValue) == 0;
                    break;
                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    _NoiseBResultAvailable = _TestTimeElapsed;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// This is the only calculator callback that drives the procedure. It acts on whatever the
        /// other three flags hold at the moment it runs.
        /// </summary>
        void _ASTMSignalB_NewDriftCalculation(double DriftValue)
        {
            if (_valueDrift2 == null)
                _valueDrift2 = AddNamedValue(G7101A.Resources.Strings.Signal2Drift, "", G7101A.Resources.Strings.MAUPerHour, true, "DriftSig2", Limits.GetLimitRange("MaxDriftSig2"));

            _valueDrift2.SET_VALUE = ConvertDoubleToString(DriftValue);
            _valueDrift2.SET_ISVALID = Limits.GetLimitRange("MaxDriftSig2").CompareTo(DriftValue) == 0;

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.WaitStableConditions:
                    _DriftBReadyToStart = Limits.GetLimitRange("MaxDriftSig2").CompareTo(DriftValue) == 0;
                    // Stability is judged once per drift calculation of signal B, which makes this
                    // callback the clock for the stable-values counter.
                    StartTestIfReady();
                    break;
                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    _DriftBResultAvailable = _TestTimeElapsed;
                    // EvaluateResults does nothing until all four result flags are true.
                    EvaluateResults();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only "EV" events with code 300 are used, matched case-insensitively. The parameter
        /// number identifies which cosy:evnt marker the detector reached. The prerun stop marker
        /// comes after the COSY:WAIT of InitializeTestTimeout minutes, so reaching it means stable
        /// values were not found in time.
        /// </summary>
        void DetectorNoiseDriftTemperature_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData data = e.Data as LCEventData;

            if (!TestAutomation.IsRunning)
                return;

            if (data.EventType.ToUpper() == "EV" && data.CodeNumber == 300)
            {
                if (data.ParamNumber == _PreRunStartParamNo)
                    Procedure.PerformNextStep();
                else if (data.ParamNumber == _PreRunStopParamNo)
                    AbortTest(G7101A.Resources.Strings.TimeoutWaitForStableNoiseDrift, TESTSTATUS.AbortedbySystem);
                else if (data.ParamNumber == _TestRunStartParamNo)
                    _EvaluateSignal = true;
                else if (data.ParamNumber == _TestRunStopParamNo)
                    _TestTimeElapsed = true;
            }
        }

        /// <summary>
        /// Gate for incoming signal data. It is set when WaitStableConditions begins and at the
        /// test-run start marker. It is cleared on each step change and just before
        /// StartTestIfReady advances the procedure.
        /// </summary>
        private bool _EvaluateSignal = false;

        /// <summary>
        /// Both definitions are inserted into sequences 2801 and 2802 through GetCommandString.
        /// They share the first three constructor arguments and differ only in the last two.
        /// </summary>
        private G7101AFinalTestBaseClass.DADSignal _Signal1 = new G7101AFinalTestBaseClass.DADSignal("SIG1", 254, 4, 0, 0);
        private G7101AFinalTestBaseClass.DADSignal _Signal2 = new G7101AFinalTestBaseClass.DADSignal("SIG2", 254, 4, 450, 80);


        /// <summary>
        /// Handles raw data blocks, which are dropped unless the test is running and evaluation is
        /// enabled. IDs 0 and 1 are forced to one fixed scale. For ID 11, any scale above 1 is
        /// inverted, so 4.0 becomes 0.25. Each block is copied into doubles. ID 0 goes to chart
        /// signal 0 and calculator A, and ID 1 goes to chart signal 1 and calculator B. Other IDs
        /// are not stored.
        /// </summary>
        private void DetectorNoiseDriftTemperature_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            if (!TestAutomation.IsRunning)
                return;

            if (!_EvaluateSignal)
                return;

            LCSignalData data = e.Data as LCSignalData;

            // Serializes block handling with any other code that locks _LockFinishTest.
            lock (_LockFinishTest)
            {
                if (data.SignalID == 0 || data.SignalID == 1)
                {
                    if (data.Scale != 0.000476837158203125)
                    {
                        data.Scale = 0.000476837158203125;
                    }
                }
                else if (data.SignalID == 11)
                {
                    if (data.Scale > 1.0)
                    {
                        data.Scale = 1.0 / data.Scale;
                    }
                }
                
                double[] buf = new double[data.ScaledDataPoints.Length];

                for (int i = 0; i < data.ScaledDataPoints.Length; i++)
                {
                    buf[i] = (double)data.ScaledDataPoints[i];
                }

                switch (data.SignalID)
                {
                    case 0:
                        // lock(this) matches InitializeASTMCalculators, so a calculator cannot be
                        // replaced while a block is being appended to it.
                        lock (this)
                        {
                            // The chart's X step is set once, from the first block's Interval
                            // divided by 1000. For example, an Interval of 500 gives a step of 0.5
                            // on an axis labelled in seconds.
                            if (!_SigColDetectorNoiseDrift.SIGNALS[0].X_STEPSpecified)
                                _SigColDetectorNoiseDrift.SIGNALS[0].SET_XSTEP(0, data.Interval/1000.0);
                            // A new calculator starts with no positive TimeInterval, so it takes
                            // its interval from the first block it receives.
                            if (_ASTMSignalA.TimeInterval <= 0.0)
                                _ASTMSignalA.TimeInterval = (double)data.Interval / 1000;
                            _SigColDetectorNoiseDrift.SIGNALS[0].AddDataPointsY(buf);
                            _ASTMSignalA.AddData(buf);
                            // The point counters are reset when WaitStableConditions begins.
                            sig1Counter += buf.Length;
                        }
                        break;
                    case 1:
                        lock (this)
                        {
                            // Mirrors the ID 0 branch, using chart signal index 1 and calculator
                            // B.
                            if (!_SigColDetectorNoiseDrift.SIGNALS[1].X_STEPSpecified)
                                _SigColDetectorNoiseDrift.SIGNALS[1].SET_XSTEP(0, data.Interval / 1000.0);
                            if (_ASTMSignalB.TimeInterval <= 0.0)
                                _ASTMSignalB.TimeInterval = (double)data.Interval / 1000;
                            _SigColDetectorNoiseDrift.SIGNALS[1].AddDataPointsY(buf);
                            _ASTMSignalB.AddData(buf);
                            sig2Counter += buf.Length;
                        }
                        
                        break;
                    default:
                        break;
                }
            }
                
        }

        /// <summary>
        /// Step changes are only handled after this subscription, made while the automation is
        /// initializing.
        /// </summary>
        void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        /// <summary>
        /// Left empty: the test is driven entirely by Procedure_NextStep and the event handlers.
        /// </summary>
        protected override void Start()
        {
           
        }

        /// <summary>
        /// Turns off and removes the raw signal monitor, closes the RDSIGMON channel, then restores
        /// the peak width saved during Initialize.
        /// </summary>
        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            //exit raw signal mode for noiseDrift process 
            Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(DetectorModule, "RDSIGMON");

            //set peakwidth back to what it has been before test execution
            Instrument.SendCommand(DetectorModule, string.Format("PKWD {0}", _peakWidthBeforeTestExecution));

            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Stays 4 if the PKWD? query was not accepted or the test finished before the query ran.
        /// </summary>
        int _peakWidthBeforeTestExecution = 4;

        /// <summary>
        /// Runs on each procedure step change. It updates progress and disables signal evaluation,
        /// then performs the work of the new step.
        /// </summary>
        void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);
            _EvaluateSignal = false;

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:

                    // The named values and the chart collection are nulled so that the callbacks
                    // and the next step create new ones for this run.
                    _valueDrift1 = null;
                    _valueNoise1 = null;

                    _valueDrift2 = null;
                    _valueNoise2 = null;

                    _SigColDetectorNoiseDrift = null;

                    // These reset the skip-first flag, the stability counter and all readiness and
                    // result flags, so a repeated run starts clean.
                    _IsFirstEvaluation = true;
                    _TestTimeElapsed = false;
                    _StableValuesCounter = 0;
                    _NoiseAReadyToStart = false;
                    _DriftAReadyToStart = false;
                    _NoiseBReadyToStart = false;
                    _DriftBReadyToStart = false;
                    _NoiseAResultAvailable = false;
                    _DriftAResultAvailable = false;
                    _NoiseBResultAvailable = false;
                    _DriftBResultAvailable = false;

                    // The reply is split on commas and its third field is recorded as the warm-up
                    // time. A reply "a,b,3600" would record "3600" seconds.
                    LCReplyData rd = Instrument.SendCommand(DetectorModule, @"act:cnt? ""D_ON""");

                    if (rd.Type == LCReplyData.ReplyType.ReplyAccepted)
                    {
                        string[] arr = rd.Reply.Split(',');
                        AddNamedValue(G7101A.Resources.Strings.ElapsedD2WarmupTime, arr[2], G7101A.Resources.Strings.Seconds, true);
                    }

                    bool cassetteOK = false;
                    bool useCassetteWithGreenInterface = false;

                    // If the option is missing or not a valid boolean, the flag stays false and
                    // the red-interface cassette is required.
                    if (Values["UseCassetteWithGreenInterface"] != null)
                        bool.TryParse(Values["UseCassetteWithGreenInterface"].VALUEVAL, out useCassetteWithGreenInterface);

                    if (useCassetteWithGreenInterface)
                    {
                        cassetteOK = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteGreenInterface);
                    }
                    else
                    {
                        cassetteOK = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteRedInterface);
                    }

                    // If the required cassette is not detected, the lifters are unloaded and the
                    // user is asked to install it. Cancel aborts the test. OK records the cassette
                    // as inserted without checking again.
                    if (!cassetteOK)
                    {
                        // If unloading fails, this step simply returns without sending any
                        // detector commands.
                        if (!UnloadAllLifters())
                            return;

                        DialogResult result = ShowMessageBox(useCassetteWithGreenInterface ? G7101A.Resources.Strings.PleaseInstallNoiseDriftCassetteGreen : G7101A.Resources.Strings.PleaseInstallNoiseDriftCassette, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);

                        if (result != DialogResult.OK)
                        {
                            AbortTest(G7101A.Resources.Strings.AbortedByUserWhileNoiseDriftCassetteInstallation, TESTSTATUS.AbortedbyUser);
                            break;
                        }
                        else
                        {
                            SetInsertedCassette(useCassetteWithGreenInterface ? AvailableCassettes.DetectorTestCassetteGreenInterface : AvailableCassettes.DetectorTestCassetteRedInterface);
                            SetTestInformation(G7101A.Resources.Strings.NoiseDriftUserConfirmedInstallationOfCorrectCassette);
                        }

                    }

                    // Opening the raw data channel must succeed before the monitor is configured.
                    if (!Instrument.OpenChannel(DetectorModule, "RDSIGMON"))
                    {
                        AbortTest(G7101A.Resources.Strings.UnableOpenRawDataChannel, TESTSTATUS.AbortedbySystem);
                        break;
                    }
                    else
                    {
                        //enable rawdata monitor
                        rd = Instrument.SendCommand(DetectorModule, @"RAWD:SIGMON 0");
                        // Configures monitor IDs 0, 1 and 11, the same IDs OnSignalData handles.
                        // The monitor is switched off first and back on last so the new
                        // configuration takes effect.
                        rd = Instrument.SendCommand(DetectorModule, @"RAWD:CSIGMON:SET 0,1,11");
                        rd = Instrument.SendCommand(DetectorModule, @"RAWD:SIGMON:TIME 10");
                        rd = Instrument.SendCommand(DetectorModule, @"RAWD:SIGMON 1");
                    }

                    // The limit's upper value is in minutes. An upper limit of 30 gives a prerun
                    // wait of 1800 seconds.
                    double preRunTimeoutInS = Limits.GetLimitRange("InitializeTestTimeout").UPPERLIMIT * 60;

                    //get peakwidth before test execution so we can set it afterwards automatically in finish event
                    rd = rd = Instrument.SendCommand(DetectorModule, "PKWD?");
                    if (rd.IsAcceptedCommand)
                    {
                        // The reply must be a plain integer for Convert.ToInt32. The saved value
                        // is what TestAutomation_Finished restores.
                        _peakWidthBeforeTestExecution = Convert.ToInt32(rd.Reply);
                    }

                    //set peakwidth needed during test execution
                    Instrument.SendCommand(DetectorModule, string.Format("PKWD {0}", Values["DetectorPeakwidthNumber"].VALUEVAL));

                    //clear prerun if already configured
                    rd = Instrument.SendCommand(DetectorModule, @"COSY:DEL 2801");

                    //new prerun
                    rd = Instrument.SendCommand(DetectorModule, @"COSY:NEW 2801");

                    //insert signals
                    rd = Instrument.SendCommand(DetectorModule, @"cosy:iseq 2801," + _Signal1.GetCommandString());

                    rd = Instrument.SendCommand(DetectorModule, @"cosy:iseq 2801," + _Signal2.GetCommandString());

                    //wait for st stable D2 lamp
                    rd = Instrument.SendCommand(DetectorModule, @"cosy:iseq 2801,""PREP""");

                    //emit UIRT message
                    rd = Instrument.SendCommand(DetectorModule, @"cosy:evnt 2801," + _PreRunStartParamNo.ToString());

                    //wait for stable signals
                    rd = Instrument.SendCommand(DetectorModule, @"COSY:WAIT 2801," + ConvertDoubleToString(preRunTimeoutInS));

                    //emit UIRT message
                    rd = Instrument.SendCommand(DetectorModule, @"cosy:evnt 2801," + _PreRunStopParamNo.ToString());

                    //enable cassette temp analysis
                    Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");

                    // Get the state machines list and wait for the 'Start' event to fire.
                    List<LCEventData> stateMachinesList = Instrument.GetStateMachineList(DetectorModule);
                    // If the detector's "Start" state does not report code 00129, the code waits
                    // up to 10000 for that event. The run is then started with strs 2801 either
                    // way.
                    LCEventData eventData = Instrument.LookupStateMachine(DetectorModule, "Start");

                    if (eventData.Code != "00129")
                    {
                        System.Diagnostics.Debug.WriteLine("Detector not ready for start...");

                        // Wait for the start event.
                        Instrument.WaitForEvent(DetectorModule, 10000, true, new string[] { "00129" });
                    }

                    System.Diagnostics.Debug.WriteLine("Detector start");

                    // A rejected start aborts the test as system-aborted.
                    rd = Instrument.SendCommand(DetectorModule, @"strs 2801");

                    if (!rd.IsAcceptedCommand)
                    {
                        AbortTest(rd.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                        return;
                    }

                    break;
                case (int)ProcedureSteps.WaitStableConditions:

                    // Stabilization uses a window of 4 for both noise and drift.
                    InitializeASTMCalculators(4);

                    // The chart collection and calculators are created before _EvaluateSignal is
                    // set. This ensures OnSignalData never sees them missing.
                    _SigColDetectorNoiseDrift = TestResult.SIGNALCOLLECTIONS.Add(G7101A.Resources.Strings.DetectorSignals);
                    _SigColDetectorNoiseDrift.X_LABEL = G7101A.Resources.Strings.TimeInSeconds;
                    _SigColDetectorNoiseDrift.Y_LABEL = G7101A.Resources.Strings.MAU;
                    _SigColDetectorNoiseDrift.AddSignal(G7101A.Resources.Strings.DADSignal1, Color.Blue);
                    _SigColDetectorNoiseDrift.AddSignal(G7101A.Resources.Strings.DADSignal2, Color.Green);

                    sig1Counter = 0;
                    sig2Counter = 0;

                    _EvaluateSignal = true;

                    break;
                case (int)ProcedureSteps.NoiseDriftTempCheck:

                    // TimeForNoiseDriftTest sets both the window size and the run time. A value of
                    // 20 gives a window of 20 and a wait of 1200 seconds. The chart collection is
                    // kept, so the test-run data continues the stabilization trace.
                    InitializeASTMCalculators(ConvertStringToInteger(Values["TimeForNoiseDriftTest"].VALUEVAL));

                    double testTimeInS = ConvertStringToDouble(Values["TimeForNoiseDriftTest"].VALUEVAL) * 60;

                    //clear prerun if already configured
                    rd = Instrument.SendCommand(DetectorModule, @"COSY:DEL 2802");

                    //new prerun
                    rd = Instrument.SendCommand(DetectorModule, @"COSY:NEW 2802");

                    //insert signals
                    rd = Instrument.SendCommand(DetectorModule, @"cosy:iseq 2802," + _Signal1.GetCommandString());

                    rd = Instrument.SendCommand(DetectorModule, @"cosy:iseq 2802," + _Signal2.GetCommandString());

                    //emit UIRT message
                    rd = Instrument.SendCommand(DetectorModule, @"cosy:evnt 2802," + _TestRunStartParamNo.ToString());

                    //wait for test time
                    rd = Instrument.SendCommand(DetectorModule, @"COSY:WAIT 2802," + ConvertDoubleToString(testTimeInS));

                    //emit UIRT message
                    rd = Instrument.SendCommand(DetectorModule, @"cosy:evnt 2802," + _TestRunStopParamNo.ToString());
                    
                    //enable cassette temp analysis
                    Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");

                    rd = Instrument.SendCommand(DetectorModule, @"strs 2802");

                    // Aborts both when the detector reports that an analysis is already in
                    // progress and when the command is rejected.
                    if (rd.CodeDescription.Contains("Analysis already in progress") || !rd.IsAcceptedCommand)
                    {
                        AbortTest(rd.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                        return;
                    }

                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Replaces both calculators under lock(this), subscribes their callbacks, and calls
        /// InitRun. It then applies the same window size to noise and drift on each.
        /// </summary>
        private void InitializeASTMCalculators(int windowSize)
        {
            lock (this)
            {
                _ASTMSignalA = null;
                _ASTMSignalA = new ASTMCalculator();
                _ASTMSignalA.NewDriftCalculation += _ASTMSignalA_NewDriftCalculation;
                _ASTMSignalA.NewNoiseCalculation += _ASTMSignalA_NewNoiseCalculation;

                _ASTMSignalB = null;
                _ASTMSignalB = new ASTMCalculator();
                _ASTMSignalB.NewDriftCalculation += _ASTMSignalB_NewDriftCalculation;
                _ASTMSignalB.NewNoiseCalculation += _ASTMSignalB_NewNoiseCalculation;

                _ASTMSignalA.InitRun();
                _ASTMSignalA.NoiseDataWindowSize = windowSize;
                _ASTMSignalA.DriftDataWindowSize = windowSize;

                _ASTMSignalB.InitRun();
                _ASTMSignalB.NoiseDataWindowSize = windowSize;
                _ASTMSignalB.DriftDataWindowSize = windowSize;

            }
        }
        
        #region "ASTM Calculators"

        /// <summary>
        /// Each parameter number is the sequence number times ten plus 1 for start or 2 for stop.
        /// For example, 2801 gives 28011 and 28012.
        /// </summary>
        private const int _PreRunStartParamNo = 28011;
        private const int _PreRunStopParamNo = 28012;

        private const int _TestRunStartParamNo = 28021;
        private const int _TestRunStopParamNo = 28022;

        private ASTMCalculator _ASTMSignalA = null;
        private ASTMCalculator _ASTMSignalB = null;

        /// <summary>
        /// Set by the calculator callbacks during WaitStableConditions and read by
        /// StartTestIfReady.
        /// </summary>
        private bool _NoiseAReadyToStart;
        private bool _DriftAReadyToStart;

        private bool _NoiseBReadyToStart;
        private bool _DriftBReadyToStart;
        
        /// <summary>
        /// Set during NoiseDriftTempCheck once test time has elapsed, and read by EvaluateResults.
        /// </summary>
        private bool _NoiseAResultAvailable;
        private bool _DriftAResultAvailable;
        private bool _NoiseBResultAvailable;
        private bool _DriftBResultAvailable;

        private bool _IsFirstEvaluation;
        private bool _TestTimeElapsed = false;

        /// <summary>
        /// Counts consecutive signal B drift callbacks in which all four values were within limits.
        /// </summary>
        private int _StableValuesCounter;

        private NAMEDVALUE _valueDrift1;
        private NAMEDVALUE _valueNoise1;

        private NAMEDVALUE _valueDrift2;
        private NAMEDVALUE _valueNoise2;

        /// <summary>
        /// Count the data points appended per signal since WaitStableConditions began.
        /// </summary>
        int sig1Counter = 0;
        int sig2Counter = 0;

        private SIGNALCOLLECTION _SigColDetectorNoiseDrift;

        /// <summary>
        /// The first call is skipped. After that, each call with all four values ready raises the
        /// counter 0, 1, 2, 3, 4. The fifth consecutive ready call stops the prerun and advances to
        /// NoiseDriftTempCheck. Any call where a value is out of limits resets the counter to 0.
        /// </summary>
        private void StartTestIfReady()
        {
            if (_IsFirstEvaluation)//we must skip first evaluation sinze ASTMCalculator always sends noise and drift = "0"
            {
                _IsFirstEvaluation = false;
            }
            else if (_NoiseAReadyToStart && _NoiseBReadyToStart && _DriftAReadyToStart && _DriftBReadyToStart)
            {
                if (_StableValuesCounter >= 4)// ensure that values are stable over 4 consecutive calculations
                {
                    // Sends STOP and waits up to 15000 for code 00129. A timeout aborts the test
                    // rather than advancing.
                    if (CheckForTimeout(SendWaitEvent(DetectorModule, "STOP", 15000, new string[] { "00129" })))
                    {
                        AbortTest(G7101A.Resources.Strings.TimeoutWhileStoppingPrepareRun, TESTSTATUS.AbortedbySystem);
                        return;
                    }

                    _EvaluateSignal = false;
                    Procedure.PerformNextStep();
                }
                else
                    _StableValuesCounter++;
            }
            else
            {
                _StableValuesCounter = 0;
            }
        }

        /// <summary>
        /// Runs only while the test is running and all four final results are available. It checks
        /// signal A drift, signal A noise, signal B drift, then signal B noise against the
        /// calculators' current values. The first value outside its limit is marked invalid and
        /// fails the test. If all pass, the test finishes as done.
        /// </summary>
        private void EvaluateResults()
        {
            if (!TestAutomation.IsRunning)
                return;
            
            if (_NoiseAResultAvailable && _DriftAResultAvailable && _NoiseBResultAvailable && _DriftBResultAvailable)
            {
                if (Limits.GetLimitRange("MaxDriftSig1").CompareTo(_ASTMSignalA.CurrentDrift) != 0)
                {
                    // The named values exist here, because the result flags are only set in the
                    // callbacks that create them.
                    _valueDrift1.SET_ISVALID = false;
                    AbortTest(G7101A.Resources.Strings.DriftSig1NotOK, TESTSTATUS.Failed);
                }
                else if (Limits.GetLimitRange("MaxNoiseSig1").CompareTo(_ASTMSignalA.CurrentNoise) != 0)
                {
                    _valueNoise1.SET_ISVALID = false;
                    AbortTest(G7101A.Resources.Strings.NoiseSig1NotOK, TESTSTATUS.Failed);
                }
                else if (Limits.GetLimitRange("MaxDriftSig2").CompareTo(_ASTMSignalB.CurrentDrift) != 0)
                {
                    _valueDrift2.SET_ISVALID = false;
                    AbortTest(G7101A.Resources.Strings.DriftSig2NotOK, TESTSTATUS.Failed);
                }
                else if (Limits.GetLimitRange("MaxNoiseSig2").CompareTo(_ASTMSignalB.CurrentNoise) != 0)
                {
                    _valueNoise2.SET_ISVALID = false;
                    AbortTest(G7101A.Resources.Strings.NoiseSig2NotOK, TESTSTATUS.Failed);
                }
                else
                {
                    SetTestInformation(G7101A.Resources.Strings.NoiseDriftTempStabOK);
                    TestAutomation.Finish(TESTSTATUS.Done);
                }
            }
        }

        #endregion
    }
}
