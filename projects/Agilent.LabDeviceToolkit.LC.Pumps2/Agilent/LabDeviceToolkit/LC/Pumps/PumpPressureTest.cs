/*
 * Drives a guided, step-based pressure test on a pump module. User-confirmed steps purge the pump
 * and shorten the stroke, then the pump is run toward a configured pressure while raw pressure,
 * piston and encoder samples stream in. Each raw-data record is appended to a per-signal list:
 * pressure records drive SetFlowDynamically, which steps the commanded flow, and every record
 * triggers EvaluateSignals, which derives leak rates from encoder movement over 400-sample windows
 * and then measures one longer final window. The step handlers, the actuals handler and
 * EvaluateSignals advance the step index between them, and confirming the OpenPurge step passes or
 * fails on the leak value. Settings read at start are written back when the test finishes, and a
 * one-second timer only updates progress.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using System.Drawing;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC.Pumps;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Math = Agilent.LabDeviceToolkit.Analysis.Math;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
	internal class PumpPressureTest : LCProcedureBase
	{
        /// <summary>
        /// Expected run time in seconds; shown as "5.00 min" (300 / 60) and used as the progress
        /// maximum at start.
        /// </summary>
        private const int mApproximateTimeSeconds = 300;
        private const double mPumpRawDataTimeSlices = 0.0125;
        /// <summary>
        /// Sent as the ~RDTB setting in InitPumpForTest; StopPump writes 24 back.
        /// </summary>
        private const int mPumpRawDataFactor = 2;
        /// <summary>
        /// Seconds covered by one 400-sample evaluation window (400 × 25 ms); it divides the
        /// encoder change in EvaluateSignals.
        /// </summary>
        private const int mEvaluationWindow = 10;
        /// <summary>
        /// Seconds of pressure per flow-adjust step; SetFlowDynamically turns it into 5 / 0.025 =
        /// 200 samples.
        /// </summary>
        private const int mFlowDataWindow = 5;
        /// <summary>
        /// Seconds covered by the 2400-sample final window; it divides the final encoder change.
        /// </summary>
        private const int mFinalEvaluationWindow = 60;
        /// <summary>
        /// Settling delay in seconds after the leak limit is first met; times 40 samples per second
        /// gives 1200 samples.
        /// </summary>
        private const int mMeasureOffset = 30;
        /// <summary>
        /// Overall limit in seconds: EvaluateSignals aborts past it and OnTimer caps progress at
        /// it.
        /// </summary>
        private const int mTestTimeOut = 300;
        /// <summary>
        /// Stroke used for the pressure test; OnActual treats a reported stroke below mStrokeLength
        /// + 5 = 25 as reached.
        /// </summary>
        private const int mStrokeLength   = 20;

        /// <summary>
        /// Flow of the first KPRS:STRT and the floor that SetFlowDynamically returns to near or
        /// above the target pressure.
        /// </summary>
        private const double mDefinedFlow = 0.15;
        /// <summary>
        /// Minimum mean pressure that must be exceeded once mDefinedTotalSecondsForPressureResponse
        /// seconds have passed, else the test aborts.
        /// </summary>
        private const int mDefinedBuildUpPressure = 20;
        private const int mDefinedTotalSecondsForPressureResponse = 20;
        /// <summary>
        /// Start index of the next 400-sample window in EvaluateSignals; the same index is used for
        /// the pressure, piston and encoder lists.
        /// </summary>
        private int mCurrentPos = 0;
        /// <summary>
        /// Start index of the next 200-sample pressure window in SetFlowDynamically.
        /// </summary>
        private int mCurrentFlowPos = 0;
        /// <summary>
        /// Exclusive end index of the final evaluation window; only read while mFinalMarkerSet is
        /// true.
        /// </summary>
        private int mFinalEvaluationStartMarker = 0;

        /// <summary>
        /// Samples accumulated since initVariables; pressure is stored divided by 100, piston and
        /// encoder values as received.
        /// </summary>
        private List<double> mPressureData = new List<double>();
        private List<double> mEncoderData = new List<double>();
        private List<double> mPistonData = new List<double>();
        /// <summary>
        /// One fitted slope per sample for each flow-adjust window.
        /// </summary>
        private List<double> mPressureSlopes = new List<double>();
        /// <summary>
        /// Leak rates from windows in which the piston stayed at 1 (AIV) or at 2 (OBV), compared by
        /// EvaluateLeakValues.
        /// </summary>
        private List<double> mAIVLeakRates = new List<double>();
        private List<double> mOBVLeakRates = new List<double>();

        /// <summary>
        /// Created disabled, started with a 1 s period when the pressure step begins, stopped by
        /// StopPump.
        /// </summary>
        private System.Threading.Timer mTimer = null;
        private SIGNAL mPressureSignal = null;
        private SIGNAL mChannelAPistonSignal = null;
        private SIGNAL mChannelAEncoderSignal = null;
        /// <summary>
        /// Flow currently commanded during pressure build-up; reset to 0.2 for each run and moved
        /// in steps of 0.1.
        /// </summary>
        private double mLocalFlow = 0.2;

        private NAMEDVALUE mLeakValue = null;
        private NAMEDVALUE mCurrentFlowRate = null;
        /// <summary>
        /// Cached at initialisation; its LIMITVAL is compared with every leak rate after dividing
        /// the rate by 1000.
        /// </summary>
        private LIMITVALUE mLeakLimit = null;

        private bool mFinalMarkerSet = false;
        /// <summary>
        /// Set when a final window fails while the piston reads 1; EvaluateSignals then skips
        /// windows until the piston reads 2.
        /// </summary>
        private bool mWaitingForOBV = false;
        /// <summary>
        /// Gate for OnSignalData: raw records are dropped until StartTestPressure has completed its
        /// setup.
        /// </summary>
        private bool mAcceptRawData = false;

        /// <summary>
        /// Start of the progress clock for OnTimer and of the 120 s stroke limit in OnActual; set
        /// 120 s into the future when a final window is scheduled.
        /// </summary>
        DateTime TimeMarker;
        DateTime TestStartTime;
        VALUE mDefinedPressure;
        VALUE mDefinedMaxFlow;
        VALUE mDefinedHiPressure;
        /// <summary>
        /// Replies captured at test start and written back by TestAutomation_Finished.
        /// </summary>
        string mOriginalHighPressure = null;
        string mOriginalPIDSettings = null;
        string mOriginalFlowRamp = null;

        /// <summary>
        /// Piston value at the moment the final window was scheduled; a different value later
        /// reschedules it.
        /// </summary>
        double mStartEvaluationPistonPos = 0;

        /// <summary>
        /// Compared directly with Procedure.CurrentStepIndex in every handler, so changing a value
        /// changes which step each branch runs in.
        /// </summary>
        private enum ProcedureStep : int
        {
            InitPump = 0,
            PrepareTest = 1,
            PurgeAir = 2,
            StopPurge = 3,
            initTest = 4,
            ClosePurge = 5,
            TestPressure = 6,
            OpenPurge = 7,
        }

		/// <summary>
		/// Wires the automation lifecycle and module data events; the timer gets due time and
		/// period -1, so it stays idle until the pressure step starts it.
		/// </summary>
		public PumpPressureTest()
		{
            this.TestSetResource = Resources.ResourceManager.GetString("PumpPressureTest", System.Globalization.CultureInfo.InvariantCulture);
            IsTest = true; 
            Automation.Initializing += new EventHandler(this.Automation_Initializing);
            this.Automation.Activated += new EventHandler(Automation_Activated);
            this.TestAutomation.Started += new EventHandler<TestStartEventArgs>(this.TestAutomation_Started);
            this.TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(this.TestAutomation_Finished);
            OnEvent += new EventHandler<ComponentDataEventArgs>(this.PumpPressureTest_OnEvent);
            OnActual += new EventHandler<ComponentDataEventArgs>(this.PumpPressureTest_OnActual);
            OnSignalData += new EventHandler<ComponentDataEventArgs>(this.PumpPressureTest_OnSignalData);
            mTimer = new System.Threading.Timer(OnTimer, null, -1, -1);
		}

        /// <summary>
        /// A list of the string managers (minimum one!) that are the base for this module implementation.
        /// Will be used in conjunction to the CultureInfo to load the module's string according to the
        /// system's culture.
        /// 
        /// The first is the leading module string manager! 
        /// </summary>
        protected override System.Collections.ObjectModel.Collection<System.Resources.ResourceManager> ResourceStringManagers
        {
            get
            {
                // The pump strings manager goes to index 0 so it leads the base list.
                System.Collections.ObjectModel.Collection<System.Resources.ResourceManager> retVal = base.ResourceStringManagers;
                retVal.Insert(0, global::Agilent.LabDeviceToolkit.LC.Pumps.Strings.ResourceManager);
                return retVal;
            }
        }


        void Automation_Activated(object sender, EventArgs e)
        {
            for (int i = 0; i < Instrument.Modules.Count - 1; i++)
            {
                Instrument.AddAutoErrorHandler(Instrument.Modules[i]);
            }
        }

        /// <summary>
        /// Runs once at initialisation: hooks the step handlers, sets the supported module pattern,
        /// publishes the approximate time and caches the leak limit used by InitTest and
        /// EvaluateSignals.
        /// </summary>
        void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure_Skip_Abort_Handler PSA = new Procedure_Skip_Abort_Handler(this);

            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(this.PumpPressureTest_Procedure_NextStep);
            Procedure.Procedure_ApproveStep += new TestProcedure.Procedure_ApproveStepEventHandler(this.PumpPressureTest_Procedure_ConfirmStep);

            SupportedModuleType = new Regex("G1312B");


            TestXML.SET_APPROXIMATE_TIME(((double)PumpPressureTest.mApproximateTimeSeconds / 60.0).ToString("0.00") + " min");
            mLeakLimit = (LIMITVALUE)Limits["Maxiumum leak rate"];
        }

        /// <summary>
        /// Resets per-run state, saves the three settings the test overwrites, checks configuration
        /// and module state, then opens the MO channel; each failed check sets a comment, aborts
        /// and returns.
        /// </summary>
        void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            EPTrace.Info("StartTest(): start");
            initVariables();
            // Read before any check can abort, so TestAutomation_Finished has values to write
            // back.
            mOriginalHighPressure = Instrument.SendCommand(ModuleUnderTest, "HIPR?").Reply;
            mOriginalPIDSettings = Instrument.SendCommand(ModuleUnderTest, "KPRS:~PID?").Reply;
            mOriginalFlowRamp = Instrument.SendCommand(ModuleUnderTest, "FRMP?").Reply;

            if (!ReadOutValues()) 
                return;

            if (Instrument.GetCommonStateMachines(ModuleUnderTest).ErrorSTM == LC1100ErrorSTM.Error )
            {
                TestResult.SET_COMMENT = Strings.PumpErrorState;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return;
            }
           
            if (Instrument.GetCommonStateMachines(ModuleUnderTest).TestSTM == LC1100TestSTM.Test)
            {
                TestResult.SET_COMMENT = Strings.PumpTestState;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return;
            }

            if (!Instrument.OpenChannel(ModuleUnderTest, "MO"))
            {
                TestResult.SET_COMMENT = Strings.FailedToOpenChannel;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return;
            }

            TestResult.SET_PROGRESS(0, PumpPressureTest.mApproximateTimeSeconds, 0);
            EPTrace.Info("StartTest(): end");
        }

        /// <summary>
        /// Stops pump activity first, then restores the high-pressure limit, PID settings and flow
        /// ramp saved at start, stops monitoring and closes MO.
        /// </summary>
        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            EPTrace.Info("StopTest(): start");

            StopPump();

			LCReplyData command;
			command = Instrument.SendCommand(ModuleUnderTest, "HIPR " + mOriginalHighPressure);

			command = Instrument.SendCommand(ModuleUnderTest, "KPRS:~PID " + mOriginalPIDSettings);

			command = Instrument.SendCommand(ModuleUnderTest, "FRMP " + mOriginalFlowRamp);

			Instrument.SendCommand(ModuleUnderTest, "moni:stop");

			Instrument.CloseChannel(ModuleUnderTest, "MO");
			EPTrace.Info("StopTest(): end");
        }

        /// <summary>
        /// Clears every list, index and flag used by the evaluation so a repeated run starts again
        /// from sample 0.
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

        #region "Procedure handling"

        /// <summary>
        /// Runs when a step becomes current. InitPump turns the pump on and moves straight on;
        /// TestPressure starts acquisition and the progress timer; OpenPurge stops the pump. Other
        /// steps wait for confirmation, or for OnActual in the case of initTest.
        /// </summary>
        private void PumpPressureTest_Procedure_NextStep()
        {
            EPTrace.Info("ProcedureNextStep: " + Procedure.CurrentStepIndex);

			switch (Procedure.CurrentStepIndex)
			{
                case (int)ProcedureStep.InitPump:
                    TurnPumpOn();
                    Procedure.PerformNextStep();
                    break;

                case (int)ProcedureStep.PrepareTest:
				case (int)ProcedureStep.ClosePurge:
                case (int)ProcedureStep.StopPurge:
                    break;

                case (int)ProcedureStep.TestPressure:
                    EPTrace.Info("Starting Pressure test...");
                    StartTestPressure();
                    // Due time 0, period 1000 ms; OnTimer then refreshes progress once per second.
                    mTimer.Change(0, (int)1e3);
                    break;
                case (int)ProcedureStep.PurgeAir:
                    break;
            
                case (int)ProcedureStep.OpenPurge:
                    StopPump();
                    break;
			}

        }


        /// <summary>
        /// Runs when the user confirms a step. PurgeAir purges and moves on, or, when the step is
        /// marked failed, jumps straight to TestPressure, skipping StopPurge, initTest and
        /// ClosePurge.
        /// </summary>
        private void PumpPressureTest_Procedure_ConfirmStep(bool NeedVerifyInput, String UserInput)
        {
            EPTrace.Info("ProcedureConfirmStep: " + Procedure.CurrentStepIndex);
        
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureStep.PrepareTest :
                    Procedure.PerformNextStep();
                    break ;

                case (int) ProcedureStep.PurgeAir:
                    if ( Procedure.CurrentStep.STEPSTATUS != STEPSTATUS.Failed)
                    {
                        PurgePump();
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        Procedure.PerformNextStep((int)ProcedureStep.TestPressure);
                    }
                    break;

                case (int)ProcedureStep.StopPurge:
                    // StopPurgePump advances to initTest itself; OnActual later advances to
                    // ClosePurge.
                    StopPurgePump();
                    break;

                case (int)ProcedureStep.ClosePurge:
                    Procedure.PerformNextStep();
                    break;
                
                case (int)ProcedureStep.TestPressure :
                    break;
                
                case (int)ProcedureStep.OpenPurge :
                    // EvaluateSignals sets mLeakValue before it advances to OpenPurge; its
                    // validity decides between pass and failure.
                    if (mLeakValue.ISVALID)
                    {
                        TestAutomation.Finish(TESTSTATUS.Passed);
                    }
                    else
                    {
                        TestAutomation.Abort(TESTSTATUS.Failed);
                    }
                    break;
            }
           
        }


        #endregion
        void PumpPressureTest_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = (LCEventData)e.Data;
            EPTrace.Info("OnEvent(): " + eventData.EventType + eventData.Code + " : " + eventData.CodeDescription);
        }

        /// <summary>
        /// Example: once the leak limit is met, TimeMarker lies 120 s ahead, so 20 s later
        /// timeRunning is -100 s and progress shows 300 - 100 = 200 of 300. Otherwise elapsed
        /// seconds are shown, capped at 300.
        /// </summary>
        private void OnTimer(object state)
        {
            TimeSpan timeRunning = (DateTime.Now.Subtract(TimeMarker));
            if ((int)timeRunning.TotalSeconds < 0)
            {
                TestResult.SET_PROGRESS((int)(mTestTimeOut + timeRunning.TotalSeconds), mTestTimeOut, 0);
            }
            else
            {
                if ((int)timeRunning.TotalSeconds > mTestTimeOut) 
                    TestResult.SET_PROGRESS(mTestTimeOut, mTestTimeOut, 0);
                else 
                    TestResult.SET_PROGRESS((int)timeRunning.TotalSeconds, mTestTimeOut, 0);
            }
        }



        /// <summary>
        /// Only RawData records carry samples; the signal ID selects pressure (0), piston (4) or
        /// encoder (8), and EvaluateSignals runs after each raw record.
        /// </summary>
        void PumpPressureTest_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData signalData = (LCSignalData)e.Data;

            if (!mAcceptRawData)
            {
                EPTrace.Error("ERROR: Received Rawdata before Test has initiated!");
                return; 
            }
            switch (signalData.RecordType)
            {
                case LCSignalData.RecordTypes.Monitor:
                    EPTrace.Info("Monitor record received");
                    break;
                case LCSignalData.RecordTypes.MonitorStart:
                    EPTrace.Info("Monitor start record received");
                    break;
                case LCSignalData.RecordTypes.MonitorStop:
                    EPTrace.Info("Monitor stop record received");
                    break;
                case LCSignalData.RecordTypes.RawData:
                    {
                        // Empty records return before any list or evaluation is touched.
                        if (signalData.DataPoints.Count == 0)
                            return;

                        double[] mYData = new double[signalData.DataPoints.Count];

                        for (int i = 0; i < signalData.DataPoints.Count; i++)
                        {
                            // The division by 100 is kept only for pressure; the piston and
                            // encoder cases overwrite the array with unscaled values.
                            mYData[i] = signalData.DataPoints[i]/100d;
                        }


                        switch (signalData.SignalID)
                        {
                            case 0:
                                {
                                    mPressureData.AddRange(mYData);
                                    if(mPressureSignal == null)
                                        EPTrace.Error("ERROR: Signal is nothing !!!");
                                    if (mYData == null)
                                        EPTrace.Error("ERROR: Signal is nothing !!!");
                                    if (mYData.Length == 0)
                                        EPTrace.Error("ERROR: values length = 0 !!!");
                                    mPressureSignal.AddDataPointsY(mYData);
                                    // Flow adjustment is driven by pressure records alone.
                                    SetFlowDynamically();
                                    break;
                                }
                            case 4:
                                {
                                    for (int i = 0; i < signalData.DataPoints.Count; i++)
                                    {
                                        mYData[i] = signalData.DataPoints[i];
                                    }

                                    mPistonData.AddRange(mYData);
                                    mChannelAPistonSignal.AddDataPointsY(mYData);
                                    break;
                                }
                            case 8:
                                {
                                    for (int i = 0; i < signalData.DataPoints.Count; i++)
                                    {
                                        mYData[i] = signalData.DataPoints[i];
                                    }

                                    mEncoderData.AddRange(mYData);
                                    mChannelAEncoderSignal.AddDataPointsY(mYData);
                                    break;
                                }
                        }

                        // Returns early until all three lists hold at least mCurrentPos + 400
                        // samples.
                        EvaluateSignals();
                        break;
                    }

                default:
                    break;
            }

        }

        /// <summary>
        /// Updates the displayed flow once InitTest has created it. During initTest, advances to
        /// the next step when the stroke drops below 25 or 120 s after StopPurgePump set
        /// TimeMarker, sending flow 0 first.
        /// </summary>
        void PumpPressureTest_OnActual(object sender, ComponentDataEventArgs e)
        {
            LCActualsData actualsData = (LCActualsData)e.Data;

            if(mCurrentFlowRate != null)
                mCurrentFlowRate.SET_VALUE = actualsData.GetActualDoubleParam("act:flow", 0).ToString("0.000");

            if (Procedure.CurrentStepIndex == (int)ProcedureStep.initTest)
            {
                EPTrace.Info("Current Stroke: " + actualsData.GetActualStringParam("act:strk", 0));

                if (actualsData.GetActualDoubleParam("act:strk", 0) < (PumpPressureTest.mStrokeLength + 5) || (DateTime.Now.Subtract(TimeMarker).TotalSeconds > 120))
                {
                    EPTrace.Info("Target Stroke reached: " + actualsData.GetActualStringParam("strk", 0) + " in: " + DateTime.Now.Subtract(TimeMarker).TotalSeconds + " seconds");

                    Instrument.SendCommand(ModuleUnderTest, "flow 0");
                    Procedure.PerformNextStep();
                }
            }
        }

        #region "Standard Methods"
        /// <summary>
        /// Order matters: plots and named values exist before samples arrive, RD is open and the
        /// pump on before setup, then pressure control starts at mDefinedFlow and raw data starts,
        /// and only then is the gate opened. Example: a pressure limit of 400 sends "KPRS:STRT
        /// 400,-0.15,0".
        /// </summary>
        private void StartTestPressure()
        {
            EPTrace.Info("StartTestPressure(): start");
            InitTest();

            if (!Instrument.OpenChannel(ModuleUnderTest, "RD"))
            {
                EPTrace.Error("Failed to Open RD Channel");
                TestResult.SET_COMMENT = Strings.FailedToOpenChannel;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return;
            }
            
            if (!TurnPumpOn())
                return;

            if (!Instrument.OpenChannel(ModuleUnderTest, "MO"))
            {
                TestResult.SET_COMMENT = Strings.FailedToOpenChannel;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return;
            }

            Instrument.SendManagedCommand(ModuleUnderTest, "moni:strt 1,\"act:flow?\"" );
            InitPumpForTest();

            LCReplyData command;
            command = Instrument.SendCommand(ModuleUnderTest, "KPRS:STRT " + mDefinedPressure.VALUEVAL + ",-" + mDefinedFlow + ",0");
            command = Instrument.SendCommand(ModuleUnderTest, "KPRS:AIV 0");
            command = Instrument.SendCommand(ModuleUnderTest, "rawd:strt");

            // TestStartTime measures the total run and the 20 s pressure check; TimeMarker
            // restarts the progress clock.
            TestStartTime = DateTime.Now;
            TimeMarker = DateTime.Now;

		    mAcceptRawData = true;

            EPTrace.Info("StartTestPressure(): end");
        }

        /// <summary>
        /// Maps the piston sample, truncated to int, to a trace label: 1 gives "AIV", 2 gives
        /// "OBV", any other value an empty string.
        /// </summary>
        private string PistonPhase(double pistonPos)
        {
            switch ((int)pistonPos)
            {
                case 1:
                    return "AIV";
                case 2:
                    return "OBV";
                default:
                    return "";
            }
        }

        /// <summary>
        /// A missing Values collection or a null entry for any of the three keys sets a comment,
        /// aborts and returns false, so the caller must stop.
        /// </summary>
        private Boolean ReadOutValues()
        {
            if (Values != null) 
            {
                mDefinedPressure = Values["PressureLimit"];
                if (mDefinedPressure == null)
                {
                    TestResult.SET_COMMENT = Strings.TestConfigurationInvalid;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    return false;
                }

                mDefinedMaxFlow = Values["MaxFlow"];
                if (mDefinedMaxFlow == null)
                {
                    TestResult.SET_COMMENT = Strings.TestConfigurationInvalid;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    return false;
                }

                mDefinedHiPressure = Values["HiPressureLimit"];
                if (mDefinedHiPressure == null)
                {
                    TestResult.SET_COMMENT = Strings.TestConfigurationInvalid;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    return false;
                }
            }
            else
            {
                TestResult.SET_COMMENT = Strings.TestConfigurationInvalid;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns early when the pump could not be started, since TurnPumpOn has already aborted;
        /// otherwise sets stroke 100 and flow 5 for purging.
        /// </summary>
        private void PurgePump()
        {
            EPTrace.Info("PurgePump(): start");
            if (!TurnPumpOn())
                return;

            LCReplyData command;
            command = Instrument.SendCommand(ModuleUnderTest, "comp -1,-1,-1");
            command = Instrument.SendCommand(ModuleUnderTest, "strk 100");
            command = Instrument.SendCommand(ModuleUnderTest, "flow 5");
            EPTrace.Info("PurgePump(): end");
        }

        /// <summary>
        /// Advances to initTest first so OnActual starts checking the stroke, and sets TimeMarker
        /// for its 120 s limit before commanding flow 0.15, the test stroke and flow and stroke
        /// monitoring.
        /// </summary>
        private void StopPurgePump()
        {
            Procedure.PerformNextStep();
            TimeMarker = DateTime.Now;
            EPTrace.Info("Setting lowest flow to change to lowest stroke");

            LCReplyData command;
            command = Instrument.SendCommand(ModuleUnderTest, "flow 0.15");
            command = Instrument.SendCommand(ModuleUnderTest, "strk " + mStrokeLength);
            command = Instrument.SendCommand(ModuleUnderTest, "moni:strt 1,\"act:flow?;act:strk?\"");
        }

        /// <summary>
        /// Acts on the pump state reply: 0 sends flow 0 and pump 1 and waits for either of two
        /// events, 2 does the same waiting for one event, 3 only waits, and any other reply does
        /// nothing. A failed 30 s wait aborts and returns false.
        /// </summary>
        private bool TurnPumpOn()
        {
            EPTrace.Info("TurnPumpOn(): start");
            try
            {
                LCReplyData command;
                command = Instrument.SendCommand(ModuleUnderTest, "act:pump?");

                if (int.Parse(command.Reply) == 0)
                {
                    command = Instrument.SendCommand(ModuleUnderTest, "flow 0");
                    command = Instrument.SendAndWaitForEvent(ModuleUnderTest, "pump 1", (int)30e3, true, "2101", "2104");
                }
                else if (int.Parse(command.Reply) == 2)
                {
                    command = Instrument.SendCommand(ModuleUnderTest, "flow 0");
                    command = Instrument.SendAndWaitForEvent(ModuleUnderTest, "pump 1", (int)30e3, true, "2104");
                }
                else if (int.Parse(command.Reply) == 3)
                {
                    Instrument.WaitForEvent(ModuleUnderTest, (int)30e3, true, "2104");
                }
            }
            catch (LCModuleWaitForEventException)
            {
                TestResult.SET_PROGRESS(PumpPressureTest.mEvaluationWindow, PumpPressureTest.mEvaluationWindow, 0);
                TestResult.SET_COMMENT = Strings.PumpOnFailure;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                EPTrace.Info("TurnPumpOn(): end (FAILURE)");
                return false;
            }

            EPTrace.Info("TurnPumpOn(): end");
            return true;
        }

        /// <summary>
        /// X step 25.0 / 60.0 / 1000.0 minutes is 25 ms per sample for all three plots. The leak
        /// value takes its unit from the limit and starts invalid.
        /// </summary>
        private void InitTest()
        {
            EPTrace.Info("InitTest(): start");

            SIGNALCOLLECTION signalCollection = TestResult.SIGNALCOLLECTIONS.Add(Strings.PressurePlot_SignalCollectionName, LocalizedStrings.AxisLabels.Time, LocalizedStrings.AxisLabels.Pressure_in_bar);
            mPressureSignal = signalCollection.AddSignal(Strings.PumpPressure_SignalName, Color.Blue);
            mPressureSignal.SET_XSTEP(0, 25.0/60.0/1000.0);

            signalCollection = TestResult.SIGNALCOLLECTIONS.Add(Strings.PistonDirections_SignalCollectionName, LocalizedStrings.AxisLabels.Time, Strings.PistonMovement_AxisLabel);
            signalCollection.SET_GRAPH_YAXIS_SCALE(0, 3);
            signalCollection.DISPLAYLEVEL = DISPLAYLEVEL.Advanced;

            mChannelAPistonSignal = signalCollection.AddSignal(Strings.PistonChannelA_SignalName, Color.Green);
            mChannelAPistonSignal.SET_XSTEP(0, 25.0/60.0/1000.0);


            signalCollection = TestResult.SIGNALCOLLECTIONS.Add(Strings.EncoderValues_SignalCollectionName, LocalizedStrings.AxisLabels.Time, Strings.EncoderValues_AxisLabel);
            signalCollection.DISPLAYLEVEL = DISPLAYLEVEL.Advanced;
            mChannelAEncoderSignal = signalCollection.AddSignal(Strings.EncoderChannelA_SignalName, Color.White);
            mChannelAEncoderSignal.SET_XSTEP(0, 25.0/60.0/1000.0);  

            mLeakValue = TestResult.NAMEDVALUES.Add();
            mLeakValue.SET_NAME = Strings.ResourceManager.GetString("LeakValue", System.Globalization.CultureInfo.InvariantCulture);
            mLeakValue.NAME_LOCALIZED = Strings.LeakValue;
            mLeakValue.SET_UNIT = mLeakLimit.LIMITUNIT;
            mLeakValue.NAMEDVALUE_UNIT_LOCALIZED = mLeakLimit.LIMITUNIT_LOCALIZED;
            mLeakValue.SET_ISVALID = false;
            mLeakValue.Show();

            mCurrentFlowRate = TestResult.NAMEDVALUES.Add();
            mCurrentFlowRate.SET_NAME = Strings.ResourceManager.GetString("CurrentFlow_ResultValueName", System.Globalization.CultureInfo.InvariantCulture);
            mCurrentFlowRate.NAME_LOCALIZED = Strings.CurrentFlow_ResultValueName;
            mCurrentFlowRate.SET_UNIT = "ml/min";
            mCurrentFlowRate.NAMEDVALUE_UNIT_LOCALIZED = LocalizedStrings.Units.Milliliter_per_Minute;
            mCurrentFlowRate.Show();

            EPTrace.Info("InitTest(): end");
        }
   
        /// <summary>
        /// Writes the pump settings for the test, including the configured high-pressure limit and
        /// the raw-data setup; the PID and flow ramp values set here are restored by
        /// TestAutomation_Finished.
        /// </summary>
        private void InitPumpForTest()
        {
            EPTrace.Info("InitPumpForTest(): start");

            LCReplyData command;
            command = Instrument.SendCommand(ModuleUnderTest, "DIR:HIPR " + mDefinedHiPressure.VALUEVAL);
            command = Instrument.SendCommand(ModuleUnderTest, "comp -1,-1,-1");
            command = Instrument.SendCommand(ModuleUnderTest, "strk " + mStrokeLength);
            command = Instrument.SendCommand(ModuleUnderTest, "rawd:rset");
            command = Instrument.SendCommand(ModuleUnderTest, "rawf 0,40");
            command = Instrument.SendCommand(ModuleUnderTest, "raws 273");
            command = Instrument.SendCommand(ModuleUnderTest, "~RDTB " + mPumpRawDataFactor);
            command = Instrument.SendCommand(ModuleUnderTest, "~RDPR 0");
            command = Instrument.SendCommand(ModuleUnderTest, "wpvr 30,0.000,0");
            command = Instrument.SendCommand(ModuleUnderTest, "KPRS:~PID 1,5,500");
            command = Instrument.SendCommand(ModuleUnderTest, "FRMP 5");
            
            EPTrace.Info("InitPumpForTest(): end");
        }

        /// <summary>
        /// Runs at OpenPurge and again at finish. Stops the timer, shows full progress, stops
        /// pressure control and raw data, closes RD and writes ~RDTB 24 and ~RDPR 1 in place of the
        /// 2 and 0 from InitPumpForTest.
        /// </summary>
        private void StopPump()
        {
            EPTrace.Info("StopPump(): start");

            mTimer.Change(-1, -1);
            TestResult.SET_PROGRESS(mTestTimeOut, mTestTimeOut, 0);

            LCReplyData command;
            command = Instrument.SendCommand(ModuleUnderTest, "kprs:stop");
            command = Instrument.SendCommand(ModuleUnderTest, "rawd:stop");
            command = Instrument.SendCommand(ModuleUnderTest, "rawd:rset");
            Instrument.CloseChannel(ModuleUnderTest, "RD");
            command = Instrument.SendCommand(ModuleUnderTest, "~RDTB 24");
            command = Instrument.SendCommand(ModuleUnderTest, "~RDPR 1");
            command = Instrument.SendCommand(ModuleUnderTest, "FLOW 0");
            EPTrace.Info("StopPump(): stop");
        }

        /// <summary>
        /// Handles one 400-sample window per call. Windows with a piston change are skipped; every
        /// other window gives a leak rate. The first rate under the limit with variance at most 0.1
        /// schedules a 2400-sample final window, which decides pass, retry or failure once enough
        /// data exists.
        /// </summary>
        private void EvaluateSignals()
        {
			// Checked first so an overrun aborts even when no new full window is available.
			if (DateTime.Now.Subtract(TestStartTime).TotalSeconds > mTestTimeOut)
			{
				EPTrace.Info("Total Test time reached. elapsed: " + DateTime.Now.Subtract(TestStartTime).TotalSeconds + " timeout: " + mTestTimeOut);
				TestResult.SET_COMMENT = Strings.TestTimeOut.Replace("*", ((double)mTestTimeOut / 60.0).ToString("0.00"));
				TestResult.SET_COMMENT = Strings.RecommendPumpTest;
				TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
				return;
			}	

            int areaWindow = 400;
            int displayInterval = 240 * 10;

            if (mPistonData.Count == 0 || mPressureData.Count == 0 || mEncoderData.Count == 0)
                return;

            // The lists grow independently, so the shortest one bounds every index.
            int minLength = (int)Math.MinArray(new Double[] { mPistonData.Count, mPressureData.Count, mEncoderData.Count });

            if (mCurrentPos + areaWindow > minLength)
                return;

            EPTrace.Info("EvaluateSignals(): evaluating a signal area...");

            double pistonPos = mPistonData[mCurrentPos];
            

            if (mWaitingForOBV && pistonPos == 1)
            {
                EPTrace.Info("Waiting for obv turn");
                mCurrentPos += areaWindow;
                return;
            }

            if (mWaitingForOBV && pistonPos == 2)
            {
                mWaitingForOBV = false;
            }
            // A window starting at 1 with a maximum other than 1, or starting at 2 with a minimum
            // other than 2, holds a direction change and is skipped.
            if (pistonPos == 1)
            {
                if (pistonPos != Math.MaxArray(mPistonData.GetRange(mCurrentPos, areaWindow).ToArray()))
                {
                    EPTrace.Info("PistonChange detected -> no evaluation 1 -> 2");
                    mCurrentPos += areaWindow;
                    return;
                }
            }
            else
            {
                if (pistonPos != Math.MinArray(mPistonData.GetRange(mCurrentPos, areaWindow).ToArray()))
                {
                    EPTrace.Info("PistonChange detected -> no evaluation 2 -> 1");
                    mCurrentPos += areaWindow;
                    return;
                }
            }

            // Encoder change across the window times 6.7 × 60 / 10. Example: 1000 at the start and
            // 1005 at the end give 5 × 6.7 × 60 / 10 = 201, compared as 0.201 against the limit.
            double currentLeakrate = System.Math.Abs(mEncoderData[mCurrentPos] - mEncoderData[mCurrentPos + areaWindow - 1]) * 6.7 * 60.0 / mEvaluationWindow;

            switch ((int)pistonPos)
            {
                case 1:
                    mAIVLeakRates.Add(currentLeakrate);
                    break;
                case 2:
                    mOBVLeakRates.Add(currentLeakrate);
                    break;
            }

            double currentPressure = Math.Mean(mPressureData.GetRange(mCurrentPos, areaWindow).ToArray());
            // A reply that is not OK counts as variance 0.
            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "act:pvr?");
            string pressureVariance = reply.Reply;
            if(reply.Type != LCReplyData.ReplyType.OK)
                pressureVariance = "0";

            EPTrace.Info("Current leakvalue (" + PistonPhase(pistonPos) + "): " + currentLeakrate.ToString("0.00") + " [nl]/min Pressure: " + currentPressure.ToString("0.00") + " [bar]  Variance: " + double.Parse(pressureVariance).ToString("0.000") + " Windowedges: " + mCurrentPos + " - " + (mCurrentPos + areaWindow - 1));
            // Example: window start 4000 gives a marker of 4000 + 2400 + 1200 = 7600, so the final
            // window covers samples 5200 to 7599.
            if ((currentLeakrate/1000.0) < mLeakLimit.LIMITVAL && !mFinalMarkerSet && double.Parse(pressureVariance) <= 0.1)
            {
                EPTrace.Info("Leaklimit reached.");
                mFinalMarkerSet = true;
                mFinalEvaluationStartMarker = (mCurrentPos + displayInterval + mMeasureOffset * 40);
                TimeMarker = DateTime.Now.AddSeconds(120.0);       
                mStartEvaluationPistonPos = pistonPos;
            }

            // After a direction change the final window is rescheduled to end 2400 samples from
            // here, without the 1200-sample offset.
            if (pistonPos != mStartEvaluationPistonPos && mFinalMarkerSet)
            {
                EPTrace.Info("Piston has changed during evaluation -> Final evaluation resetted!");
                mFinalMarkerSet = true;
                mFinalEvaluationStartMarker = (mCurrentPos + displayInterval);
                TimeMarker = DateTime.Now.AddSeconds(120.0);
                mStartEvaluationPistonPos = pistonPos;
            }


            // Once every list reaches the marker the final rate is measured; this branch does not
            // advance mCurrentPos.
            if (mFinalEvaluationStartMarker <= minLength && mFinalMarkerSet)
            {
                currentLeakrate = System.Math.Abs(mEncoderData[mFinalEvaluationStartMarker - displayInterval] - mEncoderData[mFinalEvaluationStartMarker - 1]) * 6.7 * 60.0 / mFinalEvaluationWindow;
                EPTrace.Info("Final leakvalue: " + currentLeakrate.ToString("0.00") + " [nl]/min Pressure: " + currentPressure + " [bar] Windowedges: " + (mFinalEvaluationStartMarker - 1) + " - " + (mFinalEvaluationStartMarker - displayInterval));

                mLeakValue.SET_VALUE = ((double)(currentLeakrate / 1000.0)).ToString("0.00");
                mLeakValue.SET_ISVALID = ((currentLeakrate / 1000.0) > mLeakLimit.LIMITVAL) ? (false) : (true);
                EPTrace.Info("Test duration: " + DateTime.Now.Subtract(TestStartTime).TotalMinutes.ToString("0.00"));
                if (mLeakValue.ISVALID)
                {
                    Procedure.PerformNextStep();
                }
                else
                {     
                    // On the AIV side the marker is cleared and evaluation waits for the OBV side,
                    // where a later qualifying window can schedule a new final window; on the OBV
                    // side the result stays invalid and OpenPurge turns it into a failure.
                    if (pistonPos == 1)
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
            {
                // Interim value shown with one decimal, the final one with two; validity follows
                // each window.
                mLeakValue.SET_VALUE = ((double)(currentLeakrate / 1000.0)).ToString("0.0");
                mLeakValue.SET_ISVALID = ((currentLeakrate / 1000.0) > mLeakLimit.LIMITVAL) ? (false):(true);
                mCurrentPos += areaWindow;
            }
        }

        /// <summary>
        /// Sets the recommendation comment only when exactly one of the AIV and OBV lists has any
        /// rate within the limit; returns without a comment if either list is empty.
        /// </summary>
        private void EvaluateLeakValues()
        {
            Boolean wasObvInRange = false;
            Boolean wasAivInRange = false;

            if (mAIVLeakRates.Count == 0 || mOBVLeakRates.Count == 0)
                 return;

            for (int i = 0; i < mAIVLeakRates.Count; i++)
            {
                if ((mAIVLeakRates[i] / 1000.0) <= mLeakLimit.LIMITVAL )
                {
                    EPTrace.Info("AIV LeakRate in Range with: " + mAIVLeakRates[i].ToString());
                    wasAivInRange = true;
                }
            }

            for (int i = 0; i < mOBVLeakRates.Count; i++)
            {
                if ((mOBVLeakRates[i] / 1000.0) <= mLeakLimit.LIMITVAL)
                {
                    EPTrace.Info("OBV LeakRate in Range with: " + mOBVLeakRates[i].ToString());
                    wasObvInRange = true;
                }
            }

            if (!(wasObvInRange && wasAivInRange) && (wasObvInRange || wasAivInRange))
            {
                TestResult.SET_COMMENT = Strings.RecommendPumpTest;
            }
        }

        /// <summary>
        /// Adjusts the commanded flow from each 200-sample (5 s) pressure window and, 20 s into the
        /// test, aborts if the mean pressure has not exceeded mDefinedBuildUpPressure.
        /// </summary>
        private void SetFlowDynamically()
        {
            double i=0,j=0,k=0;
            double[] value = null;
			LCReplyData reply;

			if (Values != null)
			{
				// Turning this on skips both the flow adjustment and the 20 s pressure check.
				if (Convert.ToBoolean(Values["IgnoreFlowAdjust"].VALUEVAL))
					return ;
			}

            int timePeriod = (int)(mFlowDataWindow / 0.025);

            if (mPressureData.Count < mCurrentFlowPos + timePeriod)
                return;

            double currPressure = Math.Mean(mPressureData.GetRange(mCurrentFlowPos, timePeriod).ToArray());
            
            // Above target the window index is not advanced, so later calls re-read this same
            // window and return here again.
            if (currPressure > double.Parse(mDefinedPressure.VALUEVAL))
            {
                if(mLocalFlow != mDefinedFlow)
                {
                    mLocalFlow = mDefinedFlow;
                    EPTrace.Info("Setting final flow value");
					reply = Instrument.SendCommand(ModuleUnderTest, "KPRS:STRT " + mDefinedPressure.VALUEVAL + ",-" + mLocalFlow + ",0");
                }
                return;
            }
            
            EPTrace.Info("setFlowDynamically(): Evaluating a Pressure Slope...");

            double[] YData = mPressureData.GetRange(mCurrentFlowPos, timePeriod).ToArray();
            double[] XData = new double[timePeriod];

            for (int i2 = 0; i2 < timePeriod; i2++)
                XData[i2] = i2;

            // The slope comes out per sample; × 60 / 0.025 converts it to per minute. Example: 0.1
            // per sample is 240 bar/min, under the 400 threshold.
            value = Math.LinFit(XData, YData, out i, out j, out k);
            mPressureSlopes.Add(i);

            EPTrace.Info("Calculated slope of: " + (i*60d/0.025).ToString() + " bar/min at: " + currPressure.ToString() + " bar");
            // Example: target 400 gives 300 as 75 %; a mean of 250 with a slope of 240 raises the
            // flow from 0.2 to 0.3 while the max flow exceeds it. A mean of exactly 300 matches
            // neither branch.
            if ( (i*60d/0.025) < 400 && currPressure < (double.Parse(mDefinedPressure.VALUEVAL) * 0.75))
            {
                if (double.Parse(mDefinedMaxFlow.VALUEVAL) > mLocalFlow) 
                {
                    EPTrace.Info("Pressure lower than 75% increasing...");
                    mLocalFlow += 0.1;
                }
                else 
                {
                    mLocalFlow = mDefinedFlow;
                }
                EPTrace.Info("Setting flow: " + mLocalFlow);
                reply = Instrument.SendCommand(ModuleUnderTest, "KPRS:STRT " + mDefinedPressure.VALUEVAL + ",-" + mLocalFlow + ",0");
            }
            else if( currPressure > (double.Parse(mDefinedPressure.VALUEVAL) * 0.75) )
            {
                EPTrace.Info("Pressure greater than 75% decreasing...");
                if (mLocalFlow > mDefinedFlow) 
                    mLocalFlow -= 0.1;
                
                if (mLocalFlow < mDefinedFlow) 
                    mLocalFlow = mDefinedFlow;

                EPTrace.Info("Setting flow: " + mLocalFlow);
                reply = Instrument.SendCommand(ModuleUnderTest, "KPRS:STRT " + mDefinedPressure.VALUEVAL + ",-" + mLocalFlow + ",0");
            }

            if (DateTime.Now.Subtract(TestStartTime).TotalSeconds >= mDefinedTotalSecondsForPressureResponse)
            {
                // Reached after either branch or none, so the check repeats for every window.
                if (currPressure <= mDefinedBuildUpPressure)
                {
                    TestResult.SET_COMMENT = Strings.PressureFailed;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
            }

            mCurrentFlowPos += timePeriod;
         }
        #endregion
    }
}
