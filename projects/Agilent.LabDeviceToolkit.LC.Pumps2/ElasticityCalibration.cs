/*
 * Runs a guided elasticity calibration of both pump channels as a test. The procedure's step
 * events drive the module through flushing, conditioning and calibrating channels A and B, and
 * then the per-pressure elasticity values are checked and sent back to the module. ApproveStep
 * handles the steps the user confirms and NextStep handles the automatic ones. A one-shot timer
 * ends the timed flush and conditioning steps, and an instrument event with code 111 also advances
 * the procedure. Actuals, raw signal records and instrument events are routed by the current step
 * index into plots, tables and the per-channel diagnostic buffers read when a calibration ends.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC.Pumps2;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.LC.Pumps;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
	/// <summary>
	/// Every handler casts Procedure.CurrentStepIndex to ProcedureStep and acts only on the steps
	/// it lists, so the same event can mean different things in different steps.
	/// </summary>
	public class ElasticityCalibration: BinaryPumpBase
	{
        private const int MILLISECONDS_TO_FLUSH = 300000;   // 5 min
        private const int MILLISECONDS_TO_PUMP = 300000;    // 5 min
        /// <summary>
        /// Number of elasticity entries expected per channel, one for each pressure value 100, 200,
        /// 300, 400, 500 and 600. Adding 7 gives the progress total of 13.
        /// </summary>
        private const int NUM_CALIBRATION_STEPS = 6;
        /// <summary>
        /// Monitoring interval sent with MONI:STRT during calibration. Divided by 60.0 it gives the
        /// plot's x step in minutes: 5 / 60.0 ≈ 0.0833.
        /// </summary>
        private const int ACTUAL_INTERVAL_CALIB = 5;
        /// <summary>
        /// Monitoring interval for conditioning. As an x step it gives 2 / 60.0 ≈ 0.0333 minutes
        /// per point.
        /// </summary>
        private const int ACTUAL_INTERVAL_COND = 2;

        /// <summary>
        /// The member order must match the procedure's step order, because step indexes are cast
        /// straight to this enum: OpenPurgeValve is 0, ConditionChannelA is 8, CalibrateChannelA is
        /// 10 and VerifyResults is 12.
        /// </summary>
        enum ProcedureStep
		{
            OpenPurgeValve,
			RemoveDamper,
			ConnectCapillary,
            ConnectSolvent,
			SwitchPumpOn,
            FlushChannelA,
            FlushChannelB,
            ClosePurgeValve,
            ConditionChannelA,
            ConditionChannelB,
            CalibrateChannelA,
            CalibrateChannelB,
            VerifyResults,
			Done
        };

		/// <summary>
		/// Lets SelectChannel re-invoke itself through MethodInvoker when it is called off the
		/// dialog thread.
		/// </summary>
		delegate void PurgeInvoker();

        /// <summary>
        /// One-shot timer that is created stopped. The flush and condition steps arm it with
        /// Change(duration, -1), and OnTimer then advances the step.
        /// </summary>
        private System.Threading.Timer             mTimer;
        /// <summary>
        /// EPTN diagnostic buffers read when the calibration of channel A or B ends. They are
        /// cleared at test start, so VerifyResults fails unless both calibrations delivered a new
        /// buffer.
        /// </summary>
        private LCDiagData                         mEPTNBufferA;
        private LCDiagData                         mEPTNBufferB;
        /// <summary>
        /// Conditioning pressure plots, filled from actuals at the 2 second interval.
        /// </summary>
        private SIGNAL                             mPumpSignalA;
        private SIGNAL                             mPumpSignalB;
        /// <summary>
        /// Calibration pressure plots, filled from actuals or from raw signal records depending on
        /// mPlotRawData.
        /// </summary>
        private SIGNAL                             mCalibrationSignalA;
        private SIGNAL                             mCalibrationSignalB;
        /// <summary>
        /// Table with one row per code 300 instrument event, holding time, drive and event
        /// parameter.
        /// </summary>
        private TABLE                              mEventTable;
        /// <summary>
        /// List number sent with STRS. It keeps the constructor default of -49 unless
        /// Automation_Activating parses an integer from the test values.
        /// </summary>
        private int                                mCalibrationListNumber;
        private bool                               mPlotRawData;
        private bool                               mLogToFile;
        private string                             mLogFileName;
		
		/// <summary>
		/// Default constructor.
		/// </summary> 
		public ElasticityCalibration()
		{
            TestSetResource = Resources.ResourceManager.GetString("ElasticityCalibration", CultureInfo.InvariantCulture);
            IsTest = true;
            
            // Test and data event handlers are wired once here. The procedure step handlers are
            // wired later, in Automation_Initializing.
            Automation.Initializing += new EventHandler(Automation_Initializing);
            Automation.Activating += new EventHandler(Automation_Activating);
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finishing += new EventHandler<TestFinishEventArgs>(TestAutomation_Finishing);
            OnEvent += new EventHandler<ComponentDataEventArgs>(ElasticityCalibration_OnEvent);
            OnActual += new EventHandler<ComponentDataEventArgs>(ElasticityCalibration_OnActual);
            OnSignalData += new EventHandler<ComponentDataEventArgs>(ElasticityCalibration_OnSignalData);

            // Due time and period of -1 create the timer without starting it, so it fires only
            // after a step arms it.
            mTimer = new System.Threading.Timer(new TimerCallback(OnTimer), null, -1, -1);

            NumCalibrationSteps = NUM_CALIBRATION_STEPS;
            mCalibrationListNumber = -49;
            mPlotRawData = false;
            mLogToFile = false;
            mLogFileName = "";
        }

		private void Automation_Initializing(object sender, EventArgs e)
		{
			TestXML.SET_APPROXIMATE_TIME("45 min");
			// The Procedure_Skip_Abort_Handler instance is given this test and is not stored in a
			// field here.
			new Procedure_Skip_Abort_Handler(this);
            Procedure.Procedure_NextStep += new Agilent.LabDeviceToolkit.Xml.TestProcedure.Procedure_NextStepEventHandler(ElasticityCalibration_Procedure_NextStep);
            Procedure.Procedure_ApproveStep += new Agilent.LabDeviceToolkit.Xml.TestProcedure.Procedure_ApproveStepEventHandler(ElasticityCalibration_Procedure_ApproveStep);
            Procedure.Procedure_AllStepsDone += new Agilent.LabDeviceToolkit.Xml.TestProcedure.Procedure_AllStepsDoneEventHandler(ElasticityCalibration_Procedure_AllDone);
		}

        /// <summary>
        /// Acts only while the current step is still Running. A step with user interaction is first
        /// marked AbortedbyUser, and byUser then chooses between a user abort with a comment and a
        /// system abort.
        /// </summary>
        private void Procedure_Procedure_Stopped(bool byUser)
        {
            if (Procedure.CurrentStep.STEPSTATUS == STEPSTATUS.Running)
            {
                if (Procedure.CurrentStep.STEPINTERACTION != STEPINTERACTION.NoInteraction)
                    TestResult.SET_TESTSTATUS = TESTSTATUS.AbortedbyUser;
                if (byUser)
                {
                    TestResult.SET_COMMENT = "Test aborted by user";
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                }
                else
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
            }
        }

        /// <summary>
        /// Moves on only when the current step is marked Skipped. Any other status leaves the
        /// procedure where it is.
        /// </summary>
        private void Procedure_Procedure_StepSkipped()
        {
            if (Procedure.CurrentStep.STEPSTATUS == STEPSTATUS.Skipped)
            {
                Procedure.PerformNextStep();
            }
        }

		private void Automation_Activating(object sender, EventArgs e)
        {
            // Each optional test value is applied only when present, so missing values leave the
            // constructor defaults in place.
            if (Values != null)
            {
                VALUE value = Values[CALIBRATION_COSY_LIST];
                if (value != null)
                {
                    int list;
                    // A value that is not an integer leaves mCalibrationListNumber unchanged, -49
                    // by default.
                    if (int.TryParse(value.VALUEVAL, out list))
                    {
                        mCalibrationListNumber = list;
                    }
                }

                value = Values[PLOT_RAWDATA];
                if (value != null)
                {
                    // Only the text true, in any letter case, gives true. Values such as yes or 1
                    // give false.
                    mPlotRawData = value.VALUEVAL.ToUpper() == "TRUE" ? true : false;
                }

                value = Values["LogToFile"];
                if (value != null)
                {
                    mLogToFile = value.VALUEVAL.ToUpper() == "TRUE" ? true : false;
                    // The current directory must contain "bin", otherwise LastIndexOf returns -1
                    // and Substring throws. For X\bin\Debug the base is X\, and the log goes to
                    // X\log\Elasticity.log.
                    string baseDir = Environment.CurrentDirectory.Substring(0, Environment.CurrentDirectory.LastIndexOf("bin"));
                    mLogFileName = baseDir + @"log\Elasticity.log";
                }
            }
        }

        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            // Buffers from an earlier run are dropped so that VerifyResults only sees data from
            // this run.
            mEPTNBufferA = null;
            mEPTNBufferB = null;

            // A module already in its error state aborts the test before any plot is created or
            // command sent.
            if (Instrument.GetCommonStateMachines(ModuleUnderTest).ErrorSTM == LC1100ErrorSTM.Error)
            {
                TestResult.SET_COMMENT = Strings.ErrorState;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return;
            }

            SIGNALCOLLECTION collection = TestResult.SIGNALCOLLECTIONS.Add(
                                            Strings.PressureWhileCalibrating_SignalName,
                                            LC.LocalizedStrings.AxisLabels.Time_in_Minutes,
                                            LC.LocalizedStrings.AxisLabels.Pressure_in_bar);
            // Both plots use a fixed y range of 0 to 700 on the pressure axis.
            collection.SET_GRAPH_YAXIS_SCALE(0, 700);
            mCalibrationSignalA = collection.AddSignal(Strings.MessageChannelA, Color.Blue);
            mCalibrationSignalB = collection.AddSignal(Strings.MessageChannelB, Color.Red);
            if (mPlotRawData)
            {
                // Raw records arrive point by point at 25 ms spacing, which as an x step in
                // minutes is 25 / 60 / 1000 ≈ 0.000417.
                mCalibrationSignalA.SET_XSTEP(0, 25.0 / 60 / 1000);  // 25 milliseconds
                mCalibrationSignalB.SET_XSTEP(0, 25.0 / 60 / 1000);  // 25 milliseconds
            }
            else
            {
                mCalibrationSignalA.SET_XSTEP(0, ACTUAL_INTERVAL_CALIB / 60.0);  // 5 seconds
                mCalibrationSignalB.SET_XSTEP(0, ACTUAL_INTERVAL_CALIB / 60.0);  // 5 seconds
            }

            collection = TestResult.SIGNALCOLLECTIONS.Add(
                                            Strings.PressureWhileConditioning_SignalName,
                                            LC.LocalizedStrings.AxisLabels.Time_in_Minutes,
                                            LC.LocalizedStrings.AxisLabels.Pressure_in_bar);
            collection.SET_GRAPH_YAXIS_SCALE(0, 700);
            mPumpSignalA = collection.AddSignal(Strings.MessageChannelA, Color.Blue);
            mPumpSignalB = collection.AddSignal(Strings.MessageChannelB, Color.Red);
            mPumpSignalA.SET_XSTEP(0, ACTUAL_INTERVAL_COND / 60.0);  // 2 seconds
            mPumpSignalB.SET_XSTEP(0, ACTUAL_INTERVAL_COND / 60.0);  // 2 seconds

            CalibrationStepValue = TestResult.NAMEDVALUES.Add();
            CalibrationStepValue.SET_NAME = Strings.CurrentCalibrationStep_ResultValueName;
            CalibrationStepValue.SET_UNIT = "";
            mEventTable = TestResult.TABLES.Add(Strings.CalibrationEvents_TableName,
                            new List<string>(new string[] { Strings.Time_TableColumnName,
                                                            Strings.Drive_TableColumnName,
                                                            Strings.Event_TableColumnName }));

            // Fixed setup commands sent before any step runs. Finishing later sends FLOW, HIPR,
            // LOPR and CCBL again to restore the held values.
            Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 0");
            Instrument.SendManagedCommand(ModuleUnderTest, "LOPR 0");
            Instrument.SendManagedCommand(ModuleUnderTest, "HIPR 600");
            Instrument.SendManagedCommand(ModuleUnderTest, "CCBL -2, -2");  // disable closed loop control
            // SelectChannel may later override SSVA or SSVB with the user's channel choice.
            if (OptionSSV)
            {
                // both channels from channel A for flushing (Input 1)
                SetSolvent(FlowChannel.ChannelA, SolventInput.Input1);
                SetSolvent(FlowChannel.ChannelB, SolventInput.Input1);
            }

            // If the MO channel, or the RD channel in raw mode, cannot be opened, the test aborts
            // before the procedure performs any step.
            if (!Instrument.OpenChannel(ModuleUnderTest, "MO"))
            {
                TestResult.SET_COMMENT = Strings.ErrorOpenMoChannel;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                return;
            }
            if (mPlotRawData)
            {
                if (!Instrument.OpenChannel(ModuleUnderTest, "RD"))
                {
                    TestResult.SET_COMMENT = Strings.ErrorOpenRdChannel;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    return;
                }
                // Resets and configures the raw data stream here. It is started only in
                // CalibrateChannelA with RAWD:STRT.
                Instrument.SendManagedCommand(ModuleUnderTest, "RAWD:RSET");
                Instrument.SendManagedCommand(ModuleUnderTest, "RAWF 2,40");
                // 0 most recent specified
                // 1 most recent batch
                Instrument.SendManagedCommand(ModuleUnderTest, "RAWS 1");
                // raw data trace parameters for raw data analysis intervals
                Instrument.SendManagedCommand(ModuleUnderTest, "~RDTB 2");
                // print log raw data on
                Instrument.SendManagedCommand(ModuleUnderTest, "~RDPR 0");
            }
            // The log file is opened in append mode, so each run adds a blank line, a header and a
            // module line after earlier runs.
            if (mLogToFile)
            {
                WriteToLogFile("");
                WriteToLogFile("Date, Type, Serial, Revision, Build");
                WriteToLogFile(DateTime.Now.ToString() + ", " +
                    ModuleUnderTest.ModuleType + ", " +
                    ModuleUnderTest.ModuleSerial + ", " +
                    ModuleUnderTest.ModuleFWRevision + ", " +
                    ModuleUnderTest.ModuleFWRevisionBuild);
            }
            
            // The progress range is 0 to 13, that is six calibration steps plus 7.
            TestResult.SET_PROGRESS(0, NUM_CALIBRATION_STEPS + 7, 0);  // # steps standard + # calibration steps
        }

        private void TestAutomation_Finishing(object sender, TestFinishEventArgs e)
        {
            // Stops the timer first, so a pending flush or conditioning timeout no longer fires
            // and advances a finished procedure.
            mTimer.Change(-1, -1);
            if (mPlotRawData)
            {
                Instrument.SendCommand(ModuleUnderTest, "RAWD:STOP");
                Instrument.SendCommand(ModuleUnderTest, "~RDTB 24");
                Instrument.SendCommand(ModuleUnderTest, "~RDPR 1");
                Instrument.CloseChannel(ModuleUnderTest, "RD");
            }
            // Monitoring is stopped here as well, since the test may end while it is running, for
            // example after an abort during calibration.
            Instrument.SendCommand(ModuleUnderTest, "MONI:STOP");
            Instrument.CloseChannel(ModuleUnderTest, "MO");

            Instrument.SendCommand(ModuleUnderTest, "FLOW 0");
            // InvariantCulture with format 0.00 sends for example 400 as "400.00", with a dot
            // whatever the UI culture.
            Instrument.SendCommand(ModuleUnderTest, "HIPR " + HIPR.ToString("0.00", CultureInfo.InvariantCulture));
            Instrument.SendCommand(ModuleUnderTest, "LOPR " + LOPR.ToString("0.00", CultureInfo.InvariantCulture));
            // Restores the values held in CCBLA and CCBLB, and below in SSVA and SSVB, undoing the
            // setup from TestAutomation_Started.
            Instrument.SendCommand(ModuleUnderTest, "CCBL " + CCBLA + "," + CCBLB); 
            if (OptionSSV)
            {
                Instrument.SendCommand(ModuleUnderTest, "SSVA " + SSVA);
                Instrument.SendCommand(ModuleUnderTest, "SSVB " + SSVB);
            }

            Instrument.SendCommand(ModuleUnderTest, "ABRT"); // 1290 Infinity I biocompatibility handling of aborted tests

            Instrument.SendCommand(ModuleUnderTest, "KPRS:STOP");
        }

		private void ElasticityCalibration_Procedure_NextStep()
		{
			// Progress follows the step index, so entering CalibrateChannelA (index 10) shows 10
			// of 13.
			TestResult.SET_PROGRESS(Procedure.CurrentStepIndex, NUM_CALIBRATION_STEPS + 7, 0);  // # steps standard + # calibration steps

			switch ((ProcedureStep)Procedure.CurrentStepIndex)
			{
				// The channel selection is done as soon as this step is reached, then the
				// procedure moves on without waiting for approval.
				case ProcedureStep.ConnectSolvent:
					SelectChannel();
					Procedure.PerformNextStep();
					break;
				// The pump must both switch on and report Ready; either failure aborts the test
				// with its own comment.
				case ProcedureStep.SwitchPumpOn:
					if (SwitchPumpOn())
					{
						if (Instrument.GetCommonStateMachines(ModuleUnderTest).ReadySTM != LC1100ReadySTM.Ready)
						{
							TestResult.SET_COMMENT = Strings.ErrorStateNotReady;
							TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
							return;
						}
						Procedure.PerformNextStep();
					}
					else
					{
						TestResult.SET_COMMENT = Strings.ErrorPumpOn;
						TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
					}
					break;
                // Only sets the flow here. The step advances when the user approves it in
                // ElasticityCalibration_Procedure_ApproveStep.
                case ProcedureStep.ClosePurgeValve:
                    Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 1");
                    break;
                case ProcedureStep.ConditionChannelA:
                    SetChannel(FlowChannel.ChannelA);
                    // Monitoring started here keeps running through ConditionChannelB and is
                    // stopped by OnTimer at the end of that step. Both steps last 300000 ms each.
                    Instrument.SendManagedCommand(ModuleUnderTest, "MONI:STRT " + ACTUAL_INTERVAL_COND.ToString() + ", \"ACT:PRES?\"");
                    mTimer.Change(MILLISECONDS_TO_PUMP, -1);
                    break;
                case ProcedureStep.ConditionChannelB:
                    SetChannel(FlowChannel.ChannelB);
                    mTimer.Change(MILLISECONDS_TO_PUMP, -1);
                    break;
                // Starts the calibration data stream, raw records or 5 second actuals, before STRS
                // starts the calibration, so the first pressures are captured.
                case ProcedureStep.CalibrateChannelA:
                    SetChannel(FlowChannel.ChannelA);
                    if (mPlotRawData)
                        Instrument.SendManagedCommand(ModuleUnderTest, "RAWD:STRT");
                    else
                        Instrument.SendManagedCommand(ModuleUnderTest, "MONI:STRT " + ACTUAL_INTERVAL_CALIB.ToString() + ", \"ACT:PRES?\"");
                    LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "STRS " + mCalibrationListNumber);  
                    // start calibration
                    if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        TestResult.SET_COMMENT = Strings.ErrorReply + " " + reply.UnParsed + " " + reply.CodeDescriptionLocalized;
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    }
                    else if (reply.CodeNumber == 704)  // error = analysis running
                    {
                        TestResult.SET_COMMENT = Strings.ErrorAnalysisRunning;
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    }
                    else
                        InitCalibrationStep();
                    break;
                // The data stream started for channel A is not started again here; it keeps
                // feeding channel B's plot.
                case ProcedureStep.CalibrateChannelB:
                    SetChannel(FlowChannel.ChannelB);
                    reply = Instrument.SendCommand(ModuleUnderTest, "STRS " + mCalibrationListNumber);  
                    // start calibration
                    if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        TestResult.SET_COMMENT = Strings.ErrorReply + " " + reply.UnParsed + " " + reply.CodeDescriptionLocalized;
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    }
                    else if (reply.CodeNumber == 704)  // error = analysis running
                    {
                        TestResult.SET_COMMENT = Strings.ErrorAnalysisRunning;
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    }
                    else
                        InitCalibrationStep();
                    break;
                // The monotony check requires each channel's six values, ordered by pressure,
                // never to increase. For example 980, 950, 950, 900, 880, 860 passes, while 980,
                // 990, ... fails.
                case ProcedureStep.VerifyResults:
                    bool monotonyFulfilled = true;
                    List<int> elasticityList = new List<int>();
                    // A missing or malformed buffer for either channel aborts before any
                    // elasticity table is sent to the module.
                    if (!ParseEPTN(mEPTNBufferA, elasticityList))
                    {
                        TestResult.SET_COMMENT = Strings.ErrorElasticity;
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                        break;
                    }
                    for (int i = 0; i < elasticityList.Count - 1; i++)
                    {
                        if (elasticityList[i + 1] > elasticityList[i])
                        {
                            monotonyFulfilled = false;
                            break;
                        }
                    }
                    List<int> elasticityList1 = new List<int>();
                    if (!ParseEPTN(mEPTNBufferB, elasticityList1))
                    {
                        TestResult.SET_COMMENT = Strings.ErrorElasticity;
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                        break;
                    }
                    for (int i = 0; i < elasticityList1.Count - 1; i++)
                    {
                        if (elasticityList1[i + 1] > elasticityList1[i])
                        {
                            monotonyFulfilled = false;
                            break;
                        }
                    }
                    // Both tables are sent even when monotony fails. Only the result comment
                    // differs between CalibrationDone and WarningMonotony.
                    SetElasticity(FlowChannel.ChannelA, elasticityList);
                    SetElasticity(FlowChannel.ChannelB, elasticityList1);
                    if (monotonyFulfilled)
                        TestResult.SET_COMMENT = Strings.CalibrationDone;
                    else
                        TestResult.SET_COMMENT = Strings.WarningMonotony;
                    Procedure.PerformNextStep();

                    break;
            }
        }

        private void ElasticityCalibration_Procedure_ApproveStep(bool needInputVerify, string UserInput)
        {
            switch ((ProcedureStep)Procedure.CurrentStepIndex)
            {
                // These steps ask only for confirmation and advance as soon as the user approves.
                case ProcedureStep.OpenPurgeValve:
                case ProcedureStep.RemoveDamper:
                case ProcedureStep.ConnectCapillary:
                case ProcedureStep.ConnectSolvent:
                    Procedure.PerformNextStep();
                    break;
                // A skipped flush advances at once. Otherwise the flow is set and the timer ends
                // the flush after 300000 ms, and OnTimer advances.
                case ProcedureStep.FlushChannelA:
                    if (Procedure.CurrentStep.STEPSTATUS == STEPSTATUS.Skipped)
                    {
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        SetChannel(FlowChannel.ChannelA);
                        Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 5");
                        mTimer.Change(MILLISECONDS_TO_FLUSH, -1);
                    }
                    break;
                case ProcedureStep.FlushChannelB:
                    if (Procedure.CurrentStep.STEPSTATUS == STEPSTATUS.Skipped)
                    {
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        SetChannel(FlowChannel.ChannelB);
                        Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 5");
                        mTimer.Change(MILLISECONDS_TO_FLUSH, -1);
                    }
                    break;
                case ProcedureStep.ClosePurgeValve:
                    Procedure.PerformNextStep();
                    break;
            }
        }

        /// <summary>
        /// Sets progress to 13 of 13 and finishes the test as Passed once the procedure reports all
        /// steps done.
        /// </summary>
        private void ElasticityCalibration_Procedure_AllDone()
        {
            TestResult.SET_PROGRESS(NUM_CALIBRATION_STEPS + 7, NUM_CALIBRATION_STEPS + 7, 0);
            TestAutomation.Finish(TESTSTATUS.Passed);
        }

        private void ElasticityCalibration_OnEvent(object sender, ComponentDataEventArgs e)
        {
            // handle event
            LCEventData eventData = e.Data as LCEventData;

            // check to which module the event was sent
            if (ModuleUnderTest.ModuleUniqueIdentifier!=eventData.ModuleType + ":" + eventData.ModuleSerial)
                return;

            // Events that arrive while no test is running are dropped.
            if (!TestAutomation.IsRunning)
                return;

            // Any EE event aborts the test, with code 2053 reported as a low-pressure error. There
            // is no return here, so the checks below still run for the same event.
            if (eventData.EventType == "EE")
            {
                if (eventData.CodeNumber == 2053)
                {
                    AddLogLine(Strings.ErrorLowPressure, LOG_CATEGORY.LogWarning);
                    TestResult.SET_COMMENT = Strings.ErrorLowPressure;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
                else
                {
                    AddLogLine(string.Format(Strings.MessageInstrumentErrorOccured, eventData.EventType, eventData.Code, eventData.Param, eventData.CodeDescriptionLocalized), LOG_CATEGORY.LogWarning);
                    TestResult.SET_COMMENT = string.Format(Strings.MessageInstrumentErrorOccured, eventData.EventType, eventData.Code, eventData.Param, eventData.CodeDescriptionLocalized);
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
            }

            if (eventData.CodeNumber == 300)  // Elasticity calibration events
            {
                // The drive column is 0 during CalibrateChannelA and 1 in every other step.
                int drive = Procedure.CurrentStepIndex == (int)ProcedureStep.CalibrateChannelA ? 0 : 1;
                mEventTable.AddRow(new List<string>(new string[] { DateTime.Now.ToString("HH:mm:ss"), drive.ToString(), "300, " + eventData.ParamNumber }));
                switch (eventData.ParamNumber)
                {
                    // Each of these parameters advances the displayed calibration step through
                    // SetNextCalibrationStep.
                    case 1201:
                    case 1202:
                    case 1203:
                    case 1204:
                    case 1205:
                    case 1206:
                        SetNextCalibrationStep();
                        break;
                    // On failure as on success the EPTN buffer is read and stored for the current
                    // channel, so a failed calibration is still logged before the abort.
                    case 1200:  // Calibration failed
                    case 1210:  // Calibration done
                        LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "DIAG:LIST \"EPTN\"");
                        if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                        {
                            TestResult.SET_COMMENT = Strings.ErrorReply + " " + reply.CodeDescriptionLocalized;
                            TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                            return;
                        }
                        // The buffer goes to channel A only in CalibrateChannelA; a buffer read in
                        // any other step is stored as channel B's.
                        if (Procedure.CurrentStepIndex == (int)ProcedureStep.CalibrateChannelA)
                        {
                            mEPTNBufferA = (LCDiagData)reply.AdditionalLabDeviceData;
                            LogEPTN(mEPTNBufferA);
                        }
                        else
                        {
                            mEPTNBufferB = (LCDiagData)reply.AdditionalLabDeviceData;
                            LogEPTN(mEPTNBufferB);
                        }
                        if (eventData.ParamNumber == 1200)  // Calibration failed
                        {
                            TestResult.SET_COMMENT = Strings.CalibrationFailed;
                            TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                            return;
                        }
                        break;
                }
            }

            // Advances the procedure from whatever step is current when this event arrives.
            if (eventData.CodeNumber == 111)  // Test alignment active, resume pressure xxx bar, pump started
            {
                Procedure.PerformNextStep();
                return;
            }
        }

        private void ElasticityCalibration_OnActual(object sender, ComponentDataEventArgs e)
        {
            LCActualsData data = e.Data as LCActualsData;
            // The pressure is read from the ACT:PRES actual and routed to the plot of the current
            // step. Actuals in other steps are discarded.
            double pressure = data.GetActualDoubleParam("ACT:PRES", 0);
            switch ((ProcedureStep)Procedure.CurrentStepIndex)
            {
                case ProcedureStep.ConditionChannelA:
                    Tracer.WriteLine(TraceLevel.Verbose, "conditioning of channel A, current pressure is " + pressure + " bar");
                    mPumpSignalA.AddDataPointY(pressure);
                    break;
                case ProcedureStep.ConditionChannelB:
                    Tracer.WriteLine(TraceLevel.Verbose, "conditioning of channel B, current pressure is " + pressure + " bar");
                    mPumpSignalB.AddDataPointY(pressure);
                    break;
                case ProcedureStep.CalibrateChannelA:
                    // In raw mode the calibration plots are fed by OnSignalData with a 25 ms x
                    // step, so adding 5 second actuals would misplace points.
                    if (mPlotRawData) return;
                    Tracer.WriteLine(TraceLevel.Verbose, "calibration of channel A, current pressure is " + pressure + " bar");
                    mCalibrationSignalA.AddDataPointY(pressure);
                    break;
                case ProcedureStep.CalibrateChannelB:
                    if (mPlotRawData) return;
                    Tracer.WriteLine(TraceLevel.Verbose, "calibration of channel B, current pressure is " + pressure + " bar");
                    mCalibrationSignalB.AddDataPointY(pressure);
                    break;
            }
        }

        private void ElasticityCalibration_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData data = e.Data as LCSignalData;
            // Only data records with at least one point are used, which also makes pressures[0]
            // below always valid.
            if (data.RecordType != LCSignalData.RecordTypes.Data || data.DataPoints.Count == 0)
                return;
            double[] pressures = new double[data.DataPoints.Count];
            for (int i = 0; i < data.DataPoints.Count; i++)
                pressures[i] = data.DataPoints[i] / 100.0;
            switch ((ProcedureStep)Procedure.CurrentStepIndex)
            {
                case ProcedureStep.CalibrateChannelA:
                    Tracer.WriteLine(TraceLevel.Verbose, "calibration of channel A, new raw data record with " + pressures.Length +
                        " data points, first data point is " + pressures[0] + " bar");
                    mCalibrationSignalA.AddDataPointsY(pressures);
                    break;
                case ProcedureStep.CalibrateChannelB:
                    Tracer.WriteLine(TraceLevel.Verbose, "calibration of channel B, new raw data record with " + pressures.Length +
                        " data points, first data point is " + pressures[0] + " bar");
                    mCalibrationSignalB.AddDataPointsY(pressures);
                    break;
            }
        }
		
		//*** methods ***
		
        private void SelectChannel()
        {
            // Dialogs must run on the UI thread, so a call from another thread re-enters this
            // method through MethodInvoker and returns.
            if (MethodInvoker.InvokeRequired)
            {
                MethodInvoker.Invoke(new PurgeInvoker(SelectChannel));
                return;
            }

            // A module with neither an HPBIN nor an SSV option gets only a confirmation dialog,
            // where Cancel aborts the test.
            if (ModuleUnderTest.ModuleOptions.Contains("HPBIN") == false && ModuleUnderTest.ModuleOptions.Contains("SSV") == false)
            {
                DialogResult dr = MessageDlg.ShowDialog(
                    Strings.SetupPump_StepName,
                    Strings.ElasticityCalib_ConnectWater);
                if (dr == DialogResult.Cancel)
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                return;
            }

            PurgeDlg dlg = new PurgeDlg();
            dlg.Title(Strings.dialogTestChannelSelectionTitle);
            dlg.Description(Strings.ElasticityCalib_SelectChannel);
            dlg.ShowPurgeParams(false);
            dlg.TwoChannelTest(Convert.ToBoolean(true));
            dlg.Module(ModuleUnderTest.ModuleType, ModuleUnderTest.ModuleOptions);
            DialogResult fdrResult = dlg.ShowDialog();
            if (fdrResult == DialogResult.Cancel)
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            for (int i = 0; i < dlg.Channels.Length; i++)
            {
                PurgeDlg.ChannelStruct ch = dlg.Channels[i];
                // Enum.Parse requires each channel ID to be a PumpChannel name and throws
                // otherwise.
                PumpChannel enmChannelStruct = (PumpChannel)Enum.Parse(typeof(PumpChannel), ch.ID);
                // A1 and B1 select valve position 0, A2 and B2 position 1. Channels left
                // unselected send nothing, so the Input1 setting from TestAutomation_Started
                // stays.
                if (ch.Selected == true)
                {
                    if (enmChannelStruct == PumpChannel.A1)
                        Instrument.SendCommand(ModuleUnderTest, "SSVA 0");
                    if (enmChannelStruct == PumpChannel.A2)
                        Instrument.SendCommand(ModuleUnderTest, "SSVA 1");
                    if (enmChannelStruct == PumpChannel.B1)
                        Instrument.SendCommand(ModuleUnderTest, "SSVB 0");
                    if (enmChannelStruct == PumpChannel.B2)
                        Instrument.SendCommand(ModuleUnderTest, "SSVB 1");
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot timer expires and acts according to the
        /// step current at that moment.
        /// </summary>
        private void OnTimer(object state)
        {
            switch ((ProcedureStep)Procedure.CurrentStepIndex)
            {
                case ProcedureStep.FlushChannelA:
                case ProcedureStep.FlushChannelB:
                    // After a flush the flow is set back to 1 before the next step starts.
                    Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 1");
                    Procedure.PerformNextStep();
                    break;
                case ProcedureStep.ConditionChannelA:
                    Procedure.PerformNextStep();
                    break;
                case ProcedureStep.ConditionChannelB:
                    // Stops the monitoring started in ConditionChannelA before calibration starts
                    // its own data stream.
                    Instrument.SendManagedCommand(ModuleUnderTest, "MONI:STOP");
                    Procedure.PerformNextStep();
                    break;
            }
        }

        /// <summary>
        /// Parses one EPTN entry such as "1, 300, 0, 1234, 0.8" into its five fields. It returns
        /// false for any field count other than 5 or any field that fails to parse. Fields parsed
        /// before a failure have already been written to the ref arguments.
        /// </summary>
        private bool ParseEPTNParams(string parameters,
            ref int drive, ref int pressure, ref int result, ref int elasticity, ref double error)
        {
            // "drive , pressure , result , elasticity , error "
            string[] paramArray = parameters.Split(',');
            if (paramArray.Length != 5)
                return false;
            if (!int.TryParse(paramArray[0], out drive))
                return false;
            if (!int.TryParse(paramArray[1], out pressure))
                return false;
            if (!int.TryParse(paramArray[2], out result))
                return false;
            if (!int.TryParse(paramArray[3], out elasticity))
                return false;
            if (!double.TryParse(paramArray[4], out error))
                return false;
            return true;
        }

        /// <summary>
        /// Fills elasticityList with six values ordered by pressure, taken only from the buffer's
        /// first record. Returns false, leaving the list untouched, for a missing buffer, a wrong
        /// entry count, a bad entry, a nonzero result or an unknown pressure.
        /// </summary>
        private bool ParseEPTN(LCDiagData buffer, List<int> elasticityList)
        {
            if (buffer == null || buffer.Data == null || buffer.Data.Count == 0)
                return false;
            LCDiagDataRecord record = buffer.Data[0];
            if (record.Values.Count != NUM_CALIBRATION_STEPS)
                return false;
            int drive = 0;
            int result = 0;
            int pressure = 0;
            int elasticity = 0;
            double error = 0.0;
            // "drive , pressure , result , elasticity , error "
            int[] elasticityArray = new int[NUM_CALIBRATION_STEPS];
            foreach (string paramString in record.Values)
            {
                if (!ParseEPTNParams(paramString, ref drive, ref pressure, ref result, ref elasticity, ref error))
                    return false;
                if (result != 0)  // this should not happen since parser would have reported an error
                    return false;
                // Pressure picks the slot pressure / 100 - 1, so 300 fills index 2. A repeated
                // pressure overwrites the earlier value and leaves another slot at 0.
                switch (pressure)
                {
                    case 100:
                        elasticityArray[0] = elasticity;
                        break;
                    case 200:
                        elasticityArray[1] = elasticity;
                        break;
                    case 300:
                        elasticityArray[2] = elasticity;
                        break;
                    case 400:
                        elasticityArray[3] = elasticity;
                        break;
                    case 500:
                        elasticityArray[4] = elasticity;
                        break;
                    case 600:
                        elasticityArray[5] = elasticity;
                        break;
                    default:
                        return false;
                }
            }
            // The list follows pressure order whatever the order of entries in the record.
            elasticityList.AddRange(elasticityArray);
            return true;
        }

        /// <summary>
        /// Shows the first record of an EPTN buffer as table rows and, when enabled, as log file
        /// lines. Entries with nonzero results are shown too.
        /// </summary>
        private void LogEPTN(LCDiagData buffer)
        {
            if (buffer == null || buffer.Data == null || buffer.Data.Count == 0)
                return;

            // The table is looked up by name, so channel A's call creates it and channel B's rows
            // are appended to the same table.
            TABLE elasticityTable = TestResult.TABLES[Strings.DiagBufEPTN_TableName];
            if (elasticityTable == null)
            {
                elasticityTable = TestResult.TABLES.Add(Strings.DiagBufEPTN_TableName,
                                new List<string>(new string[] {
                                    Strings.Drive_TableColumnName,
                                    Strings.Pressure_TableRowName,
                                    Strings.Result_TableColumnName,
                                    Strings.Elasticity_TableColumnName,
                                    Strings.Error_TableColumnName
                                }));
                // The file header is written only together with the table's creation, so once per
                // test.
                if (mLogToFile)
                {
                    WriteToLogFile("");
                    WriteToLogFile("Drive, Pressure, Result, Elasticity, Error");
                }
            }
            int drive = 0;
            int result = 0;
            int pressure = 0;
            int elasticity = 0;
            double error = 0.0;
            foreach (string paramString in buffer.Data[0].Values)
            {
                // Stops at the first entry that does not parse; rows already added stay in the
                // table.
                if (!ParseEPTNParams(paramString, ref drive, ref pressure, ref result, ref elasticity, ref error))
                    return;
                elasticityTable.AddRow(new List<string>(new string[] {
                    drive.ToString(),
                    pressure.ToString(),
                    result.ToString(),
                    elasticity.ToString(),
                    error.ToString("0.0")
                }));
                if (mLogToFile)
                {
                    WriteToLogFile(drive + ", " + pressure + ", " + result + ", " + elasticity + ", " + error.ToString("0.0"));
                }
            }
        }

        /// <summary>
        /// Builds one ELST:TAB command from the channel number and the values in order. With the
        /// channel cast to 0 and values 980, 950, ... it sends "ELST:TAB 0,980,950,...".
        /// </summary>
        private void SetElasticity(FlowChannel channel, List<int> elasticityList)
        {
            string command = "ELST:TAB " + (int)channel;
            foreach (int drive in elasticityList)
                command += "," + drive;
            Instrument.SendManagedCommand(ModuleUnderTest, command);
        }

        /// <summary>
        /// Opens the log in append mode for each line and closes it in finally. Any exception
        /// switches mLogToFile off, and because every caller checks that flag, no further lines are
        /// written during this test.
        /// </summary>
        private void WriteToLogFile(string text)
        {
            TextWriter stream = null;
            try
            {
                stream = new StreamWriter(mLogFileName, true);
                // Write a string to the file.
                stream.WriteLine(text);
            }
            catch (Exception)
            {
                mLogToFile = false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
    }
}
