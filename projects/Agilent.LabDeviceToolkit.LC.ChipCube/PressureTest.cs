/*
 * Runs a chip cube pressure test as a sequence of procedure steps. It checks the inserted chip,
 * assigns a nano pump and flushes the pump, the flow sensor path and the system, then runs a
 * pressure test that passes when the mean measured flow stays below 0.05.
 * Procedure_Procedure_NextStep handles the first two steps itself and hands every later step to
 * Procedure_Procedure_ApproveStep, which calls one routine per step and then either advances or
 * aborts. Each routine sends text commands to the pump or the module under test and starts the
 * pump's actuals monitor; PressureTest_OnActual feeds whichever signal fields are non-null, so
 * each step creates its signals before flowing and clears them afterwards. A one-second timer and
 * SetProgress share a lock to drive the status bar, and TestAutomation_Finished resets the pump
 * and sets mAlreadyStopped, which later steps check before starting a run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
    /// <summary>
    /// Test for G4240A or K4240A modules that drives a separate nano pump found among the
    /// instrument's modules; every routine that sends to mPumpModule depends on
    /// Automation_Activated having found that pump.
    /// </summary>
    [CLSCompliant(false)]
    public class PressureTest : ChipCubeTest
    {
        #region const

        /// <summary>
        /// Recognize ChipType to be only 4240-61001
        /// </summary>
        private const string cstrRequiredChipType = @"[GK]4240-61001";
        /// <summary>
        /// Recognize NanoPump to be only G2226A or K2226A
        /// </summary>
        private const string cstrRequiredPumpType = @"[GK]2226A";
        
        /// <summary>
        /// Start command for the pump's monitor: it asks for act:flow? and act:pres?, the same
        /// ACT:FLOW and ACT:PRES parameters that PressureTest_OnActual reads from each actuals data
        /// set. Only SendMonitorCU sends it, after opening the MO channel.
        /// </summary>
        private const string cstrStartPumpActuals = "moni:strt 1,\"act:flow?;act:pres?\"";
        /// <summary>
        /// Stops the monitor started by cstrStartPumpActuals; SendMonitorCU closes the MO channel
        /// only after this command is accepted.
        /// </summary>
        private const string cstrStopPumpActuals = "moni:stop";

        #endregion
        #region Private definitions

        /// <summary>
        /// Steps in index order, compared with Procedure.CurrentStepIndex by casting, so this order
        /// must match the procedure's step list; SetProgress maps the same indices 1 to 5 to preset
        /// elapsed seconds.
        /// </summary>
        private enum ProcedureStep
        {
            Info1,
            InitializeTest,
            FlushNanoPump,
            FlushColumnFlowPath,
            FlushSystem,
            SystemPressureTest,
            Done,
        }

        /// <summary>
        /// Tells SetProgress whether nValue is a step index to turn into a preset time or an
        /// elapsed time in seconds to use as it is.
        /// </summary>
        private enum SetProgressMode
        {
            StepDefinition,
            TimeValue,
        }

        #endregion
        #region Private members
        /// <summary>
        /// Nano pump module used to run the pressure test.
        /// </summary>
        private LC1100Module mPumpModule;

        /// <summary>
        /// Signals
        /// </summary>
        private SIGNAL mFlushFlowRate;
        /// <summary>
        /// Flush pressure signal for the FlushSystem step, paired with mFlushFlowRate;
        /// PressureTest_OnActual writes to this pair only while both are non-null.
        /// </summary>
        private SIGNAL mFlushPressure;
        /// <summary>
        /// Flow signal for the pressure test, created when the pump raises module event 300 with
        /// parameter 4711; it is the only signal whose readings also feed the flow average used by
        /// EvaluateSystemPressureTest.
        /// </summary>
        private SIGNAL mSignalFlow;
        /// <summary>
        /// Pressure signal for the nano pump flush; while it is non-null, PressureTest_OnActual
        /// sends every actuals data set here and ignores the other signals.
        /// </summary>
        private SIGNAL mNanoFlushPress;
        /// <summary>
        /// Flow half of the flow sensor flush pair; PressureTest_OnActual uses the pair only when
        /// both mFlowSensor and mFlowSensor_pres are set.
        /// </summary>
        private SIGNAL mFlowSensor;
        /// <summary>
        /// Pressure half of the flow sensor flush pair, cleared together with mFlowSensor at the
        /// end of FlushColumnFlowPath.
        /// </summary>
        private SIGNAL mFlowSensor_pres;

        /// <summary>
        /// Approx. maximum time for this test for status bar 
        /// </summary>
        private int         mnProgressApproxMaxTime;

        /// <summary>
        /// Progress timer for status bar update
        /// </summary>
        private System.Timers.Timer mProgressTimer;

        /// <summary>
        /// Current progress for status bar update
        /// </summary>
        private int             mnProgressCurrentTime;
        /// <summary>
        /// Step index last passed to SetProgress; it is -1 until the first step arrives, and while
        /// it is 0 the progress time is forced to zero in either mode.
        /// </summary>
        private int             mnProgressCurrentStep;

        // Flag used to control whether we are trying to stop the procedure actively
        private bool            mAlreadyStopped = false;

        /// <summary>
        /// Pump identifier cut from the PGRP? reply: 17 characters starting at the first G2226A
        /// match, or the first K2226A match if there is none, later sent back in GRP to assign that
        /// pump to the chip cube.
        /// </summary>
        private string myPump;

        /// <summary>
        /// Divisor for the nano flush mean pressure. It starts at 1 because the first reading is
        /// stored as the seed of mSumOfPressureReadings without being counted, and
        /// PressureTest_OnActual adds one for each further reading.
        /// </summary>
        private double mNumOfPressureReadings;

        /// <summary>
        /// Set just before the nano flush run starts. The first ES event with code 110 that arrives
        /// while it is set seeds the pressure sum and clears this flag, so only one event can seed.
        /// </summary>
        private bool mAnalysisActive;

        /// <summary>
        /// Running pressure total for the nano flush. Zero means not yet seeded, and
        /// PressureTest_OnActual adds readings only once the total is above zero.
        /// </summary>
        private double mSumOfPressureReadings;

        /// <summary>
        /// Sum of the flow readings collected during the pressure test; EvaluateSystemPressureTest
        /// averages it.
        /// </summary>
        private double mSumOfFlowReadings;

        /// <summary>
        /// Number of readings in mSumOfFlowReadings; PressureTest_OnActual stops adding once it
        /// reaches 60.
        /// </summary>
        private int mCounterFlowReadings;

        /// <summary>
        /// True while the pump's MO monitor is open and started; it keeps SendMonitorCU from
        /// starting or stopping the monitor twice.
        /// </summary>
        private bool bMoniCUstarted = false;

        /// <summary>
        /// Guards the progress fields, because the System.Timers.Timer callback runs on a thread
        /// pool thread while the procedure handlers also call SetProgress.
        /// </summary>
        private readonly object mProgressLock = new object();

        #endregion

        /// <summary>
        /// Only resets fields and wires events; the pump module and the supported module pattern
        /// are set later, in the Activated and Initializing handlers.
        /// </summary>
        public PressureTest()
        {
            this.mPumpModule = null;
            this.mNumOfPressureReadings = 1;
            this.mAnalysisActive = false;
            this.mSumOfPressureReadings = 0;
            this.mSumOfFlowReadings = 0;
            this.mCounterFlowReadings = 0;
            this.mAlreadyStopped = false;

            this.mSignalFlow = null;
            this.mFlushFlowRate = null;
            this.mFlushPressure = null;
            this.mNanoFlushPress = null;
            this.mFlowSensor = null;
            this.mFlowSensor_pres = null;

            this.bMoniCUstarted = false;

            // Registering progress animation timer
            this.mProgressTimer = new System.Timers.Timer(1000.0);
            // Each tick adds one second to the progress time; the timer stays off until
            // TestAutomation_Started enables it.
            this.mProgressTimer.Elapsed += mProgressTimer_Elapsed;
            this.mnProgressCurrentTime = 0;
            this.mnProgressCurrentStep = -1;

            // Registering for the automation events
            Automation.Initializing += Automation_Initializing;
            // Activated finds the pump and Initializing attaches the procedure hooks, while
            // Started and Finished bracket each run.
            Automation.Activated += Automation_Activated;
            this.TestAutomation.Started += TestAutomation_Started;
            this.TestAutomation.Finished += TestAutomation_Finished;
        }

        /// <summary>
        /// Sets the supported module pattern, hooks the procedure's step events and fixes the
        /// approximate run time. The hooks are attached only if Procedure already exists at this
        /// point.
        /// </summary>
        void Automation_Initializing(object sender, EventArgs e)
        {
            //Only supports G4240A and K4240A
            this.SupportedModuleType = new Regex(@"(G4240A|K4240A)");

            if (Procedure != null)
            {
                // NextStep drives the automatic steps, ApproveStep the interactive ones, and
                // AllStepsDone ends the test.
                Procedure.Procedure_NextStep += Procedure_Procedure_NextStep;
                Procedure.Procedure_ApproveStep += Procedure_Procedure_ApproveStep;
                Procedure.Procedure_AllStepsDone += Procedure_Procedure_AllStepsDone;
            }

            // Approx. time definition for status bar
            this.TestXML.SET_APPROXIMATE_TIME(Strings.ApproxTime_13min);
            // Progress ceiling in seconds: 780 s is 13 minutes, matching the approximate time set
            // above, and the step presets in SetProgress run from 0 to 480 within it.
            this.mnProgressApproxMaxTime = 780;
        }

        #region Sequence Procedure Events

        /// <summary>
        /// Runs on each step change. It first moves the status bar to the step's preset time, then
        /// runs Info1 and InitializeTest directly and sends every later step to the approve handler
        /// without an input check.
        /// </summary>
        private void Procedure_Procedure_NextStep()
        {
            this.SetProgress(SetProgressMode.StepDefinition, Procedure.CurrentStepIndex);

            switch ((ProcedureStep)Procedure.CurrentStepIndex)
            {
                case ProcedureStep.Info1:
                    // Info1 needs no action, so the procedure moves straight on.
                    Procedure.PerformNextStep();
                    break;
                case ProcedureStep.InitializeTest:
                    // A failed initialization aborts the run instead of advancing.
                    if (this.InitializeTest())
                        Procedure.PerformNextStep();
                    else
                        this.TestAutomation.Abort();
                    break;
                default:
                    /// Unknown step - fallback to default step handler
                    Procedure_Procedure_ApproveStep(false, null);
                    break;
            }
        }

        /// <summary>
        /// After the last step the test is marked finished and the chip cube is sent LOAD 0; the
        /// reply is not checked.
        /// </summary>
        private void Procedure_Procedure_AllStepsDone()
        {
            this.TestAutomation.Finish();

            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "LOAD 0");
        }

        /// <summary>
        /// Runs the routine for the current step, then advances on success or aborts on failure.
        /// For the three flush steps an Ignore answer skips the step and advances. Done and the
        /// first two steps match no case here and do nothing.
        /// </summary>
        private void Procedure_Procedure_ApproveStep(bool NeedInputVerify, string UserInput)
        {
            DialogResult result;

            switch ((ProcedureStep)Procedure.CurrentStepIndex)
            {
                // Only Ignore skips the nano pump flush; any other answer, including Cancel, runs
                // it.
                case ProcedureStep.FlushNanoPump:
                    result = ChipCubeCommon.ShowMessageBox(this, "Flush nano pump", true);
                    if (result != DialogResult.Ignore)
                    {
                        if (this.FlushNanoPump(UserInput))
                        {
                            // Clearing the signal stops PressureTest_OnActual from routing data to
                            // the flush pressure signal, so the signals of later steps can receive
                            // readings.
                            this.mNanoFlushPress = null;
                            Procedure.PerformNextStep();
                        }
                        else
                            this.TestAutomation.Abort();
                    }
                    else
                        Procedure.PerformNextStep();
                    break;

                case ProcedureStep.FlushColumnFlowPath:
                    result = ChipCubeCommon.ShowCheckListBox(this, "Flush flow sensor", true);
                    // On the check list, Cancel aborts as a user abort, Ignore skips the flush,
                    // and any other result runs it.
                    if (result == DialogResult.Cancel)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, false);
                        this.TestAutomation.AbortByUser();
                    }
                    else if (result != DialogResult.Ignore)
                    {
                        if (this.FlushColumnFlowPath(UserInput))
                        {
                            this.mFlowSensor = null;
                            Procedure.PerformNextStep();
                        }
                        else
                        {
                            this.TestAutomation.Abort();
                        }
                    }
                    else
                        Procedure.PerformNextStep();
                    break;

                case ProcedureStep.FlushSystem:
                    result = ChipCubeCommon.ShowCheckListBox(this, "Flush system", true);
                    if (result == DialogResult.Cancel)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, false);
                        this.TestAutomation.AbortByUser();
                    }
                    else if (result != DialogResult.Ignore)
                    {
                        if (this.FlushSystem(UserInput))
                        {
                            // Both flush signals must be null before PressureTest_OnActual reaches
                            // the pressure test flow signal; FlushSystem also clears them itself.
                            this.mFlushFlowRate = null;
                            this.mFlushPressure = null;
                            Procedure.PerformNextStep();
                        }
                        else
                        {
                            this.TestAutomation.Abort();
                        }
                    }
                    else
                        Procedure.PerformNextStep();
                    break;

                case ProcedureStep.SystemPressureTest:
                    if (this.SystemPressureTest())
                    {
                        // Clearing the flow signal stops PressureTest_OnActual from plotting into
                        // it or adding to the flow average.
                        this.mSignalFlow = null;
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        this.TestAutomation.Abort();
                    }
                    break;

            }
        }

        #endregion Sequence Procedure Events

        #region Automation Control Events

        /// <summary>
        /// Hooks the device event and actuals handlers and picks the first instrument module whose
        /// type matches [GK]2226A as the nano pump. If there is none, the test is marked invalid
        /// and InvalidDescription gives the reason.
        /// </summary>
        void Automation_Activated(object sender, EventArgs e)
        {
            // Registering for event message
            this.OnEvent += PressureTest_OnEvent;
            this.OnActual += PressureTest_OnActual;
            // Find pump module
            this.mPumpModule = null;
            Regex RequiredPumpType = new Regex(cstrRequiredPumpType);
            foreach (LC1100Module module in Instrument.Modules)
            {
                if (RequiredPumpType.IsMatch(module.ModuleType))
                {
                    this.mPumpModule = module;
                    break;
                }
            }
            if (this.mPumpModule == null)
            {
                // InvalidDescription is used by Device view to display a reason 
                // for not being able to run this test.
                this.Valid = false;
                this.InvalidDescription = Strings.MessageErrorNoPumpFound;

            }
        }

        /// <summary>
        /// Each start sets the progress to zero, starts the one-second timer and clears the
        /// averages, then shows the prerequisites check list; any answer other than OK or None
        /// aborts as a user abort.
        /// </summary>
        void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            if (this.Procedure != null)
            {
                this.SetProgress(SetProgressMode.TimeValue, 0);

                this.mProgressTimer.Enabled = true;

                // The flow and pressure sums are cleared at every start so that a rerun does not carry over the
                // readings from an earlier run.
                this.mSumOfFlowReadings = 0;
                this.mCounterFlowReadings = 0;
                this.mSumOfPressureReadings = 0;
                this.mNumOfPressureReadings = 1;
                // The framework starts the procedure once this returns with the test still
                // running; its first step moves on from there.
                if (!this.CheckPrerequisites())
                    //prerequisites are not fulfilled, abort
                    TestAutomation.AbortByUser();
                    
            }
        }
        // If the test has been aborted by the user or by the device we need to cleanup.
        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            LCReplyData reply;

            // Cleanup runs on every finish: it stops the monitor, returns the pump to the same
            // settings InitializeTest sets, switches it off with pump 0 and then pauses for one
            // second.
            if (this.mPumpModule != null)
            {
                this.SendMonitorCU(mPumpModule, false);
                reply = Instrument.SendCommand(mPumpModule, "stop");
                reply = Instrument.SendCommand(mPumpModule, "cosy:stop 7");
                reply = Instrument.SendCommand(mPumpModule, "mode 1");
                reply = Instrument.SendCommand(mPumpModule, "lin:kcd 1");
                reply = Instrument.SendCommand(mPumpModule, "lin:raw 1");
                reply = Instrument.SendCommand(mPumpModule, "mflo 500");
                reply = Instrument.SendCommand(mPumpModule, "flow 0 ");
                reply = Instrument.SendCommand(mPumpModule, "hipr 400");
                reply = Instrument.SendCommand(mPumpModule, "main -2");
                reply = Instrument.SendCommand(mPumpModule, "pump 0");

                Thread.Sleep(1000);
            }

            if (this.ModuleUnderTest != null)
            {
                // Sends the chip cube load 0, which the AllStepsDone handler also sends.
                reply = Instrument.SendCommand(this.ModuleUnderTest, "load 0");
            }

            // Blocks the calling thread for 3 s before the progress bar is filled to its maximum.
            Thread.Sleep(3000);

            mProgressTimer.Enabled = false;
            this.SetProgress(SetProgressMode.TimeValue, this.mnProgressApproxMaxTime);
            // Marks the run as stopped. The flush and pressure routines check this flag before
            // starting a run and return false when it is set; InitializeTest clears it for the
            // next run.
            mAlreadyStopped = true;

        }

        #endregion
        #region Test routines

        /// <summary>
        /// Resets the pump, checks the chip tag, brings the chip to load position 2, finds and
        /// assigns the nano pump and switches it on. It returns false with a status message at the
        /// first failing check; the replies to the reset commands are not checked.
        /// </summary>
        bool InitializeTest()
        {
            ChipCubeCommon.InitDeviceInfo(this);

            LCReplyData reply;
            int nPos = 0;

            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageCleanUpSystem, false);
            //Set to waste mode
            reply = Instrument.SendCommand(this.mPumpModule, "stop");
            reply = Instrument.SendCommand(this.mPumpModule, "cosy:stop 7");
            reply = Instrument.SendCommand(this.mPumpModule, "mode 1");
            reply = Instrument.SendCommand(this.mPumpModule, "lin:kcd 1");
            reply = Instrument.SendCommand(this.mPumpModule, "lin:raw 1");
            reply = Instrument.SendCommand(this.mPumpModule, "mflo 500");
            reply = Instrument.SendCommand(this.mPumpModule, "flow 0 ");
            reply = Instrument.SendCommand(this.mPumpModule, "hipr 400");
            reply = Instrument.SendCommand(this.mPumpModule, "main -2");
            // Cleared here so that a run following an earlier finish is not treated as stopped.
            this.mAlreadyStopped = false;
            Thread.Sleep(1000);


            //Make sure that the chip used is the one for this test
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageCheckForChipType, false);
            // The chip ID is found by searching the tag reply for G4240- and then for K4240-; the
            // 11 characters from that point, for example G4240-61001, are matched against
            // cstrRequiredChipType.
            reply = Instrument.SendCommand(ModuleUnderTest, "TAG:RD? \"Chip\",\"ID\"");
            nPos = reply.ToString().IndexOf("G4240-");
            if (nPos < 0)
                nPos = reply.ToString().IndexOf("K4240-");
            if (nPos >= 0)
            {
                string strDetectedChipType = reply.ToString().Substring(nPos, 11);
                Regex RequiredChipType = new Regex(cstrRequiredChipType);
                if (!RequiredChipType.IsMatch(strDetectedChipType))
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.PressureTestMessageWrongChipTypeDetected, true);
                    // A wrong chip is sent back with load 0 before the method fails.
                    this.Instrument.SendCommand(ModuleUnderTest, "load 0");
                    return false;
                }
            }
            else
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.PressureTestMessageNoChipOrEjectedChip, false);
                // When no 4240 ID is found, the chip is moved to load 2 with a wait of up to 50000
                // ms for the reply event; the tag is then read again and checked the same way.
                reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "load 2", 50000, false, "5457" /*rotor not in place or error*/);
                this.CheckForTimeout(reply);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageNoChipInserted, true);

                    return false;
                }
                reply = Instrument.SendCommand(ModuleUnderTest, "TAG:RD? \"Chip\",\"ID\"");
                nPos = reply.ToString().IndexOf("G4240-");                
                if (nPos < 0)
                    nPos = reply.ToString().IndexOf("K4240-");                
                if (nPos >= 0)
                {
                    string strDetectedChipType = reply.ToString().Substring(nPos, 11);
                    Regex RequiredChipType = new Regex(cstrRequiredChipType);
                    if (!RequiredChipType.IsMatch(strDetectedChipType))
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageWrongChipTypeDetected, true);
                        this.Instrument.SendCommand(ModuleUnderTest, "load 0");
                        return false;
                    }
                }
            }

            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageMovingChipToOperatePosition, false);
            // Reads the load position. A reply ending in 2 means the chip is already there;
            // otherwise load 2 is sent and awaited for up to 30000 ms.
            reply = Instrument.SendCommand(ModuleUnderTest, "ACT:LOAD?");
            if (!reply.ToString().EndsWith("2"))
            {
                reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "load 2", 30000, false, "5457" /*wrong arguments*/);
                this.CheckForTimeout(reply);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToLoadChip, true);
                    return false;
                }
            }
             
            // PGRP? lists the pumps. The first G2226A match, or else the first K2226A match,
            // supplies the pump ID, and no match at all fails the step.
            reply = Instrument.SendCommand(ModuleUnderTest, "PGRP?");
            nPos = reply.ToString().IndexOf("G2226A");//G2226A
            if (nPos < 0)
                nPos = reply.ToString().IndexOf("K2226A");//K2226A
            if(nPos>=0)
            {
               this.myPump = reply.ToString().Substring(nPos, 17);
            }
            else
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageCannotAssignNanoPumpToChipCube, true);
                return false;
            }

            // K2226A entries are counted only when no G2226A appears. With more than one pump, the
            // user either accepts the pump already chosen or cancels.
            int nPumpsFound = this.FindPumps(reply.ToString(), "G2226A");

            if (nPumpsFound == 0)
                nPumpsFound = this.FindPumps(reply.ToString(), "K2226A");
            
            if (nPumpsFound>1)
            {
                DialogResult result = base.ShowMessageBox(string.Format(CultureInfo.CurrentUICulture, Strings.MessageMultipleNanoPumpsDetected,
                                                          nPumpsFound.ToString(CultureInfo.CurrentCulture), this.myPump), UIMessageDialog.Icons.WarningIcon,
                                                          UIMessageDialog.Buttons.OkCancel);
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageTestCanceledByUser, true);
                    return false;
                }
            }


            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageStartingNanoPump, false);
            // The pump is switched off and then on, with a wait of up to 100000 ms for the reply
            // event; a failed start ends the initialization.
            reply = Instrument.SendCommand(this.mPumpModule, "pump 0");
            reply = Instrument.SendAndWaitForEvent(this.mPumpModule, "pump 1", 100000, false, "2104"/*Pump not ready*/);
            this.CheckForTimeout(reply);
            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);

                return false;
            }

            // Assigns the chosen pump to the chip cube by its ID string; a rejected reply fails
            // the step.
            reply = Instrument.SendCommand(ModuleUnderTest, "GRP \"" + this.myPump + "\"");
          
            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageCannotAssignNanoPumpToChipCube, true);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Flushes the nano pump with pump sequence 42 and records the mean pressure as a named
        /// value. The order matters: the EMPV is opened, the sequence is built, the monitor and
        /// signal are set up and mAnalysisActive is raised before STRS 42, so pressure readings
        /// arrive while the run is active. UserData is not read.
        /// </summary>
        bool FlushNanoPump(string UserData)
        {
            LCReplyData reply;
            
            double flowRate = 120;
            double compression = 0;
            // 120 / 60 gives 2, sent as the time argument of the pga1 or pgb1 sequence command.
            double timeInSeconds = flowRate / 60;

            reply = Instrument.SendCommand(this.mPumpModule, "at:del");
            reply = Instrument.SendCommand(this.mPumpModule, "cosy:rset");
            reply = Instrument.SendCommand(this.mPumpModule, "stpt 0");
            reply = Instrument.SendCommand(this.mPumpModule, "mode 2");
            reply = Instrument.SendCommand(this.mPumpModule, "ssva 0");
            reply = Instrument.SendCommand(this.mPumpModule, "ssvb 0");
            reply = Instrument.SendCommand(this.mPumpModule, "mflo 0");
            reply = Instrument.SendCommand(this.mPumpModule, "FSCT -3");
            
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageOpeningEMPV, false);
            // Opens the EMPV with TEST:PVLV 1; if the command is rejected, the step fails before
            // any sequence is built.
            reply = Instrument.SendCommand(this.mPumpModule, "TEST:PVLV 1");
            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageOpeningEMPVFailed, true);
                return false;
            }
            else               

            reply = Instrument.SendCommand(this.mPumpModule, "at:del");
            reply = Instrument.SendCommand(this.mPumpModule, "main -2");
            reply = Instrument.SendCommand(this.mPumpModule, "cosy:new  42, 1");
            // With compression at 0 this branch builds the sequence; the other branches choose
            // different commands for 100 and for values in between.
            if (compression == 0)
            {
                // The time is formatted with double.ToString() in the current culture, so 2 is
                // sent as "2", and a fractional value would use that culture's decimal separator.
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'pga1 2500," + timeInSeconds.ToString() + "'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'prge 1,1,0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'comp 0,0,0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'prgd 0'");
            }
            else if (compression == 100)
            {
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'pgb1 2500," + timeInSeconds.ToString() + "'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'prge 4,1,0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'comp 100,0,0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'prgd 2'");
            }
            else
            {
                // For an intermediate compression the times come from 120 / 150 = 0.8 and 120 /
                // 300 = 0.4.
                double timeInSecondA = flowRate / 150;
                double timeInSecondB = flowRate / 300;
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'pga1 2500," + timeInSecondA.ToString() + "'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'pgb1 2500," + flowRate.ToString() + "'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'pgpp 2500," + timeInSecondB.ToString() + "'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'prge 5,1,0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'comp 0,0,0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'prgd 0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'comp 100,0,0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'prgd 2'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'comp " + compression.ToString() + ",0,0'");
                reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'prgd 4'");
            }
            // The sequence ends with mflo 0; STRS 42 below runs it.
            reply = Instrument.SendCommand(this.mPumpModule, "cosy:iseq 42, 'mflo 0'");
            
            //Start checking the sensors for "actual" values sent from the pump to ensure that the 'expected' commanded flow and pressures are actually produced
            SendMonitorCU(mPumpModule, true);           
            // The signal is created after the monitor starts, and from then on
            // PressureTest_OnActual routes every data set to it.
            this.mNanoFlushPress = this.TestResult.SIGNALS.Add(Strings.SignalFlushNanoPumpPressureBar, System.Drawing.Color.Red, DISPLAYLEVEL.Standard);

            //Start calculation of mean pressure
            this.mAnalysisActive = true;

            try
            {
                // Skips the run when TestAutomation_Finished has already set the stop flag.
                if (!this.mAlreadyStopped)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingStarted, false);
                    // Starts sequence 42 and blocks for up to 300000 ms waiting for the reply
                    // event; a failed reply returns before the mean is computed.
                    reply = Instrument.SendAndWaitForEvent(this.mPumpModule, "STRS 42", 300000, false, "111"/*Start run canceled*/);
                    this.CheckForTimeout(reply);
                    if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingFailed, true);
                        return false;
                    }
                    else
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingCompleted, false);
                }
                else
                {
                    //User has stopped this method
                        ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, true);
                        return false;
                    
                }
            }
            catch (Exception ex) 
            {
                ChipCubeCommon.SetDeviceInfo(this, ex.ToString(), true);
                return false;
            }
            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartAnalysis, true);
                return false;
            }
            else
            {
                //calculate mean pressure value
                double MeanPressureBar = (this.mSumOfPressureReadings / this.mNumOfPressureReadings) + 0.5;
                // Adding 0.5 before the int cast rounds a positive mean to the nearest bar. For
                // example, a seed of 100 followed by readings of 102 and 104 gives 306 / 3 = 102,
                // plus 0.5 is 102.5, cast to 102; a mean of 102.6 would give 103. If no seed
                // arrived, 0 / 1 + 0.5 gives 0.
                int MeanPressureBarInt = (int)MeanPressureBar;
                this.TestResult.NAMEDVALUES.Add(Strings.NamedValueNanoPumpMeanValuePressure, MeanPressureBarInt.ToString(), Strings.Unit_Bar, true, false);
                //reset
                this.mNumOfPressureReadings = 1;
                this.mSumOfPressureReadings = 0;

                SendMonitorCU(mPumpModule, false);
                //wait 4s before closing the EMPV to relax the system pressure down to almost zero
                Thread.Sleep(4000);

                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageClosingEMPV, false);
                // Closes the EMPV; on success the signal is cleared so PressureTest_OnActual can
                // move on to the next step's signals.
                reply = Instrument.SendCommand(this.mPumpModule, "TEST:PVLV 0");

                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageOpeningEMPVFailed, true);
                    return false;
                }
                else
                    this.mNanoFlushPress = null;
            }              

            return true;
        }

        /// <summary>
        /// Pumps at a flow of 50 in mode 0 through the column path for 180 s while plotting flow
        /// sensor flow and pressure, then stops the flow and vents pressure with a 5 s EMPV pulse.
        /// Only a failed pump start returns false; UserData is not read.
        /// </summary>
        bool FlushColumnFlowPath(string UserData)
        {
            LCReplyData reply;
            double flowRate   =   50;
            int flushTimeInSeconds = 180;

            //Ensure nano Pump is ON
            reply = Instrument.SendCommand(this.mPumpModule, "act:pump?");
            // A reply to act:pump? ending in 1 means the pump is already on; otherwise it is
            // started with a wait of up to 100000 ms.
            if (!reply.ToString().EndsWith("1"))
            {
                reply = Instrument.SendAndWaitForEvent(this.mPumpModule, "pump 1", 100000, false, "2104"/*Pump not ready*/);
                this.CheckForTimeout(reply);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);
                    return false;
                }
            }

            SendMonitorCU(mPumpModule, true);           

            this.mFlowSensor = this.TestResult.SIGNALS.Add(Strings.SignalFlushFlowSensorFlowUlMin, System.Drawing.Color.Blue, DISPLAYLEVEL.Standard);
            this.mFlowSensor_pres = this.TestResult.SIGNALS.Add(Strings.SignalFlushFlowSensorPressureBar, System.Drawing.Color.Red, DISPLAYLEVEL.Standard);

            
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingStarted, false);
            reply = Instrument.SendCommand(this.mPumpModule, "mode 0");
            reply = Instrument.SendCommand(this.mPumpModule, "flow " + flowRate.ToString());
            // Blocks the calling thread for the full 180 s; the stop flag is not checked during
            // this wait.
            Thread.Sleep(flushTimeInSeconds * 1000);
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingCompleted, false);

            reply = Instrument.SendCommand(this.mPumpModule, "flow 0 ");

            SendMonitorCU(mPumpModule, false);

            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageReleasingPressure, false);
            
            // The EMPV is opened for 5 s and then closed to release the pressure; the replies to
            // these commands are not checked.
            reply = Instrument.SendCommand(this.mPumpModule, "TEST:PVLV 1");
            Thread.Sleep(5000);
            reply = Instrument.SendCommand(this.mPumpModule, "TEST:PVLV 0");

            this.mFlowSensor = null;
            this.mFlowSensor_pres = null;

            return true;
        }



        /// <summary>
        /// Builds pump sequence 7 for a 50 bar system flush, sets the chip cube's VIP and VOP to 1
        /// and sets the flow, then runs the sequence and waits for it while plotting flow and
        /// pressure. Returns false when the pump cannot start, the run fails or the test is already
        /// stopped.
        /// </summary>
        bool FlushSystem(string UserData)
        {
            LCReplyData reply;

            double FlushTimeInSeconds = 180;

            // 180 / 60 gives 3, the value sent in the COSY:WAIT between TEST:TYPE 1 and TEST:TYPE
            // 0.
            double FlushTimeInMinutes = FlushTimeInSeconds / 60;

            double TestTimeInMinutes = 0.30;

            double TestPressureInBar = 50;

           

            reply = Instrument.SendCommand(this.mPumpModule, "COSY:NEW 7");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'mode 2'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:WAIT 7, 0.05");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'flow 0'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'REMC 0'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'STPT 0'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:IPAR 7, 'RUNL'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'MFLO 500'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'TEST:PRES " + TestPressureInBar.ToString() + "'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'TEST:TYPE 1'");            
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:WAIT 7, " + FlushTimeInMinutes.ToString());            
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'TEST:TYPE 0'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:WAIT 7, 0.05");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'STOP'");            
             

            //ensure Nano Pump Active State is "ON"
            reply = Instrument.SendCommand(this.mPumpModule, "act:pump?");
            if (!reply.ToString().EndsWith("1"))
            {
                reply = Instrument.SendAndWaitForEvent(this.mPumpModule, "pump 1", 100000, false, "2104"/*Pump not ready*/);
                this.CheckForTimeout(reply);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);
                    return false;
                }
            }

            reply = Instrument.SendCommand(this.ModuleUnderTest, "VIP 1");
            reply = Instrument.SendCommand(this.ModuleUnderTest, "VOP 1");
            reply = Instrument.SendCommand(this.mPumpModule, "mode 0");
            // The flow value sent is 0.3, the number held in TestTimeInMinutes.
            reply = Instrument.SendCommand(this.mPumpModule, "flow " + TestTimeInMinutes.ToString());

            Thread.Sleep(1000);

            // If the pump's ready state machine is not Ready after one second, one further fixed
            // 10 s wait follows; readiness is not checked again.
            if (Instrument.GetCommonStateMachines(this.mPumpModule).ReadySTM != LC1100ReadySTM.Ready)
            {

                Thread.Sleep(10000);
            }

            //From here on start checking the sensors for "actual" values sent from the pump to ensure that the 'expected' commanded flow and pressures are actually produced
            SendMonitorCU(mPumpModule, true);

            // PressureTest_OnActual plots this pair only after both signals exist, and only when
            // the signals of the earlier steps are already null, because it serves those first.
            this.mFlushFlowRate = this.TestResult.SIGNALS.Add(Strings.SignalFlushSystemFlowUlMin, System.Drawing.Color.Blue, DISPLAYLEVEL.Standard);
            this.mFlushPressure = this.TestResult.SIGNALS.Add(Strings.SignalFlushSystemPressureBar, System.Drawing.Color.Red, DISPLAYLEVEL.Standard);



            Thread.Sleep(1000);

            if (!this.mAlreadyStopped)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingStarted, false);
                // Runs sequence 7 and waits up to 300000 ms for the reply event.
                reply = Instrument.SendAndWaitForEvent(this.mPumpModule, "STRS 7", 300000, false, "111"/*Start run canceled*/);
                this.CheckForTimeout(reply);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingFailed, true);
                    return false;
                }
                else
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFlushingCompleted, false);
            }
            else
            {
                //User has stopped this method
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, true);
                return false;

            }

                        


           

            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartAnalysis, true);
            }

            // Stopping the monitor and clearing the signals ends the plotting of flush data.
            SendMonitorCU(mPumpModule, false);

            //reset values after successfully performed test
            this.mFlushFlowRate = null;
            this.mFlushPressure = null;


            return true;
        }

        /// <summary>
        /// Makes sure the pump is on, sets mode 1, makes sure the chip cube is at load position 1,
        /// then switches the pump to mode 2 and vents through a 5 s EMPV pulse. Returns false only
        /// when the pump cannot start or the load fails.
        /// </summary>
        bool PrepareSystemPressureTest()
        {
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessagePreparingSystemTest, false);
            
            //ensure Nano Pump Active State is "ON"
            LCReplyData reply = Instrument.SendCommand(this.mPumpModule, "act:pump?");
            if (!reply.ToString().EndsWith("1"))
            {
                reply = Instrument.SendAndWaitForEvent(this.mPumpModule, "PUMP 1", 100000, false, "2104"/*Pump not ready*/);
                this.CheckForTimeout(reply);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);
                    return false;
                }
            }
            
            //set to low flow/high Pressure operation
            reply = Instrument.SendCommand(this.mPumpModule, "mode 1");

            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageClosingValves, false);
            //ensure that main valve is closed in case user has left it open
            reply = Instrument.SendCommand(this.ModuleUnderTest, "ACT:LOAD?");
            // A reply to ACT:LOAD? ending in 1 means load 1 is already set; otherwise load 1 is
            // sent with a wait of up to 30000 ms.
            if (!reply.ToString().EndsWith("1"))
            {
                reply = Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "load 1", 30000, false, "5456" /*wrong arguments*/);
                this.CheckForTimeout(reply);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToLoadChip, true);
                    return false;
                }
            }
            
            ChipCubeCommon.SetDeviceInfo(this, Strings.MessageReleasingPressure, false);
            reply = Instrument.SendCommand(this.mPumpModule, "mode 2");
            reply = Instrument.SendCommand(this.mPumpModule, "TEST:PVLV 1");
            Thread.Sleep(5000);
            reply = Instrument.SendCommand(this.mPumpModule, "TEST:PVLV 0");
            
            return true;
        }

        /// <summary>
        /// Averages the collected flow readings, adds a limits-versus-measured table row and passes
        /// when the mean is below 0.05. Math.Max keeps the divisor at least 1, so with no readings
        /// the mean is 0 and the test passes. For example, 60 readings summing to 1.8 give 0.03, a
        /// pass, while 60 readings summing to 3.6 give 0.06, a fail.
        /// </summary>
        bool EvaluateSystemPressureTest()
        {
            double MeanFlowRate = (this.mSumOfFlowReadings / Math.Max(this.mCounterFlowReadings, 1));
            this.TestResult.TABLES.Add(Strings.MessageSystemPressureTestResults, new List<string>(new string[] { Strings.Limits, Strings.Measured }), DISPLAYLEVEL.Standard)
                .AddRow(new List<string>(new string[] { Strings.PressureTestResult_005_UlMin, String.Format(Strings.PressureTestResult_Format_UlMin, MeanFlowRate.ToString("0.00")) }));
             

            if (MeanFlowRate < 0.05)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.TestSuccessful, false);
                return true;
            }
            else
            {                    
                ChipCubeCommon.SetDeviceInfo(this, Strings.TestFailed, true);
                return false;
            }

        }

        /// <summary>
        /// Shows the prerequisites check list; OK or None count as accepted and any other result as
        /// not met.
        /// </summary>
        bool CheckPrerequisites()
            
        {
            DialogResult result = ChipCubeCommon.ShowCheckListBox(this, "Prerequisites", false);

            return (result == DialogResult.OK) || (result == DialogResult.None);           
        }
       
        /// <summary>
        /// Confirms the pressure test check list, prepares the system, detaches the nano pump from
        /// the chip cube and builds sequence 7, which raises event 4711 after its WAIT 3 so that
        /// PressureTest_OnEvent starts flow collection. When the run ends, the monitor is stopped
        /// and the averaged flow decides the result.
        /// </summary>
        bool SystemPressureTest()
        {
            DialogResult result = ChipCubeCommon.ShowCheckListBox(this, "Pressure test", false);

            if ((result != DialogResult.OK) && (result != DialogResult.None))
            {
                TestAutomation.Abort();
                return false;
            }

            // If preparation fails, the test is aborted and this method stops.
            if (!this.PrepareSystemPressureTest())
            {
                TestAutomation.Abort();
                return false;
            }

            // Disconnecting nano pump before doing the test ensures that the Actual Values go back to zero
            LCReplyData reply = this.Instrument.SendCommand(ModuleUnderTest, "GRP \"\"");
            // A failed disconnect is only reported, and the test goes on.
            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                ChipCubeCommon.SetDeviceInfo(this, Strings.DisconnectingNanoPumpFailed, true);
            }

            // Reuses sequence number 7, which FlushSystem also defined.
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:NEW 7");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'MODE 2'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:WAIT 7, 0.05");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'REMC 0'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'STPT 0'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'TEST:TYPE 1'"); 
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'MFLO 500'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'TEST:PRES 50'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:WAIT 7, 0.05");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'MFLO 500'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:WAIT 7, 3");
            // 4711 is the parameter PressureTest_OnEvent matches for code 300 to start the monitor
            // and create the flow signal, so collection begins partway through the sequence rather
            // than at STRS.
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:EVNT 7, 4711");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:WAIT 7, 1");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'TEST:TYPE 0'");
            reply = Instrument.SendCommand(this.mPumpModule, "COSY:ISEQ 7, 'STOP'");
            reply = Instrument.SendCommand(this.mPumpModule, "MAIN 7");
            reply = Instrument.SendCommand(this.mPumpModule, "mode 0"); 

            Thread.Sleep(1000);

            //ensure Nano Pump Active State is "ON"
            reply = Instrument.SendCommand(this.mPumpModule, "act:pump?");
            if (!reply.ToString().EndsWith("1"))
            {
                reply = Instrument.SendAndWaitForEvent(this.mPumpModule, "pump 1", 100000, false, "2104"/*Pump not ready*/);
                this.CheckForTimeout(reply);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageFailedToStartNanoPump, true);
                    return false;
                }
            }

            // As in FlushSystem, a pump that is not Ready after one second gets one extra 10 s
            // wait.
            if (Instrument.GetCommonStateMachines(this.mPumpModule).ReadySTM != LC1100ReadySTM.Ready)
            {
               
                Thread.Sleep(10000);
            }
            
            try
            {
                if (!this.mAlreadyStopped)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.PressureTestStarted, false);
                    // STRS without a sequence number starts the run; a failed reply returns false
                    // without a message of its own.
                    reply = Instrument.SendAndWaitForEvent(this.mPumpModule, "STRS", 300000, false, "111"/*Start run canceled*/);
                    this.CheckForTimeout(reply);
                    if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        return false;
                    }
                    ChipCubeCommon.SetDeviceInfo(this, Strings.PressureTestCompleted, false);
                }
                else
                {
                    //User has stopped this method
                    ChipCubeCommon.SetDeviceInfo(this, Strings.MessageAbortedByUser, true);
                    return false;

                }

            }
            catch (Exception ex)
            {
                ChipCubeCommon.SetDeviceInfo(this, ex.ToString(), true);
                return false;
            }

            ChipCubeCommon.SetDeviceInfo(this, Strings.CollectingDataStopped, false);
            //From here on stop checking the sensors for "actual" values sent from the pump to ensure that the 'expected' commanded flow and pressures are actually produced
            SendMonitorCU(mPumpModule, false);

            // A failed evaluation calls Abort directly, and the method still returns true in both
            // cases.
            if (!this.EvaluateSystemPressureTest())
            {
                //evaluating test result has failed, abort
                TestAutomation.Abort();
            }

            return true;
        }

        /// <summary>
        /// Return amount of occurences of strSub in strSource
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="strSub"></param>
        /// <returns></returns>
        private int FindPumps(string strSource, string strSub)
        {
            int Occurrences = 0;
            // Each match cuts the string one character past its index, so overlapping matches are
            // also counted; for example, "G2226A,G2226A" yields 2.
            for (int i = strSource.IndexOf(strSub); i != -1; i = strSource.IndexOf(strSub))
            {
                Occurrences++;
                strSource = strSource.Substring(i + 1);
            }
            return Occurrences;
        }

        /// <summary>
        /// An accepted reply that carries no AdditionalLabDeviceData is taken as an event wait
        /// timeout. OK aborts the test; Cancel returns with the reply unchanged, so the caller sees
        /// it as accepted and carries on.
        /// </summary>
        private void CheckForTimeout(LCReplyData Reply)
        {
            if ((Reply.AdditionalLabDeviceData == null) && (Reply.Type == LCReplyData.ReplyType.ReplyAccepted))
            {
                // Event wait timeout occurred
                DialogResult result = base.ShowMessageBox(Strings.RotorMaintenanceMessageTimeoutOccured, UIMessageDialog.Icons.ErrorIcon,
                                                          UIMessageDialog.Buttons.OkCancel);
                if (result == DialogResult.OK)
                {
                    ChipCubeCommon.SetDeviceInfo(this, Strings.ValveCalibrationMessageTimeoutOccured, true);
                    this.TestAutomation.Abort();
                }
            }
        }

        /// <summary>
        /// Starts the pump's actuals monitor on the MO channel when cmd is true and stops it when
        /// cmd is false. bMoniCUstarted turns a repeated start or stop into a no-op that returns
        /// true, and a null module also returns true. A rejected start closes the channel again and
        /// returns false; a rejected stop returns false and leaves the channel open and the flag
        /// set.
        /// </summary>
        private bool SendMonitorCU(LC1100Module module, bool cmd)
        {
            LCReplyData reply;
                     
            if (cmd == true)
            {
                if ((module == null) || (bMoniCUstarted == true))
                    return true;
                Instrument.OpenChannel(module, "MO");
                reply = Instrument.SendCommand(module, cstrStartPumpActuals);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    Instrument.CloseChannel(module, "MO");
                    return false;
                }
                bMoniCUstarted = true;
            }
            else
            {
                if ((module == null) || (bMoniCUstarted == false))
                    return true;
                reply = Instrument.SendCommand(module, cstrStopPumpActuals);
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                {
                    return false;
                }
                Instrument.CloseChannel(module, "MO");
                bMoniCUstarted = false;          
            }
            return true;
        }

        #endregion
        #region Event handler

        /// <summary>
        /// Runs on a thread pool thread once a second and adds one to the current progress time;
        /// the lock in SetProgress is taken again by the same thread, which is allowed.
        /// </summary>
        private void mProgressTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        /// Update progress timer
            lock (this.mProgressLock)
            {
                this.SetProgress(SetProgressMode.TimeValue, this.mnProgressCurrentTime + 1);
            }
        }

        /// <summary>
        /// Computes the progress time and reports it against mnProgressApproxMaxTime. In
        /// StepDefinition mode the step index selects a preset: 1 gives 0, 2 gives 60, 3 gives 180,
        /// 4 gives 300, 5 gives 480, and any other index gives 780 seconds. In TimeValue mode
        /// nValue is used directly, so after step 3 sets 180, ten timer ticks show 190. While the
        /// step is 0 the time is forced to 0.
        /// </summary>
        private void SetProgress(SetProgressMode Mode, int nValue)
        {
            lock (this.mProgressLock)
            {
                int nCalcualedTime = 0;

                if (Mode == SetProgressMode.StepDefinition)
                {
                    this.mnProgressCurrentStep = nValue;

                    nCalcualedTime = this.mnProgressApproxMaxTime;
                    switch (this.mnProgressCurrentStep)
                    {
                        case 1:
                            nCalcualedTime = 0;
                            break;
                        case 2:
                            nCalcualedTime = 60;
                            break;
                        case 3:
                            nCalcualedTime = 180;
                            break;
                        case 4:
                            nCalcualedTime = 300;
                            break;
                        case 5:
                            nCalcualedTime = 480;
                            break;
                    }
                }
                else
                {
                    nCalcualedTime = nValue;
                }

                switch (this.mnProgressCurrentStep)
                {
                    case 0:
                        nCalcualedTime = 0; 
                        break;
                }

                this.mnProgressCurrentTime = nCalcualedTime;

                this.TestResult.SET_PROGRESS(this.mnProgressCurrentTime, this.mnProgressApproxMaxTime,0);
            }

        }

        /// <summary>
        /// Handles device events. EE errors are shown and abort the test; ES code 110 during the
        /// nano flush seeds the pressure sum once; EV code 300 with parameter 4711 starts the
        /// monitor and the flow signal for the pressure test. All other events are ignored.
        /// </summary>
        private void PressureTest_OnEvent(object sender, ComponentDataEventArgs e)
        {
           LCEventData eventData = e.Data as LCEventData;
            LCReplyData reply;    
            string actPres;
            if (null == eventData)
                return;

            switch (eventData.EventType)
            {
                case "EE":   // Error
                    ChipCubeCommon.SetDeviceInfo(this, String.Format(CultureInfo.CurrentUICulture, "{0} ({1}, {2})",
                                            eventData.CodeDescription, eventData.Code, eventData.Param), true);
                    this.TestAutomation.Abort();
                    break;

                case "ES":             // Mode or state
                    if ((eventData.CodeNumber == 110)&&(this.mAnalysisActive == true))
                    {
                        reply = Instrument.SendCommand(this.mPumpModule, "ACT:PRES?");
                        // The pressure is taken as the four characters at offset 41 of the reply
                        // text and parsed with the invariant culture; a parse failure shows the
                        // error and aborts.
                        actPres = reply.ToString().Substring(41, 4);
                        try
                        {
                            // This is an assignment, not an addition: the reading seeds the sum,
                            // and mNumOfPressureReadings already counts it as 1.
                            this.mSumOfPressureReadings = Convert.ToDouble(actPres, CultureInfo.InvariantCulture);
                        }
                        catch (Exception ex)
                        {
                            ChipCubeCommon.SetDeviceInfo(this, ex.ToString() + String.Format(CultureInfo.CurrentUICulture, "{0} ({1}, {2})",
                                                        eventData.CodeDescription, eventData.Code, eventData.Param), true);
                            this.TestAutomation.Abort();
                        }
                        // Cleared whether or not parsing succeeded, so later 110 events do
                        // nothing.
                        this.mAnalysisActive = false;
                    }

                    break;
                case "EV": // Module event
                    if (eventData.CodeNumber == 300)
                    {
                        switch (eventData.ParamNumber)
                        {
                            case 4711:
                                // Sequence 7 in SystemPressureTest raises this parameter, so the
                                // monitor and flow signal start only at that point in the run.
                                SendMonitorCU(this.mPumpModule, true);

                                //Start checking the sensors for "actual" values sent from the pump to ensure that the 'expected' commanded flow and pressures are actually produced
                                this.mSignalFlow = this.TestResult.SIGNALS.Add(Strings.PressureTestSignalFlowUlMin, System.Drawing.Color.Blue, DISPLAYLEVEL.Standard);

                                ChipCubeCommon.SetDeviceInfo(this, Strings.CollectingDataStarted, false);

                                break;
                            
                            
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Routes each actuals data set to one signal group in priority order: nano flush pressure,
        /// then flow sensor flow and pressure, then system flush flow and pressure, then pressure
        /// test flow. Each step clears its signals when it is done, so the next group in line
        /// receives the data.
        /// </summary>
        private void PressureTest_OnActual(object sender, ComponentDataEventArgs e)
        {
         LCActualsData actualsData = e.Data as LCActualsData;
            LCReplyData reply;
            string actFlow;
            if (null == actualsData)
                return;

            if (this.mNanoFlushPress != null)
            {
                mNanoFlushPress.AddDataPointY(actualsData.GetActualDoubleParam("ACT:PRES", 0));
                // Readings are added only after the ES 110 event has seeded a positive sum. Each
                // one comes from a separate ACT:PRES? query, not from the data set, and raises the
                // divisor by one.
                if (mSumOfPressureReadings > 0)
                {

                    //read pressure value each time it is sent from the device
                    reply = Instrument.SendCommand(this.mPumpModule, "ACT:PRES?");
                    string actPres = reply.ToString().Substring(41, 4);
                    try
                    {
                        mSumOfPressureReadings += Convert.ToDouble(actPres, CultureInfo.InvariantCulture);

                    }
                    catch (Exception ex)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, ex.ToString(), true);
                        this.TestAutomation.Abort();
                    }
                    mNumOfPressureReadings++;
                }
                return;
            }

            if ((this.mFlowSensor != null) && (this.mFlowSensor_pres != null))
            {
                this.mFlowSensor.AddDataPointY(actualsData.GetActualDoubleParam("ACT:FLOW", 0));
                this.mFlowSensor_pres.AddDataPointY(actualsData.GetActualDoubleParam("ACT:PRES", 0));
                return;
            }


            if ((this.mFlushFlowRate != null) && (this.mFlushPressure != null))
            {
                this.mFlushFlowRate.AddDataPointY(actualsData.GetActualDoubleParam("ACT:FLOW", 0));
                this.mFlushPressure.AddDataPointY(actualsData.GetActualDoubleParam("ACT:PRES", 0));
                return;
            }

            if (this.mSignalFlow != null)
            {
                this.mSignalFlow.AddDataPointY(actualsData.GetActualDoubleParam("ACT:FLOW", 0));
                // The flow from the data set is plotted, but the average uses a separately queried
                // ACT:FLOW? value, cut at offset 41 like the pressure reading.
                reply = Instrument.SendCommand(this.mPumpModule, "ACT:FLOW?");
                actFlow = reply.ToString().Substring(41, 4);
                // Only the first 60 readings enter the average; later ones are still plotted.
                if (mCounterFlowReadings < 60)
                {
                    try
                    {
                        mSumOfFlowReadings += Convert.ToDouble(actFlow, CultureInfo.InvariantCulture);
                        mCounterFlowReadings++;
                    }
                    catch (Exception ex)
                    {
                        ChipCubeCommon.SetDeviceInfo(this, ex.ToString(), true);
                        this.TestAutomation.Abort();
                    }
                }
            }
           
        }

       
        #endregion
    }
}
