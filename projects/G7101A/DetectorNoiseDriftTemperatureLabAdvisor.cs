/*
 * Runs a two-signal detector noise and drift check as a three-step procedure driven by instrument
 * events. The Initialize step checks the cassette, opens the raw signal channel, saves and
 * overrides the peak width, and starts a pre-run sequence. That sequence's start event advances to
 * WaitStableConditions, where both signals stream into ASTM calculators until all four noise and
 * drift values pass their limits on enough consecutive updates. The run is then stopped and
 * NoiseDriftTempCheck starts a timed sequence; once its stop event arrives, the next calculator
 * results decide pass or fail. On finish, signal monitoring is undone and the saved peak width is
 * restored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
    
namespace G7101A
{
    public class DetectorNoiseDriftTemperatureLabAdvisor : G7101AFinalTestBaseClass, ITestClosing
    {
        /// <summary>
        /// Step values are compared with Procedure.CurrentStepIndex, so they must match the order
        /// of the procedure's steps.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize = 0,
            WaitStableConditions = 1,
            NoiseDriftTempCheck = 2
        }

        #region Procedure

        /// <summary>
        /// These four parameter numbers are written into the detector sequences with cosy:evnt and
        /// matched again in DetectorNoiseDriftTemperature_OnEvent; changing one side alone leaves
        /// the procedure waiting for an event that never matches.
        /// </summary>
        private const int _PreRunStartParamNo = 28011;
        private const int _PreRunStopParamNo = 28012;
        private const int _TestRunStartParamNo = 28021;
        private const int _TestRunStopParamNo = 28022;

        /// <summary>
        /// Gate for OnSignalData: cleared at the start of every step, set again at once for
        /// WaitStableConditions, and set for NoiseDriftTempCheck only by the test-run start event.
        /// </summary>
        private bool _EvaluateSignal = false;
        /// <summary>
        /// Both signal definitions are sent into the pre-run and test-run sequences through
        /// GetCommandString; they share their first two settings and differ only in the last two.
        /// </summary>
        private DADSignal _Signal1 = new DADSignal("SIG1", 254, 4, 0, 0);
        private DADSignal _Signal2 = new DADSignal("SIG2", 254, 4, 450, 80);
        /// <summary>
        /// Recreated at each measuring step by InitializeASTMCalculators; A receives signal ID 0
        /// and B signal ID 1.
        /// </summary>
        private ASTMCalculator _ASTMSignalA;
        private ASTMCalculator _ASTMSignalB;
        /// <summary>
        /// Ready flags take each value's limit check during WaitStableConditions; StartTestIfReady
        /// reads all four together.
        /// </summary>
        private bool _NoiseAReadyToStart = false;
        private bool _DriftAReadyToStart = false;
        private bool _NoiseBReadyToStart = false;
        private bool _DriftBReadyToStart = false;
        /// <summary>
        /// Result flags copy _TestTimeElapsed on each calculation in NoiseDriftTempCheck, so they
        /// turn true only for results computed after the test-run stop event.
        /// </summary>
        private bool _NoiseAResultAvailable = false;
        private bool _DriftAResultAvailable = false;
        private bool _NoiseBResultAvailable = false;
        private bool _DriftBResultAvailable = false;
        /// <summary>
        /// Makes StartTestIfReady discard the first drift B update of the stabilization step; set
        /// again in Initialize.
        /// </summary>
        private bool _IsFirstEvaluation = false;
        private bool _TestTimeElapsed = false;
        /// <summary>
        /// Read by CanClose; false while a detector sequence may be running, set true at the
        /// test-run stop event and in AbortTest.
        /// </summary>
        private bool _CanClose = false;
        /// <summary>
        /// Counts consecutive drift B updates during which all four ready flags were true; any
        /// update where one is false resets it to 0.
        /// </summary>
        private int _StableValuesCounter = 0;

        #endregion

        #region Instrument Values

        /// <summary>
        /// Each value is created lazily by its first calculation and nulled in Initialize, so every
        /// run adds fresh result entries.
        /// </summary>
        private NAMEDVALUE _valueDrift1 = null;
        private NAMEDVALUE _valueNoise1 = null;
        private NAMEDVALUE _valueDrift2 = null;
        private NAMEDVALUE _valueNoise2 = null;

        #endregion

        #region Signal Data

        int sig1Counter = 0;
        int sig2Counter = 0;
        private SIGNALCOLLECTION _SigColDetectorNoiseDrift;
        /// <summary>
        /// Holds the detector peak width read before the test so TestAutomation_Finished can
        /// restore it; stays 4 if the query is rejected.
        /// </summary>
        private int _peakWidthBeforeTestExecution = 4;

        #endregion

        /// <summary>
        /// Procedure_NextStep is hooked only once Automation raises Initializing, while the other
        /// handlers are attached here; _CanClose starts true since no sequence has been started.
        /// </summary>
        public DetectorNoiseDriftTemperatureLabAdvisor() : base()
        {
            IsTest = true;
            TestAutomation.Finished += TestAutomation_Finished;
            Automation.Initializing += Automation_Initializing;
            OnSignalData += DetectorNoiseDriftTemperature_OnSignalData;
            OnEvent += DetectorNoiseDriftTemperature_OnEvent;
            _CanClose = true;
        }

        /// <summary>
        /// Stores and limit-checks each new signal 1 noise value, then acts by step: in
        /// WaitStableConditions it feeds the ready flag, in NoiseDriftTempCheck it marks a final
        /// result only once the test time has elapsed. The other three calculation handlers follow
        /// the same pattern.
        /// </summary>
        private void _ASTMSignalA_NewNoiseCalculation(double NoiseValue)
        {
            if (_valueNoise1 == null)
            {
                _valueNoise1 = AddNamedValue(Resources.Strings.Signal1Noise, "", Resources.Strings.MAU, true, "NoiseSig1", Limits.GetLimitRange("MaxNoiseSig1"));
            }

            _valueNoise1.SET_VALUE = ConvertDoubleToString(NoiseValue);
            // Checked at two decimals: a noise of 0.1249 is judged as 0.12 against the
            // MaxNoiseSig1 range.
            _valueNoise1.ValidState = GetValidState(NoiseValue, 2, "MaxNoiseSig1");

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.WaitStableConditions:
                    _NoiseAReadyToStart = _valueNoise1.ISVALID;
                    break;

                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    _NoiseAResultAvailable = _TestTimeElapsed;
                    break;
            }
        }

        private void _ASTMSignalA_NewDriftCalculation(double DriftValue)
        {
            if (_valueDrift1 == null)
            {
                _valueDrift1 = AddNamedValue(Resources.Strings.Signal1Drift, "", Resources.Strings.MAUPerHour, true, "DriftSig1", Limits.GetLimitRange("MaxDriftSig1"));
            }

            _valueDrift1.SET_VALUE = ConvertDoubleToString(DriftValue);
            _valueDrift1.ValidState = GetValidState(DriftValue, 2, "MaxDriftSig1");

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.WaitStableConditions:
                    _DriftAReadyToStart = _valueDrift1.ISVALID;
                    break;

                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    _DriftAResultAvailable = _TestTimeElapsed;
                    break;
            }
        }

        private void _ASTMSignalB_NewNoiseCalculation(double NoiseValue)
        {
            if (_valueNoise2 == null)
            {
                _valueNoise2 = AddNamedValue(Resources.Strings.Signal2Noise, "", Resources.Strings.MAU, true, "NoiseSig2", Limits.GetLimitRange("MaxNoiseSig2"));
            }

            _valueNoise2.SET_VALUE = ConvertDoubleToString(NoiseValue);
            _valueNoise2.ValidState = GetValidState(NoiseValue, 2, "MaxNoiseSig2");

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.WaitStableConditions:
                    _NoiseBReadyToStart = _valueNoise2.ISVALID;
                    break;

                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    _NoiseBResultAvailable = _TestTimeElapsed;
                    break;
            }
        }

        /// <summary>
        /// Drift B is the only handler that drives the procedure: its updates call StartTestIfReady
        /// during stabilization and EvaluateResults during the test, using whatever the other three
        /// flags hold at that moment.
        /// </summary>
        private void _ASTMSignalB_NewDriftCalculation(double DriftValue)
        {
            if (_valueDrift2 == null)
            {
                _valueDrift2 = AddNamedValue(Resources.Strings.Signal2Drift, "", Resources.Strings.MAUPerHour, true, "DriftSig2", Limits.GetLimitRange("MaxDriftSig2"));
            }

            _valueDrift2.SET_VALUE = ConvertDoubleToString(DriftValue);
            _valueDrift2.ValidState = GetValidState(DriftValue, 2, "MaxDriftSig2");

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.WaitStableConditions:
                    _DriftBReadyToStart = _valueDrift2.ISVALID;
                    StartTestIfReady();
                    break;

                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    _DriftBResultAvailable = _TestTimeElapsed;
                    EvaluateResults();
                    break;
            }
        }

        /// <summary>
        /// Acts only on "EV" events with code 300 while the automation runs, dispatching on the
        /// parameter numbers that the sequences emit.
        /// </summary>
        private void DetectorNoiseDriftTemperature_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData Data = e.Data as LCEventData;

            if (!TestAutomation.IsRunning)
                return;

            if (Data.EventType.ToUpper() == "EV" && Data.CodeNumber == 300)
            {
                switch(Data.ParamNumber)
                {
                    // Pre-run start means sequence 2801 has begun, so the procedure moves from
                    // Initialize to WaitStableConditions.
                    case _PreRunStartParamNo:
                        _CanClose = false;
                        Procedure.PerformNextStep();
                        break;

                    // The pre-run stop event is treated as the stabilization wait running out and
                    // aborts the test as a system timeout.
                    case _PreRunStopParamNo:
                        AbortTest(Resources.Strings.TimeoutWaitForStableNoiseDrift, TESTSTATUS.AbortedbySystem);
                        break;

                    // Test-run start enables signal evaluation for NoiseDriftTempCheck, which
                    // Procedure_NextStep left disabled.
                    case _TestRunStartParamNo:
                        _CanClose = false;
                        _EvaluateSignal = true;
                        break;

                    // After this event the next calculation of each value sets its result flag,
                    // and drift B's calculation then triggers EvaluateResults.
                    case _TestRunStopParamNo:
                       _CanClose = true;
                       _TestTimeElapsed = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards detector samples of signals 0 and 1 to the chart collection and the matching
        /// calculator while _EvaluateSignal is set; holding _LockFinishTest and then this
        /// serializes it with calculator replacement in InitializeASTMCalculators.
        /// </summary>
        private void DetectorNoiseDriftTemperature_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            if (!TestAutomation.IsRunning)
                return;

            if (!_EvaluateSignal)
                return;

            LCSignalData s = e.Data as LCSignalData;
            lock (_LockFinishTest)
            {
                // Signals 0 and 1 are forced to a fixed scale, whatever the detector sent, before
                // their scaled points are read.
                if (s.SignalID == 0 || s.SignalID == 1)
                {
                    double CorrectScale = 0.000476837158203125;
                    if (s.Scale != CorrectScale)
                    {
                        s.Scale = CorrectScale;
                    }
                }
                else if (s.SignalID == 11) //means the primary signal must be adjusted
                {
                    // Signal 11 gets the reciprocal of any scale above 1, e.g. 4 becomes 0.25; it
                    // is neither stored nor evaluated below.
                    if (s.Scale > 1)
                    {
                        s.Scale = 1 / s.Scale;
                    }
                }

                // Fills a fresh array from ScaledDataPoints, read after the scale adjustment
                // above, and hands that same array to both the signal collection and the
                // calculator.
                double[] dataPoints = new double[s.ScaledDataPoints.Length];

                for (int i = 0; i < s.ScaledDataPoints.Length; i++)
                {
                    dataPoints[i] = s.ScaledDataPoints[i];
                }

                switch (s.SignalID)
                {
                    case 0:
                        lock (this)
                        {
                            // The interval is divided by 1000 for the chart x-step and the
                            // calculator interval, e.g. 500 becomes 0.5; both are taken from the
                            // first packet only.
                            if (!_SigColDetectorNoiseDrift.SIGNALS[0].X_STEPSpecified)
                                _SigColDetectorNoiseDrift.SIGNALS[0].SET_XSTEP(0, s.Interval / 1000d);

                            if (_ASTMSignalA.TimeInterval <= 0)
                                _ASTMSignalA.TimeInterval = s.Interval / 1000d;

                            _SigColDetectorNoiseDrift.SIGNALS[0].AddDataPointsY(dataPoints);
                            _ASTMSignalA.AddData(dataPoints);
                            sig1Counter += dataPoints.Length;
                        }
                        break;
                    case 1:
                        lock (this)
                        {
                            if (!_SigColDetectorNoiseDrift.SIGNALS[1].X_STEPSpecified)
                                _SigColDetectorNoiseDrift.SIGNALS[1].SET_XSTEP(0, s.Interval / 1000d);

                            if (_ASTMSignalB.TimeInterval <= 0)
                                _ASTMSignalB.TimeInterval = s.Interval / 1000d;

                            _SigColDetectorNoiseDrift.SIGNALS[1].AddDataPointsY(dataPoints);
                            _ASTMSignalB.AddData(dataPoints);
                            sig2Counter += dataPoints.Length;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Hooks Procedure_NextStep so each step transition runs the step setup below.
        /// </summary>
        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        /// <summary>
        /// Left empty: the run proceeds through Procedure_NextStep and the detector events instead.
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Undoes the Initialize setup on finish: stops raw signal monitoring, removes its
        /// configuration, closes the channel and restores the saved peak width, then waits up to
        /// 60000 for the detector to be ready without aborting.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Stop logging task
            Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(DetectorModule, "RDSIGMON");
            Instrument.SendCommand(DetectorModule, string.Format("PKWD {0}", _peakWidthBeforeTestExecution));

            WaitUntilReadyForStart(60000, false);
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Returns true at once when the Start state machine already reports code 129; otherwise it
        /// waits up to timeout for event 00129, and on timeout returns false, aborting only when
        /// abortTest is set.
        /// </summary>
        private bool WaitUntilReadyForStart(int timeout, bool abortTest)
        {
            Debug.WriteLine("Ensure that the detector is ready for start...");
            LCEventData e = Instrument.LookupStateMachine(DetectorModule, "Start");
            Debug.WriteLine("ReadyState: " + e.Code);

            if (e.CodeNumber != 129) //not ready?
            {
                Debug.WriteLine("Waiting until detector is ready for start...");
                if (!WaitEvent(DetectorModule, timeout, new string[] { "00129" }))
                {
                    if (abortTest)
                    {
                        Debug.WriteLine("Aborting test because detector did not become ready in time!");
                        AbortTest(Resources.Strings.FailedToStartAnalysis, TESTSTATUS.AbortedbySystem);
                    }
                    Debug.WriteLine("Timeout, detector did not become ready in time.");
                    return false;
                }
            }

            Debug.WriteLine("Detector is ready for start.");
            return true;
        }

        /// <summary>
        /// Sets up the step just entered; signal evaluation is switched off first so no samples
        /// reach calculators that are about to be replaced.
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);
            _EvaluateSignal = false;

            switch (Procedure.CurrentStepIndex)
            {
                // Initialize clears all per-run state, so a repeated run starts from empty values
                // and flags.
                case (int)ProcedureSteps.Initialize:
                    //Status handling
                    _valueDrift1 = null;
                    _valueNoise1 = null;
                    _valueDrift2 = null;
                    _valueNoise2 = null;
                    _SigColDetectorNoiseDrift = null;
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

                    // The D_ON counter reply is split by commas and its third field is shown as
                    // the elapsed warm-up time in seconds; a rejected query adds no value.
                    LCReplyData data = Instrument.SendCommand(DetectorModule, "act:cnt? \"D_ON\"");
                    if (data.Type == LCReplyData.ReplyType.ReplyAccepted)
                    {
                        string[] arr = data.Reply.Split(',');
                        AddNamedValue(Resources.Strings.ElapsedD2WarmupTime, arr[2], Resources.Strings.Seconds, true);
                    }

                    // A missing or unparsable UseCassetteWithGreenInterface value leaves the flag
                    // false, which selects the red-interface cassette.
                    bool CassetteInstalled = false;
                    bool useCassetteWithGreenInterface = false;
                    if (Values["UseCassetteWithGreenInterface"] != null)
                        bool.TryParse(Values["UseCassetteWithGreenInterface"].VALUEVAL, out useCassetteWithGreenInterface);

                    if (useCassetteWithGreenInterface)
                    {
                        CassetteInstalled = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteGreenInterface);
                    }
                    else
                    {
                        CassetteInstalled = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteRedInterface);
                    }

                    // If the required cassette is not detected, lifters are unloaded and the user
                    // is asked to install it; a failed unload returns from the step, Cancel
                    // aborts, and OK records the cassette as inserted.
                    if (!CassetteInstalled)
                    {
                        if (!UnloadAllLifters())
                            return;

                        if (ShowMessageBox(useCassetteWithGreenInterface ? Resources.Strings.PleaseInstallNoiseDriftCassetteGreen : Resources.Strings.PleaseInstallNoiseDriftCassette, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) != DialogResult.OK)
                        {
                            AbortTest(Resources.Strings.AbortedByUserWhileNoiseDriftCassetteInstallation, TESTSTATUS.AbortedbyUser);
                            break;
                        }

                        // Set inserted Cassette
                        SetInsertedCassette(useCassetteWithGreenInterface ? AvailableCassettes.DetectorTestCassetteGreenInterface : AvailableCassettes.DetectorTestCassetteRedInterface);

                        // Set test information
                        SetTestInformation(Resources.Strings.NoiseDriftUserConfirmedInstallationOfCorrectCassette);
                    }
                    // The raw data channel has to be open before monitoring is configured below;
                    // if it cannot be opened the test aborts.
                    if (!Instrument.OpenChannel(DetectorModule, "RDSIGMON"))
                    {
                        AbortTest(Resources.Strings.UnableOpenRawDataChannel, TESTSTATUS.AbortedbySystem);
                        break;
                    }

                    // Setting and copying the Value of peakWidth-parameter from LabAdvisor to later restore it
                    data = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
                    // The monitored set 0,1,11 matches the signal IDs handled in
                    // DetectorNoiseDriftTemperature_OnSignalData; monitoring is off while it is
                    // reconfigured and turned on again afterwards.
                    data = Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:SET 0,1,11");
                    data = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON:TIME 10");
                    data = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 1");

                    // The InitializeTestTimeout upper limit is multiplied by 60 for the pre-run
                    // wait, e.g. an upper limit of 30 gives 1800.
                    double preRunTimeout = 60 * Limits.GetLimitRange("InitializeTestTimeout").UPPERLIMIT;

                    // The current peak width is saved before DetectorPeakwidthNumber overrides it,
                    // so TestAutomation_Finished can restore it.
                    data = data = Instrument.SendCommand(DetectorModule, "PKWD?");
                    if (data.IsAcceptedCommand)
                    {
                        _peakWidthBeforeTestExecution = Convert.ToInt32(data.Reply);
                    }

                    // Readiness is awaited before and after the peak width change with PREP;
                    // neither wait aborts on timeout.
                    WaitUntilReadyForStart(60000, false);
                    Instrument.SendCommand(DetectorModule, string.Format("PKWD {0};PREP", Values["DetectorPeakwidthNumber"].VALUEVAL));
                    WaitUntilReadyForStart(60000, false);

                    // Prepare Pre-Run
                    data = Instrument.SendCommand(DetectorModule, "COSY:DEL 2801");
                    // Sequence 2801 is rebuilt from scratch with both signals, the pre-run start
                    // event, a wait of preRunTimeout, and then the pre-run stop event that OnEvent
                    // treats as a stabilization timeout.
                    data = Instrument.SendCommand(DetectorModule, "COSY:NEW 2801");
                    data = Instrument.SendCommand(DetectorModule, "cosy:iseq 2801," + _Signal1.GetCommandString());
                    data = Instrument.SendCommand(DetectorModule, "cosy:iseq 2801," + _Signal2.GetCommandString());
                    data = Instrument.SendCommand(DetectorModule, "cosy:evnt 2801," + _PreRunStartParamNo);
                    data = Instrument.SendCommand(DetectorModule, "COSY:WAIT 2801," + ConvertDoubleToString(preRunTimeout));
                    data = Instrument.SendCommand(DetectorModule, "cosy:evnt 2801," + _PreRunStopParamNo);
                    
                    // Update Temperature
                    Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");

                    // Here the start state is checked by its code string, and the wait is made
                    // only when it is not 00129.
                    List<LCEventData> l = Instrument.GetStateMachineList(DetectorModule);
                    LCEventData s = Instrument.LookupStateMachine(DetectorModule, "Start");
                    if (s.Code != "00129")
                    {
                        Debug.WriteLine("Detector not ready for start...");
                        Instrument.WaitForEvent(DetectorModule, 60000, true, "00129");
                    }
                    Debug.WriteLine("Detector start");

                    // Close box to enable test start
                    _CanClose = false;
                    // Starting sequence 2801 later raises the pre-run start event that advances
                    // the procedure; a rejected start aborts with the detector's localized
                    // description.
                    data = Instrument.SendCommand(DetectorModule, "strs 2801");
                    if (!data.IsAcceptedCommand)
                    {
                        AbortTest(data.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                    }
                    break;

                // Stabilization gives both calculators a window size of 4 and creates the
                // two-signal chart before enabling signal evaluation.
                case (int)ProcedureSteps.WaitStableConditions:
                    InitializeASTMCalculators(4);

                    _SigColDetectorNoiseDrift = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.DetectorSignals);
                    _SigColDetectorNoiseDrift.X_LABEL = Resources.Strings.TimeInSeconds;
                    _SigColDetectorNoiseDrift.Y_LABEL = Resources.Strings.MAU;
                    _SigColDetectorNoiseDrift.AddSignal(Resources.Strings.DADSignal1, Color.Blue);
                    _SigColDetectorNoiseDrift.AddSignal(Resources.Strings.DADSignal2, Color.Green);

                    sig1Counter = 0;
                    sig2Counter = 0;

                    _EvaluateSignal = true;
                    break;

                case (int)ProcedureSteps.NoiseDriftTempCheck:
                    // TimeForNoiseDriftTest sets both the calculator window size and the run
                    // length: 20 gives a window of 20 and an analysis time of 1200 for the
                    // sequence wait.
                    InitializeASTMCalculators(ConvertStringToInteger(Values["TimeForNoiseDriftTest"].VALUEVAL));

                    // Prepare test run
                    double analysisTime = ConvertStringToDouble(Values["TimeForNoiseDriftTest"].VALUEVAL) * 60;

                    // Sequence 2802 mirrors 2801 but frames the measurement with the test-run
                    // start and stop events.
                    data = Instrument.SendCommand(DetectorModule, "COSY:DEL 2802");
                    data = Instrument.SendCommand(DetectorModule, "COSY:NEW 2802");
                    data = Instrument.SendCommand(DetectorModule, "cosy:iseq 2802," + _Signal1.GetCommandString());
                    data = Instrument.SendCommand(DetectorModule, "cosy:iseq 2802," + _Signal2.GetCommandString());
                    data = Instrument.SendCommand(DetectorModule, "cosy:evnt 2802," + _TestRunStartParamNo);
                    data = Instrument.SendCommand(DetectorModule, "COSY:WAIT 2802," + ConvertDoubleToString(analysisTime));
                    data = Instrument.SendCommand(DetectorModule, "cosy:evnt 2802," + _TestRunStopParamNo);

                    // Update Temperature
                    Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");

                    // Start sequence
                    _CanClose = false;
                    // The start also counts as failed when the description contains "Analysis
                    // already in progress", even if the command was accepted.
                    data = Instrument.SendCommand(DetectorModule, "strs 2802");
                    if (data.CodeDescription.Contains("Analysis already in progress") || !data.IsAcceptedCommand)
                    {
                        AbortTest(data.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets _CanClose before delegating, so a later CanClose call neither stops the detector
        /// nor aborts again.
        /// </summary>
        protected void AbortTest(String Message, TESTSTATUS Status)
        {
            _CanClose = true;
            base.AbortTest(Message, Status);
        }

        /// <summary>
        /// Replaces both calculators with new ones wired to the handlers and gives both the same
        /// noise and drift window size; locking this keeps OnSignalData from feeding a calculator
        /// during replacement.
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

        /// <summary>
        /// Called on each drift B update in stabilization. The first update is discarded; after
        /// that, each update with all four flags true raises the counter from 0 to 4, and the next
        /// one stops the pre-run and advances. That makes five consecutive ready updates, and any
        /// other update resets the counter.
        /// </summary>
        private void StartTestIfReady()
        {
            if (_IsFirstEvaluation)
            {
                _IsFirstEvaluation = false; //Throw away first evaluated noise and drift result
                return;
            }

            if (_NoiseAReadyToStart && _NoiseBReadyToStart && _DriftAReadyToStart && _DriftBReadyToStart && _StableValuesCounter >= 4)
            {
                // Close run
                if (CheckForTimeout(SendWaitEvent(DetectorModule, "STOP", 15000, "00129")))
                {
                    AbortTest(Resources.Strings.TimeoutWhileStoppingPrepareRun, TESTSTATUS.AbortedbySystem);
                    return;
                }

                _EvaluateSignal = false;
                Procedure.PerformNextStep();
                return;
            }
            else if (_NoiseAReadyToStart && _NoiseBReadyToStart && _DriftAReadyToStart && _DriftBReadyToStart)
            {
                _StableValuesCounter++;
                return;
            }

            _StableValuesCounter = 0;
        }

        /// <summary>
        /// Acts only once all four result flags are set, after the test-run stop. It shows and
        /// rechecks the calculators' current values, fails on the first out-of-limit value in the
        /// order drift 1, noise 1, drift 2, noise 2, and passes otherwise.
        /// </summary>
        private void EvaluateResults()
        {
            if (!TestAutomation.IsRunning)
                return;

            if (_NoiseAResultAvailable && _DriftAResultAvailable && _NoiseBResultAvailable && _DriftBResultAvailable)
            {
                #region Display values
                _valueDrift1.SET_VALUE = ConvertDoubleToString(_ASTMSignalA.CurrentDrift);
                _valueNoise1.SET_VALUE = ConvertDoubleToString(_ASTMSignalA.CurrentNoise);
                _valueDrift2.SET_VALUE = ConvertDoubleToString(_ASTMSignalB.CurrentDrift);
                _valueNoise2.SET_VALUE = ConvertDoubleToString(_ASTMSignalB.CurrentNoise);
                #endregion
                #region Check Values
                _valueDrift1.ValidState = GetValidState(_ASTMSignalA.CurrentDrift, 2, "MaxDriftSig1");
                _valueNoise1.ValidState = GetValidState(_ASTMSignalA.CurrentNoise, 2, "MaxNoiseSig1");
                _valueDrift2.ValidState = GetValidState(_ASTMSignalB.CurrentDrift, 2, "MaxDriftSig2");
                _valueNoise2.ValidState = GetValidState(_ASTMSignalB.CurrentNoise, 2, "MaxNoiseSig2");
                #endregion

                if (!_valueDrift1.ISVALID)
                {
                    AbortTest(Resources.Strings.DriftSig1NotOK, TESTSTATUS.Failed);
                }
                else if (!_valueNoise1.ISVALID)
                {
                    AbortTest(Resources.Strings.NoiseSig1NotOK, TESTSTATUS.Failed);
                }
                else if (!_valueDrift2.ISVALID)
                {
                    AbortTest(Resources.Strings.DriftSig2NotOK, TESTSTATUS.Failed);
                }
                else if (!_valueNoise2.ISVALID)
                {
                    AbortTest(Resources.Strings.NoiseSig2NotOK, TESTSTATUS.Failed);
                }
                else
                {
                    // Test finished now
                    SetTestInformation(Resources.Strings.NoiseDriftTempStabOK);
                    TestAutomation.Finish(TESTSTATUS.Passed);
                }
            }
        }

        /// <summary>
        /// Rounds to the given decimals before comparing with the named limit range; any nonzero
        /// CompareTo result counts as Invalid.
        /// </summary>
        private NAMEDVALUES.NAMEDVALUE_VALIDSTATE GetValidState(double value, int decimals, String limitName)
        {
            return Limits.GetLimitRange(limitName).CompareTo(System.Math.Round(value, decimals)) != 0 ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid;
        }

        /// <summary>
        /// Always permits closing; while a sequence may still run, it first stops the detector,
        /// waiting up to 15000 for ready, and aborts the test as by the user.
        /// </summary>
        public bool CanClose()
        {
            if (!_CanClose)
            {
                SendWaitEvent(DetectorModule, "STOP", 15000, "00129");
                AbortTest(String.Empty, TESTSTATUS.AbortedbyUser);
            }

            return true;
        }
    }
}
