/*
 * Runs a guided valve calibration on a chip cube module. It checks prerequisites, prepares the
 * chip and a matching nano pump, flushes the pump, the column flow path and the system, then sends
 * the rotor-specific calibration command and records diagnosis values. Framework events drive it:
 * Automation_Initializing picks inner or outer rotor settings and hooks the procedure events,
 * Automation_Activated finds the pump module, and TestAutomation_Started checks prerequisites.
 * Each procedure step then goes through Procedure_Procedure_NextStep and
 * Procedure_Procedure_ApproveStep to one step method, which creates chart signals and starts a
 * pump actuals monitor that Instrument_OnActual and Instrument_OnEvent feed. A one-second timer
 * and SetProgress keep a progress value per step, and TestAutomation_Finished sends clean-up
 * commands, unloads the chip and sets AlreadyStopped, which the long runs check before they start.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Common;
using System.Text.RegularExpressions;

using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
    /// <summary>
    /// ValveCalibration
    /// </summary>
    public class ValveCalibration : ChipCubeTest
    {
        /// <summary>
        /// Step indices of the test procedure. The switches in Procedure_Procedure_NextStep,
        /// Procedure_Procedure_ApproveStep and SetProgress cast these members to int and compare
        /// them with Procedure.CurrentStepIndex, so their order must match the order of the
        /// procedure's steps: Prerequisites is 0 and CalibrationSequence is 5.
        /// </summary>
        private enum ProcedureStep
        {
            Prerequisites, InitializeTest, FlushNanoPump, FlushColumnFlowPath, FlushSystem, CalibrationSequence, Done
        };

        /// <summary>
        /// Selects how SetProgress reads its value: StepDefinition treats it as a step index and
        /// looks up that step's start time, while TimeValue treats it as seconds already counted.
        /// </summary>
        private enum SetProgressMode
        {
            StepDefinition, TimeValue
        }

        /// <summary>
        /// Pump module types. In Automation_Activated a module's type must equal one of the two
        /// strings exactly; in InitializeTest they are searched for with IndexOf in the PGRP?
        /// reply, where the G type is tried before the K type.
        /// </summary>
        const string cstrRequiredPumpType = "G2226A";
        const string cstrRequiredPumpKType = "K2226A";
        const string cstrRequiredChipType = "G4240-61001|G4240-61010|K4240-61001|K4240-61010";

        /// <summary>
        /// Command strings sent verbatim through SendCommand or SendAndWaitForEvent; none of the
        /// replies to the clean-up commands are checked.
        /// </summary>
        const string cstrStartPumpCommand = "PUMP 1";
        const string cstrStopPumpCommand = "PUMP 0";
        const string cstrStopAnalysis = "stop";
        /// <summary>
        /// Stops command sequence 7, the same number under which FlushSystem defines its flush
        /// sequence, so the clean-up block in InitializeTest and TestAutomation_Finished targets
        /// that sequence too.
        /// </summary>
        const string cstrStopCosyList = "cosy:stop 7";
        const string cstrSetNormalMode = "mode 0";
        const string cstrEnterMicroMode = "mode 1";
        const string cstrEnterTestMode = "mode 2";
        const string cstrKeepCompositionDelay = "lin:kcd 1";
        const string cstrAcrivateInternalCalibTable = "lin:raw 1";
        const string cstrSetPrimaryFlow = "mflo 500";
        const string cstrSetColumnFlow = "flow 0 ";
        const string cstrReinstallHiPressureLimit = "hipr 400";
        const string cstrResetCosyList = "main -2";
        const string cstrCheckForTTRunning = "at:del";
        const string cstrClearPrevProcs = "cosy:rset";
        const string cstrSetInfiniteStoptime = "stpt 0";
        const string cstrSetChannelA1 = "ssva 0";
        const string cstrSetChannelB1 = "ssvb 0";
        const string cstrSwitchOffMainFlow = "mflo 0";
        const string cstrChangeSolvCalibFactors = "FSCT -3";
        const string cstrOpenEMPV = "TEST:PVLV 1";
        const string cstrCloseEMPV = "TEST:PVLV 0";
        /// <summary>
        /// Ends with a space because the rate is appended to it, e.g. "flow " plus "50" gives "flow
        /// 50" in FlushColumnFlowPath.
        /// </summary>
        const string cstrSetFlowRate = "flow ";
        const string cstrAbortVACA = "VABT";

        /// <summary>
        /// Sent to ModuleUnderTest rather than to the pump; the unload command goes out when a
        /// wrong chip type is found, when the test finishes and when all steps are done.
        /// </summary>
        const string cstrSetChipOperatePosition = "LOAD 2";
        const string cstrSetChipUnloadPosition = "LOAD 0";
        const string cstrQueryChipPosition = "ACT:LOAD?";
        const string cstrQueryChipID = "TAG:RD? \"Chip\",\"ID\"";
        /// <summary>
        /// Starts the pump actuals monitor with the act:flow? and act:pres? queries; SendMonitorCU
        /// sends it only after opening the MO channel.
        /// </summary>
        const string cstrStartPumpActuals = "moni:strt 1,\"act:flow?;act:pres?\"";
        const string cstrStopPumpActuals = "moni:stop";

        /// <summary>
        /// Calibration start command chosen in Automation_Initializing, VACA by default and VACB
        /// for the outer rotor; CalibrationSequence sends it and later sends the same text with a
        /// question mark appended to query the result.
        /// </summary>
        private string strStartCalibCommand;

        #region Signals
        /// <summary>
        /// Chart signals, each pair created by one step method and set back to null on that step's
        /// success path; Instrument_OnActual decides where incoming actuals are plotted by which of
        /// these are non-null.
        /// </summary>
        private SIGNAL mFlushFlowRate;
        private SIGNAL mFlushPressure;
        private SIGNAL mSignalPressure;
        private SIGNAL mSignalFlow;
        private SIGNAL mNanoFlushPress;
        private SIGNAL mFlowSensor;
        private SIGNAL mFlowSensor_pres;
        #endregion

        /// <summary>
        /// Divisor for the nano pump mean pressure. It starts at 1, not 0, and is reset to 1 after
        /// each mean, so the division in FlushNanoPump never divides by zero and the first stored
        /// reading already counts as one sample.
        /// </summary>
        private double NumOfPressureReadings;
        /// <summary>
        /// True while the nano pump flush run is active; Instrument_OnEvent takes a pressure
        /// reading on a stop event only while this is set, and clears it afterwards.
        /// </summary>
        private bool AnalysisActive;
        /// <summary>
        /// Running pressure total: Instrument_OnEvent overwrites it with the reading taken at the
        /// stop event, and Instrument_OnActual adds further readings only while it is above zero.
        /// </summary>
        private double SumOfPressureReadings;
        /// <summary>
        /// True for the outer rotor (RotorType value 1). It selects VACB over VACA, 50 over 80 for
        /// TEST:PRES, VOP over VIP, event 5418 over 5411 and valve side digit 1 over 0 in the
        /// DIAG:LIST item names.
        /// </summary>
        private bool OuterRotor;
        /// <summary>
        /// Pump identifier: the 17 characters cut from the PGRP? reply in InitializeTest, later
        /// sent back in quotes inside the GRP command.
        /// </summary>
        private string myPump;
        /// <summary>
        /// Set true by TestAutomation_Finished and reset to false by InitializeTest; FlushNanoPump,
        /// FlushSystem and CalibrationSequence check it before their long runs and return false
        /// with an aborted-by-user message when it is set.
        /// </summary>
        private bool AlreadyStopped;
        /// <summary>
        /// First module found in Automation_Activated whose type equals one of the two pump types;
        /// if none is found it stays null, the test is marked invalid and TestAutomation_Finished
        /// skips all its pump commands.
        /// </summary>
        private LC1100Module mPumpModule = null;
        /// <summary>
        /// Tracks whether the actuals monitor is running, so SendMonitorCU opens and closes the MO
        /// channel only once per start and stop pair.
        /// </summary>
        private bool bMoniCUstarted;
        /// <summary>
        /// Chip cube wrapper built in Automation_Activated; InitializeTest fails with an internal
        /// error message when it is still null.
        /// </summary>
        private ChipCubeDevice mChipCube;

        /// <summary>
        /// Total expected test time in seconds, 1080 for the inner rotor and 960 for the outer one;
        /// SetProgress reports progress against this maximum and uses it as the time for any step
        /// without a start time of its own.
        /// </summary>
        private int mnProgressApproxMaxTime; // sec
        private System.Timers.Timer mProgressTimer;
        private int mnProgressCurrentTime; // sec
        private int mnProgressCurrentStep; // index of current step, -1 just initialized
        /// <summary>
        /// Guards mnProgressCurrentTime and mnProgressCurrentStep, which both the timer's thread
        /// and the procedure's thread change.
        /// </summary>
        private readonly object mProgressLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ValveCalibration"/> class.
        /// </summary>
        public ValveCalibration()
        {
            mSignalFlow = null;
            mSignalPressure = null;
            mFlushFlowRate = null;
            mFlushPressure = null;
            mNanoFlushPress = null;
            mFlowSensor = null;
            mFlowSensor_pres = null;
            NumOfPressureReadings = 1;
            AnalysisActive = false;
            SumOfPressureReadings = 0;
            OuterRotor = false;
            AlreadyStopped = false;
            mPumpModule = null;
            bMoniCUstarted = false;

            // One-second interval, so each Elapsed adds one second to the progress time; the timer
            // stays disabled until TestAutomation_Started enables it.
            mProgressTimer = new System.Timers.Timer(1000);
            mProgressTimer.Elapsed += new System.Timers.ElapsedEventHandler(mProgressTimer_Elapsed);

            mnProgressCurrentTime = 0;
            // -1 means no step has started yet, so the Prerequisites override in SetProgress does
            // not apply and the count-up runs freely from 0 after TestAutomation_Started.
            mnProgressCurrentStep = -1;

            // Event handling
            Automation.Initializing += new EventHandler(Automation_Initializing);
            Automation.Activated += new EventHandler(Automation_Activated);

            // Started checks the prerequisites and starts the progress timer; Finished runs the
            // clean-up, unloads the chip and stops the timer.
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
        }

        /// <summary>
        /// Handles the OnEvent event of the Instrument control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="IO.ComponentDataEventArgs"/> instance containing the event data.</param>
        private void Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            // Only LC event data is handled; any other payload is ignored.
            LCEventData EventData = e.Data as LCEventData;
            if (null == EventData)
            {
                return;
            }
            if(EventData.EventType != null)
                switch (EventData.EventType)
                {
                    // An error event puts its description, code and parameter into the device
                    // info, formatted as "description (code,param)", and aborts the test.
                    case "EE":
                            ChipCubeCommon.SetDeviceInfo(this, EventData.CodeDescription + " (" + EventData.Code +
                                "," + EventData.Param + ")", true);
                            TestAutomation.Abort();
                        break;
                    // A status event with code 110 records one pressure reading, but only while
                    // the nano pump flush is active; other status codes are ignored.
                    case "ES":
                        if (EventData.CodeNumber == 110)
                        {
                            // stop event
                            if (AnalysisActive)
                            {
                                // calc. mean value
                                LCReplyData Reply = Instrument.SendCommand(mPumpModule, "ACT:PRES?");
                                String pressure = Reply.ToString().Substring(41, 4);

                                try
                                {
                                    // Assignment, not addition: this reading replaces any earlier
                                    // total and becomes the first sample, which matches
                                    // NumOfPressureReadings starting at 1.
                                    SumOfPressureReadings = Convert.ToDouble(pressure);
                                }
                                catch (Exception e2)
                                {
                                    ChipCubeCommon.SetDeviceInfo(this, e2.ToString() + EventData.CodeDescription + " (" + EventData.Code +
                                    "," + EventData.Param + ")", true);
                                    TestAutomation.Abort();
                                }

                                // Cleared even when parsing failed, so a later stop event takes no
                                // further reading.
                                AnalysisActive = false;
                            }
                        }
                        break;
                }

        }

        /// <summary>
        /// Handles the OnActual event of the Instrument control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="IO.ComponentDataEventArgs"/> instance containing the event data.</param>
        private void Instrument_OnActual(object sender, ComponentDataEventArgs e)
        {
            LCActualsData ActualsData = e.Data as LCActualsData;
            if (null == ActualsData)
            {
                return;
            }

            double PressValue;

            // The signal groups are checked in a fixed order and only the first one that is set
            // receives the actuals: nano flush pressure, then flow sensor flow and pressure, then
            // system flush, then calibration.
            if (mNanoFlushPress != null)
            {
                PressValue = ActualsData.GetActualDoubleParam("ACT:PRES", 0);

                mNanoFlushPress.AddDataPointY(PressValue);

                ChipCubeCommon.CorrectSignalYAxisLength(mNanoFlushPress, PressValue);

                // Extra readings are summed only once the stop-event handler has stored a positive
                // first reading; each adds one to the divisor, e.g. a stored 80 followed by
                // readings 82 and 84 gives a sum of 246 over 3 samples.
                if (SumOfPressureReadings > 0)
                {
                    LCReplyData Reply = Instrument.SendCommand(mPumpModule, "ACT:PRES?");
                    // Same fixed four-character slice of the reply as in Instrument_OnEvent.
                    String pressure = Reply.ToString().Substring(41, 4);

                    try
                    {
                        SumOfPressureReadings += Convert.ToDouble(pressure);
                    }
                    catch (Exception e2)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, e2.ToString(), true);
                        TestAutomation.Abort();
                    }

                    NumOfPressureReadings++;

                }
            }
            else if (mFlowSensor != null && mFlowSensor_pres != null)
            {
                mFlowSensor.AddDataPointY(ActualsData.GetActualDoubleParam("ACT:FLOW", 0));

                PressValue = ActualsData.GetActualDoubleParam("ACT:PRES", 0);
                mFlowSensor_pres.AddDataPointY(PressValue);

                ChipCubeCommon.CorrectSignalYAxisLength(mFlowSensor_pres, PressValue);
            }
            else if (mFlushFlowRate != null && mFlushPressure != null)
            {
                mFlushFlowRate.AddDataPointY(ActualsData.GetActualDoubleParam("ACT:FLOW", 0));

                PressValue = ActualsData.GetActualDoubleParam("ACT:PRES", 0);
                mFlushPressure.AddDataPointY(PressValue);

                ChipCubeCommon.CorrectSignalYAxisLength(mFlushPressure, PressValue);
            }
            else if (mSignalFlow != null && mSignalPressure != null)
            {
                mSignalFlow.AddDataPointY(ActualsData.GetActualDoubleParam("ACT:FLOW", 0));
                PressValue = ActualsData.GetActualDoubleParam("ACT:PRES", 0);
                mSignalPressure.AddDataPointY(PressValue);

                ChipCubeCommon.CorrectSignalYAxisLength(mSignalPressure, PressValue);
            }
        }

        /// <summary>
        /// Handles the Initializing event of the Automation control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Automation_Initializing(object sender, EventArgs e)
        {
            // Module type must be specified
            SupportedModuleType = new Regex("(" + "G4240A" + "|" + "K4240A" + ")");

            // Step definitions
            if (null != Procedure)
            {
                // NextStep is raised for each step, ApproveStep performs the work of steps 2 to 5,
                // and AllStepsDone finishes the test and unloads the chip.
                Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(
                    Procedure_Procedure_NextStep);
                Procedure.Procedure_ApproveStep += new TestProcedure.Procedure_ApproveStepEventHandler(
                    Procedure_Procedure_ApproveStep);
                Procedure.Procedure_AllStepsDone += new
                    TestProcedure.Procedure_AllStepsDoneEventHandler(
                    GenericTest_Procedure_AllDone);
            }
            // Inner-rotor defaults; a RotorType value of 1 below switches all of them to the
            // outer-rotor settings.
            strStartCalibCommand = "VACA";

            OuterRotor = false;
            TestXML.SET_APPROXIMATE_TIME(Strings.ApproxTime_18min);
            // 1080 seconds is 18 minutes; the step start times in SetProgress, the latest being
            // 480, all lie below this maximum.
            mnProgressApproxMaxTime = 1080;

            if (null != Values)
            {
                // Values
                VALUE ParameterValue = Values["RotorType"];
                // The value must be non-empty before Convert.ToInt32 parses it; a missing value,
                // an empty one or any number other than 1 keeps the inner-rotor settings.
                if (null != ParameterValue && ParameterValue.VALUEVAL.Length > 0 && Convert.ToInt32(ParameterValue.VALUEVAL) == 1 /*Outside Rotor*/)
                {
                    strStartCalibCommand = "VACB";
                    OuterRotor = true;
                    TestXML.SET_APPROXIMATE_TIME(Strings.ApproxTime_16min);
                    // 960 seconds is 16 minutes; the step start times in SetProgress are the same
                    // for both rotors, so only the final total differs.
                    mnProgressApproxMaxTime = 960;
                }
            }
        }

        /// <summary>
        /// Handles the Procedure_NextStep event of the procedure.
        /// </summary>
        void Procedure_Procedure_NextStep()
        {
            // Progress jumps to the new step's start time before the step's work begins, so the
            // bar moves at once even when the step runs for minutes.
            SetProgress(SetProgressMode.StepDefinition, Procedure.CurrentStepIndex);

            switch (Procedure.CurrentStepIndex)
            {
                // The prerequisites were checked when the test started, so that step moves on at
                // once. Any index without its own case is handed straight to
                // Procedure_Procedure_ApproveStep. That method acts on steps 2 to 5;
                // InitializeTest moves on by itself through PerformNextStep.
                case (int)ProcedureStep.Prerequisites://0
                    Procedure.PerformNextStep();
                    break;

                default:
                    Procedure_Procedure_ApproveStep(false, null);
                    break;

                case (int)ProcedureStep.InitializeTest://1 //get Chip type
                    if (InitializeTest())
                    {
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAborted, false);
                        TestAutomation.Abort();
                    }
                    break;
            }
        }//Procedure_Procedure_NextStep

        /// <summary>
        /// Handles the Activated event of the Automation control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Automation_Activated(object sender, EventArgs e)
        {
            // The event OnEvent is provided by the Annotation Framework
            Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(Instrument_OnEvent);
            // The event OnActual is provided by the Annotation Framework
            Instrument.OnActual += new EventHandler<ComponentDataEventArgs>(Instrument_OnActual);


            // Initialize the control
            // No particular requirements
            mPumpModule = null;
            // Requirements of the test module and any Chiptype
            foreach (LC1100Module mod in Instrument.Modules)
            {
                // Exact match on the module type; the loop stops at the first match, so with
                // several nano pumps the first one in Instrument.Modules receives all pump
                // commands.
                if (mod.ModuleType.Equals(cstrRequiredPumpType) || mod.ModuleType.Equals(cstrRequiredPumpKType))
                {
                    mPumpModule = mod;
                    break;
                }
            }
            // Without a pump the test is only marked invalid with a message; the chip cube device
            // below is still created.
            if (null == mPumpModule)
            {
                // No valid pump module found
                Valid = false;
                InvalidDescription = Strings.MessageErrorNoPumpFound;
            }

            // Built anew on each activation from the instrument and the module under test.
            mChipCube = new ChipCubeDevice(this.Instrument, this.ModuleUnderTest);
        }

        /// <summary>
        /// Handles the Started event of the TestAutomation control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Agilent.LabDeviceToolkit.TestStartEventArgs"/> instance containing the event data.</param>
        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            if (null != Procedure)
            {
                // Progress starts at 0 and the timer then adds a second per tick until the first
                // step sets its own time.
                SetProgress(SetProgressMode.TimeValue, 0);
                mProgressTimer.Enabled = true;

                // check all prerequisites; the framework starts the procedure once this returns
                // with the test still running, and the prerequisite step moves on from there
                if (!CheckPrerequisites())
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, false);
                    TestAutomation.AbortByUser();
                }
            }
        }//TestAutomation_Started

		/// <summary>
		/// Waits the given number of seconds while keeping the UI responsive.
		/// </summary>
		/// <param name="seconds">The number of seconds to wait.</param>
        public void DoWait(double seconds)
        {
            // Busy-waits until the deadline, calling Application.DoEvents every 50 ms so the
            // window keeps painting and handling input; other handlers can therefore run during
            // any wait. A zero or negative value returns at once, and a wait can overrun by up to
            // about one sleep interval.
            System.DateTime x;
            x = DateTime.Now;

            x = x.AddSeconds(seconds);

            while (x > DateTime.Now)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Initializes the test.
        /// </summary>
        private bool InitializeTest()
        {
            ChipCubeCommon.InitDeviceInfo(this);

            LCReplyData Reply;

            // Execute the commands of the test sequence
            if (null == mChipCube)
            {
                ChipCubeCommon.SetDeviceInfo(this, string.Format(CultureInfo.CurrentUICulture,
                    Strings.ValveCalbrationMessageInternalError, "E9051"), true);
                return false;
            }

            int TypeNum = 0;
            // Clean-up block, the same ten commands that TestAutomation_Finished sends: it stops
            // any run and command sequence, sets pump modes and flows, and sends the abort command
            // to the chip cube; no reply is checked.
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageCleanUpSystem, false);
            Reply = Instrument.SendCommand(mPumpModule, cstrStopAnalysis);
            Reply = Instrument.SendCommand(mPumpModule, cstrStopCosyList);
            Reply = Instrument.SendCommand(mPumpModule, cstrEnterMicroMode);
            Reply = Instrument.SendCommand(mPumpModule, cstrKeepCompositionDelay);
            Reply = Instrument.SendCommand(mPumpModule, cstrAcrivateInternalCalibTable);

            Reply = Instrument.SendCommand(mPumpModule, cstrSetPrimaryFlow);
            Reply = Instrument.SendCommand(mPumpModule, cstrSetColumnFlow);
            Reply = Instrument.SendCommand(mPumpModule, cstrReinstallHiPressureLimit);
            Reply = Instrument.SendCommand(mPumpModule, cstrResetCosyList);
            Reply = Instrument.SendCommand(ModuleUnderTest, cstrAbortVACA);
            // Clears a stop flag left by an earlier finish, so the flush and calibration steps of
            // this run are allowed to start.
            AlreadyStopped = false;
            DoWait(1);

            // An Unknown position is treated like Operate and the tag is read at once; any other
            // position goes through a load, a 40 s pause and up to 15 tag read retries.
            ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageCheckingChipType, false);
            // check if chip in operate position
            if (mChipCube.Chip.Position == Chip.Positions.Operate ||
                    mChipCube.Chip.Position == Chip.Positions.Unknown)
            {
                // chip is in operate position
                mChipCube.Chip.Tag.ReadOperationalInfos();

                // check if tag valid
                if (!mChipCube.Chip.Tag.OperationalInfos.ContainsKey(Strings.ChipTagApplicationKey))
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageFailedToReadChipTag, true);
                    return false;
                }

                // check for correct chip
                if (mChipCube.Chip.Tag.OperationalInfos[Strings.ChipTagApplicationKey] != "3")
                {
                    // The tag's application entry must equal "3"; any other value unloads the chip
                    // again and fails the step.
                    ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageWrongChipTypeDetected, true);
                    Instrument.SendCommand(ModuleUnderTest, cstrSetChipUnloadPosition);
                    return false;
                }
            }
            else
            {
                // no chip or chip ejected
                ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageNoChipOrEjectedChip, false);
                // may take long time to detect chip
                Reply = mChipCube.Chip.Load(Chip.Positions.Operate);
                // IsTimeoutOccured has already reported the timeout and aborted the test when it
                // returns true, so this only returns.
                if (IsTimeoutOccured(Reply))
                {
                    return false;
                }
                // may return error because chip is missing
                if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageNoChipInserted, true);
                    return false;
                }

                // Give some more time for chipcube to read chip tag
                DoWait(40);
                // read tag, give some additional read retrys
                for (int i = 0; i < 15 &&
                    !mChipCube.Chip.Tag.OperationalInfos.ContainsKey(Strings.ChipTagApplicationKey); ++i)
                {
                    // Retries until the application key appears, at most 15 times with 2 s pauses,
                    // so a tag that never reads costs about 40 + 30 = 70 s before the failure
                    // below.
                    DoWait(2);

                    mChipCube.Chip.Tag.ReadOperationalInfos();
                }
                // check if tag valid
                if (!mChipCube.Chip.Tag.OperationalInfos.ContainsKey(Strings.ChipTagApplicationKey))
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageFailedToReadChipTag, true);
                    return false;
                }

                // check for correct chip
                if (mChipCube.Chip.Tag.OperationalInfos[Strings.ChipTagApplicationKey] != "3")
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageWrongChipTypeDetected, true);
                    Instrument.SendCommand(ModuleUnderTest, cstrSetChipUnloadPosition);
                    return false;
                }
            }

            // ensure chip position is operate
            if (mChipCube.Chip.Position != Chip.Positions.Operate)
            {
                // Runs after both branches; if the chip is still not reported in Operate, for
                // example after an Unknown position, it is loaded again here.
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageMovingChipToOperatePosition, false);
                // may take long time to reach operate position
                Reply = mChipCube.Chip.Load(Chip.Positions.Operate);
                if (IsTimeoutOccured(Reply))
                {
                    return false;
                }
                // may return error because chip is missing
                if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToLoadChip, true);
                    return false;
                }
            }

            if (OuterRotor != false)
            {
                //    After loading the Chip to operate position ...
                //    check if the right Chip is in holding for this calibration
                Reply = Instrument.SendCommand(ModuleUnderTest, "CTAG:OP?");
                // Takes one character at offset 40 of the CTAG:OP? reply, which must convert to 3
                // for the outer-rotor calibration to go on.
                String TypeNum2 = Reply.ToString().Substring(40, 1);
                if (Convert.ToInt32(TypeNum2) != 3)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageWrongCalibrationChip, true);
                    return false;
                }
            }

            //**** Set the Pump calib chip
            Reply = Instrument.SendCommand(ModuleUnderTest, "PGRP?");
            // Looks for the G pump type first and falls back to the K type; myPump then holds the
            // 17 characters that start at the match.
            TypeNum = Reply.ToString().IndexOf(cstrRequiredPumpType);
            if (TypeNum < 0)
            {
                TypeNum = Reply.ToString().IndexOf(cstrRequiredPumpKType);
            }
            if (TypeNum >= 0)
            {
                myPump = Reply.ToString().Substring(TypeNum, 17);
            }
            else
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageCannotAssignNanoPumpToChipCube, true);
                return false;
            }

            // Counts the occurrences of the type in the same reply; K types are counted only when
            // no G type appears at all.
            int NumofPumpsInConfig = FindPumps(Reply.ToString(), cstrRequiredPumpType);
            if (NumofPumpsInConfig == 0)
            {
                NumofPumpsInConfig = FindPumps(Reply.ToString(), cstrRequiredPumpKType);
            }

            // User Question only if more than one pump is configured
            if (NumofPumpsInConfig > 1)
            {
                // With two or more pumps the message names the count and myPump, the pump that
                // will be used, and Cancel fails the step; a single pump goes ahead without
                // asking.
                DialogResult UserAnswer = ShowMessageBox(
                    String.Format(CultureInfo.CurrentUICulture,
                    Strings.MessageMultipleNanoPumpsDetected, NumofPumpsInConfig.ToString(
                    CultureInfo.CurrentCulture), myPump),
                    UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);

                if (UserAnswer == DialogResult.Cancel)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageTestCanceledByUser, true);
                    return false;
                }
            }
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageStartingNanoPump, false);
            // The pump is stopped first and then started while waiting for event 2104, so it
            // starts from a known state; a timeout or a rejected reply fails the step.
            Reply = Instrument.SendCommand(this.mPumpModule, cstrStopPumpCommand);
            Reply = Instrument.SendAndWaitForEvent(this.mPumpModule,
                        cstrStartPumpCommand, 100000, false, "2104");

            if (IsTimeoutOccured(Reply))
            {
                return false;
            }

            if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);
                return false;
            }

            // Assign pump to moduleundertest
            Reply = Instrument.SendCommand(ModuleUnderTest, "GRP \"" + myPump + "\"");
            // The identifier is sent in double quotes with GRP; only an accepted reply lets
            // InitializeTest return true.
            if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageCannotAssignNanoPumpToChipCube, true);
                return false;
            }

            return true;
        }//Initializing

        /// <summary>
        /// Handles the Finished event of the TestAutomation control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TestFinishEventArgs"/> instance containing the event data.</param>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            LCReplyData Reply;

            // Pump commands are skipped when no pump module was found, but the chip is still
            // unloaded and the progress still completed.
            if (null != mPumpModule)
            {
                // Stop eventual Monitor CU, generate report if neccessary
                SendMonitorCU(mPumpModule, false);

                // Same clean-up block as at the start of InitializeTest, here followed by stopping
                // the pump and a 1 s pause.
                Reply = Instrument.SendCommand(mPumpModule, cstrStopAnalysis);
                Reply = Instrument.SendCommand(mPumpModule, cstrStopCosyList);
                Reply = Instrument.SendCommand(mPumpModule, cstrEnterMicroMode);
                Reply = Instrument.SendCommand(mPumpModule, cstrKeepCompositionDelay);
                Reply = Instrument.SendCommand(mPumpModule, cstrAcrivateInternalCalibTable);

                Reply = Instrument.SendCommand(mPumpModule, cstrSetPrimaryFlow);
                Reply = Instrument.SendCommand(mPumpModule, cstrSetColumnFlow);
                Reply = Instrument.SendCommand(mPumpModule, cstrReinstallHiPressureLimit);
                Reply = Instrument.SendCommand(mPumpModule, cstrResetCosyList);
                Reply = Instrument.SendCommand(this.ModuleUnderTest, cstrAbortVACA);
                // Stop the pump at the END of the test
                Reply = Instrument.SendCommand(mPumpModule, cstrStopPumpCommand);
                DoWait(1);
            }

            // Unload the Chip
            if (null != ModuleUnderTest)
            {
                Reply = Instrument.SendCommand(ModuleUnderTest, cstrSetChipUnloadPosition);
            }
            DoWait(3);

            // Stops the timer and then reports the full approximate time; while the current step
            // is still Prerequisites, SetProgress reports 0 instead.
            mProgressTimer.Enabled = false;
            SetProgress(SetProgressMode.TimeValue, mnProgressApproxMaxTime);

            // Init
            AlreadyStopped = true;

        }//TestAutomation_Finished

        /// <summary>
        /// Flushes the nano pump.
        /// </summary>
        private bool FlushNanoPump()
        {
            LCReplyData Reply;

            // fprime is 120, used as the chart's X length in seconds, and ToTimeinMin = 120 / 60 =
            // 2 goes into the pga1 entry of the sequence; press is 0.0 here, which selects the
            // first branch below.
            double fprime = 120.0, press = 0.0;
            double ToTimeinMin = fprime / 60.0;

            // Replies to this preparation block are not checked; only the EMPV opening that
            // follows must be accepted.
            Reply = Instrument.SendCommand(mPumpModule, cstrCheckForTTRunning);
            Reply = Instrument.SendCommand(mPumpModule, cstrClearPrevProcs);
            Reply = Instrument.SendCommand(mPumpModule, cstrSetInfiniteStoptime);
            Reply = Instrument.SendCommand(mPumpModule, cstrEnterTestMode);
            Reply = Instrument.SendCommand(mPumpModule, cstrSetChannelA1);
            Reply = Instrument.SendCommand(mPumpModule, cstrSetChannelB1);
            Reply = Instrument.SendCommand(mPumpModule, cstrSwitchOffMainFlow);
            Reply = Instrument.SendCommand(mPumpModule, cstrChangeSolvCalibFactors);

            //Open EMPV
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageOpeningEMPV, false);
            Reply = Instrument.SendCommand(mPumpModule, cstrOpenEMPV);
            if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageOpeningEMPVFailed, true);
                return false;
            }

            Reply = Instrument.SendCommand(mPumpModule, cstrCheckForTTRunning);
            Reply = Instrument.SendCommand(mPumpModule, cstrResetCosyList);

            // setup the flush sequence now
            Reply = Instrument.SendCommand(mPumpModule, "cosy:new  42, 1");
            // Sequence 42 is built entry by entry with cosy:iseq; here it gets pga1 2500 with
            // ToTimeinMin, which the current culture writes as "2".
            if (press == 0.0)
            {
                //define Flow to pressure sensor
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'pga1 2500," + ToTimeinMin.ToString() + "'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'prge 1,1,0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'comp 0,0,0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'prgd 0'");
            }
            else if (press == 100.0)
            {
                //define Flow to Air
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'pgb1 2500," + ToTimeinMin.ToString() + "'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'prge 4,1,0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'comp 100,0,0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'prgd 2'");
            }
            else
            {
                //half time to pressure sensor
                double ToPress = fprime / 150.0;
                double ToAir = fprime / 300.0;
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'pga1 2500," + ToPress.ToString() + "'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'pgb1 2500," + fprime.ToString() + "'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'pgpp 2500," + ToAir.ToString() + "'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'prge 5,1,0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'comp 0,0,0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'prgd 0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'comp 100,0,0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'prgd 2'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'comp " + press.ToString() + ",0,0'");
                Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'prgd 4'");
            }
            // Every variant of the sequence ends with an mflo 0 entry, appended after the branch.
            Reply = Instrument.SendCommand(mPumpModule, "cosy:iseq 42, 'mflo 0'");

            // The monitor starts before the chart signal is added and before the run;
            // Instrument_OnActual plots into mNanoFlushPress as soon as it is non-null.
            SendMonitorCU(mPumpModule, true);

            mNanoFlushPress = ChipCubeCommon.AddSignal(this, Strings.SignalFlushNanoPumpPressureBar, System.Drawing.Color.Red,
                DISPLAYLEVEL.Advanced, Strings.SignalLabelTimeInS, Strings.SignalLabelPressureInBar);

            // X axis from 0 to 120 s, matching fprime.
            ChipCubeCommon.SetSignalXAxisLength(mNanoFlushPress, 0, fprime);

            // Set just before the run starts, so the stop event with code 110 during this run
            // stores the first pressure reading.
            AnalysisActive = true;

            if (!AlreadyStopped)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingStarted, false);
                // Starts sequence 42 and waits for event 111 with a timeout value of 300000; a
                // timeout or a rejected reply fails the step.
                Reply = Instrument.SendAndWaitForEvent(mPumpModule, "STRS 42", 300000, false, "111");

                if (IsTimeoutOccured(Reply))
                {
                    return false;
                }

                if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingFailed, true);
                    return false;
                }
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingCompleted, false);
            }
            else
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, true);
                return false;
            }

            if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartAnalysis, true);
                return false;
            }

            // calculate Mean Value
            double dMeanPressureValue = SumOfPressureReadings / NumOfPressureReadings + 0.5;
            // Truncating the mean plus 0.5 rounds a positive mean to the nearest whole number,
            // e.g. 245 / 3 = 81.67 gives 82 and 244 / 3 = 81.33 gives 81; with no reading at all
            // the total is 0 and the result is 0.
            int iMeanPressureValue = (int)dMeanPressureValue;

            TestResult.NAMEDVALUES.Add(Strings.NamedValueNanoPumpMeanValuePressure,
                                       iMeanPressureValue.ToString(
                                        CultureInfo.CurrentCulture), Strings.Unit_Bar, true, false);
            // Reset for the next run; the zero total also stops Instrument_OnActual from adding
            // further readings.
            NumOfPressureReadings = 1;
            SumOfPressureReadings = 0;

            // Stop eventual Monitor CU, generate report if neccessary
            SendMonitorCU(mPumpModule, false);

            // ready to close the EMPV
            DoWait(4);
            // The EMPV is closed 4 s after the monitor stops; a rejected close fails the step.
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageClosingEMPV, false);
            Reply = Instrument.SendCommand(mPumpModule, cstrCloseEMPV);
            if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageClosingEMPVFailed, true);
                return false;
            }

            // Cleared on the success path so later actuals no longer reach this chart;
            // Procedure_Procedure_ApproveStep clears it again.
            mNanoFlushPress = null;

            return true;

        }//void FlushNanoPump()

        /// <summary>
        /// Flushes the column flow path.
        /// </summary>
        private bool FlushColumnFlowPath()
        {
            LCReplyData Reply;

            // ftimemin is 3 * 60 = 180 and is used as seconds, for the chart's X length and for
            // the DoWait below; mfprime 50 is the flow rate set below and, plus 10, gives the flow
            // chart's Y maximum of 60.
            double mfprime = 50.0, ftimemin = 3 * 60; // max 45 min total flush time at 50 ul/min, min 19 min total at 150 ul/min

            // Start Analysis, wait for method start, acquire for timemin. For now...
            Reply = Instrument.SendCommand(mPumpModule, "act:pump?");
            // A reply text ending in "1" is taken as the pump already running; otherwise the pump
            // is started and must answer with event 2104 before the timeout.
            if (!Reply.ToString().EndsWith("1"))
            {
                Reply = Instrument.SendAndWaitForEvent(this.mPumpModule, cstrStartPumpCommand, 100000, false, "2104");

                if (IsTimeoutOccured(Reply))
                {
                    return false;
                }

                if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);
                    return false;
                }
            }

            // Start Monitor CU
            SendMonitorCU(mPumpModule, true);

            // Both signals share the X range from 0 to 180 s; Instrument_OnActual fills them only
            // while both are set.
            mFlowSensor = ChipCubeCommon.AddSignal(this, Strings.SignalFlushFlowSensorFlowUlMin,
                Color.Blue, DISPLAYLEVEL.Advanced, Strings.SignalLabelTimeInS, Strings.SignalLabelFlowInUlMin);

            ChipCubeCommon.SetSignalXAxisLength(mFlowSensor, 0, ftimemin);
            ChipCubeCommon.SetSignalYAxisLength(mFlowSensor, 0, mfprime + 10);

            mFlowSensor_pres = ChipCubeCommon.AddSignal(this, Strings.SignalFlushFlowSensorPressureBar,
                Color.Red, DISPLAYLEVEL.Advanced, Strings.SignalLabelTimeInS, Strings.SignalLabelPressureInBar);

            ChipCubeCommon.SetSignalXAxisLength(mFlowSensor_pres, 0, ftimemin);

            // every thing ready start purge
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingStarted, false);

            // Normal mode, then the flow built from cstrSetFlowRate; mfprime.ToString uses the
            // current culture, which writes 50 with no decimal part.
            Reply = Instrument.SendCommand(mPumpModule, cstrSetNormalMode);
            Reply = Instrument.SendCommand(mPumpModule, cstrSetFlowRate + mfprime.ToString());

            // This flush is purely timed: the method waits 180 s here, with no device event
            // awaited.
            DoWait(ftimemin);

            // Ready...
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingCompleted, false);

            // Sends "flow 0 " to drop the flow before the monitor stops.
            Reply = Instrument.SendCommand(mPumpModule, cstrSetColumnFlow);

            // Stop eventual Monitor CU, generate report if neccessary
            SendMonitorCU(mPumpModule, false);

            // Release the pressure...
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageReleasingPressure, false);
            // The EMPV is held open for 5 s; neither reply is checked, so once the pump check has
            // passed the method always returns true.
            Reply = Instrument.SendCommand(mPumpModule, cstrOpenEMPV);
            DoWait(5);
            Reply = Instrument.SendCommand(mPumpModule, cstrCloseEMPV);

            mFlowSensor = null;
            mFlowSensor_pres = null;

            return true;

        }//FlushColumnFlowPath

        /// <summary>
        /// Flushes the system.
        /// </summary>
        /// <param name="UserData">The user data.</param>
        private bool FlushSystem(string UserData)
        {
            LCReplyData Reply;

            // frpm 180 is the run length in seconds for the charts; ToTimeinMin = 180 / 60 = 3
            // becomes the COSY:WAIT between TEST:TYPE 1 and TEST:TYPE 0 in sequence 7.
            double frpm = 180.0, press;
            double ToTimeinMin = frpm / 60.0;
            // The flow rate set below; plus 0.1 it gives the flow chart's Y maximum of 0.4.
            double fprime = 0.3; // max 45 min total flush time at 50 ul/min, min 19 min total at 150 ul/min
            // The pressure for TEST:PRES: 50 for the outer rotor and 80 for the inner one, the
            // same values PrepareCalibration sends.
            if (OuterRotor) press = 50;
            else press = 80;

            // *** define sequence b
            Reply = Instrument.SendCommand(mPumpModule, "COSY:NEW 7");
            // Sequence 7 is defined entry by entry with COSY:ISEQ, COSY:WAIT and COSY:IPAR and
            // only started later with STRS 7; replies are not checked.
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'mode 2'");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:WAIT 7, 0.05");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'flow 0'");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'REMC 0'");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'STPT 0'");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:IPAR 7, 'RUNL'");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'MFLO 500'");
            // The pressure is written with the current culture; 50 and 80 have no decimal part.
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'TEST:PRES " + press.ToString() + "'");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'TEST:TYPE 1'");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:WAIT 7, " + ToTimeinMin.ToString());
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'TEST:TYPE 0'");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:WAIT 7, 0.05");
            Reply = Instrument.SendCommand(mPumpModule, "COSY:ISEQ 7, 'STOP'");

            // Start Analysis, wait for method start, acquire for timemin. For now...
            Reply = Instrument.SendCommand(mPumpModule, "act:pump?");
            // Same pump check as in FlushColumnFlowPath: start only when the reply does not end in
            // "1", and fail on a timeout or a rejected start.
            if (!Reply.ToString().EndsWith("1"))
            {
                Reply = Instrument.SendAndWaitForEvent(this.mPumpModule, cstrStartPumpCommand, 100000, false, "2104");

                if (IsTimeoutOccured(Reply))
                {
                    return false;
                }

                if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);
                    return false;
                }
            }

            // Set VIP0 (inside rotor)
            if (!OuterRotor)
                Reply = Instrument.SendCommand(ModuleUnderTest, "VIP 1");
            else // Set VOP0 (outside rotor)
                Reply = Instrument.SendCommand(ModuleUnderTest, "VOP 1");

            // After the rotor selection on the chip cube, normal mode and a flow of 0.3;
            // InvariantCulture keeps the text "flow 0.3" even where the current culture uses a
            // decimal comma.
            Reply = Instrument.SendCommand(mPumpModule, cstrSetNormalMode);
            Reply = Instrument.SendCommand(mPumpModule, cstrSetFlowRate + fprime.ToString(CultureInfo.InvariantCulture));

            // wait maxium 10sec for ready STM stand-still, to get flow sensor right at start
            DoWait(1);
            // After one second, if the pump's ready state machine reports anything other than
            // NotReady, ten more seconds are waited before monitoring starts.
            if (Instrument.GetCommonStateMachines(mPumpModule).ReadySTM !=
                    LC1100ReadySTM.NotReady)
            {
                DoWait(10);
            }

            // Start Monitor CU
            SendMonitorCU(mPumpModule, true);

            mFlushFlowRate = ChipCubeCommon.AddSignal(this, Strings.SignalFlushSystemFlowUlMin,
                Color.Blue, DISPLAYLEVEL.Advanced, Strings.SignalLabelTimeInS, Strings.SignalLabelFlowInUlMin);

            ChipCubeCommon.SetSignalXAxisLength(mFlushFlowRate, 0, frpm);
            ChipCubeCommon.SetSignalYAxisLength(mFlushFlowRate, 0, fprime + 0.1);

            mFlushPressure = ChipCubeCommon.AddSignal(this, Strings.SignalFlushSystemPressureBar,
                Color.Red, DISPLAYLEVEL.Advanced, Strings.SignalLabelTimeInS, Strings.SignalLabelPressureInBar);

            ChipCubeCommon.SetSignalXAxisLength(mFlushPressure, 0, frpm);

            DoWait(1);

            if (!AlreadyStopped)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingStarted, false);

                // Starts sequence 7 and waits for event 111 with a timeout value of 300000; a
                // timeout or a rejected reply fails the step.
                Reply = Instrument.SendAndWaitForEvent(mPumpModule, "STRS 7", 300000, false, "111");

                if (IsTimeoutOccured(Reply))
                {
                    return false;
                }

                if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingFailed, true);
                    return false;
                }

                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingCompleted, false);
            }
            else
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, true);
                return false;
            }

            // Ready...
            if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartAnalysis, true);
            }

            // Stop eventual Monitor CU, generate report if neccessary
            SendMonitorCU(mPumpModule, false);

            mFlushFlowRate = null;
            mFlushPressure = null;

            return true;
        }//FlushSystem

        /// <summary>
        /// Prepares the calibration.
        /// </summary>
        private bool PrepareCalibration()
        {
            LCReplyData Reply;

            ChipCubeCommon.SetDeviceInfo(this, Strings.MessagePreparingCalibration, false);

            // Start the pump if not running
            Reply = Instrument.SendCommand(mPumpModule, "act:pump?");
            if (!Reply.ToString().EndsWith("1"))
            {
                Reply = Instrument.SendAndWaitForEvent(this.mPumpModule, cstrStartPumpCommand, 100000, false, "2104");

                if (IsTimeoutOccured(Reply))
                {
                    return false;
                }

                if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);
                    return false;
                }
            }

            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageReleasingPressure, false);
            // Release flow
            Reply = Instrument.SendCommand(mPumpModule, cstrEnterTestMode);
            // In test mode the EMPV is opened for 5 s and then closed, followed by a 1 s pause;
            // after the pump start no reply in this method is checked.
            Reply = Instrument.SendCommand(mPumpModule, cstrOpenEMPV);
            DoWait(5);
            Reply = Instrument.SendCommand(mPumpModule, cstrCloseEMPV);
            DoWait(1);

            // TEST:TYPE 1, MFLO 500 and the rotor's TEST:PRES repeat the settings of FlushSystem's
            // sequence 7, here sent directly with fixed pauses; MFLO 500 is sent a second time
            // after the pressure is set.
            Reply = Instrument.SendCommand(mPumpModule, "TEST:TYPE 1");
            Reply = Instrument.SendCommand(mPumpModule, "MFLO 500");
            DoWait(2);

            if (OuterRotor)
                Reply = Instrument.SendCommand(mPumpModule, "TEST:PRES 50");
            else
                Reply = Instrument.SendCommand(mPumpModule, "TEST:PRES 80");

            DoWait(2);

            Reply = Instrument.SendCommand(mPumpModule, "MFLO 500");

            // The pauses in this method add up to 5 + 1 + 2 + 2 + 3 = 13 s before calibration
            // starts.
            DoWait(3);

            // Always true once the pump is running.
            return true;

        }

        /// <summary>
        /// Runs the calibration sequence.
        /// </summary>
        private bool CalibrationSequence()
        {
            LCReplyData Reply;

            // First prepare system for calibration
            if (!PrepareCalibration())
            {
                // When preparation fails this method reports and aborts the test itself before
                // returning false.
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAborted, false);
                TestAutomation.Abort();
                return false;
            }

            // The monitor starts before the signals are created; both charts span 0 to 650 s on X,
            // and the pressure chart 0 to 100 on Y.
            SendMonitorCU(mPumpModule, true);

            // create new signals
            mSignalFlow = ChipCubeCommon.AddSignal(this, Strings.ValveCalibrationSignalCalibrationFlowUlMin, System.Drawing.Color.Blue,
                DISPLAYLEVEL.Advanced, Strings.SignalLabelTimeInS, Strings.SignalLabelFlowInUlMin);

            ChipCubeCommon.SetSignalXAxisLength(mSignalFlow, 0, 650);

            mSignalPressure = ChipCubeCommon.AddSignal(this, Strings.ValveCalibrationSignalCalibrationPressureBar, System.Drawing.Color.Red,
                DISPLAYLEVEL.Advanced, Strings.SignalLabelTimeInS, Strings.SignalLabelPressureInBar);

            ChipCubeCommon.SetSignalXAxisLength(mSignalPressure, 0, 650);
            ChipCubeCommon.SetSignalYAxisLength(mSignalPressure, 0, 100);

            // start calibration
            // send command and wait for eventmessage from internal state machines
            if (!AlreadyStopped)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageCalibrationStarted, false);

                // Both rotor branches send strStartCalibCommand and differ only in the event
                // awaited, 5418 for the outer rotor and 5411 for the inner one, each with a
                // timeout value of 650000; a timeout or a rejected reply returns false, and
                // Procedure_Procedure_ApproveStep then aborts the test.
                if (OuterRotor != false)
                {
                    Reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, strStartCalibCommand, 650000, false, "5418");
                    if (IsTimeoutOccured(Reply))
                    {
                        return false;
                    }
                    if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        return false;
                    }
                }
                else
                {
                    Reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, strStartCalibCommand, 650000, false, "5411");
                    if (IsTimeoutOccured(Reply))
                    {
                        return false;
                    }
                    if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        return false;
                    }
                }

                ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageCalibrationCompleted, false);
            }
            else
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, true);
                return false;
            }

            // Stop eventual Monitor CU, generate report if neccessary
            SendMonitorCU(mPumpModule, false);

            // calibration scripts create internally when successfully calibrated a so called "Valve calib file"
            // Valve calibration files can be generated only once per Chip
            // therefore read out the command "valv.f.f?" which acknowledges its status
            if (null != Reply && Reply.IsAcceptedCommand)
            {
                // wait some time and query if the Valve calibration file has been generated
                Reply = Instrument.SendCommand(ModuleUnderTest, strStartCalibCommand + "?");
            }

            // if "?" answers 1 , then the Valve calibfile was successfully been generated
            if (Reply != null && Reply.IsAcceptedCommand && Reply.Reply.Equals("1"))
            {
                // Success path, reached only when the query reply is accepted and equals "1". The
                // valve side digit is 1 for the outer rotor and 0 for the inner one, so the list
                // asks for V1RD, V1PT and V1VL or for V0RD, V0PT and V0VL.
                int ValveSide;
                if (OuterRotor != false)
                    ValveSide = 1;
                else
                    ValveSide = 0;

                Reply = Instrument.SendCommand(ModuleUnderTest, "DIAG:LIST \"V" + ValveSide + "RD, V"
                    + ValveSide + "PT, V" + ValveSide + "VL\"");

                // mini XML report (for AWP only)
                if (Reply != null && Reply.Type == LCReplyData.ReplyType.ReplyAccepted &&
                    Reply.AdditionalLabDeviceData != null && Reply.AdditionalLabDeviceData is LCDiagData)
                {
                    // The diagnosis table is added only when the product level is "CE"; otherwise
                    // nothing from the DIAG:LIST reply is stored. Each record adds a header row of
                    // the form "Info (Item):".
                    string ProductLevel = GetCurrentLMDProductLevel();
                    if (!string.IsNullOrEmpty(ProductLevel) &&
                        ProductLevel.Equals("CE"))
                    {
                        // No messages in AWP Report
                        TABLE ComponentDiagnosisBufferTable = TestResult.TABLES.Add(
                            Strings.ValveCalibrationTableChipCubeDiagnosisBuffer,
                            new List<string>(new string[] { Strings.ValveCalibrationTableValues }), DISPLAYLEVEL.Advanced);

                        // output required values only in XML Report
                        foreach (LCDiagDataRecord ValveRecord in ((LCDiagData)Reply.AdditionalLabDeviceData).Data)
                        {
                            // write header
                            ComponentDiagnosisBufferTable.AddRow(new List<string>(new string[] { ValveRecord.Info
                                + " (" + ValveRecord.Item + "):" }));
                            // Empty values are skipped; each non-empty one becomes its own row
                            // under the record's header.
                            foreach (string ValveValue in ValveRecord.Values)
                            {
                                if (!ValveValue.ToString().Equals(""))
                                {
                                    ComponentDiagnosisBufferTable.AddRow(new List<string>(new string[] { ValveValue.ToString() }));
                                }
                            }
                        }
                    }
                }

                ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageCalibrationSuccessful, false);

                // Cleared so later actuals no longer plot into the calibration charts; the failure
                // path clears them too.
                mSignalFlow = null;
                mSignalPressure = null;

                return true;
            }
            else
            {
                // Failure path, also taken when the query was not sent or was not accepted: ten
                // diagnosis items for the same valve side are requested, from V0CH to V0EE for the
                // inner rotor.
                int ValveSide;
                if (OuterRotor != false)
                    ValveSide = 1;
                else
                    ValveSide = 0;

                Reply = Instrument.SendCommand(ModuleUnderTest, "DIAG:LIST \"V" + ValveSide + "CH, V" +
                    ValveSide + "RD, V" + ValveSide + "VL, V" + ValveSide + "IM, V" + ValveSide + "PT, V" + ValveSide + "CR, V" + ValveSide + "VP, V" + ValveSide + "VD, V" + ValveSide + "VS, " +
                    "V" + ValveSide + "EE\"");

                // mini XML report (for AWP only)
                if (Reply != null && Reply.Type == LCReplyData.ReplyType.ReplyAccepted &&
                    Reply.AdditionalLabDeviceData != null && Reply.AdditionalLabDeviceData is LCDiagData)
                {
                    // Same CE-only table as on the success path, but each header row comes from
                    // the ValveCalibrationLogfileEntry format, with Info and Item as its two
                    // arguments.
                    string ProductLevel = GetCurrentLMDProductLevel();
                    if (!string.IsNullOrEmpty(ProductLevel) &&
                        ProductLevel.Equals("CE"))
                    {
                        // No messages in AWP Report
                        TABLE ComponentDiagnosisBufferTable =
                            TestResult.TABLES.Add(Strings.ValveCalibrationTableChipCubeDiagnosisBuffer,
                            new List<string>(new string[] { Strings.ValveCalibrationTableValues }), DISPLAYLEVEL.Advanced);

                        // output required values only in XML Report
                        foreach (LCDiagDataRecord ValveRecord in ((LCDiagData)Reply.AdditionalLabDeviceData).Data)
                        {
                            // write header
                            ComponentDiagnosisBufferTable.AddRow(new List<string>(new string[] {
                                String.Format(CultureInfo.CurrentUICulture,
                                Strings.ValveCalibrationLogfileEntry, ValveRecord.Info, ValveRecord.Item) }));
                            foreach (string ValveValue in ValveRecord.Values)
                            {
                                if (!string.IsNullOrEmpty(ValveValue))
                                {
                                    ComponentDiagnosisBufferTable.AddRow(new List<string>(new string[] { ValveValue }));
                                }
                            }
                        }
                    }
                }

                // Returns false after reporting, so the caller aborts the test.
                ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageCalibrationFailed, true);
                mSignalFlow = null;
                mSignalPressure = null;
                return false;
            }
        }//CalibrationSequence


        /// <summary>
        /// Fills the checklist with the given items.
        /// </summary>
        /// <param name="checkList">The checklist.</param>
        /// <param name="checkListItems">The items to add.</param>
        void FillChecklist(UIChecklistMessageBox checkList, string[] checkListItems)
        {
            // If either argument is null the checklist is left unchanged; otherwise each item
            // becomes one checkbox, in array order.
            if ((null == checkList) || (null == checkListItems))
                return;

            foreach (String theItem in checkListItems)
            {
                checkList.AddCheckBox(theItem);
            }
        }//void FillChecklist(UIChecklistMessageBox checkList, String[] checkListItems)

        /// <summary>
        /// Check that all prerequisites are fullfilled before test is started
        /// </summary>
        private bool CheckPrerequisites()
        {
            // Shows the checklist named Prerequisites; OK passes and None also counts as passed,
            // while any other result, such as Cancel, makes TestAutomation_Started abort by user.
            DialogResult Result = ChipCubeCommon.ShowCheckListBox(this, "Prerequisites", false);
            return DialogResult.OK == Result || DialogResult.None == Result;
        }

        /// <summary>
        /// Gets called when a procedure step gets approved.
        /// Performs the actions of the current step.
        /// </summary>
        /// <param name="NeedInputVerify">
        /// Value indicates if user input is needed or not
        /// </param>
        /// <param name="UserInput">
        /// Holds the value of that input.
        /// </param>
        void Procedure_Procedure_ApproveStep(bool NeedInputVerify, string UserInput)
        {
            // Defaults to OK; only steps 2 to 4 replace it with a dialog answer, and step indices
            // without a case do nothing.
            DialogResult Result = DialogResult.OK;

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureStep.FlushNanoPump://2
                    // Step 2 uses a message box: Ignore marks the step Skipped and moves on, OK
                    // runs the flush, and any other answer aborts by user.
                    Result = ChipCubeCommon.ShowMessageBox(this, "Flush nano pump", true);
                    if (DialogResult.Ignore == Result)
                    {// set status of the current step as Skiped, and perform next step
                        Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                        Procedure.PerformNextStep();
                    }
                    else if (DialogResult.OK == Result)
                    {
                        if (FlushNanoPump())
                        {
                            mNanoFlushPress = null;
                            Procedure.PerformNextStep();
                        }
                        else
                        {
                            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAborted, false);
                            TestAutomation.Abort();
                        }
                    }
                    else
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, false);
                        TestAutomation.AbortByUser();
                    }
                    break;

                case (int)ProcedureStep.FlushColumnFlowPath://3
                    // Steps 3 and 4 use a checklist: Ignore moves on without setting the Skipped
                    // status, Cancel aborts by user, and every other answer runs the flush.
                    Result = ChipCubeCommon.ShowCheckListBox(this, "Flush flow sensor", true);
                    if (DialogResult.Ignore == Result)
                    {// perform next step
                        Procedure.PerformNextStep();
                    }
                    else if (DialogResult.Cancel == Result)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, false);
                        TestAutomation.AbortByUser();
                    }
                    else if (FlushColumnFlowPath())
                    {
                        mFlowSensor = null;
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAborted, false);
                        TestAutomation.Abort();
                    }
                    break;

                case (int)ProcedureStep.FlushSystem://4
                    // UserInput is passed on as given, which is null when this method is called
                    // from Procedure_Procedure_NextStep.
                    Result = ChipCubeCommon.ShowCheckListBox(this, "Flush system", true);
                    if (DialogResult.Ignore == Result)
                    {// perform next step
                        Procedure.PerformNextStep();
                    }
                    else if (DialogResult.Cancel == Result)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, false);
                        TestAutomation.AbortByUser();
                    }
                    else if (FlushSystem(UserInput))
                    {
                        mFlushFlowRate = null;
                        mFlushPressure = null;
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAborted, false);
                        TestAutomation.Abort();
                    }
                    break;

                case (int)ProcedureStep.CalibrationSequence://5
                    // Step 5 has no dialog and runs the calibration at once; a false result aborts
                    // the test.
                    if (CalibrationSequence())
                    {
                        mSignalFlow = null;
                        mSignalPressure = null;
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAborted, false);
                        TestAutomation.Abort();
                    }

                    break;
            }
        }


        /// <summary>
        /// Handles the Procedure_AllStepsDone event of the GenericTest control.
        /// </summary>
        void GenericTest_Procedure_AllDone()
        {
            // Resets the rotor flag before finishing; the next Automation_Initializing sets it
            // again from RotorType.
            OuterRotor = false;
            // Finish the test
            TestAutomation.Finish();

            // Unload the Chip   //restore Chip position
            LCReplyData Reply = Instrument.SendCommand(ModuleUnderTest, cstrSetChipUnloadPosition);
        }


        /// <summary>
        /// Finds the pumps.
        /// </summary>
        /// <param name="strSource">The source.</param>
        /// <param name="strSub">The sub.</param>
        /// <returns>The number of occurrences of the sub string.</returns>
        static public Int32 FindPumps(String strSource, String strSub)
        {
            // Counts occurrences by cutting the source just past each match start, so overlapping
            // matches count too. E.g. "xG2226A yG2226A" with "G2226A" finds index 1, then 7 in the
            // cut text, then nothing, and returns 2.
            Int32 m = 0;

            for (Int32 n = strSource.IndexOf(strSub); n != -1; n = strSource.IndexOf(strSub))
            {
                m++;
                strSource = strSource.Substring(n + 1);
            }
            return m;
        }

        /// <summary>
        /// Determines whether a timeout occurred.
        /// </summary>
        /// <param name="Reply">The reply.</param>
        public bool IsTimeoutOccured(LCReplyData Reply)
        {
            // A timeout is taken to be an Ok reply with no extra device data, meaning the awaited
            // event never came. Reply.Type is still Ok in that case, so callers stop on the return
            // value rather than on Reply.Type.
            if (Reply.AdditionalLabDeviceData == null && Reply.Type == LCReplyData.ReplyType.ReplyAccepted)
            {
                // Only an OK answer counts as a timeout: the test is aborted here and true is
                // returned. Any other answer returns false, and the caller goes on to check
                // Reply.Type, which is still accepted.
                DialogResult UserAnswer = ShowMessageBox(
                    Strings.RotorMaintenanceMessageTimeoutOccured,
                    UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                {
                    if (UserAnswer == DialogResult.OK)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageTimeoutOccured, true);
                        TestAutomation.Abort();
                        return true;
                    }
                }

            }
            // Replies that carry extra data, or are of any other type, are not treated as
            // timeouts.
            return false;
        }

        /// <summary>
        /// Starts or stops monitoring the actuals of the given module.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="cmd">if set to <c>true</c> [CMD].</param>
        private bool SendMonitorCU(LC1100Module module, bool cmd)
        {
            LCReplyData Reply;

            // cmd true starts the monitor and false stops it; thanks to bMoniCUstarted a second
            // start or stop does nothing and returns true, as does a null module.
            if (cmd)
            {
                if (module != null && !bMoniCUstarted)
                {
                    // The MO channel is opened before the start command and closed again if the
                    // pump rejects it, leaving the flag false so a later call can retry.
                    Instrument.OpenChannel(module, "MO");

                    Reply = Instrument.SendCommand(module, cstrStartPumpActuals);
                    if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        Instrument.CloseChannel(module, "MO");
                        return false;
                    }

                    bMoniCUstarted = true;
                }
            }
            else
            {
                if (module != null && bMoniCUstarted)
                {
                    // A rejected stop returns false with the channel still open and the flag still
                    // set, so the next stop call sends moni:stop again.
                    Reply = Instrument.SendCommand(module, cstrStopPumpActuals);
                    if (Reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        return false;
                    }

                    Instrument.CloseChannel(module, "MO");
                    bMoniCUstarted = false;
                }
            }

            return true;
        }


        /// <summary>
        /// Handles the Elapsed event of the mProgressTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Timers.ElapsedEventArgs"/> instance containing the event data.</param>
        void mProgressTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread every second. The lock keeps the read of
            // mnProgressCurrentTime and its write in SetProgress from interleaving with a step
            // change.
            lock (mProgressLock)
            {
                // Each tick adds one to the stored time, e.g. 180 at the start of
                // FlushColumnFlowPath becomes 181 after one second; SetProgress takes the same
                // lock again, which C# allows on the same thread.
                SetProgress(SetProgressMode.TimeValue, mnProgressCurrentTime + 1);
            }
        }

        /// <summary>
        /// Sets the progress.
        /// </summary>
        /// <param name="Mode">The mode.</param>
        /// <param name="nValue">The n value.</param>
        private void SetProgress(SetProgressMode Mode, int nValue) // if SetProgressMode.TimeValue, nValue = seconds
        {
            lock (mProgressLock)
            {
                // In StepDefinition mode the step index is stored and the time jumps to the step's
                // fixed start: 0, 60, 180, 300 or 480 s for steps 1 to 5, and
                // mnProgressApproxMaxTime for any other index, such as Done.
                int nSetTime = 0;
                if (Mode == SetProgressMode.StepDefinition)
                {
                    mnProgressCurrentStep = nValue;
                    nSetTime = mnProgressApproxMaxTime;
                    switch (mnProgressCurrentStep)
                    {
                        case (int)ProcedureStep.InitializeTest:
                            nSetTime = 0;
                            break;
                        case (int)ProcedureStep.FlushNanoPump:
                            nSetTime = 60;
                            break;
                        case (int)ProcedureStep.FlushColumnFlowPath:
                            nSetTime = 180;
                            break;
                        case (int)ProcedureStep.FlushSystem:
                            nSetTime = 300;
                            break;
                        case (int)ProcedureStep.CalibrationSequence:
                            nSetTime = 480;
                            break;
                        // Last Step always set to mnProgressApproxMaxTime
                    }
                }
                else
                {
                    // TimeValue mode sets the time directly and leaves the stored step unchanged.
                    nSetTime = nValue;
                }

                // While the current step is Prerequisites the time is forced to 0 in both modes,
                // so the timer does not advance the progress during that step.
                switch (mnProgressCurrentStep)
                {
                    case (int)ProcedureStep.Prerequisites:
                        nSetTime = 0;
                        break;
                }

                // The stored time is what the next tick adds to, and it is not capped here. If
                // FlushSystem starts at 300 and runs 250 s, the time reaches 550 and then jumps
                // back to 480 when the calibration step begins.
                mnProgressCurrentTime = nSetTime;

                TestResult.SET_PROGRESS(mnProgressCurrentTime, mnProgressApproxMaxTime, 0);    // total time for this function call
            }

        }
    }
}
