/*
 * Runs a pump pressure and leak test as a stepped procedure. The user picks a channel and may
 * purge, the pump is driven to a short stroke, then pressure control starts and raw pressure,
 * piston-phase and encoder samples stream in through PumpPressureTest_OnSignalData. Pressure
 * samples feed SetFlowDynamically, which nudges the control flow until pressure builds. Meanwhile
 * EvaluateSignals walks the three sample lists in fixed windows, derives a leak rate from encoder
 * travel and, once a window passes, waits for a longer final window before advancing the
 * procedure. The procedure's step events drive the two step switches, TestAutomation_Started saves
 * pump settings that TestAutomation_Finished sends back, and a one-second timer only updates the
 * progress bar.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Xml;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using System.Globalization;
using Agilent.LabDeviceToolkit.LC.Pumps;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
	/// <summary>
	/// The device event handlers, the timer and the procedure callbacks share the fields below;
	/// initVariables resets the per-run lists, positions and flags at each start.
	/// </summary>
	class PumpPressureTest : LCProcedureBase
	{
        #region Constants

        /// <summary>
        /// Used as the progress-bar range in seconds and, after integer division by 60, as the
        /// displayed approximate time (300 / 60 = 5, shown as "5.00 min").
        /// </summary>
        private const int mApproximateTimeSeconds = 300;
        /// <summary>
        /// Together with mPumpRawDataFactor this gives the time per raw sample used for every
        /// window size: 0.0125 * 2 = 0.025 s, so a 10 s window is 400 samples.
        /// </summary>
        private const double mPumpRawDataTimeSlices = 0.0125;
        /// <summary>
        /// Sent to the pump as the ~RDTB value in InitPumpForTest, so the window arithmetic in
        /// EvaluateSignals and SetFlowDynamically depends on the pump using this same factor;
        /// StopPump sends 24 instead.
        /// </summary>
        private const Int32 mPumpRawDataFactor = 2;
        private const Int32 mEvaluationWindow = 10; //<- 10s evaluation Window
        /// <summary>
        /// Length in seconds of each pressure window that SetFlowDynamically fits a line to; 5 /
        /// 0.025 = 200 samples.
        /// </summary>
        private const Int32 mFlowDataWindow = 5;
        /// <summary>
        /// In EvaluateSignals this becomes 60 / 0.025 = 2400 samples.
        /// </summary>
        private const Int32 mFinalEvaluationWindow = 60; //<- final evaluation Window in seconds
        /// <summary>
        /// Sent with wpvr in InitPumpForTest and also converted to samples (30 / 0.025 = 1200) to
        /// delay the final window after the leak limit is first met.
        /// </summary>
        private const Int32 mMeasureOffset = 30;
        /// <summary>
        /// Seconds after TestStartTime after which EvaluateSignals aborts the run as failed.
        /// </summary>
        private const Int32 mTestTimeOut = 300;
        /// <summary>
        /// Stroke value sent as both strk and cstr, once after purging and again before the
        /// pressure test.
        /// </summary>
        private const Int32 mStrokeLength = 20;
        /// <summary>
        /// Also the lower bound for mLocalFlow; it is sent negated in KPRS:STRT, e.g. "-0.150".
        /// </summary>
        private const Double mDefinedFlow = 0.15; //flow needed for test to be performed
        private const Int32 mDefinedBuildUpPressure = 20; //pressure needed to reach within 20 seconds after test start
        private const Int32 mDefinedTotalSecondsForPressureResponse = 20; //max timedelay to build up pressure

        /// <summary>
        /// These values are compared with Procedure.CurrentStepIndex and used to index
        /// Procedure.Steps, so they must follow the step order of the loaded procedure.
        /// </summary>
        private enum ProcedureStep
        {
            InitPump = 0,
            PrepareTest = 1,
            PurgeAir = 2,
            StopPurge = 3,
            initTest = 4,
            ClosePurge = 5,
            TestPressure = 6,
            OpenPurge = 7            
        }
        #endregion

        #region classMembers
        /// <summary>
        /// Created in TestAutomation_Started from the device driver; SelectChannel and PurgePump
        /// get the pump module from it, so it must exist before the PrepareTest step.
        /// </summary>
        private ICL_Instrument mInstr = null;
        /// <summary>
        /// Filled by SelectChannel from the dialog; PurgePump iterates it, so the channel selection
        /// must come before purging.
        /// </summary>
        private PurgeDlg.ChannelStruct[] mConfiguredChannels;
        /// <summary>
        /// Decides which signal IDs (4 and 8 for A, 5 and 9 for B), signal names and stroke actual
        /// (act:strk or act:cstr) are used.
        /// </summary>
        private bool mChannelASelected = false;
        /// <summary>
        /// Start index of the next window EvaluateSignals examines in the three sample lists; it
        /// only moves by whole windows.
        /// </summary>
        private int mCurrentPos = 0;
        /// <summary>
        /// Start index of the next 200-sample pressure window SetFlowDynamically fits.
        /// </summary>
        private int mCurrentFlowPos = 0;
        /// <summary>
        /// Sample index at which the final evaluation window ends; only meaningful while
        /// mFinalMarkerSet is true.
        /// </summary>
        private int mFinalEvaluationStartMarker = 0;
        /// <summary>
        /// The sample lists grow by whole records in PumpPressureTest_OnSignalData and are read in
        /// parallel by index, so EvaluateSignals only uses the length of the shortest one.
        /// </summary>
        private List<Double> mPressureData = new List<Double>();
        private List<Double> mEncoderData = new List<Double>();
        private List<Double> mPistonData = new List<Double>();
        /// <summary>
        /// One fitted slope per SetFlowDynamically window, in units per sample.
        /// </summary>
        private List<Double> mPressureSlopes = new List<Double>();
        /// <summary>
        /// Window leak rates split by piston phase 1 and 2; EvaluateLeakValues compares them when a
        /// final window fails outside phase 1.
        /// </summary>
        private List<Double> mAIVLeakRates = new List<Double>();
        private List<Double> mOBVLeakRates = new List<Double>();
        /// <summary>
        /// Created stopped in the constructor, started with a one-second period in the TestPressure
        /// step and stopped in StopPump; its callback runs on a thread-pool thread.
        /// </summary>
        private System.Threading.Timer mTimer;
        private Agilent.LabDeviceToolkit.Xml.SIGNAL mPressureSignal = null;
        private Agilent.LabDeviceToolkit.Xml.SIGNAL mPistonSignal = null;
        private Agilent.LabDeviceToolkit.Xml.SIGNAL mEncoderSignal = null;
        /// <summary>
        /// Displayed leak result: InitTest creates it as invalid, EvaluateSignals updates it, and
        /// the OpenPurge confirmation reads ISVALID to pass or abort.
        /// </summary>
        private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mLeakValue;
        /// <summary>
        /// Null until InitTest runs, so PumpPressureTest_OnActual only writes the flow actual once
        /// the pressure test has started.
        /// </summary>
        private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mCurrentFlowRate;
        /// <summary>
        /// Read in Automation_Initializing; its LIMITVAL is compared with leak rates divided by
        /// 1000 and its units are copied to mLeakValue.
        /// </summary>
        private Agilent.LabDeviceToolkit.Xml.LIMITVALUE mLeakLimit;
        /// <summary>
        /// Set once a window passes the leak limit with low variance; while set, EvaluateSignals
        /// waits for the final window to fill.
        /// </summary>
        private Boolean mFinalMarkerSet = false;
        /// <summary>
        /// Set when the final window fails in piston phase 1; EvaluateSignals then passes over
        /// phase-1 windows until a phase-2 window appears.
        /// </summary>
        private Boolean mWaitingForOBV = false;
        /// <summary>
        /// Set at the end of StartTestPressure; PumpPressureTest_OnSignalData drops every record
        /// before that.
        /// </summary>
        private Boolean mAcceptRawData = false;
        /// <summary>
        /// Serves two uses: StopPurgePump sets it so PumpPressureTest_OnActual can end the stroke
        /// wait after 120 s, and the pressure test sets it to now or to a future time so OnTimer
        /// can draw progress.
        /// </summary>
        private DateTime TimeMarker;
        /// <summary>
        /// Start of the pressure test; the 300 s timeout and the 20 s pressure build-up check both
        /// count from here.
        /// </summary>
        private DateTime TestStartTime;
        /// <summary>
        /// Loaded by ReadOutValues; the VALUEVAL strings are parsed as doubles in
        /// SetFlowDynamically and also pasted unchanged into pump commands.
        /// </summary>
        private Agilent.LabDeviceToolkit.Xml.VALUE mDefinedPressure;
        private Agilent.LabDeviceToolkit.Xml.VALUE mDefinedMaxFlow;
        private Agilent.LabDeviceToolkit.Xml.VALUE mDefinedHiPressure;
        /// <summary>
        /// Replies read before the test changes these settings; TestAutomation_Finished sends them
        /// back with the same command names.
        /// </summary>
        private string mOriginalHighPressure;
        private string mOriginalPIDSettings;
        private string mOriginalFlowRamp;

        /// <summary>
        /// Piston phase of the window that armed the final marker; a different phase later restarts
        /// the final window.
        /// </summary>
        private Double mStartEvaluationPistonPos;
        /// <summary>
        /// Flow currently requested from pressure control; starts at 0.2, is stepped by 0.1 in
        /// SetFlowDynamically and is kept at or above mDefinedFlow when decreasing.
        /// </summary>
        private double mLocalFlow = 0.2;
        /// <summary>
        /// Lets SelectChannel re-run itself through base.MethodInvoker when called off that
        /// invoker's thread.
        /// </summary>
        private delegate void PurgeInvoker();

        #endregion

        /// <summary>
        /// Only handlers are attached here; the instrument is first read at test start. The timer
        /// is created with infinite due time and period, so it does not fire until the TestPressure
        /// step changes it.
        /// </summary>
        public PumpPressureTest()
        {
            TestSetResource = Resources.ResourceManager.GetString("PumpPressureTest", System.Globalization.CultureInfo.InvariantCulture);    
            IsTest = true;

            Automation.Initializing += new EventHandler(Automation_Initializing);
            Automation.Activated += new EventHandler(Automation_Activated);
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            OnEvent += new EventHandler<IO.ComponentDataEventArgs>(PumpPressureTest_OnEvent);
            OnActual += new EventHandler<IO.ComponentDataEventArgs>(PumpPressureTest_OnActual);
            OnSignalData += new EventHandler<IO.ComponentDataEventArgs>(PumpPressureTest_OnSignalData);

            mTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            
        }

        /// <summary>
        /// Puts this assembly's Strings manager ahead of the base list, so its resource names are
        /// looked up there first.
        /// </summary>
        protected override System.Collections.ObjectModel.Collection<System.Resources.ResourceManager> ResourceStringManagers
        {
            get
            {
                System.Collections.ObjectModel.Collection<System.Resources.ResourceManager> list = base.ResourceStringManagers;
                list.Insert(0, Strings.ResourceManager);
                return list;
            }
        }

        /// <summary>
        /// Attaches automatic error handling through Instrument.AddAutoErrorHandler to modules
        /// taken by index from Instrument.Modules.
        /// </summary>
        void Automation_Activated(object sender, EventArgs e)
        {
            //Add autoErrorHandling
            for (int x = 0; x < Instrument.Modules.Count - 1; x++)
            {
                Instrument.AddAutoErrorHandler(Instrument.Modules[x]);
            }
        }

        /// <summary>
        /// Hooks the procedure's step and approval events and sets the module filter, the displayed
        /// time and the leak limit before a run starts.
        /// </summary>
        void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure_Skip_Abort_Handler abort_skip_handler = new Procedure_Skip_Abort_Handler(this);
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(PumpPressureTest_Procedure_NextStep);
            Procedure.Procedure_ApproveStep += new TestProcedure.Procedure_ApproveStepEventHandler(PumpPressureTest_Procedure_ConfirmStep);
            SupportedModuleType = new Regex("1312B");
            TestXML.SET_APPROXIMATE_TIME((mApproximateTimeSeconds / 60).ToString("0.00") + " min");
            mLeakLimit = (LIMITVALUE)Limits["Maxiumum leak rate"];
        }

        /// <summary>
        /// Runs at each test start: clears per-run state, builds the instrument wrapper and saves
        /// the high-pressure, PID and flow-ramp replies. It then stops the run if configuration
        /// values are missing, the pump is in its error or test state, or the MO channel cannot
        /// open.
        /// </summary>
        void TestAutomation_Started(object sender, TestStartEventArgs e)
        {            
            EPTrace.Info("StartTest(): start");
            
            initVariables();
            mInstr = new ICL_Instrument(Instrument.DeviceDriver);
            // The originals are read before any of the checks below, so they are captured even
            // when the start then aborts.
            mOriginalHighPressure = Instrument.SendCommand(ModuleUnderTest, "HIPR?").Reply;
            mOriginalPIDSettings = Instrument.SendCommand(ModuleUnderTest, "KPRS:~PID?").Reply;
            mOriginalFlowRamp = Instrument.SendCommand(ModuleUnderTest, "FRMP?").Reply;
                       
            // ReadOutValues has already set the comment and aborted when it returns false.
            if (!ReadOutValues()) return;
            else
            {
                //check pump error state
                if (Instrument.GetCommonStateMachines(ModuleUnderTest).ErrorSTM == LC1100ErrorSTM.Error)
                {
                    TestResult.SET_COMMENT = Strings.PumpErrorState;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
                //check pump tst state
                if (Instrument.GetCommonStateMachines(ModuleUnderTest).TestSTM == LC1100TestSTM.Test)
                {
                    TestResult.SET_COMMENT = Strings.PumpTestState;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
                //open MO Channel
                if (!Instrument.OpenChannel(ModuleUnderTest, "MO"))
                {
                    TestResult.SET_COMMENT = Strings.FailedToOpenChannel;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }

                TestResult.SET_PROGRESS(0, mApproximateTimeSeconds, 0);
                EPTrace.Info("StartTest(): end");
            }
        }

        /// <summary>
        /// Stops pressure control and raw data through StopPump, resends the saved HIPR, PID and
        /// flow-ramp values, and stops the monitor started for the flow and stroke actuals before
        /// closing MO.
        /// </summary>
        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            EPTrace.Info("StopTest(): start");
            StopPump();
            LCReplyData reply;
            reply = Instrument.SendCommand(ModuleUnderTest, "HIPR " + mOriginalHighPressure);
            reply = Instrument.SendCommand(ModuleUnderTest, "KPRS:~PID " + mOriginalPIDSettings);
            reply = Instrument.SendCommand(ModuleUnderTest, "FRMP " + mOriginalFlowRamp);
            Instrument.SendCommand(ModuleUnderTest, "moni:stop");
            Instrument.CloseChannel(ModuleUnderTest, "MO");
            EPTrace.Info("StopTest(): end");

        }

        /// <summary>
        /// Resets lists, positions and flags so a repeated run starts from sample 0 with flow 0.2;
        /// signals and named values are created again by InitTest, not here.
        /// </summary>
        private void initVariables()
        {
            mPressureData.Clear();
            mEncoderData.Clear();
            mPistonData.Clear();
            mPressureSlopes.Clear();
            mCurrentPos = 0;
            mCurrentFlowPos = 0;
            mFinalEvaluationStartMarker = 0;
            mFinalMarkerSet = false;
            mLocalFlow = 0.2;
            mOBVLeakRates.Clear();
            mAIVLeakRates.Clear();
            mWaitingForOBV = false;
            mAcceptRawData = false;
        }

        /// <summary>
        /// Runs when the procedure moves to a step. Steps that need the user do nothing here and
        /// continue in PumpPressureTest_Procedure_ConfirmStep, while InitPump and the skip paths
        /// advance on their own.
        /// </summary>
        private void PumpPressureTest_Procedure_NextStep()
        {
            EPTrace.Info("ProcedureNextStep: " + Procedure.CurrentStepIndex);
            //Setup Pump
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureStep.PrepareTest:
                    {
                        SelectChannel();
                        break;
                    }
                // InitPump comes first: the pump is switched on, then the procedure moves straight
                // to PrepareTest, which opens the channel dialog.
                case (int)ProcedureStep.InitPump:
                    {
                        TurnPumpOn();
                        Procedure.PerformNextStep();
                        break;
                    }
                // Nothing happens until the user confirms; the confirmation starts purging.
                case (int)ProcedureStep.PurgeAir:
                    {
                        break;
                    }
                // When the purge step is already Done, this step is skipped and purging stopped
                // without waiting for the user.
                case (int)ProcedureStep.StopPurge:
                    {
                        if (Procedure.Steps[(int)ProcedureStep.PurgeAir].STEPSTATUS == STEPSTATUS.Done)
                        {
                            Procedure.SkipStep();
                            StopPurgePump();
                        }
                        break;
                    }
                // The move on from initTest comes from PumpPressureTest_OnActual once the stroke
                // target or 120 s is reached.
                case (int)ProcedureStep.initTest:
                    {
                        break;                            
                    }
                case (int)ProcedureStep.ClosePurge:
                    {
                        if (Procedure.Steps[(int)ProcedureStep.PurgeAir].STEPSTATUS == STEPSTATUS.Done)
                        {
                            Procedure.SkipStep();
                        }                        
                        break;
                    }
                // The timer fires at once and then every second to drive OnTimer.
                case (int)ProcedureStep.TestPressure:
                    {
                        EPTrace.Info("Starting Pressure test...");
                        StartTestPressure();
                        mTimer.Change(0, 1000);
                        break;
                    }
                // Reached from EvaluateSignals; stopping here ends pressure control before the
                // user is asked to confirm.
                case (int)ProcedureStep.OpenPurge:
                    {
                        StopPump();
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the user's confirmation of the current step. For the purge steps it starts or
        /// stops the purge and advances, and for OpenPurge it ends the run using the last leak
        /// result.
        /// </summary>
        private void PumpPressureTest_Procedure_ConfirmStep(bool NeedVerifyInput, string UserInput)
        {
            EPTrace.Info("ProcedureConfirmStep: " + Procedure.CurrentStepIndex);
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureStep.PrepareTest:
                    {
                        Procedure.PerformNextStep();                        
                        break;
                    }
                case (int)ProcedureStep.PurgeAir:
                    {
                        PurgePump();
                        Procedure.PerformNextStep();
                        break;
                    }
                // Advances first, then sends the low-flow and stroke commands; StopPurgePump also
                // sets TimeMarker, from which PumpPressureTest_OnActual measures the 120 s limit
                // during initTest.
                case (int)ProcedureStep.StopPurge:
                    {
                        Procedure.PerformNextStep();
                        StopPurgePump();
                        break;
                    }
                case (int)ProcedureStep.ClosePurge:
                    {
                        Procedure.PerformNextStep(); 
                        break;
                    }
                // TestPressure has no confirmation action; it ends through EvaluateSignals.
                case (int)ProcedureStep.TestPressure:
                    {
                        break;
                    }
                // A valid leak value passes the run; anything else ends it as aborted by the user.
                case (int)ProcedureStep.OpenPurge:
                    {
                        if (mLeakValue.ISVALID == true)
                        {
                            TestAutomation.Finish(TESTSTATUS.Passed);
                        }
                        else
                        {
                            TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Device events are only logged; no action is taken on them.
        /// </summary>
        private void PumpPressureTest_OnEvent(object sender, IO.ComponentDataEventArgs e)
        {
            LCEventData eData = e.Data as LCEventData;
            EPTrace.Info("OnEvent(): " + eData.EventType + eData.Code + " : " + eData.CodeDescription);
        }

        /// <summary>
        /// Draws progress from TimeMarker. While TimeMarker lies in the future the bar value is 300
        /// plus the negative runtime; otherwise it is the elapsed seconds, capped at 300.
        /// </summary>
        private void OnTimer(object state)
        {
            TimeSpan runtime = DateTime.Now.Subtract(TimeMarker);

            // Example: after the final marker sets TimeMarker 120 s ahead, a tick 30 s later gives
            // a runtime of -90 and a progress value of 300 - 90 = 210.
            if ((int)runtime.TotalSeconds < 0)
            {
                // Countdown stage, the progress bar is further to the right and fills in from the right to the left (re-uses the same colour as we haven't reached the evaluation time yet)
                TestResult.SET_PROGRESS((int)(mApproximateTimeSeconds + runtime.TotalSeconds), mApproximateTimeSeconds, 0);
            }
            else
            {
                if ((int)runtime.TotalSeconds > mApproximateTimeSeconds)
                    TestResult.SET_PROGRESS(mApproximateTimeSeconds, mApproximateTimeSeconds, 0);
                else
                    TestResult.SET_PROGRESS((int)runtime.TotalSeconds, mApproximateTimeSeconds, 0);
            }
        }

        /// <summary>
        /// Receives raw-data records and appends their samples to the lists for the selected
        /// channel. Every non-empty data record, whatever its signal ID, ends with an
        /// EvaluateSignals call.
        /// </summary>
        private void PumpPressureTest_OnSignalData(object sender, IO.ComponentDataEventArgs e)
        {
            LCSignalData rData = e.Data as LCSignalData;
            
            // Records arriving before StartTestPressure sets mAcceptRawData are logged and
            // dropped, including any sent between rawd:strt and the flag being set.
            if (!mAcceptRawData)
            {
                EPTrace.Error("ERROR: Received Rawdata before Test has initiated!");
                return;
            }

            switch (rData.RecordType)
            {
                case LCSignalData.RecordTypes.CompleteMonitorInfo: EPTrace.Info("Monitor record received"); break;
                case LCSignalData.RecordTypes.SignalStart: EPTrace.Info("Monitor start record received"); break;
                case LCSignalData.RecordTypes.SignalStop: EPTrace.Info("Monitor stop record received"); break;
                case LCSignalData.RecordTypes.Data:
                    {
                        // Empty records are ignored and trigger no evaluation.
                        if (rData.DataPoints.Count == 0) return;
                        double[] scaledValues = new double[rData.DataPoints.Count];
                        // Signal 0 is pressure for both channels. Piston phase and encoder come as
                        // 4 and 8 for channel A and as 5 and 9 for channel B; the other channel's
                        // IDs are ignored.
                        switch (rData.SignalID)
                        {
                            case 0: //pressure channel in Pascal                                
                                for (int i = 0; i < rData.DataPoints.Count; i++)
                                {
                                    scaledValues[i] = rData.DataPoints[i] / 100; //convert Pascal to bar                                    
                                }
                                mPressureData.AddRange(scaledValues);
                                if (mPressureSignal == null) EPTrace.Error("ERROR: Signal is nothing !!!");
                                if (scaledValues == null) EPTrace.Error("ERROR: Signal is nothing !!!");
                                if ((scaledValues.Length == 0)) EPTrace.Error("ERROR: values length = 0 !!!");
                                mPressureSignal.AddDataPointsY(scaledValues);
                                // Flow adjustment is driven only by pressure records.
                                SetFlowDynamically();
                                break;
                            case 4:
                                if (mChannelASelected)
                                {                                    
                                    for (int i = 0; i < rData.DataPoints.Count; i++)
                                    {
                                        scaledValues[i] = rData.DataPoints[i];
                                    }
                                    mPistonData.AddRange(scaledValues);
                                    mPistonSignal.AddDataPointsY(scaledValues);
                                }
                                break;
                            case 5:
                                if (!mChannelASelected)
                                {                                    
                                    for (int i = 0; i < rData.DataPoints.Count; i++)
                                    {
                                        scaledValues[i] = rData.DataPoints[i];
                                    }
                                    mPistonData.AddRange(scaledValues);
                                    mPistonSignal.AddDataPointsY(scaledValues);
                                }
                                break;
                            case 8:
                                if (mChannelASelected)
                                {                                    
                                    for (int i = 0; i < rData.DataPoints.Count; i++)
                                    {
                                        scaledValues[i] = rData.DataPoints[i];
                                    }
                                    mEncoderData.AddRange(scaledValues);
                                    mEncoderSignal.AddDataPointsY(scaledValues);
                                }
                                break;
                            case 9:
                                if (!mChannelASelected)
                                {                                    
                                    for (int i = 0; i < rData.DataPoints.Count; i++)
                                    {
                                        scaledValues[i] = rData.DataPoints[i];
                                    }
                                    mEncoderData.AddRange(scaledValues);
                                    mEncoderSignal.AddDataPointsY(scaledValues);
                                }
                                break;
                            case 6: break; //column pressure
                            case 7: break; //user defined value
                        }
                        // Called after each record, while the three lists grow at different times,
                        // so EvaluateSignals works from their minimum length.
                        EvaluateSignals();
                        break;
                    }
            }
        }

        /// <summary>
        /// Shows the flow actual in mCurrentFlowRate and, during initTest, ends the stroke wait.
        /// </summary>
        private void PumpPressureTest_OnActual(object sender, IO.ComponentDataEventArgs e)
        {
            LCActualsData aData = e.Data as LCActualsData;
            if (mCurrentFlowRate != null)
                mCurrentFlowRate.SET_VALUE = aData.GetActualDoubleParam("act:flow", 0).ToString("0.000");
            string strokeKey;
            
            if (Procedure.CurrentStepIndex == (int)ProcedureStep.initTest)
            {
                EPTrace.Info("Current Stroke: " + aData.GetActualStringParam("act:strk", 0));
                strokeKey = mChannelASelected ? "act:strk" : "act:cstr";                                
                // Proceeds when the selected channel's stroke actual is below 25, e.g. 20, or when
                // 120 s have passed since StopPurgePump set TimeMarker. Flow is set to 0 before
                // advancing to ClosePurge.
                if (aData.GetActualDoubleParam(strokeKey, 0) < 25 || DateTime.Now.Subtract(TimeMarker).TotalSeconds > 120)
                {
                    EPTrace.Info("Target Stroke reached: " + aData.GetActualStringParam("strk", 0) + " in: " + DateTime.Now.Subtract(TimeMarker).TotalSeconds + " seconds");
                    Instrument.SendCommand(ModuleUnderTest, "flow 0");
                    Procedure.PerformNextStep();
                }
            }            
        }
                      
        /// <summary>
        /// Creates the result signals, switches the pump on, starts the flow monitor, configures
        /// raw data and starts pressure control at the defined pressure and flow, then starts raw
        /// data. The lists and signals must exist and the start time must be set before
        /// mAcceptRawData lets samples in.
        /// </summary>
        private void StartTestPressure()
        {
            EPTrace.Info("StartTestPressure(): start");
            InitTest();
            if (!Instrument.OpenChannel(ModuleUnderTest, "RD"))
            {
                EPTrace.Error("Failed to Open RD Channel");
                TestResult.SET_COMMENT = Strings.FailedToOpenChannel;
                TestAutomation.Abort(TESTSTATUS.Failed);
            }

            if (!TurnPumpOn()) return;
            
            if (!Instrument.OpenChannel(ModuleUnderTest, "MO"))
            {
                TestResult.SET_COMMENT = Strings.FailedToOpenChannel;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            Instrument.SendManagedCommand(ModuleUnderTest, "moni:strt 1,\"act:flow?\"");
            InitPumpForTest();
            // With a PressureLimit of "400" this sends "KPRS:STRT 400,-0.150,0";
            // SetFlowDynamically later resends it with other flows.
            Instrument.SendCommand(ModuleUnderTest, "KPRS:STRT " + mDefinedPressure.VALUEVAL + ",-" + mDefinedFlow.ToString("0.000", CultureInfo.InvariantCulture) + ",0");
            Instrument.SendCommand(ModuleUnderTest, "KPRS:AIV 0");
            LCReplyData answer = Instrument.SendCommand(ModuleUnderTest, "rawd:strt");            
            // Both times are taken after rawd:strt; TimeMarker moves here from its stroke-wait use
            // to being the progress baseline.
            TestStartTime = DateTime.Now;  
            TimeMarker = DateTime.Now;
            mAcceptRawData = true;
            EPTrace.Info("StartTestPressure(): end");
            return;
        }

        /// <summary>
        /// Maps phase values after truncating to int: 1 gives AIV, 2 gives OBV, anything else, e.g.
        /// 0 or 3, gives an empty label. Only used for logging.
        /// </summary>
        private string PistonPhase(double pistonPos)
        {
            switch ((int)pistonPos)
            {
                case 1: return "AIV";
                case 2: return "OBV";
                default: return "";
            }
        }

        /// <summary>
        /// Requires PressureLimit, MaxFlow and HiPressureLimit. The first missing one, or a missing
        /// Values collection, sets the configuration comment, aborts the run and returns false.
        /// </summary>
        private Boolean ReadOutValues()
        {
            if (Values != null)
            {
                mDefinedPressure = Values["PressureLimit"];
                if (mDefinedPressure == null)
                {
                    TestResult.SET_COMMENT = Strings.TestConfigurationInvalid;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return false;
                }
                mDefinedMaxFlow = Values["MaxFlow"];
                if (mDefinedMaxFlow == null)
                {
                    TestResult.SET_COMMENT = Strings.TestConfigurationInvalid;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return false;
                }
                mDefinedHiPressure = Values["HiPressureLimit"];
                if (mDefinedHiPressure == null)
                {
                    TestResult.SET_COMMENT = Strings.TestConfigurationInvalid;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return false;
                }
            }
            else
            {
                TestResult.SET_COMMENT = Strings.TestConfigurationInvalid;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Has to run on base.MethodInvoker's thread, so it re-invokes itself there when
        /// InvokeRequired is true.
        /// </summary>
        private void SelectChannel()
        {
            if (base.MethodInvoker.InvokeRequired)
            {
                base.MethodInvoker.Invoke(new PurgeInvoker(SelectChannel));
                return;
            }
            //Determine Channel under test and notify user
            PurgeDlg dlg = new PurgeDlg();
            dlg.Title(Strings.dialogTestChannelSelectionTitle);
            dlg.Description(Strings.dialogTestChannelSelectionPrompt);
            dlg.ShowPurgeParams(false);
            dlg.TwoChannelTest(Convert.ToBoolean(false));           
            dlg.Module(ModuleUnderTest.ModuleType, ModuleUnderTest.ModuleOptions);        
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.Cancel)
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            }
            mConfiguredChannels = dlg.Channels;
            // Channel A is chosen when the first entry is selected or, with more than two entries,
            // the second; otherwise B. This choice fixes the signal IDs in
            // PumpPressureTest_OnSignalData and the stroke actual in PumpPressureTest_OnActual.
            if (mConfiguredChannels[0].Selected || (mConfiguredChannels.Length > 2 && mConfiguredChannels[1].Selected))
            {
                mChannelASelected = true;
                TestResult.NAMEDVALUES.Add(Strings.ResultValChannel, "A", "", DISPLAYLEVEL.Standard);
            }
            else
            {
                mChannelASelected = false;
                TestResult.NAMEDVALUES.Add(Strings.ResultValChannel, "B", "", DISPLAYLEVEL.Standard);
            }
            ICL_Pump pump = mInstr.GetModule<ICL_Pump>(ModuleUnderTest.ModuleUniqueIdentifier);
            // Each selected entry's ID is parsed into PumpChannel, so IDs must match that enum's
            // names or Enum.Parse throws.
            for (int i = 0; i < mConfiguredChannels.Length; i++)
            {
                PurgeDlg.ChannelStruct channel = mConfiguredChannels[i];
                if (channel.Selected)
                {
                    pump.SetChannel((PumpChannel)Enum.Parse(typeof(PumpChannel), channel.ID));                    
                }
            }
        }

        /// <summary>
        /// Purges by switching to each selected channel and setting flow 5; a rejected reply sets
        /// the comment and aborts the run.
        /// </summary>
        private void PurgePump()
        {
            EPTrace.Info("PurgePump(): start");
            if (!TurnPumpOn()) return;
            ICL_Pump pump = mInstr.GetModule<ICL_Pump>(ModuleUnderTest.ModuleUniqueIdentifier);
            for (int i = 0; i < mConfiguredChannels.Length; i++)
            {
                PurgeDlg.ChannelStruct channel = mConfiguredChannels[i];
                if (channel.Selected)
                {
                    ICL_Reply answer1 = pump.SetChannel((PumpChannel)Enum.Parse(typeof(PumpChannel), channel.ID));
                    if (!answer1)
                    {
                        TestResult.SET_COMMENT = String.Format(Strings.PurgeFailed, answer1);
                        TestAutomation.Abort(TESTSTATUS.Failed);
                    }                                        
                    
                    LCReplyData answer2 = pump.SendCommand("FLOW 5");
                    if (!answer2.IsAcceptedCommand)
                    {
                        TestResult.SET_COMMENT = String.Format(Strings.PurgeFailed, answer2.Reply);
                        TestAutomation.Abort(TESTSTATUS.Failed);
                    }
                }
            }
            EPTrace.Info("PurgePump(): end");
        }

        /// <summary>
        /// Prepares the initTest step. Low flow and stroke 20 move the pump toward a short stroke,
        /// the monitor requests flow and both stroke actuals for PumpPressureTest_OnActual, and
        /// TimeMarker starts the 120 s stroke limit.
        /// </summary>
        private void StopPurgePump()
        {
            TimeMarker = DateTime.Now;
            EPTrace.Info("Setting lowest flow to change to lowest stroke");
            LCReplyData answer;
            // mDefinedFlow formats invariantly as "0.15", so this sends "flow 0.15".
            answer = Instrument.SendCommand(ModuleUnderTest, "flow " + mDefinedFlow.ToString(CultureInfo.InvariantCulture));
            answer = Instrument.SendCommand(ModuleUnderTest, "strk " + mStrokeLength);
            answer = Instrument.SendCommand(ModuleUnderTest, "cstr " + mStrokeLength);
            answer = Instrument.SendCommand(ModuleUnderTest, "moni:strt 1,\"act:flow?;act:strk?;act:cstr?\"");
        }

        /// <summary>
        /// Acts on three act:pump? replies. For 0 it sets flow 0, sends pump 1 and waits up to 30 s
        /// for event 2101 or 2104; for 2 it does the same but waits only for 2104; for 3 it just
        /// waits for 2104. Other replies need nothing.
        /// </summary>
        private Boolean TurnPumpOn()
        {
            EPTrace.Info("TurnPumpOn(): start");
            try
            {
                LCReplyData replyPump = Instrument.SendCommand(ModuleUnderTest, "act:pump?");
                if (int.Parse(replyPump.Reply) == 0)
                {
                    LCReplyData replyflow = Instrument.SendCommand(ModuleUnderTest, "flow 0");
                    replyPump = Instrument.SendAndWaitForEvent(ModuleUnderTest, "pump 1", 30000, true, "2101", "2104");
                }
                else if (int.Parse(replyPump.Reply) == 2)
                {
                    LCReplyData replyflow = Instrument.SendCommand(ModuleUnderTest, "flow 0");
                    replyPump = Instrument.SendAndWaitForEvent(ModuleUnderTest, "pump 1", 30000, true, "2104");
                }
                else if (int.Parse(replyPump.Reply) == 3)
                {
                    Instrument.WaitForEvent(ModuleUnderTest, 30000, true, "2104");
                }
            }
            catch (LCModuleWaitForEventException)
            {
                // Progress 10 of 10 fills the bar before the abort.
                TestResult.SET_PROGRESS(10, 10, 0);
                TestResult.SET_COMMENT = Strings.PumpOnFailure;
                TestAutomation.Abort(TESTSTATUS.Failed);
                EPTrace.Info("TurnPumpOn(): end (FAILURE)");
                return false;
            }
            EPTrace.Info("TurnPumpOn(): end");
            return true;
        }

        /// <summary>
        /// Creates three result plots (pressure, piston phase with a 0 to 3 axis, encoder) with the
        /// same x step, plus the leak and flow named values. The piston and encoder signal names
        /// depend on the selected channel, so SelectChannel must have run first.
        /// </summary>
        private void InitTest()
        {
            EPTrace.Info("InitTest(): start");
            string pistonSignalName = mChannelASelected ? Strings.PistonChannelA_SignalName : Strings.PistonChannelB_SignalName;
            string encSignalName = mChannelASelected ? Strings.EncoderChannelA_SignalName : Strings.EncoderChannelB_SignalName;

            SIGNALCOLLECTION sc = TestResult.SIGNALCOLLECTIONS.Add(Strings.PressurePlot_SignalCollectionName, AxisLabels.Time, AxisLabels.Pressure_in_bar);
            mPressureSignal = sc.AddSignal(Strings.PumpPressure_SignalName, System.Drawing.Color.Blue);
            mPressureSignal.SET_XSTEP(0.0, 0.0004166666666666667);
            
            sc = TestResult.SIGNALCOLLECTIONS.Add(Strings.PistonDirections_SignalCollectionName, AxisLabels.Time, Strings.PistonMovement_AxisLabel);
            sc.SET_GRAPH_YAXIS_SCALE(0, 3);
            sc.DISPLAYLEVEL = DISPLAYLEVEL.Advanced;                        
            mPistonSignal = sc.AddSignal(pistonSignalName, System.Drawing.Color.Green);
            mPistonSignal.SET_XSTEP(0.0, 0.0004166666666666667);

            sc = TestResult.SIGNALCOLLECTIONS.Add(Strings.EncoderValues_SignalCollectionName, AxisLabels.Time, Strings.EncoderValues_AxisLabel);
            sc.DISPLAYLEVEL = DISPLAYLEVEL.Advanced;                        
            mEncoderSignal = sc.AddSignal(encSignalName, System.Drawing.Color.DarkKhaki);
            mEncoderSignal.SET_XSTEP(0.0, 0.0004166666666666667);

            mLeakValue = TestResult.NAMEDVALUES.Add();            
            mLeakValue.SET_NAME = Strings.ResourceManager.GetString("LeakValue", System.Globalization.CultureInfo.InvariantCulture);
            mLeakValue.NAME_LOCALIZED = Strings.LeakValue;
            mLeakValue.SET_UNIT = mLeakLimit.LIMITUNIT;
            mLeakValue.NAMEDVALUE_UNIT_LOCALIZED = mLeakLimit.LIMITUNIT_LOCALIZED;
            // Starts invalid, so confirming OpenPurge before any evaluation aborts.
            mLeakValue.SET_ISVALID = false;
            mLeakValue.Show();

            mCurrentFlowRate = TestResult.NAMEDVALUES.Add();
            mCurrentFlowRate.SET_NAME = Strings.ResourceManager.GetString("CurrentFlow_ResultValueName", System.Globalization.CultureInfo.InvariantCulture);
            mCurrentFlowRate.NAME_LOCALIZED = Strings.CurrentFlow_ResultValueName;
            mCurrentFlowRate.SET_UNIT = "ml/min";
            mCurrentFlowRate.NAMEDVALUE_UNIT_LOCALIZED = Units.Milliliter_per_Minute;
            mCurrentFlowRate.Show();
            EPTrace.Info("InitTest(): end"); 
        }

        /// <summary>
        /// Applies the test settings: HiPressureLimit via DIR:HIPR, both strokes, a raw-data reset
        /// and configuration using mPumpRawDataFactor, wpvr with the 30 s measure offset, and the
        /// PID and flow-ramp values that TestAutomation_Finished later replaces with the saved
        /// replies.
        /// </summary>
        private void InitPumpForTest()
        {
            EPTrace.Info("InitPumpForTest(): start");
            LCReplyData answer = Instrument.SendCommand(ModuleUnderTest, "DIR:HIPR " + mDefinedHiPressure.VALUEVAL);
            answer = Instrument.SendCommand(ModuleUnderTest, "strk " + mStrokeLength);
            answer = Instrument.SendCommand(ModuleUnderTest, "cstr " + mStrokeLength);
            answer = Instrument.SendCommand(ModuleUnderTest, "rawd:rset");            
            answer = Instrument.SendCommand(ModuleUnderTest, "rawf 0,40");
            answer = Instrument.SendCommand(ModuleUnderTest, "raws 817");
            answer = Instrument.SendCommand(ModuleUnderTest, "~RDTB " + mPumpRawDataFactor.ToString());
            answer = Instrument.SendCommand(ModuleUnderTest, "~RDPR 0");
            answer = Instrument.SendCommand(ModuleUnderTest, "wpvr " + mMeasureOffset + ",0.000,0"); //<- turned AIV off
            answer = Instrument.SendCommand(ModuleUnderTest, "KPRS:~PID 1,5,500");
            answer = Instrument.SendCommand(ModuleUnderTest, "FRMP 5");
            EPTrace.Info("InitPumpForTest(): end");
        }

        /// <summary>
        /// Undoes the test state: stops the timer and pressure control, stops and resets raw data,
        /// closes RD, puts ~RDTB and ~RDPR back to 24 and 1, and sets flow 0. It is called from the
        /// OpenPurge step and from TestAutomation_Finished, so it may run twice.
        /// </summary>
        private void StopPump()
        {
            EPTrace.Info("StopPump(): start");
            mTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            TestResult.SET_PROGRESS(mApproximateTimeSeconds, mApproximateTimeSeconds, 0);
            LCReplyData answer = Instrument.SendCommand(ModuleUnderTest, "kprs:stop");
            answer = Instrument.SendCommand(ModuleUnderTest, "rawd:stop");
            answer = Instrument.SendCommand(ModuleUnderTest, "rawd:rset");
            Instrument.CloseChannel(ModuleUnderTest, "RD");
            answer = Instrument.SendCommand(ModuleUnderTest, "~RDTB 24");
            answer = Instrument.SendCommand(ModuleUnderTest, "~RDPR 1");
            answer = Instrument.SendCommand(ModuleUnderTest, "FLOW 0");
            EPTrace.Info("StopPump(): stop");
        }

        /// <summary>
        /// Consumes the sample lists one 10 s window at a time and skips windows in which the
        /// piston phase changes. It computes a leak rate from encoder travel and arms a final 60 s
        /// window the first time that rate is below the limit with variance at most 0.1. Once data
        /// covers the final window, it either advances the procedure or waits for the next phase.
        /// </summary>
        private void EvaluateSignals()
        {
            // The timeout check comes first, so it also fires while no window is ready.
            if (DateTime.Now.Subtract(TestStartTime).TotalSeconds > mTestTimeOut)
            {
                EPTrace.Info("Total Test time reached. elapsed: " + DateTime.Now.Subtract(TestStartTime).TotalSeconds + " timeout: " + mTestTimeOut);
                TestResult.SET_COMMENT = Strings.TestTimeOut.Replace("*",(mApproximateTimeSeconds/60).ToString("0.00"));
                TestResult.SET_COMMENT = Strings.RecommendPumpTest;
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }            

            //Define Evaluation Windowsize in mPumpTimeSlice Windows
            const int evaluationWindowSize = (int)(mEvaluationWindow / (mPumpRawDataTimeSlices * mPumpRawDataFactor));
            const int finalEvaluationWindowSize = (int)(mFinalEvaluationWindow / (mPumpRawDataTimeSlices * mPumpRawDataFactor));
            const int measureOffsetWindowSize = (int)(mMeasureOffset / (mPumpRawDataTimeSlices * mPumpRawDataFactor));
            
            // Nothing happens until all three lists hold data.
            if (mPistonData.Count == 0 || mPressureData.Count == 0 || mEncoderData.Count == 0) return;

            int minimumDataCount = (int)Agilent.LabDeviceToolkit.Analysis.Math.MinArray(mPistonData.Count, mPressureData.Count, mEncoderData.Count);
            // Waits until the shortest list holds a full window beyond mCurrentPos, so a partial
            // window is checked again on the next record.
            if ((mCurrentPos + evaluationWindowSize) > minimumDataCount) return;
            EPTrace.Info("EvaluateSignals(): evaluating a signal area...");

            //Evaulate per PistonPosition change, to evaluate different types of leaks!!
            Double piston = mPistonData[mCurrentPos];
            // After a failed final window in phase 1, phase-1 windows are passed over until a
            // phase-2 window is seen.
            if (mWaitingForOBV && piston == 1)
            {
                EPTrace.Info("Waiting for obv turn");
                mCurrentPos += evaluationWindowSize;
                return;
            }
            else
            {
                if (mWaitingForOBV && piston == 2)
                {
                    mWaitingForOBV = false;
                }
            }

            // A window counts only if its phase stays constant: in phase 1 a maximum other than 1
            // means it turned, otherwise a minimum other than the start value does. Such windows
            // are skipped whole.
            if (piston == 1)
            {
                if (piston != Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(mPistonData.GetRange(mCurrentPos, evaluationWindowSize).ToArray()))
                {
                    EPTrace.Info("PistonChange detected -> no evaluation 1 -> 2");                    
                    mCurrentPos += evaluationWindowSize;                    
                    return;
                }
            }
            else
            {
                if (piston != Agilent.LabDeviceToolkit.Analysis.Math.MinArray(mPistonData.GetRange(mCurrentPos, evaluationWindowSize).ToArray()))
                {
                    EPTrace.Info("PistonChange detected -> no evaluation 2 -> 1");
                    mCurrentPos += evaluationWindowSize;
                    return;
                }
            }
            //-> evaluate leakrate
            Double leakrate = System.Math.Abs(mEncoderData[mCurrentPos] - mEncoderData[mCurrentPos + evaluationWindowSize - 1]) * 6.7 * 60 / mEvaluationWindow;
            // Phases other than 1 and 2 still set the displayed value but are not recorded in
            // either list.
            switch ((int)piston)
            {
                case 1:
                    mAIVLeakRates.Add(leakrate);
                    break;
                case 2:
                    mOBVLeakRates.Add(leakrate);
                    break;
            }            

            Double pressure = Agilent.LabDeviceToolkit.Analysis.Math.Mean(mPressureData.GetRange(mCurrentPos, evaluationWindowSize).ToArray());
            
            // The pressure variance is requested from the pump for each window; a reply that is
            // not accepted counts as variance 0.
            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "act:pvr?");            
            string variance = reply.Reply;
            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                variance = "0";
            }

            EPTrace.Info("Current leakvalue (" + PistonPhase(piston) + "): " + leakrate.ToString("0.00") + " [nl]/min Pressure: " + pressure.ToString("0.00") + " [bar]  Variance: " + (double.Parse(variance, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.000")
                + " Windowedges: " + mCurrentPos + " - " + (mCurrentPos + evaluationWindowSize - 1));

            // Arms the final window only once. Its end is placed 2400 + 1200 samples past the
            // current window start, so at mCurrentPos 4000 the final window covers samples 5200 to
            // 7599. TimeMarker moves 60 + 2 * 30 = 120 s ahead for the progress countdown.
            if (leakrate/1000 < mLeakLimit.LIMITVAL && !mFinalMarkerSet && (double.Parse(variance, System.Globalization.CultureInfo.InvariantCulture)) <= 0.1)
            {
                EPTrace.Info("Leaklimit reached.");
                //set marker for last evaluation period
                mFinalMarkerSet = true;
                mFinalEvaluationStartMarker = mCurrentPos + finalEvaluationWindowSize + measureOffsetWindowSize; //<- adds measure offset plus 60seconds evaluation period to check if no higher leakrates appear
                TimeMarker = DateTime.Now.AddSeconds(mFinalEvaluationWindow + 2 * mMeasureOffset);
                //get pistonphase
                mStartEvaluationPistonPos = piston;
            }

            //Wenn Pistonposition nach dem es OK ergeben hat sich änderst wird wieder gemessen.
            if (piston != mStartEvaluationPistonPos && mFinalMarkerSet)
            {
                EPTrace.Info("Piston has changed during evaluation -> Final evaluation resetted!");
                //set marker for last evaluation period
                mFinalMarkerSet = true;
                mFinalEvaluationStartMarker = mCurrentPos + finalEvaluationWindowSize; //<- adds +60seconds evaluation period to check if no higher leakrates appear
                TimeMarker = DateTime.Now.AddSeconds(mFinalEvaluationWindow + 2 * mMeasureOffset);
                //get pistonphase
                mStartEvaluationPistonPos = piston;
            }

            // Until the final window decides, the displayed value follows the latest 10 s window,
            // divided by 1000 and marked valid when not above the limit.
            mLeakValue.SET_VALUE = ((double)(leakrate / 1000)).ToString("0.00");
            mLeakValue.SET_ISVALID = ((leakrate / 1000) > mLeakLimit.LIMITVAL) ? false : true;

            // Runs once the shortest list reaches the marker. Because the marker is at least 2400,
            // both encoder indices stay inside the lists. This branch leaves mCurrentPos
            // unchanged.
            if (mFinalEvaluationStartMarker <= minimumDataCount && mFinalMarkerSet)
            {
                //ok now evaluate the past 60seconds for Pressurevariance and Leakrate.
                leakrate = System.Math.Abs(mEncoderData[mFinalEvaluationStartMarker - finalEvaluationWindowSize] - mEncoderData[mFinalEvaluationStartMarker - 1]) * 6.7 * 60 / mFinalEvaluationWindow;
               
                EPTrace.Info("Final leakvalue: " + leakrate.ToString("0.00") + " [nl]/min Pressure: " + pressure + " [bar] Windowedges: " + (mFinalEvaluationStartMarker - 1) + " - " + (mFinalEvaluationStartMarker - finalEvaluationWindowSize));
                
                //Set Final Leakrate!!
                mLeakValue.SET_VALUE = ((double)(leakrate / 1000)).ToString("0.00");
                mLeakValue.SET_ISVALID = ((leakrate / 1000) > mLeakLimit.LIMITVAL) ? false : true;

                EPTrace.Info("Test duration: " + DateTime.Now.Subtract(TestStartTime).TotalMinutes.ToString("0.00"));

                // A passing final window advances to OpenPurge. A failing one in phase 1 is
                // retried after the OBV turn; otherwise the per-phase rates are compared and the
                // procedure advances with the value left invalid.
                if (mLeakValue.ISVALID)
                {
                    Procedure.PerformNextStep();
                }
                else
                {
                    if (piston == 1)
                    {
                        EPTrace.Info("Final evaluation fell out of spec -> possible AIV problem waiting for obv turn...");
                        mFinalMarkerSet = false;
                        mWaitingForOBV = true;
                    }
                    else
                    {
                        EvaluateLeakValues();
                        Procedure.PerformNextStep();
                    }
                }
            }
            else
                mCurrentPos += evaluationWindowSize;
        }
             
        /// <summary>
        /// Sets the pump-test recommendation only when exactly one phase had at least one window
        /// rate within the limit. Both or neither in range, or an empty list for either phase,
        /// leave the comment as it is. E.g. AIV rates 300 and 100 with limit 0.2 and all OBV rates
        /// above it put AIV in range (0.1) and OBV out, so the comment is set.
        /// </summary>
        private void EvaluateLeakValues()
        {
            Boolean AIVInRange = false;
            Boolean OBVInRange = false;
            if ((mAIVLeakRates.Count == 0) || (mOBVLeakRates.Count == 0)) return;

            for (int i = 0; i < mAIVLeakRates.Count; i++)
            {
                if ((mAIVLeakRates[i] / 1000) <= mLeakLimit.LIMITVAL)
                {
                    EPTrace.Info("AIV LeakRate in Range with: " + mAIVLeakRates[i].ToString());
                    AIVInRange = true;
                }
            }
            for (int i = 0; i < mOBVLeakRates.Count; i++)
            {
                if ((mOBVLeakRates[i] / 1000) <= mLeakLimit.LIMITVAL)
                {
                    EPTrace.Info("OBV LeakRate in Range with: " + mOBVLeakRates[i].ToString());
                    OBVInRange = true;
                }
            }

            if (((OBVInRange == true) && (AIVInRange == true)) || ((OBVInRange == false) && (AIVInRange == false))) return;
            else
            {
                TestResult.SET_COMMENT = Strings.RecommendPumpTest;
            }            
        }

        /// <summary>
        /// Adjusts the pressure-control flow from 5 s pressure windows. Above the defined pressure
        /// it drops to mDefinedFlow once; below it, it fits a line to the window, raises or lowers
        /// mLocalFlow by 0.1 and resends KPRS:STRT. It aborts if pressure is still at or below 20
        /// after 20 s.
        /// </summary>
        private void SetFlowDynamically()
        {
            double slope = 0;
            double m_y = 0;
            double sd_res = 0;
            double[] a = null;
            LCReplyData result;
            
            if (Values != null)
            {                
                // IgnoreFlowAdjust is read only when Values exists; a true value disables all
                // adjustment, including the 20 s build-up check.
                if (Convert.ToBoolean(Values["IgnoreFlowAdjust"].VALUEVAL)) return;
            }

            Int32 evaluationWindowSize = (int)(mFlowDataWindow / (mPumpRawDataTimeSlices * mPumpRawDataFactor));
            if (mPressureData.Count < (mCurrentFlowPos + evaluationWindowSize)) return;

            Double pressure = Agilent.LabDeviceToolkit.Analysis.Math.Mean(mPressureData.GetRange(mCurrentFlowPos, evaluationWindowSize).ToArray());

            // The mLocalFlow comparison means the command is sent only when the flow actually
            // changes.
            if (pressure > Double.Parse(mDefinedPressure.VALUEVAL))
            {
                if (mLocalFlow != mDefinedFlow)
                {
                    mLocalFlow = mDefinedFlow;
                    EPTrace.Info("Setting final flow value");
                    result = Instrument.SendCommand(ModuleUnderTest, "KPRS:STRT " + mDefinedPressure.VALUEVAL + ",-" + mLocalFlow.ToString("0.000", CultureInfo.InvariantCulture) + ",0");
                }
            }
            else
            {
                //Apply Pressure chnage based on current slope
                EPTrace.Info("setFlowDynamically(): Evaluating a Pressure Slope...");
                double[] yPressure = mPressureData.GetRange(mCurrentFlowPos, evaluationWindowSize).ToArray();
                double[] xPressure = new double[evaluationWindowSize];
                //populate xpressure with 0,1,2... to ...y
                for (int i = 0; i < evaluationWindowSize; i++) xPressure[i] = i;

                //get LinFit values for pressure raise!
                a = Agilent.LabDeviceToolkit.Analysis.Math.LinFit(xPressure, yPressure, out slope, out m_y, out sd_res);
                mPressureSlopes.Add(slope);

                // Per-sample slope times 60 / 0.025 gives a per-minute rate; e.g. 0.1 per sample
                // is 240 per minute.
                EPTrace.Info("Calculated slope of: " + ((slope * 60) / (mPumpRawDataTimeSlices * mPumpRawDataFactor)) + " bar/min at: " + pressure + " bar");

                // Flow is raised when the rise is under 400 per minute and pressure is below 75%
                // of the limit. With a limit of 400, a mean of 200 and a slope of 0.1 per sample
                // (240/min), flow goes from 0.2 to 0.3 if MaxFlow is above 0.2. Once MaxFlow is
                // reached, flow falls back to mDefinedFlow.
                if ((slope * 60) / (mPumpRawDataTimeSlices * mPumpRawDataFactor) < 400 && pressure < Double.Parse(mDefinedPressure.VALUEVAL) * 0.75)
                {
                    if (Double.Parse(mDefinedMaxFlow.VALUEVAL) > mLocalFlow)
                    {
                        EPTrace.Info("Pressure lower than 75% increasing...");
                        mLocalFlow += 0.1;
                    }
                    else
                    {
                        mLocalFlow = mDefinedFlow;
                    }
                    EPTrace.Info("Setting flow: " + mLocalFlow);
                    result = Instrument.SendCommand(ModuleUnderTest, "KPRS:STRT " + mDefinedPressure.VALUEVAL + ",-" + mLocalFlow.ToString("0.000", CultureInfo.InvariantCulture) + ",0");
                }
                else
                {
                    //assume active pressure drop adaptation...
                    if (pressure > Double.Parse(mDefinedPressure.VALUEVAL) * 0.75)
                    {
                        EPTrace.Info("Pressure greater than 75% decreasing...");
                        if (mLocalFlow > mDefinedFlow) mLocalFlow -= 0.1;
                        if (mLocalFlow < mDefinedFlow) mLocalFlow = mDefinedFlow;
                        EPTrace.Info("Setting flow: " + mLocalFlow);
                        result = Instrument.SendCommand(ModuleUnderTest, "KPRS:STRT " + mDefinedPressure.VALUEVAL + ",-" + mLocalFlow.ToString("0.000", CultureInfo.InvariantCulture) + ",0");
                    }
                }

                // From 20 s after TestStartTime, every window reaching this branch must average
                // above 20, otherwise the run fails.
                if (DateTime.Now.Subtract(TestStartTime).TotalSeconds >= mDefinedTotalSecondsForPressureResponse)
                {
                    if (pressure <= mDefinedBuildUpPressure)
                    {
                        TestResult.SET_COMMENT = Strings.PressureFailed;
                        TestAutomation.Abort(TESTSTATUS.Failed);
                    }
                }
                // Only the slope branch advances the window position.
                mCurrentFlowPos += evaluationWindowSize;
            }           
        }
	}
}
