/*
 * Runs a four-step sampler maintenance procedure: dialogs gather settings, an optional pump purge
 * runs, the seat is backflushed for a set time with the sampler in service mode and the valve in
 * bypass, then the instrument returns to normal operation with optional re-equilibration on a
 * second pump. The long steps work inside Task.Run, reach controls through DoInvokeMethod and read
 * dialog outcomes from locals afterwards. One shared CancellationTokenSource, replaced before each
 * cancellable wait, is cancelled by CanClose when the user confirms an abort and by
 * Instrument_OnEvent when a watched module raises an "EE" event. canClose is cleared while a
 * worker runs and set again on each exit path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.Samplers.Pump;
using Agilent.LabDeviceToolkit.LC.TaskList;
using static Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Procedure view for the backflush steps, with an extra status row for the pump chosen during
    /// preparation; the step list, hint box, start button and result tables come from the base
    /// TaskListUI.
    /// </summary>
    public class MultiSamplerSeatBackflushUI : TaskListUI, ILdtVisualStyleSupport
    {
        #region Fields & Properties

        /// <summary>
        /// Created once when the UI is initialized and disposed when it is released; the steps use
        /// it for sampler commands, valve switching and service mode.
        /// </summary>
        HoudiniDevice houdiniDevice;

        /// <summary>
        /// Text of the latest error or user abort, written by HandleError and HandleAbortedByUser.
        /// </summary>
        string errorMessage;

        /// <summary>
        /// Handed to the preparation dialog and read by every later step and by the result table;
        /// its two pump references are cleared when the UI is released.
        /// </summary>
        MultiSamplerSeatBackflushSettings settings;
        /// <summary>
        /// Replaced by a fresh source before each cancellable purge or wait; Instrument_OnEvent and
        /// CanClose cancel whichever source is current at that moment.
        /// </summary>
        CancellationTokenSource tokenSource;

        /// <summary>
        /// Kept so CanClose can compare them with the current step and decide which pump to stop.
        /// </summary>
        TaskListProcedureStepData purgeStep;
        TaskListProcedureStepData backflushStep;
        TaskListProcedureStepData equilibrationStep;

        /// <summary>
        /// Set by Instrument_OnEvent when a watched module reports an error event and reset to null
        /// by StartListenToErrorEvents; workers test it after each watched operation.
        /// </summary>
        LCEventData lastErrorEventData;
        /// <summary>
        /// Module identifiers whose error events count; rebuilt on each StartListenToErrorEvents
        /// call.
        /// </summary>
        List<String> listenToDevices;

        /// <summary>
        /// Second status row, hidden by the designer until the preparation step finds a selected
        /// pump.
        /// </summary>
        Label pumpStatusLabel;
        protected LCStatusBox pumpStatusBox;

        /// <summary>
        /// Failure texts from a re-equilibration purge or run that the user chose to continue past;
        /// they appear as one row of the settings table.
        /// </summary>
        List<string> reequilibrationNotes = new List<string>();

        /// <summary>
        /// Valve picture that the next instructions dialog shows as its starting image; each dialog
        /// stores its own target picture here, so the pictures follow on from one dialog to the
        /// next.
        /// </summary>
        MultiSamplerValveProperties.Style previousLowerPictureStyle = MultiSamplerValveProperties.Style.Port1PumpPort4WastePort6Column;

        /// <summary>
        /// Designer container, disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components = null;

        #endregion

        //---------------------------------------------------------------------

        #region Constructor

        public MultiSamplerSeatBackflushUI()
        {
            // Builds the pump status controls and adjusts the base layout before any handler below
            // touches them.
            InitializeComponent();

            errorMessage = String.Empty;
            houdiniDevice = null;

            lastErrorEventData = null;
            listenToDevices = new List<String>();

            settings = new MultiSamplerSeatBackflushSettings();
            // A source that is already cancelled makes CanClose skip its abort prompt until a step
            // starts a real wait with a new source.
            tokenSource = new CancellationTokenSource();
            tokenSource.Cancel();
            purgeStep = null;
            backflushStep = null;

            // Replaces the fixed designer text with the localized label.
            StatusLabel.Text = Strings.SamplerStatusLabel;

            // Runs once the base UI is initialized: the device wrapper is created only if missing,
            // the steps are rebuilt and every pump on the driver is switched off before the
            // procedure starts.
            this.UIInitialized += (a, b) =>
            {
                if (houdiniDevice == null)
                {
                    houdiniDevice = new HoudiniDevice(Instrument.DeviceDriver, ModuleUnderTest);
                }
                InitializeProcedureSteps();
                DoSwitchOffAllPumps();
            };

            // Disposes the device wrapper and drops both pump references so nothing here keeps
            // them after release.
            this.UIReleasing += (a, b) =>
            {
                if (houdiniDevice != null)
                {
                    houdiniDevice.Dispose();
                    houdiniDevice = null;
                }
                settings.Pump = null;
                settings.ReequilibrationPump = null;
            };

            // Starts the procedure automatically the first time the view is shown with the start
            // button enabled.
            this.VisibleChanged += MultiSamplerSeatBackflushUI_VisibleChanged;
        }

        //---------------------------------------------------------------------

        #endregion

        //---------------------------------------------------------------------

        #region ProcedureSteps

        protected override void InitializeProcedureSteps()
        {
            // Display start button, but don't enable it.
            startButton.Enabled = false;

            // Clears any hint left from an earlier run before the steps are rebuilt.
            SetHintBoxProperties(String.Empty, MessageBoxIcon.None);

            // Clear all pending test steps and recreate them:
            procedureSteps.Clear();
            // Results from a previous run are discarded together with the steps.
            resultValues.Clear();
            hiddenResultValues.Clear();

            emfCountersForReset.Clear();
            // Four steps run in this order; the handlers of the last three are also kept in fields
            // because CanClose and the step logic compare the current step with them.
            procedureSteps.AddStep(Strings.SeatFlushbackPreparation, string.Empty, PerformStepPreparation);
            purgeStep = procedureSteps.AddStep(Strings.SeatFlushbackPurge, string.Empty, PerformStepExecutePurgePump);
            backflushStep = procedureSteps.AddStep(Strings.SeatFlushbackBackflush, string.Empty, PerformStepExecuteSeatBackflush);
            equilibrationStep = procedureSteps.AddStep(Strings.SBStepNameReturnToNormalOperation, string.Empty, PerformStepReturnToNormalOperation);

            // The base implementation runs after the list is complete.
            base.InitializeProcedureSteps();
        }

        //---------------------------------------------------------------------

        private void PerformStepPreparation(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // The step is marked Processing and the view refreshed before the modal dialogs open,
            // so the list shows which step is waiting on the user.
            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.Processing;
            DoInvokeMethod(() => this.Refresh());

            // Either dialog closed with anything but OK ends the test as a user abort; the
            // preparation dialog is given settings and the device and works on that shared
            // settings object.
            MultiSamplerSeatBackflushWelcome welcome = new MultiSamplerSeatBackflushWelcome();
            welcome.Text = this.Test.TestXML.NameForLocalizedUI;
            if (welcome.ShowDialog(this) != DialogResult.OK)
            {
                HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                return;
            }

            MultiSamplerSeatBackflushPreparation preparation = new MultiSamplerSeatBackflushPreparation();
            preparation.Initialize(settings, houdiniDevice);
            preparation.Text = Strings.HathiReWetPreparationStep;
            preparation.WarningMessage = Strings.SBSafetyWarning;
            if (preparation.ShowDialog(this) != DialogResult.OK)
            {
                HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                return;
            }

            // Writes the settings table right after preparation, so it is present even if a later
            // step fails or is cancelled.
            CreateTestResultValues(true);

            // Display pump status
            if (settings.Pump != null)
            {
                // Raise status box
                statusBox.Top = 25;
                // The sampler status row moves up to 25 so the pump status row, placed at 51 by
                // the designer, fits beneath it; the pump box then tracks the chosen pump's module
                // on the same driver.
                StatusLabel.Top = 25;

                pumpStatusBox.DeviceDriver = houdiniDevice.DeviceDriver;
                pumpStatusBox.Module = settings.Pump.LcModule;
                pumpStatusBox.Visible = true;
                pumpStatusLabel.Text = string.Format(Strings.PumpStatusLabel, settings.Pump.LcModule.ModuleUniqueIdentifier);
                pumpStatusLabel.Visible = true;
            }

            // X/M/I-Series sampler must enter bypass mode
            if (houdiniDevice.InstrumentControl.MatchesTypeOriginal("3167|7167C|7137B") &&
                (houdiniDevice.InstrumentControl.SamplerMode != SamplerMode.Bypass))
            {
                // Only instruments matching the listed type string and not already in bypass are
                // switched; a rejected reply fails both the step and the test.
                ICL_Reply reply = houdiniDevice.InstrumentControl.SetSamplerMode(SamplerMode.Bypass);

                if (!reply.Succeeded)
                {
                    HandleError(true, e.StepData, reply.ErrorMessage);
                    Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                    return;
                }
            }

            // Go to the next step
            FinalizeProcedureStep(e.StepData, true, true);
        }

        //---------------------------------------------------------------------

        private void PerformStepExecutePurgePump(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Purges the selected channels of the main pump in turn, then waits for pressure to
            // fall before moving on.
            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk);
            e.StepData.State = ViewState.Processing;

            // Only channels marked Selected are purged; their order in the list is the purge
            // order.
            List<ChannelStruct> selectedChannels = settings.PurgeChannels.FindAll(temp => temp.Selected);

            // With purging switched off or no channel selected, the step finishes at once.
            if (!settings.IsPurgeIncluded || selectedChannels.Count == 0)
            {
                FinalizeProcedureStep(e.StepData, true, true);
                // Skipped is assigned after the finalizing call so the list shows the step as
                // skipped rather than completed.
                e.StepData.State = ViewState.Skipped;
                return;
            }

            // Ask if the purge valve is opened
            if (!settings.Pump.AutomatedPurgeValve && MessageBox.Show(this, string.Format(Strings.dialogOpenPurgeValves, settings.Pump.ModuleID), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
            {
                // A pump without an automated purge valve needs the user to open the valve by
                // hand; Cancel on that prompt aborts the test.
                HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                return;
            }

            // A new source is needed because the constructor's source, or one from an earlier
            // wait, is already cancelled; canClose false makes CanClose offer the abort prompt
            // during the purge.
            tokenSource = new CancellationTokenSource();
            canClose = false;

            // The purge runs off the UI thread; every exit path below sets canClose back to true.
            Task.Run(() =>
            {
                SetHintBoxProperties(string.Format(Strings.TurnOnPump, settings.Pump.ModuleID), MessageBoxIcon.Asterisk);

                // Run purge
                ChannelStruct channel = null;
                // If the pump cannot be made ready, the else branch fails the test before anything
                // is purged.
                if (settings.Pump.DoMakeReady())
                {
                    DoSwitchOnPump(settings.Pump);

                    // Checked before each channel, so a cancellation from CanClose or an error
                    // event stops the sequence after the running purge call returns.
                    foreach (ChannelStruct pumpChannel in selectedChannels)
                    {
                        if (tokenSource.Token.IsCancellationRequested)
                        {
                            break;
                        }

                        // Each channel's Time is in minutes; for example Time 3 gives a
                        // three-minute purge, and the hint shows now plus three minutes as the
                        // expected end.
                        TimeSpan idle = TimeSpan.FromMinutes(pumpChannel.Time);
                        SetHintBoxProperties(string.Format(Strings.PurgingPump, settings.Pump.ModuleID, pumpChannel.Name, pumpChannel.Flow, pumpChannel.Time, (DateTime.Now + idle).ToLocalTime().ToShortTimeString()), MessageBoxIcon.Asterisk);

                        // Error events are watched only around the purge call; a matching event
                        // also cancels the token, which ends the purge early.
                        StartListenToErrorEvents();
                        // Remembers the last channel actually started, so the pressure wait below
                        // stops at it.
                        channel = pumpChannel;
                        ICL_Reply reply = settings.Pump.PurgePump(pumpChannel.ID, pumpChannel.Flow, idle, tokenSource.Token);
                        StopListenToErrorEvents();

                        SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

                        // A device error event takes priority over the reply and fails the test
                        // through the event overload of HandleError.
                        if (lastErrorEventData != null)
                        {
                            HandleError(true, e.StepData, lastErrorEventData);
                            canClose = true;
                            return;
                        }

                        if (!reply.Succeeded)
                        {
                            HandleError(true, e.StepData, reply.ErrorMessage);
                            Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                            canClose = true;
                            return;
                        }
                    }

                    // After all channels, the pump is put into standby; if that command is
                    // rejected, the pump is switched off instead.
                    if (!SendPumpStandByCommand(settings.Pump))
                    {
                        DoSwitchOffPump(settings.Pump);
                    }
                }
                else
                {
                    SetHintBoxProperties(String.Empty, MessageBoxIcon.None);
                    HandleError(true, e.StepData, String.Format(Strings.TestCommentFailedTurnOnPumpUniqueIdentifier, settings.Pump.ModuleID));
                    Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                    canClose = true;
                    return;
                }

                // Ask if the purge valve is closed
                DoInvokeMethod(() =>
                {
                    if (!settings.Pump.AutomatedPurgeValve && MessageBox.Show(this, string.Format(Strings.dialogClosePurgeValve, settings.Pump), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                    {
                        HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                    }

                });

                // Wait until the pressure is down
                foreach (ChannelStruct pumpChannel in selectedChannels)
                {
                    // Waits up to 60 seconds per channel for the reading to fall below 5, only for
                    // channels up to the last one started; with A, B, C selected and a cancel
                    // before C, only A and B are waited on.
                    SetHintBoxProperties(string.Format(Strings.PumpWaitPressureDecreased, settings.Pump.ModuleID, pumpChannel.Name), MessageBoxIcon.Asterisk);
                    WaitUntilPressureDecreased(settings.Pump, 5, pumpChannel.ID, 60);

                    // When no channel was started, channel stays null and every selected channel
                    // is waited on.
                    if (pumpChannel == channel)
                    {
                        break;
                    }
                }

                // Handle ending solution
                if (tokenSource.Token.IsCancellationRequested)
                {
                    // Reaching here with a cancelled token means the purge was stopped without a
                    // recorded error event, and the step is reported as a user abort.
                    HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                }
                else if (e.StepData.State != ViewState.Error)
                {
                    // A step already in Error is not finalized, so it keeps its error state.
                    FinalizeProcedureStep(e.StepData, true, true);
                }

                // Closing is allowed again once the worker has finished its last UI call.
                canClose = true;
            });

            return;
        }

        //---------------------------------------------------------------------

        private void PerformStepExecuteSeatBackflush(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Does nothing when an earlier step has already failed the test.
            if (IsAbortedBySystem())
            {
                return;
            }

            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk);
            e.StepData.State = ViewState.Processing;

            // While the worker runs, CanClose treats this step as busy and asks before aborting.
            canClose = false;
            Task.Run(() =>
            {
                // Enter into service mode
                StartListenToErrorEvents();

                // Enters service mode with needle 2; a failure there leaves the step in Error with
                // its message already set, and the test is marked Failed.
                if (!DoStartServiceMode(sender, e, 2, Strings.MosquitoMaintenanceChangeNeedleStep01, () => { }))
                {
                    HandleError(e.StepData, e.StepData.ErrorMessage);
                    Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                }

                StopListenToErrorEvents();

                // An error event seen while entering service mode fails the step even when the
                // command itself succeeded.
                if (lastErrorEventData != null)
                {
                    HandleError(true, e.StepData, lastErrorEventData);
                }

                // Either the service-mode call or the event check above may have put the step in
                // Error; in both cases the worker stops here.
                if (e.StepData.State == ViewState.Error)
                {
                    canClose = true;
                    return;
                }

                SetHintBoxProperties(String.Empty, MessageBoxIcon.None);

                // The valve is switched to bypass before the user is asked to reconnect for the
                // backflush.
                houdiniDevice.InstrumentControl.ValveToBypass();

                StopListenToErrorEvents();

                // The dialog shows the change from the previous valve picture to pump on port 4
                // and waste on port 6, and offers Cancel, which aborts the test.
                DialogResult result = ShowInstructionsDialog(sender, MultiSamplerValveProperties.Style.Port4PumpPort6Waste, true, Strings.SBInstructionPrepareBackflushHeader, Strings.SBInstructionPrepareBackflush);

                if (result == DialogResult.Cancel)
                {
                    HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                    canClose = true;
                    return;
                }
                else
                {
                    // Assume to use pump
                    settings.Pump.Flow = settings.BackflushFlowMLperMin;
                    // The pump's Flow is set to the backflush flow before the composition commands
                    // are sent; a rejected command fails the test with the text SetComposition put
                    // on the step.
                    if (!SetComposition(sender, e, settings.Pump, settings.BackflushCompositionCommands))
                    {
                        HandleError(true, e.StepData, e.StepData.ErrorMessage);
                        Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                        canClose = true;
                        return;
                    }

                    SetHintBoxProperties(string.Format(Strings.TurnOnPump, settings.Pump.ModuleID), MessageBoxIcon.Asterisk);
                    // Both making the pump ready and switching it on must succeed before the timed
                    // backflush starts; otherwise the test fails with the turn-on message.
                    if (settings.Pump.DoMakeReady())
                    {
                        if (DoSwitchOnPump(settings.Pump))
                        {
                            StartListenToErrorEvents();
                            SetHintBoxProperties(string.Format(Strings.BackflushingSeat, settings.Pump.ModuleID, settings.BackflushFlowMLperMin, settings.BackflushDurationMin, (DateTime.Now + TimeSpan.FromMinutes(settings.BackflushDurationMin)).ToLocalTime().ToShortTimeString()), MessageBoxIcon.Asterisk);
                            // A fresh source lets CanClose or an error event end the wait early;
                            // for example a 5-minute backflush is 300 one-second waits.
                            tokenSource = new CancellationTokenSource();
                            WaitSomeTime(settings.BackflushDurationMin * 60, tokenSource.Token);
                            bool skip = false;
                            // Cancelled with no error event means the user stopped the backflush
                            // through CanClose; the step then finishes but is shown as aborted by
                            // the user.
                            if (tokenSource.Token.IsCancellationRequested && lastErrorEventData == null)
                            {
                                skip = true;
                            }

                            // Cancelling after the wait makes CanClose stop prompting for this
                            // step, since it only asks while the token is live.
                            tokenSource.Cancel();

                            StopListenToErrorEvents();
                            // The pump is switched off whether the wait ran out, was cancelled or
                            // ended on an error event.
                            DoSwitchOffPump(settings.Pump);

                            SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

                            if (lastErrorEventData != null)
                            {
                                HandleError(true, e.StepData, lastErrorEventData);
                                canClose = true;
                                return;
                            }

                            FinalizeProcedureStep(e.StepData, true, true);
                            if (skip)
                            {
                                // Assigned after finalizing, so the user-aborted state is the one
                                // the step keeps.
                                e.StepData.State = ViewState.AbortedByUser;
                            }
                            canClose = true;
                        }
                        else
                        {
                            // The pump is switched off even though switching it on failed, before
                            // the step is failed.
                            DoSwitchOffPump(settings.Pump);
                            SetHintBoxProperties(String.Empty, MessageBoxIcon.None);
                            HandleError(true, e.StepData, Strings.TestCommentFailedTurnOnPump);
                            Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                            canClose = true;
                        }
                    }
                    else
                    {
                        SetHintBoxProperties(String.Empty, MessageBoxIcon.None);
                        HandleError(true, e.StepData, Strings.TestCommentFailedTurnOnPump);
                        Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                        canClose = true;
                    }
                }
            });
            return;
        }

        //---------------------------------------------------------------------

        private void PerformStepReturnToNormalOperation(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Does nothing when an earlier step has already failed the test.
            if (IsAbortedBySystem())
            {
                return;
            }

            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk);
            e.StepData.State = ViewState.Processing;

            canClose = false;
            Task.Run(() =>
            {
                // All UI work in this worker goes through DoInvokeMethod, and the local flags set
                // inside it are read only after it returns.
                SetHintBoxProperties(String.Empty, MessageBoxIcon.None);

                bool cancelled = false;
                DoInvokeMethod(() =>
                {
                    // Shows the valve change from the last stored picture to the one with port 6
                    // on waste and asks the user to confirm the setup for re-equilibration.
                    MultiSamplerSeatBackflushReequililibration reequilibration = new MultiSamplerSeatBackflushReequililibration();
                    reequilibration.Text = Test.TestXML.NameForLocalizedUI;
                    reequilibration.Initialize(settings, houdiniDevice, previousLowerPictureStyle, MultiSamplerValveProperties.Style.Port1PumpPort4WastePort6Waste);

                    // Ask if the needle is removed from waste and placed in mobile phase bottle
                    if (reequilibration.ShowDialog(this) == DialogResult.Cancel)
                    {
                        // A cancelled dialog records a user abort and builds the results here,
                        // because no later step will do it.
                        HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                        canClose = true;

                        // Create test results here, since result screen is cancellable, i.e. not called.
                        CreateTestResultValues(true);
                        cancelled = true;
                        return;
                    }

                    // Restore lower picture style, i.e. top picture
                    previousLowerPictureStyle = MultiSamplerValveProperties.Style.Port1PumpPort4WastePort6Waste;

                    CreateTestResultValues(true);
                });

                // The return above only leaves the delegate: the cancelled step ends here.
                if (cancelled)
                {
                    return;
                }

                bool skip = false;
                // Run re-equilibration
                if (settings.IsReequilibrationIncluded && settings.ReequilibrationPump != null)
                {
                    // Re-equilibration runs only when it is switched on and a second pump was
                    // chosen; otherwise the worker goes straight to the final instructions.
                    e.StepData.State = ViewState.Processing;

                    DoInvokeMethod(() =>
                    {
                        // The pump status row now follows the re-equilibration pump instead of the
                        // purge pump.
                        pumpStatusBox.Module = settings.ReequilibrationPump.LcModule;
                        pumpStatusLabel.Text = string.Format(Strings.PumpStatusLabel, settings.ReequilibrationPump.LcModule.ModuleUniqueIdentifier);
                    });

                    // Check error event during pump purge
                    StartListenToErrorEvents();

                    // The valve is put in bypass before the re-equilibration pump is purged.
                    houdiniDevice.InstrumentControl.ValveToBypass();

                    // DoPurgePump returns an outcome rather than acting on it; user aborts and
                    // errors are handled by the switch below.
                    MethodResult result = DoPurgePump(sender, e, settings.ReequilibrationPump, settings.ReequilibrationPurgeChannels);

                    StopListenToErrorEvents();

                    // A device error event during the purge fails the step before its result is
                    // looked at.
                    if (lastErrorEventData != null)
                    {
                        HandleError(true, e.StepData, lastErrorEventData);
                        canClose = true;
                        return;
                    }

                    // Warning, Skipped and OK fall through to the timed run; only AbortedByUser
                    // and Error need action.
                    switch (result.State)
                    {
                        case ViewState.AbortedByUser:
                            HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                            canClose = true;
                            return;
                        case ViewState.Error:
                            {
                                // A purge failure the user continues past is kept as a note for
                                // the settings table.
                                if (!string.IsNullOrEmpty(result.Message))
                                {
                                    reequilibrationNotes.Add(string.Format(Strings.PurgingFailed, result.Message));
                                }

                                // The user chooses between stopping with an error and continuing
                                // without a successful purge.
                                DoInvokeMethod(() =>
                                {
                                    string message = string.IsNullOrEmpty(result.Message) ? Strings.PurgingFailedQuestionContinue : string.Format(Strings.PurgingFailedWithMessageQuestionContinue, result.Message);
                                    if (System.Windows.Forms.MessageBox.Show(this, message, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.No)
                                    {
                                        HandleError(true, e.StepData, result.Message);
                                        Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                                        canClose = true;
                                        cancelled = true;
                                        return;
                                    }
                                });
                                // The flag is set inside the invoked delegate; its return only
                                // leaves that delegate, so the worker must stop here.
                                if (cancelled)
                                {
                                    return;
                                }
                            }
                            break;
                    }

                    // A duration of zero skips the composition, the pump run and the wait, but not
                    // the final instructions.
                    if (settings.ReequilibrationDurationMin > 0)
                    {
                        settings.ReequilibrationPump.Flow = settings.ReequilibrationFlowMLperMin;
                        if (!SetComposition(sender, e, settings.ReequilibrationPump, settings.ReequilibrationCompositionCommands))
                        {
                            HandleError(true, e.StepData, e.StepData.ErrorMessage);
                            Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                            canClose = true;
                            return;
                        }

                        SetHintBoxProperties(string.Format(Strings.TurnOnPump, settings.ReequilibrationPump.ModuleID), MessageBoxIcon.Asterisk);

                        // Reset before the run, so any earlier purge outcome does not reach the
                        // failure check below.
                        result = new MethodResult { State = ViewState.OK };

                        if (settings.ReequilibrationPump.DoMakeReady())
                        {
                            if (DoSwitchOnPump(settings.ReequilibrationPump))
                            {
                                // For example 10 minutes at the re-equilibration flow shows now
                                // plus 10 minutes as the expected end and waits 600 one-second
                                // steps.
                                SetHintBoxProperties(string.Format(Strings.PerformingReequilibration, settings.ReequilibrationPump.ModuleID, settings.ReequilibrationFlowMLperMin, settings.ReequilibrationDurationMin, (DateTime.Now + TimeSpan.FromMinutes(settings.ReequilibrationDurationMin)).ToLocalTime().ToShortTimeString()), MessageBoxIcon.Asterisk);

                                StartListenToErrorEvents();
                                tokenSource = new CancellationTokenSource();
                                WaitSomeTime(settings.ReequilibrationDurationMin * 60, tokenSource.Token);
                                StopListenToErrorEvents();

                                // Cancelled without an error event means the user ended the wait
                                // through CanClose; the step is later shown as Skipped. Otherwise
                                // the token is cancelled so CanClose stops prompting.
                                if (tokenSource.Token.IsCancellationRequested && lastErrorEventData == null)
                                {
                                    skip = true;
                                }
                                else
                                {
                                    tokenSource.Cancel();
                                }

                                // The pump is switched off on every path out of the wait,
                                // including the error-event path below.
                                DoSwitchOffPump(settings.ReequilibrationPump);

                                SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

                                if (lastErrorEventData != null)
                                {
                                    HandleError(true, e.StepData, lastErrorEventData);
                                    canClose = true;
                                    return;
                                }
                            }
                            else
                            {
                                // Switch-on and ready failures are not final here; they go through
                                // the continue question below like a purge failure.
                                SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                                result.State = ViewState.Error;
                                result.Message = string.Format(Strings.TestCommentFailedTurnOnPumpUniqueIdentifier, settings.ReequilibrationPump.ModuleID);
                            }
                        }
                        else
                        {
                            SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                            result.State = ViewState.Error;
                            result.Message = string.Format(Strings.TestCommentFailedTurnOnPumpUniqueIdentifier, settings.ReequilibrationPump.ModuleID);
                        }

                        // The user decides whether a failed re-equilibration stops the test or is
                        // only noted.
                        if (result.State == ViewState.Error)
                        {
                            if (!string.IsNullOrEmpty(result.Message))
                            {
                                reequilibrationNotes.Add(string.Format(Strings.ReequilibrationFailed, result.Message));
                            }

                            DoInvokeMethod(() =>
                            {
                                string message = string.IsNullOrEmpty(result.Message) ? Strings.ReequilibrationFailedQuestionContinue : string.Format(Strings.ReequilibrationFailedWithMessageQuestionContinue, result.Message);
                                if (System.Windows.Forms.MessageBox.Show(this, message, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.No)
                                {
                                    HandleError(true, e.StepData, result.Message);
                                    Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                                    canClose = true;
                                    cancelled = true;
                                    return;
                                }
                            });
                            if (cancelled)
                            {
                                return;
                            }
                        }
                    }
                }

                // Final instructions move the valve picture back to the column layout; no Cancel
                // button is shown, but a Cancel result is still treated as a user abort.
                DialogResult dlgResult = ShowInstructionsDialog(sender, MultiSamplerValveProperties.Style.Port1PumpPort4WastePort6Column, false, Strings.SBInstructionBackToNormalHeader, Strings.SBInstructionBackToNormal2);

                if (dlgResult == DialogResult.Cancel)
                {
                    HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.SeatFlushbackAbortedByUser);
                    canClose = true;
                    return;
                }
                else
                {
                    // Service mode, entered in the backflush step, is left before the last step is
                    // finalized.
                    if (houdiniDevice != null && houdiniDevice.IsInServiceMode)
                    {
                        SetHintBoxProperties(Strings.HoudiniMaintenancePleaseWaitServiceModeOff, MessageBoxIcon.Asterisk);
                        houdiniDevice.DoServiceModeOff(false);
                        SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                    }

                    FinalizeProcedureStep(e.StepData, true, true);
                    if (skip)
                    {
                        // Assigned after finalizing, so a re-equilibration cut short by the user
                        // is shown as Skipped.
                        e.StepData.State = ViewState.Skipped;
                    }
                    canClose = true;
                    return;
                }
            });
            return;
        }

        //---------------------------------------------------------------------

        /* HandleAbortedByUser is handled outside the returned result.
         */
        private MethodResult DoPurgePump(object sender, TaskListProcedureStepData.ProcedureEventArgs e, ICL_Pump pump, List<ChannelStruct> purgeChannels)
        {
            // Purges the selected channels of the given pump and reports the outcome: Warning for
            // a missing pump or empty list, Skipped when none is selected, AbortedByUser for a
            // cancelled prompt or cancelled token, Error with the reply text, or OK.
            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk);

            MethodResult result = new MethodResult();

            if (pump == null || purgeChannels == null || purgeChannels.Count == 0)
            {
                result.State = ViewState.Warning;
                return result;
            }

            // Channels not marked Selected are ignored, and the rest are purged in list order.
            List<ChannelStruct> selectedChannels = purgeChannels.FindAll(temp => temp.Selected);

            if (selectedChannels.Count == 0)
            {
                result.State = ViewState.Skipped;
                return result;
            }

            // Ask if the purge valve is opened
            DoInvokeMethod(() =>
            {
                // A pump without an automated purge valve needs the user to open it by hand first.
                if (!pump.AutomatedPurgeValve && MessageBox.Show(this, string.Format(Strings.dialogOpenPurgeValves, pump.ModuleID), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                {
                    // Cancelling the prompt also marks the re-equilibration purge as skipped in
                    // settings.
                    settings.IsReequilibrationPurgeSkipped = true;
                    result.State = ViewState.AbortedByUser;
                }
            });

            // The result is written inside the invoked delegate and read here, after
            // DoInvokeMethod returns.
            if (result.State == ViewState.AbortedByUser)
            {
                return result;
            }

            // A fresh source lets CanClose or an error event stop the purge between or during
            // channels.
            tokenSource = new CancellationTokenSource();

            SetHintBoxProperties(string.Format(Strings.TurnOnPump, pump.ModuleID), MessageBoxIcon.Asterisk);

            // Run purge
            ChannelStruct channel = null;
            // A pump that cannot be made ready yields Error with the turn-on message and no purge.
            if (pump.DoMakeReady())
            {
                DoSwitchOnPump(pump);

                // Checked before each channel, so a cancellation stops the sequence once the
                // running purge call returns.
                foreach (ChannelStruct pumpChannel in selectedChannels)
                {
                    if (tokenSource.Token.IsCancellationRequested)
                    {
                        break;
                    }

                    TimeSpan idle = TimeSpan.FromMinutes(pumpChannel.Time);
                    SetHintBoxProperties(string.Format(Strings.PurgingPump, pump.ModuleID, pumpChannel.Name, pumpChannel.Flow, pumpChannel.Time, (DateTime.Now + idle).ToLocalTime().ToShortTimeString()), MessageBoxIcon.Asterisk);

                    // Remembers the last channel actually started, for the pressure wait below.
                    channel = pumpChannel;
                    ICL_Reply reply = pump.PurgePump(pumpChannel.ID, pumpChannel.Flow, idle, tokenSource.Token);

                    SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

                    // The first rejected purge ends the method at once; the pump is not put into
                    // standby on this path.
                    if (!reply.Succeeded)
                    {
                        result.State = ViewState.Error;
                        result.Message = reply.ErrorMessage;
                        return result;
                    }
                }

                // Standby is tried first; the pump is switched off only when that command is
                // rejected.
                if (!SendPumpStandByCommand(pump))
                {
                    DoSwitchOffPump(pump);
                }
            }
            else
            {
                SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                result.State = ViewState.Error;
                result.Message = string.Format(Strings.TestCommentFailedTurnOnPumpUniqueIdentifier, pump.ModuleID);
                return result;
            }

            // Ask if the purge valve is closed
            DoInvokeMethod(() =>
            {
                // Only an informational prompt here; there is no cancel path after the purge.
                if (!pump.AutomatedPurgeValve)
                {
                    MessageBox.Show(this, string.Format(Strings.dialogClosePurgeValve, pump), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            });

            // Wait until the pressure is down
            foreach (ChannelStruct pumpChannel in selectedChannels)
            {
                // Waits up to 60 seconds per channel for the reading to fall below 5, stopping
                // after the last channel that was started.
                SetHintBoxProperties(string.Format(Strings.PumpWaitPressureDecreased, pump.ModuleID, pumpChannel.Name), MessageBoxIcon.Asterisk);
                WaitUntilPressureDecreased(pump, 5, pumpChannel.ID, 60);

                // With no channel started, channel stays null and every selected channel is waited
                // on.
                if (pumpChannel == channel)
                {
                    break;
                }
            }

            // Handle ending solution
            if (tokenSource.Token.IsCancellationRequested)
            {
                // Cancellation is reported only after the valve prompt and pressure wait, so the
                // pump has calmed down first.
                result.State = ViewState.AbortedByUser;
                return result;
            }

            result.State = ViewState.OK;
            return result;
        }

        //---------------------------------------------------------------------

        private ICL_Reply SetCompressibility(object sender, TaskListProcedureStepData.ProcedureEventArgs e, ICL_Pump pump, Dictionary<PumpChannel, ISolventSetting> solventCompressibility, List<ChannelStruct> channels)
        {
            // The default reply is returned unchanged when there is nothing to apply or the pump
            // has no compressibility support.
            ICL_Reply reply = new ICL_Reply();

            if (pump == null || solventCompressibility == null)
            {
                return reply;
            }

            // Only pumps that implement ISolventCompressibility get solvent settings.
            if (pump is ISolventCompressibility)
            {
                SetHintBoxProperties(string.Format(Strings.PumpSetSolventCompressibility, pump.ModuleID), MessageBoxIcon.Asterisk);

                if (channels != null)
                {
                    // With a channel list, only channels that have an entry in the dictionary are
                    // applied, in list order.
                    foreach (ChannelStruct channel in channels)
                    {
                        if (solventCompressibility.ContainsKey(channel.ID))
                        {
                            reply = ((ISolventCompressibility)pump).ActivateSolventSetting(solventCompressibility[channel.ID]);
                            if (!reply.Succeeded)
                            {
                                // The first failing reply is returned at once, leaving the hint
                                // box showing the compressibility message.
                                return reply;
                            }
                        }
                    }
                }
                else
                {
                    // Without a channel list, every setting in the dictionary is applied in its
                    // enumeration order.
                    foreach (ISolventSetting setting in solventCompressibility.Values)
                    {
                        reply = ((ISolventCompressibility)pump).ActivateSolventSetting(setting);
                        if (!reply.Succeeded)
                        {
                            return reply;
                        }
                    }
                }

                SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
            }

            return reply;
        }

        private bool SetComposition(object sender, TaskListProcedureStepData.ProcedureEventArgs e, ICL_Pump pump, List<String> compositionCommands)
        {
            // A null pump counts as success; with a pump, an empty command list also succeeds
            // after clearing the hint.
            if (pump != null)
            {
                SetHintBoxProperties(string.Format(Strings.PumpSetSolventComposition, pump.ModuleID), MessageBoxIcon.Asterisk);

                // Commands are sent in list order. The first rejection stops the sequence and
                // leaves its localized text in the hint box and as the step's error message.
                foreach (String command in compositionCommands)
                {
                    LCReplyData reply = pump.SendCommand(command);
                    if (!reply.IsAcceptedCommand)
                    {
                        e.StepData.ErrorMessage = reply.CodeDescriptionLocalized;
                        SetHintBoxProperties(reply.CodeDescriptionLocalized, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }

                SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                return true;
            }
            else
            {
                return true;
            }
        }

        private bool WaitSomeTime(int maxWaitTimeSec, CancellationToken token)
        {
            // Sleeps one second per pass and checks the token after each, so a cancellation takes
            // effect within about a second; returns false when cancelled, true when the full time
            // has passed.
            for (int i = 0; i < maxWaitTimeSec; ++i)
            {
                Thread.Sleep(1000);
                if (token.IsCancellationRequested)
                {
                    return false;
                }
            }

            return true;
        }

        private void WaitUntilPressureDecreased(ICL_Pump pump, double maxPressure, PumpChannel channel, int maxWaitTimeSec)
        {
            // Polls once a second until the reading falls below maxPressure, closing is allowed
            // again, or the time runs out.
            double currentPressure = GetCurrentPressure(pump, channel);
            // canClose false is the normal state while a step runs; once it is true the wait ends
            // at once.
            while (!canClose && currentPressure >= maxPressure)
            {
                Task.Run(() => Thread.Sleep(1000)).Wait();

                // Starting at 60, the count reaches 0 after 60 one-second waits and the method
                // returns whatever the pressure is.
                maxWaitTimeSec -= 1;
                if (maxWaitTimeSec == 0)
                    return;

                currentPressure = GetCurrentPressure(pump, channel);
            }
        }

        private double GetCurrentPressure(ICL_Pump pump, PumpChannel channel)
        {
            // A null pump reads as 0, which ends any pressure wait immediately.
            if (pump == null)
            {
                return 0;
            }

            // Channels whose name begins with B are read with a separate query only when the pump
            // reports independent channel status; all others use the common query.
            if (HasIndependentChannelStatus(pump) && channel.ToString().StartsWith("B"))
            {
                return pump.SendCommand<double>("ACT:PRESB?");
            }
            else
            {
                return pump.SendCommand<double>("ACT:PRES?");
            }
        }

        private bool HasIndependentChannelStatus(ICL_Pump pump)
        {
            if (pump == null || pump.LcModule == null)
                return false;

            // Independent channel status is decided only by the "HFDUAL" entry in the module's
            // option list.
            return pump.LcModule.ModuleOptionsList.Contains("HFDUAL");
        }

        private bool DoSwitchOnPump(ICL_Pump pump)
        {
            // Returns false without a command when the pump or its module is missing.
            if (pump != null && pump.LcModule != null)
            {
                return pump.SwitchOn();
            }
            return false;
        }

        private bool DoSwitchOffPump(ICL_Pump pump)
        {
            if (pump != null && pump.LcModule != null)
            {
                return pump.SwitchOff();
            }
            return false;
        }

        private void DoSwitchOffAllPumps()
        {
            // Nothing to switch off before the device wrapper exists.
            if (houdiniDevice == null)
            {
                return;
            }

            try
            {
                // Lists every pump module on the same driver, not only the pumps chosen in
                // settings.
                ICL_Instrument houdini = new ICL_Instrument(houdiniDevice.DeviceDriver);
                foreach (ICL_Pump pump in houdini.GetModules<ICL_Pump>())
                {
                    DoSwitchOffPump(pump);
                }
            }
            catch { }
        }

        private bool SendPumpStandByCommand(ICL_Pump pump)
        {
            if (pump != null && pump.LcModule != null)
            {
                // Sends the standby command to the pump's module; returns true only when the
                // command is accepted.
                if (SendCommand(pump.LcModule, "PUMP 2").IsAcceptedCommand)
                {
                    return true;
                }
            }
            return false;
        }

        private void StartListenToErrorEvents()
        {
            // The watched list always has the module under test, plus each pump that is set in
            // settings.
            listenToDevices.Clear();
            listenToDevices.Add(ModuleUnderTest.ModuleUniqueIdentifier);
            if (settings.Pump != null)
            {
                listenToDevices.Add(settings.Pump.ModuleID);
            }
            if (settings.ReequilibrationPump != null)
            {
                listenToDevices.Add(settings.ReequilibrationPump.ModuleID);
            }

            // Clearing the last event makes each watched operation report only errors raised
            // during it.
            lastErrorEventData = null;
            // Removing before adding keeps the handler attached at most once, even when start is
            // called twice without a stop.
            Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(Instrument_OnEvent);
            Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(Instrument_OnEvent);
        }

        private void StopListenToErrorEvents()
        {
            Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(Instrument_OnEvent);
        }

        private void Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            // Only error events ("EE") from a watched module are kept; all other events are
            // ignored.
            LCEventData evt = e.Data as LCEventData;
            if (evt != null && evt.EventType == "EE")
            {
                // The newest matching event replaces any earlier one, and cancelling the current
                // token ends any running purge or wait.
                if (listenToDevices.Contains(evt.ModuleUniqueIdentifier))
                {
                    lastErrorEventData = evt;
                    if (tokenSource != null)
                    {
                        tokenSource.Cancel();
                    }
                }
            }
        }

        //---------------------------------------------------------------------

        DialogResult ShowInstructionsDialog(object sender, MultiSamplerValveProperties.Style lowerStyle, bool isCancelButtonVisible, string header, string instructions)
        {
            // Defaults to Cancel, so the caller treats a dialog that produced no result as a user
            // abort.
            DialogResult result = DialogResult.Cancel;
            DoInvokeMethod(() =>
            {
                MultiSamplerSeatBackflushInstructions instructionScreen = new MultiSamplerSeatBackflushInstructions();
                instructionScreen.Text = Test.TestXML.NameForLocalizedUI;
                // The dialog shows the change from the stored picture to lowerStyle, and
                // lowerStyle is stored for the next dialog.
                instructionScreen.SetProperties(previousLowerPictureStyle, lowerStyle, isCancelButtonVisible, header, instructions);
                previousLowerPictureStyle = lowerStyle;
                result = instructionScreen.ShowDialog(this);
            });
            return result;
        }

        bool DoStartServiceMode(object sender, TaskListProcedureStepData.ProcedureEventArgs e, int needle, string hintText, MethodInvoker onFinishCommand = null)
        {
            // Returns false when the control is being disposed, or when updating the step and hint
            // fails because the control is gone.
            if (Disposing)
                return false;

            try
            {
                DoInvokeMethod(() =>
                {
                    e.StepData.State = ViewState.Processing;
                    SetHintBoxProperties(hintText, MessageBoxIcon.Asterisk);
                });
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (System.InvalidOperationException)
            {
                return false;
            }

            // If already in service mode, we are done.
            if (houdiniDevice.IsInServiceMode)
            {
                // Already in service mode counts as success without sending anything.
                return true;
            }

            // A needle of -1 means the default, needle 2.
            if (needle == -1)
            {
                needle = 2;
            }

            // Start service mode
            string command = String.Format("SAMPLER:SERVICE:ON {0}", needle);
            // Waits for the reply up to the 150000 timeout argument, passing three event codes
            // along with the command.
            LCReplyData reply = SendCommand(command, 150000, "25479", "25480", "25481");
            if (reply != null && reply.IsAcceptedCommand)
            {
                // The reply's extra data carries the event that ended the command; any event other
                // than "EE" means service mode was reached.
                LCEventData evt = reply.AdditionalLabDeviceData == null ? null : reply.AdditionalLabDeviceData as LCEventData;
                if (evt != null && evt.EventType != "EE")
                {
                    // If cancel button is hit while executing, the instrument has already moved to service mode.
                    // Turn if off again.
                    canClose = false;
                }
                else
                {
                    // An "EE" event gives its localized text as the step error; no event at all is
                    // reported as a maintenance timeout.
                    if (evt != null)
                    {
                        e.StepData.ErrorMessage = string.Format(Strings.StatusErrorWithMessage, evt.CodeDescriptionLocalized);
                    }
                    else
                    {
                        e.StepData.ErrorMessage = Strings.StatusTimeoutMaintenance;
                    }

                    SetHintBoxProperties(e.StepData.ErrorMessage, MessageBoxIcon.Error);
                    e.StepData.State = ViewState.Error;
                    return false;
                }
                // The finish delegate runs on the UI thread only after success and only while the
                // control is not being disposed.
                if (!Disposing && onFinishCommand != null)
                {
                    DoInvokeMethod(onFinishCommand);
                }
                return true;
            }
            else
            {
                // A rejected command reports the reply's text; a missing reply uses the generic
                // reply error.
                if (reply != null)
                {
                    e.StepData.ErrorMessage = String.Format(Strings.StatusErrorWithMessage, reply.CodeDescriptionLocalized);
                }
                else
                {
                    e.StepData.ErrorMessage = String.Format(Strings.StatusErrorWithMessage, Strings.ErrorReply);
                }

                SetHintBoxProperties(e.StepData.ErrorMessage, MessageBoxIcon.Error);
                e.StepData.State = ViewState.Error;
                return false;
            }
        }

        void DoEndServiceMode(object sender, TaskListProcedureStepData.ProcedureEventArgs e, string hintText, MethodInvoker onFinishCommand = null)
        {
            // Returns early when the control is gone, as in DoStartServiceMode.
            if (Disposing)
                return;

            try
            {
                DoInvokeMethod(() =>
                {
                    e.StepData.State = ViewState.Processing;
                    SetHintBoxProperties(hintText, MessageBoxIcon.Asterisk);
                });
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (System.InvalidOperationException)
            {
                return;
            }

            // Service mode is switched off only when the device reports it is on.
            if (!houdiniDevice.IsInServiceMode)
            {
                return;
            }
            else
            {
                houdiniDevice.DoServiceModeOff(false);
            }
        }

        //---------------------------------------------------------------------

        void FinalizeProcedureStep(TaskListProcedureStepData procedureStepData, bool isSucceeded, bool doPerformStartButtonClick, string errorMessage)
        {
            // Maps success to OK and failure to Error before passing on to the full overload.
            FinalizeProcedureStep(procedureStepData, isSucceeded ? ViewState.OK : ViewState.Error, isSucceeded, doPerformStartButtonClick, errorMessage);
        }

        void FinalizeProcedureStep(TaskListProcedureStepData procedureStepData, ViewState viewState, bool isSucceeded, bool doPerformStartButtonClick, string errorMessage)
        {
            DoInvokeMethod(() =>
            {
                // Runs on the UI thread: a non-empty message is shown as an error hint, otherwise
                // the hint is cleared.
                procedureStepData.State = viewState;
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    SetHintBoxProperties(errorMessage, MessageBoxIcon.Error);
                }
                else
                {
                    SetHintBoxProperties(String.Empty, MessageBoxIcon.None);
                }
                // The start button is enabled only while steps remain, the step succeeded or asked
                // to advance, and the base allows it.
                startButton.Enabled = procedureSteps.IsAnyStepPending && (doPerformStartButtonClick || isSucceeded) && CanEnableStartButton();
                if (doPerformStartButtonClick)
                {
                    // Posting the click lets this invoke finish first; the click then starts the
                    // next pending step.
                    DoBeginInvokeMethod(() => { startButton.PerformClick(); });
                }
            });
        }

        void HandleError(bool canClose, TaskListProcedureStepData procedureStepData, string errorMessage)
        {
            // Sets the close flag at once; the message and the disabled start button are applied
            // later on the UI thread.
            this.canClose = canClose;
            // Posted with BeginInvoke, so the message field and the button state may change after
            // the base error handling below has run.
            BeginInvoke((MethodInvoker)delegate
            {
                this.errorMessage = errorMessage;
                startButton.Enabled = false;
            });
            base.HandleError(procedureStepData, errorMessage);
            return;
        }

        void HandleError(bool canClose, TaskListProcedureStepData procedureStepData, LCEventData errorEventData)
        {
            // Builds the message from the event's module, description and code number.
            string errorMessage = String.Format(Strings.TestAbortAfterDeviceError, errorEventData.ModuleUniqueIdentifier, " ", errorEventData.CodeDescriptionLocalized, errorEventData.CodeNumber);
            // Closing is always allowed after a device error event, and the test is marked Failed.
            HandleError(true, procedureStepData, errorMessage);
            Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
        }

        private bool IsAbortedBySystem()
        {
            // Returns true only when a test result exists and its status is Failed.
            return Test.TestResult != null && (Test.TestResult.TESTSTATUS == TESTSTATUS.Failed || Test.TestResult.TESTSTATUS == TESTSTATUS.Failed);
        }

        //---------------------------------------------------------------------

        protected override void CreateTestResultValues(bool createTable)
        {
            // Rebuilds the result values; called after preparation, after re-equilibration and on
            // every user abort.
            base.CreateTestResultValues(createTable, true);

            if (Test.TestResult.TESTSTATUS == TESTSTATUS.Failed)
            {
                Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
            }

            if (Test.TestResult.TESTSTATUS == TESTSTATUS.Failed)
            {
                string message = String.Empty;
                // For a failed test, each step in Error with a message adds one line; for steps
                // failing with A and B the comment is A and B on two lines.
                for (int i = 0; i < procedureSteps.Count; i++)
                {
                    TaskListProcedureStepData step = procedureSteps[i];
                    if (step.State == ViewState.Error && !String.IsNullOrEmpty(step.ErrorMessage))
                    {
                        message += step.ErrorMessage + Environment.NewLine;
                    }
                }

                // TrimEnd drops the trailing newline characters left by the last appended line.
                message = message.TrimEnd(Environment.NewLine.ToCharArray());

                Test.TestResult.SET_COMMENT = message;
                SetHintBoxProperties(message, MessageBoxIcon.Error);
            }

            TABLE table;

            // The settings table is placed at position 0 and its rows are emptied, so repeated
            // calls rebuild the table instead of appending to it.
            table = AddOrGetResultTable(Strings.SettingsTableName, new List<String> { Strings.SettingsTableColumnName, Strings.SettingsTableColumnValue }, 0);
            table.ROWS = new ROW[0];

            AddResultTableRow(table, new String[] { Strings.SettingsTitlePump, settings.PumpUserString });
            AddResultTableRow(table, new String[] { Strings.SettingsTitleIncludePurgeStep, settings.IsPurgeIncluded ? Strings.Yes : Strings.No });

            String purgeConfigStr = settings.PurgeSettingsUserString;
            // Optional rows are added only when their text is non-empty.
            if (!string.IsNullOrEmpty(purgeConfigStr))
            {
                AddResultTableRow(table, new String[] { Strings.SettingsTitlePurgeConfig, purgeConfigStr });
            }

            String compressibility = settings.SolventCompressibilityUserString;
            if (!string.IsNullOrEmpty(compressibility))
            {
                AddResultTableRow(table, new String[] { Strings.SettingsTitleCompressibility, compressibility });
            }

            if (!String.IsNullOrEmpty(settings.BackflushCompositionUserString))
            {
                AddResultTableRow(table, new String[] { Strings.SettingsTitleComposition, settings.BackflushCompositionUserString });
            }

            AddResultTableRow(table, new String[] { Strings.SettingsTitleBackflushFlow, String.Format(Strings.SettingsBackflushFlow, settings.BackflushFlowMLperMin) });
            AddResultTableRow(table, new String[] { Strings.SettingsTitleBackflushDuration, String.Format(Strings.SettingsBackflushDuration, settings.BackflushDurationMin) });

            AddResultTableRow(table, new String[] { Strings.SettingsTitleIncludeReequilibrationStep, settings.IsReequilibrationIncluded ? Strings.Yes : Strings.No });
            AddResultTableRow(table, new String[] { Strings.SettingsTitleReequilibrationPump, settings.ReequilibrationPumpUserString });
            // Shows Yes when the re-equilibration purge list has any channel, selected or not.
            AddResultTableRow(table, new String[] { Strings.SettingsTitleReeequilibrationIncludePurgeStep, settings.ReequilibrationPurgeChannels.Count > 0 ? Strings.Yes : Strings.No});

            String purgeReequilibrationConfigStr = settings.ReequilibrationPurgeSettingsUserString;
            if (!string.IsNullOrEmpty(purgeReequilibrationConfigStr))
            {
                AddResultTableRow(table, new String[] { Strings.SettingsTitleReeequilibrationPurgeConfig, purgeReequilibrationConfigStr });
            }

            AddResultTableRow(table, new String[] { Strings.SettingsTitleReeequilibrationFlow, String.Format(Strings.SettingsBackflushFlow, settings.ReequilibrationFlowMLperMin) });
            AddResultTableRow(table, new String[] { Strings.SettingsTitleReeequilibrationDuration, String.Format(Strings.SettingsBackflushDuration, settings.ReequilibrationDurationMin) });
            if (!String.IsNullOrEmpty(settings.ReequilibrationCompositionUserString))
            {
                AddResultTableRow(table, new String[] { Strings.SettingsTitleReequilibrationComposition, settings.ReequilibrationCompositionUserString });
            }

            if (reequilibrationNotes.Count > 0)
            {
                // All collected notes go into one cell, one note per line.
                AddResultTableRow(table, new String[] { Strings.SettingsTitleReeequilibrationNotes, String.Join(Environment.NewLine, reequilibrationNotes.ToArray()) });
            }
        }

        protected void HandleAbortedByUser(bool canClose, TaskListProcedureStepData procedureStepData, ViewState viewState, string message)
        {
            // All updates run on the UI thread: message, warning hint, step state, results, then
            // the test status and its file.
            DoInvokeMethod(() =>
            {
                errorMessage = message;
                if (string.IsNullOrEmpty(message))
                {
                    SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                }
                else
                {
                    SetHintBoxProperties(message, MessageBoxIcon.Warning);
                }

                procedureStepData.State = viewState;

                // The results are rebuilt before the status is set to AbortedbyUser.
                CreateTestResultValues(true);

                Test.TestResult.SET_TESTSTATUS = TESTSTATUS.AbortedbyUser;
                this.UpdateLRSFile();
            });
        }

        //---------------------------------------------------------------------

        #endregion

        //---------------------------------------------------------------------

        #region Event handling

        void MultiSamplerSeatBackflushUI_VisibleChanged(object sender, EventArgs e)
        {
            // Reacts only when the view is shown while the start button is enabled.
            if (this.Visible && startButton.Enabled)
            {
                // Unsubscribing makes the automatic start happen at most once.
                this.VisibleChanged -= MultiSamplerSeatBackflushUI_VisibleChanged;
                // Posted so the click runs after the visibility change has been handled.
                DoBeginInvokeMethod(() =>
                    {
                        hintBox.Text = string.Empty;
                        hintBox.Refresh();
                        startButton.PerformClick();
                    });
            }
        }

        #endregion

        //---------------------------------------------------------------------

        #region LdtUIObjectWithStatus

        public override bool CanClose()
        {
            // While a step is busy, the abort prompt is offered only during purge, backflush or
            // equilibration and only while the current token is not cancelled.
            if (!canClose)
            {
                // During purge or backflush, confirming cancels the token and switches off the
                // main pump; the worker then notices the cancel and ends the step.
                if ((procedureSteps.CurrentStep == purgeStep || procedureSteps.CurrentStep == backflushStep) && !tokenSource.Token.IsCancellationRequested)
                {
                    try
                    {
                        if (MessageBox.Show(this, Strings.SeatFlushbackDoAbortQuestion, Application.ProductName,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // Cancelling wakes the waiting worker within about a second, through
                            // WaitSomeTime or the purge loop.
                            tokenSource.Cancel();
                            DoSwitchOffPump(settings == null ? null : settings.Pump);
                        }
                        else
                        {
                            // Declining keeps the view open and the step running.
                            return canClose;
                        }
                    }
                    catch { }
                    // Close is still refused after a confirmed abort, and also when the prompt
                    // throws; the user can close again once the worker sets canClose.
                    return false;
                }
                else if (procedureSteps.CurrentStep == equilibrationStep && !tokenSource.Token.IsCancellationRequested)
                {
                    try
                    {
                        if (MessageBox.Show(this, Strings.SeatFlushbackDoAbortQuestion, Application.ProductName,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            tokenSource.Cancel();
                            // During equilibration the re-equilibration pump is the one switched
                            // off.
                            DoSwitchOffPump(settings == null ? null : settings.ReequilibrationPump);
                        }
                        else
                        {
                            return canClose;
                        }
                    }
                    catch { }
                    return false;
                }
            }

            // Once the base allows closing, all pumps are switched off and service mode is left,
            // so closing never leaves them running.
            if (base.CanClose())
            {
                DoSwitchOffAllPumps();

                if (houdiniDevice != null && houdiniDevice.IsInServiceMode)
                {
                    SetHintBoxProperties(Strings.HoudiniMaintenancePleaseWaitServiceModeOff, MessageBoxIcon.Asterisk);
                    houdiniDevice.DoServiceModeOff(false);
                    SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                }
                return true;
            }
            return false;
        }

        #endregion

        #region IDisposable implementation

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then lets the base
            // release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: adds the hidden pump status label and box to the start button group and
        /// resizes the base panels for this view.
        /// </summary>
        private void InitializeComponent()
        {
            pumpStatusLabel = new Label();
            pumpStatusBox = new LCStatusBox();
            ((ISupportInitialize)errorProvider).BeginInit();
            rightSidePanel.SuspendLayout();
            hintBox.SuspendLayout();
            hintBackgroundPanel.SuspendLayout();
            ((ISupportInitialize)hintPictureBox).BeginInit();
            groupBox3.SuspendLayout();
            procedureGroupBox.SuspendLayout();
            confirmationBox.SuspendLayout();
            confirmationPanel.SuspendLayout();
            ((ISupportInitialize)confirmationPictureBox).BeginInit();
            leftPanel.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Location = new System.Drawing.Point(4, 3);
            // 
            // rightSidePanel
            // 
            rightSidePanel.Location = new System.Drawing.Point(7, 3);
            rightSidePanel.Size = new System.Drawing.Size(771, 547);
            // 
            // hintBox
            // 
            hintBox.Size = new System.Drawing.Size(771, 66);
            // 
            // hintBackgroundPanel
            // 
            hintBackgroundPanel.Size = new System.Drawing.Size(753, 40);
            // 
            // hintLabel
            // 
            hintLabel.Size = new System.Drawing.Size(666, 38);
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(pumpStatusBox);
            groupBox3.Controls.Add(pumpStatusLabel);
            groupBox3.Size = new System.Drawing.Size(771, 83);
            groupBox3.Controls.SetChildIndex(startButton, 0);
            groupBox3.Controls.SetChildIndex(statusBox, 0);
            groupBox3.Controls.SetChildIndex(StatusLabel, 0);
            groupBox3.Controls.SetChildIndex(pumpStatusLabel, 0);
            groupBox3.Controls.SetChildIndex(pumpStatusBox, 0);
            // 
            // statusBox
            // 
            statusBox.Location = new System.Drawing.Point(662, 37);
            // 
            // StatusLabel
            // 
            StatusLabel.Location = new System.Drawing.Point(487, 38);
            StatusLabel.Text = "Sampler Status:";
            // 
            // panel2
            // 
            panel2.Location = new System.Drawing.Point(0, 215);
            panel2.Size = new System.Drawing.Size(771, 11);
            // 
            // procedureGroupBox
            // 
            procedureGroupBox.Location = new System.Drawing.Point(0, 354);
            procedureGroupBox.Size = new System.Drawing.Size(771, 193);
            // 
            // procedureView
            // 
            procedureView.Size = new System.Drawing.Size(753, 162);
            // 
            // confirmationBox
            // 
            confirmationBox.Size = new System.Drawing.Size(771, 66);
            // 
            // confirmationPanel
            // 
            confirmationPanel.Size = new System.Drawing.Size(753, 40);
            // 
            // taskSelectionGroupBox
            // 
            taskSelectionGroupBox.Size = new System.Drawing.Size(1, 547);
            // 
            // instrumentControlGroupBox
            // 
            instrumentControlGroupBox.Size = new System.Drawing.Size(771, 128);
            // 
            // leftPanel
            // 
            leftPanel.Size = new System.Drawing.Size(1, 547);
            leftPanel.Visible = false;
            // 
            // pumpStatusLabel
            // 
            pumpStatusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pumpStatusLabel.Location = new System.Drawing.Point(397, 51);
            pumpStatusLabel.Name = "pumpStatusLabel";
            pumpStatusLabel.Size = new System.Drawing.Size(259, 22);
            pumpStatusLabel.TabIndex = 4;
            pumpStatusLabel.Text = "Pump Status:";
            pumpStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            pumpStatusLabel.Visible = false;
            // 
            // pumpStatusBox
            // 
            pumpStatusBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pumpStatusBox.BackColor = System.Drawing.SystemColors.Control;
            pumpStatusBox.Black = System.Drawing.Color.Black;
            pumpStatusBox.Blue = System.Drawing.Color.Blue;
            pumpStatusBox.BorderStyle = BorderStyle.FixedSingle;
            pumpStatusBox.DeviceDriver = null;
            pumpStatusBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            pumpStatusBox.ForeColor = System.Drawing.Color.Black;
            pumpStatusBox.Green = System.Drawing.Color.Lime;
            pumpStatusBox.Grey = System.Drawing.Color.Gray;
            pumpStatusBox.ImeMode = ImeMode.NoControl;
            pumpStatusBox.Location = new System.Drawing.Point(662, 51);
            pumpStatusBox.Magenta = System.Drawing.Color.Magenta;
            pumpStatusBox.Module = null;
            pumpStatusBox.Name = "pumpStatusBox";
            pumpStatusBox.Red = System.Drawing.Color.Red;
            pumpStatusBox.ShowCombinedModules = false;
            pumpStatusBox.Size = new System.Drawing.Size(100, 23);
            pumpStatusBox.TabIndex = 5;
            pumpStatusBox.Text = "Not connected";
            pumpStatusBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            pumpStatusBox.TextOverload = "";
            pumpStatusBox.Visible = false;
            pumpStatusBox.White = System.Drawing.Color.White;
            pumpStatusBox.Yellow = System.Drawing.Color.Yellow;
            // 
            // MultiSamplerSeatBackflushUI
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "MultiSamplerSeatBackflushUI";
            ((ISupportInitialize)errorProvider).EndInit();
            rightSidePanel.ResumeLayout(false);
            hintBox.ResumeLayout(false);
            hintBackgroundPanel.ResumeLayout(false);
            ((ISupportInitialize)hintPictureBox).EndInit();
            groupBox3.ResumeLayout(false);
            procedureGroupBox.ResumeLayout(false);
            confirmationBox.ResumeLayout(false);
            confirmationPanel.ResumeLayout(false);
            confirmationPanel.PerformLayout();
            ((ISupportInitialize)confirmationPictureBox).EndInit();
            leftPanel.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Outcome of DoPurgePump: a state for the caller's switch and an optional message used in
        /// notes and prompts.
        /// </summary>
        class MethodResult
        {
            public ViewState State;
            public String Message;

            public MethodResult()
            {
                // Starts as None with an empty message; DoPurgePump sets the state on every return
                // path.
                State = ViewState.None;
                Message = String.Empty;
            }
        }
    }
}
