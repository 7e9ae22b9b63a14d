/*
 * Runs a firmware update for one instrument module on a background worker thread. The update can
 * write the main firmware, the resident firmware, both in either order, or a CAN slave through the
 * cluster access point module. Callers set the work with AddAction or RemoveAction, may set
 * WaitForSynchronization, and then call Start. DoWork picks the sequence from mAction: each step
 * boots the module into the right system, starts a download and polls until download events report
 * the end. Instrument_DataReceived is called through the driver's DataReceived event and writes
 * mDownloadState, mDataReceived and the progress fields that the polling loop reads. Failures pass
 * through Succeeded into mState and the LastError fields, and the outcome goes out through
 * ModuleErrorDuringUpdate and TaskFinished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Firmware-Update task class
    /// </summary>
    internal class LCFWUpdateTask : global::LabDeviceToolkit.LC.WorkerThreadBase
    {
        #region Member Variables

        /// <summary>
        /// Current state of the firmware-update task.
        /// </summary>
        private LCFWUpdateTaskState mState;
        /// <summary>
        /// Module unique identifier  of the module to be excuted the firmware-update
        /// </summary>
        private string mSubject;
        /// <summary>
        /// Identifier of the module as given to the constructor, with "-R:" turned into ":". Unlike
        /// mSubject it is never replaced by an I-type identifier. The repair action overwrites it
        /// with the identifier of the CAN slave that appears after the download, and ReadFWVersions
        /// looks it up before falling back to mSubject.
        /// </summary>
        private string mOriginalModuleIdentifier = "";
        /// <summary>
        /// Normalized identifier of the module a download was last started on;
        /// Instrument_DataReceived ignores download events from every other module. It stays empty
        /// until a FirmwareFileDownload method sets it, which happens just before the download
        /// starts, so events of the new download match from the first one on.
        /// </summary>
        private string mModuleUsedForFWUpdateCall = "";
        /// <summary>
        /// Action to be performed at firmware-update.
        /// </summary>
        private LCFWUpdateTaskAction mAction;
        /// <summary>
        /// Object containing the instrument to be updated.
        /// </summary>
        private LCFWUpdateInstrument mInstrument;
        /// <summary>
        /// Firmware file for main system.
        /// </summary>
        private string mFirmwareFileMain;
        /// <summary>
        /// Firmware file for resident system.
        /// </summary>
        private string mFirmwareFileResident;
        /// <summary>
        /// Overall percent value of the progress of all actions that are performed by this firmware-update task.
        /// </summary>
        private int mProgressPercentValue;
        /// <summary>
        /// Initial progress value used for calculating the overall progress.
        /// </summary>
        private int mInitialProgressPercentValue;
        /// <summary>
        /// Display name of mCurrentStep, kept in step by SetCurrentStep; Instrument_DataReceived
        /// puts it in front of the module's error text when it builds mDownloadErrorMessage.
        /// </summary>
        private string mCurrentStepUserName = String.Empty;
        /// <summary>
        /// Highest non-zero progress the tracked module reported for the running download; the
        /// resident and main download methods reset it to 0 before starting. The wait loop keeps
        /// polling while the state is Done and this value is still below 100.
        /// </summary>
        private int mLastDataReceivedProgressPercentValue = 0;
        /// <summary>
        /// Number of actions that are performed by this firmware-update task.
        /// </summary>
        private int mActionCount = 0;
        /// <summary>
        /// Phase being run: 0 for the first download and 1 for the second of a two-step update.
        /// SetProgressPercentValue adds 100 per index, so the second phase fills the upper half of
        /// the overall value.
        /// </summary>
        private int mActionIndex = 0;
        /// <summary>
        /// Download state of the firmware that is supplied from the last LCDownloadEventData object.
        /// </summary>
        private LCDownloadEventData.LCDownloadState mDownloadState = LCDownloadEventData.LCDownloadState.Unknown;
        /// <summary>
        /// Current step of the firmware-update task.
        /// </summary>
        private LCFWUpdateStep mCurrentStep = LCFWUpdateStep.Idle;
        /// <summary>
        /// Step, result and message of the most recent failure recorded by Succeeded; DoWork reads
        /// them at the end to raise ModuleErrorDuringUpdate.
        /// </summary>
        private LCFWUpdateStep mLastErrorStep = LCFWUpdateStep.Idle;
        private LCFWUpdateStepResult mLastErrorResult = LCFWUpdateStepResult.Succeeded;
        private string mLastErrorMessage = String.Empty;
        /// <summary>
        /// The error message sent by the module in an LCDownloadEventData EventData object in case of an error.
        /// </summary>
        private string mDownloadErrorMessage = String.Empty;
        /// <summary>
        /// The firmware-update task tries to update the main firmware
        /// first and the resident firmware afterwards. In case the main system is not
        /// anymore availabel properly it retries the update in swapped order. The variable
        /// mSwappedMainResidentUpdateOrder holds the information if the update
        /// sequence is normal or was already swapped.
        /// </summary>
        private bool mSwappedMainResidentUpdateOrder = false;
        /// <summary>
        /// Flag to switch on/off waiting for synchronization.
        /// </summary>
        private bool mWaitForSynchronization = false;
        /// <summary>
        /// Flag indicating that the firmware-update task is hold back after the updating step is finished.
        /// This will be switched on, if mWaitForSynchronization is also switched on.
        /// </summary>
        private bool mWaitingForSynchronization = false;
        /// <summary>
        /// Set by Instrument_DataReceived for any download event, before the module identifier is
        /// compared. The wait loop clears it and moves its deadline forward, so a download times
        /// out only after a full timeout span with no event at all.
        /// </summary>
        private bool mDataReceived = false;
        /// <summary>
        /// Firmware versions read back by ReadFWVersions after the update and passed to
        /// TaskFinished; empty until the first read.
        /// </summary>
        private string mNewFWVersionMain = String.Empty;
        private string mNewFWVersionResident = String.Empty;
        /// <summary>
        /// Event-handler delegate for modules progressed event.
        /// </summary>
        /// <param name="moduleUniqueIdentifier"></param>
        /// <param name="progress"></param>
        /// <param name="message"></param>
        public delegate void ModuleProgressEventDelegate(string moduleUniqueIdentifier,
            int progress, string message);
        /// <summary>
        /// Event-handler delegate for modules current step changed event.
        /// </summary>
        /// <param name="moduleUniqueIdentifier"></param>
        /// <param name="currentStep"></param>
        /// <param name="message"></param>
        public delegate void ModuleCurrentStepEventDelegate(string moduleUniqueIdentifier,
            LCFWUpdateStep currentStep, string message);
        /// <summary>
        /// Event-handler delegate for error events during update.
        /// </summary>
        /// <param name="moduleUniqueIdentifier"></param>
        /// <param name="step"></param>
        /// <param name="result"></param>
        /// <param name="message"></param>
        public delegate void ModuleErrorDuringUpdateDelegate(string moduleUniqueIdentifier,
            LCFWUpdateStep step, LCFWUpdateStepResult result, string message);
        /// <summary>
        /// Event-handler delegate for task finished event.
        /// </summary>
        /// <param name="moduleUniqueIdentifier"></param>
        /// <param name="succeeded"></param>
        public delegate void TaskFinishedDelegate(string moduleUniqueIdentifier,
            bool succeeded, string newFWVersionMain, string newFWVersionResident, string newModuleUniqueIdentifier);
        #endregion

        #region Events
        /// <summary>
        /// Event for receiving data.
        /// </summary>
        public event EventHandler<ComponentDataEventArgs> DataReceived;
        /// <summary>
        /// Raised through RaiseModuleProgressed only while one of the two updating steps runs, plus
        /// once directly at the start of DoWork with 0 and an empty message.
        /// </summary>
        public event ModuleProgressEventDelegate ModuleProgressed;
        /// <summary>
        /// Raised by SetCurrentStep on every step change, with the display name of the new step.
        /// </summary>
        public event ModuleCurrentStepEventDelegate ModuleCurrentStepChanged;
        /// <summary>
        /// Raised at most once per run, at the end of DoWork, when the task finished with an error.
        /// </summary>
        public event ModuleErrorDuringUpdateDelegate ModuleErrorDuringUpdate;
        /// <summary>
        /// Raised from the WorkDone and WorkAborted handlers; the last argument is non-null only
        /// for the RepairCorruptedCANSlave action.
        /// </summary>
        public event TaskFinishedDelegate TaskFinished;
        #endregion

        #region Properties
        /// <summary>
        /// Writable from outside, but Start and DoWork overwrite it while running, and the WorkDone
        /// handler derives the reported success from it.
        /// </summary>
        public LCFWUpdateTaskState State
        {
            get { return mState; }
            set { mState = value; }
        }
        /// <summary>
        /// Thread state of the underlying worker, taken from the base class's State.
        /// </summary>
        public System.Threading.ThreadState ThreadState
        {
            get { return base.State; }
        }
        /// <summary>
        /// 1 for single actions and 2 for either combined order, as set by
        /// CalculateActionCountAndOverallProgressValue.
        /// </summary>
        public int ActionCount
        {
            get { return mActionCount; }
        }
        /// <summary>
        /// Gets the update progress as a value from 0 to 100.
        /// </summary>
        public int ProgressPercentValue
        {
            get { return mProgressPercentValue; }
        }
        public LCFWUpdateStep CurrentStep
        {
            get { return mCurrentStep; }
        }
        /// <summary>
        /// Returns the module serial number string.
        /// </summary>
        public string Subject
        {
            get { return mSubject; }
        }
        /// <summary>
        /// Identifier passed to TaskFinished after a repair; see mOriginalModuleIdentifier for how
        /// it changes.
        /// </summary>
        public string OriginalModuleIdentifier
        {
            get { return mOriginalModuleIdentifier; }
        }
        /// <summary>
        /// Returns the action how this firmware-update task is executed.
        /// </summary>
        public LCFWUpdateTaskAction Action
        {
            get { return mAction; }
        }

        /// <summary>
        /// The Instrument object for using the LC1100Driver.
        /// </summary>
        public LCFWUpdateInstrument Instrument
        {
            get { return mInstrument; }
            set
            {
                // The handler must be detached from the old driver before the instrument is
                // replaced, and is then attached to the driver of the new instrument.
                if (mInstrument != null && mInstrument.DeviceDriver != null)
                {
                    mInstrument.DeviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(Instrument_DataReceived);
                }
                mInstrument = value;
                if (mInstrument != null && mInstrument.DeviceDriver != null)
                {
                    mInstrument.DeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(Instrument_DataReceived);
                }
            }
        }
        /// <summary>
        /// The last error occurred at firmware update.
        /// </summary>
        public LCFWUpdateStepResult LastErrorResult
        {
            get { return mLastErrorResult; }
        }
        /// <summary>
        /// Step during which the last recorded failure happened; it is only meaningful once State
        /// is FinishedWithError.
        /// </summary>
        public LCFWUpdateStep LastErrorStep
        {
            get { return mLastErrorStep; }
        }
        public string LastErrorMessage
        {
            get { return mLastErrorMessage; }
        }
        /// <summary>
        /// Filled by ReadFWVersions after an update, and also settable from outside.
        /// </summary>
        public string NewFWVersionMain
        {
            get { return mNewFWVersionMain; }
            set { mNewFWVersionMain = value; }
        }
        public string NewFWVersionResident
        {
            get { return mNewFWVersionResident; }
            set { mNewFWVersionResident = value; }
        }
        public bool WaitForSynchronization
        {
            get { return this.mWaitForSynchronization; }
            set
            {
                using (LCTrace trace = new LCTrace("LCFWUpdate"))
                {
                    mWaitForSynchronization = value;
                    // Clearing the flag also clears mWaitingForSynchronization, which releases a
                    // worker blocked in DoWaitForSynchronization. Setting it only takes effect at
                    // the end of the next download wait.
                    if (!mWaitForSynchronization)
                        this.mWaitingForSynchronization = false;
                    trace.WriteLn(String.Format("New value: {0}", value));
                }
            }
        }
        /// <summary>
        ///  Flag indicating that the firmware-update task is hold back after the updating step is finished,
        ///  or that it finished with an error.
        /// </summary>
        public bool WaitingForSynchronization
        {
            // A task that ended with an error counts as having reached the synchronization point,
            // as well as one that is parked after a download.
            get { return mWaitingForSynchronization || this.State == LCFWUpdateTaskState.FinishedWithError; }
        }
        #endregion

        #region Constructor / Destructor / Cleanup
        /// <summary>
        /// Constructor of the firmware-update task object.
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="subject"></param>
        /// <param name="currentUICulture"></param>
        public LCFWUpdateTask(LCFWUpdateInstrument instrument, string subject, CultureInfo currentUICulture)
            : base(null, currentUICulture)
        {
            this.IsBackground = true;

            // WorkDone and WorkAborted come from the base worker; the two handlers turn them into
            // TaskFinished.
            this.WorkDone += new ThreadEventHandler(LCFWUpdateTask_WorkDone);
            this.WorkAborted += new ThreadEventHandler(LCFWUpdateTask_WorkAborted);

            mState = LCFWUpdateTaskState.Initialized;
            // Replacing "-R:" with ":" is the same normalization applied to incoming event
            // identifiers, so both forms compare equal. subject must not be null here.
            mSubject = subject.Replace("-R:", ":");
            mOriginalModuleIdentifier = mSubject;
            mInstrument = instrument;
            if (mInstrument != null && mInstrument.DeviceDriver != null)
            {
                // The handler is attached directly rather than through the Instrument property, so
                // it has to be detached again by ReleaseEventHandlers or by the Instrument setter.
                mInstrument.DeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(Instrument_DataReceived);
                // The module is looked up with the raw subject. For an I-type module, mSubject
                // becomes the identifier built from the I-type serial and the module serial, so
                // later lookups and all events use that combined identifier, while
                // mOriginalModuleIdentifier keeps the given one.
                LC1100Module module = mInstrument.FindModule(subject);
                if (module != null)
                {
                    String iTypeModuleSerial;
                    if (mInstrument.IsITypeModule(module, out iTypeModuleSerial))
                        mSubject = LCFWUpdateInstrument.BuildModuleUniqueIdentifier(iTypeModuleSerial, module.ModuleSerial);
                }
            }
        }
        /// <summary>
        /// Removal works with new delegate instances because delegate equality compares target and
        /// method. Dispose calls this before disposing the base, so the driver no longer calls into
        /// this task.
        /// </summary>
        private void ReleaseEventHandlers()
        {
            if (mInstrument != null && mInstrument.DeviceDriver != null)
            {
                mInstrument.DeviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(Instrument_DataReceived);
            }
            this.WorkDone -= new ThreadEventHandler(LCFWUpdateTask_WorkDone);
            this.WorkAborted -= new ThreadEventHandler(LCFWUpdateTask_WorkAborted);
        }
        public void Dispose()
        {
            ReleaseEventHandlers();
            base.Dispose();
        }

        /// <summary>
        /// Reports a failed run to TaskFinished with whatever versions were read last. The repair
        /// action also passes mOriginalModuleIdentifier as the new identifier.
        /// </summary>
        private void LCFWUpdateTask_WorkAborted(object sender)
        {
            if (this.TaskFinished != null)
            {
                if (this.Action == LCFWUpdateTaskAction.RepairCorruptedCANSlave)
                    this.TaskFinished(mSubject, false, mNewFWVersionMain, mNewFWVersionResident, mOriginalModuleIdentifier);
                else
                    this.TaskFinished(mSubject, false, mNewFWVersionMain, mNewFWVersionResident, null);
            }
        }

        /// <summary>
        /// Reads the firmware versions again and reports success as "state is not
        /// FinishedWithError". The read is skipped when nothing subscribes to TaskFinished.
        /// </summary>
        private void LCFWUpdateTask_WorkDone(object sender)
        {
            if (this.TaskFinished != null)
            {
                ReadFWVersions(out mNewFWVersionMain, out mNewFWVersionResident);
                if (this.Action == LCFWUpdateTaskAction.RepairCorruptedCANSlave)
                    this.TaskFinished(mSubject, (mState != LCFWUpdateTaskState.FinishedWithError), mNewFWVersionMain,
                        mNewFWVersionResident, mOriginalModuleIdentifier);
                else
                    this.TaskFinished(mSubject, (mState != LCFWUpdateTaskState.FinishedWithError), mNewFWVersionMain, mNewFWVersionResident, null);
            }
        }
        #endregion

        #region Protected Properties / Functions / Event-handlers
        private class CachedDataReceivedEvent
        {
            private object _sender;
            private ComponentDataEventArgs _eventArgs;

            public CachedDataReceivedEvent(Object sender, ComponentDataEventArgs eventArgs)
            {
                _sender = sender;
                _eventArgs = eventArgs;
            }

            public object Sender
            {
                get { return _sender; }
            }

            public ComponentDataEventArgs EventArgs
            {
                get { return _eventArgs; }
            }
        }

        private List<CachedDataReceivedEvent> _cachedDataReceivedEvents = new List<CachedDataReceivedEvent>();
        private Object _cachedDataReceivedEventsLock = new Object();

        /// <summary>
        /// Handling EventData objects received by the LC1100 instrument driver.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instrument_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Deliveries are serialized on mSubject, so progress and state updates from
            // overlapping events do not interleave.
            lock (mSubject)
            {
                // Only download events are handled; every other kind of event data is ignored.
                if (e.Data is LCDownloadEventData)
                {
                    using (LCTrace trace = new LCTrace("LCFWUpdate"))
                    {
                        // Set before the identifier check, so an event from any module counts as
                        // activity for the timeout in DoWaitUntilDownloadFinishedOrTimeout.
                        this.mDataReceived = true;
                        LCDownloadEventData data = e.Data as LCDownloadEventData;
                        // Both sides are normalized: the event identifier here and
                        // mModuleUsedForFWUpdateCall when it was stored. Before any download has
                        // started the stored value is empty, so no event with a real identifier
                        // matches.
                        if (data.ModuleUniqueIdentifier.Replace("-R:", ":").Equals(mModuleUsedForFWUpdateCall))
                        {
                            trace.WriteLn("Received EventData object:");
                            trace.WriteLn("  Module identifier: " + mModuleUsedForFWUpdateCall);
                            trace.WriteLn("  Progress: " + data.ProgressPercentValue.ToString());
                            trace.WriteLn("  Download state: " + data.DownloadState.ToString());
                            trace.WriteLn("  Message: " + data.Message);

                            if (data.ProgressPercentValue != 0)
                            {
                                // the firmware update can take several seconds
                                // once done in this implementation it returns the EventData
                                // object with ProgressPercentValue=0
                                // Therefore only use the EventData objects with not zero
                                // ProgressPercentValue.
                                if (data.ProgressPercentValue > mLastDataReceivedProgressPercentValue)
                                {
                                    mLastDataReceivedProgressPercentValue = data.ProgressPercentValue;
                                }
                                // Overall progress is computed from the reported value, not from
                                // the maximum, so it follows the module even if the number drops.
                                // mLastDataReceivedProgressPercentValue keeps the maximum for the
                                // end-of-download check.
                                SetProgressPercentValue(data.ProgressPercentValue);

                                RaiseModuleProgressed(this.mSubject,
                                    mProgressPercentValue, data.Message);
                            }

                            // Subscribers of this task see only the tracked module's download
                            // events, with the original sender.
                            if (DataReceived != null)
                            {
                                DataReceived(sender, e);
                            }

                            // Handle the error.
                            if (IsError(data.DownloadState))
                            {
                                // The step's display name is put in front of the module's text.
                                // When the wait later fails, Succeeded prefers this message over
                                // the generic text for the result.
                                mDownloadErrorMessage = String.Format(CultureInfo.InvariantCulture, Strings.FWUpdateModuleMessageFormat, mCurrentStepUserName, data.Message);
                                RaiseModuleProgressed(this.mSubject,
                                    mProgressPercentValue, data.Message);
                            }

                            // Pumps pending Windows Forms messages on the thread that delivers the
                            // event.
                            System.Windows.Forms.Application.DoEvents();

                            // Stored last, after the error text is recorded, so the error text is
                            // already in place when the wait loop, which polls this field, sees
                            // the new error state.
                            mDownloadState = data.DownloadState;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Call the ModuleProgressed event delegate method.
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="progressPercentValue"></param>
        /// <param name="message"></param>
        protected void RaiseModuleProgressed(string subject,
            int progressPercentValue, string message)
        {
            // Only the two updating steps have a progress label, so in every other step nothing is
            // raised. A non-empty message is combined with the label through the format string; an
            // empty one is replaced by the label alone.
            string step = String.Empty;

            if (mCurrentStep == LCFWUpdateStep.UpdatingMainSystem)
                step = Strings.FWUpdateUpdatingMainSystem;
            else if (mCurrentStep == LCFWUpdateStep.UpdatingResidentSystem)
                step = Strings.FWUpdateUpdatingResidentSystem;

            if (ModuleProgressed != null && !String.IsNullOrEmpty(step))
            {
                if (String.IsNullOrEmpty(message))
                    this.ModuleProgressed(subject,
                        progressPercentValue, step);
                else
                    this.ModuleProgressed(subject,
                        progressPercentValue, String.Format(CultureInfo.InvariantCulture, Strings.FWUpdateModuleMessageFormat, step, message));
            }
        }
        /// <summary>
        /// Sets the download state of the firmware.
        /// </summary>
        /// <param name="downloadState"></param>
        protected void SetDownloadState(LCDownloadEventData.LCDownloadState downloadState)
        {
            // Only Done is accepted and any other state is ignored, so this can end a download but
            // never restart or fail one.
            if (LCDownloadEventData.LCDownloadState.Done == downloadState)
            {
                mDownloadState = downloadState;
            }
        }
        /// <summary>
        /// Sets the overall progress percent value from the progress of the currently performed step.
        /// </summary>
        /// <param name="progressPercentValue"></param>
        protected void SetProgressPercentValue(int progressPercentValue)
        {
            // The initial value cancels out, leaving (100 * mActionIndex + progressPercentValue) /
            // mActionCount in integer arithmetic. Example: the second phase of a two-step update
            // with index 1, count 2 and reported 50 gives (100 + 50) / 2 = 75; a single action
            // passes the reported value through. mActionCount must already be 1 or 2, as set by
            // CalculateActionCountAndOverallProgressValue.
            mProgressPercentValue = Math.Abs((mInitialProgressPercentValue - (mInitialProgressPercentValue - 100 * mActionIndex - progressPercentValue)) / mActionCount);
        }

        /// <summary>
        /// The step set last is what Succeeded records as mLastErrorStep and what IsError and
        /// RaiseModuleProgressed test. It therefore has to be set before the boot or download call
        /// whose result is checked.
        /// </summary>
        protected void SetCurrentStep(LCFWUpdateStep currentStep)
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate", "LCFWUpdateTask", "SetCurrentStep(" + currentStep.ToString() + ")"))
            {
                mCurrentStep = currentStep;
                mCurrentStepUserName = LookupStepUserName(currentStep);

                if (this.ModuleCurrentStepChanged != null)
                {
                    this.ModuleCurrentStepChanged(mSubject,
                        mCurrentStep, LookupStepUserName(mCurrentStep));
                }
            }
        }

        /// <summary>
        /// Checks if the given state argument is an error state.
        /// </summary>
        /// <param name="downloadState"></param>
        /// <returns></returns>
        protected bool IsError(LCDownloadEventData.LCDownloadState downloadState)
        {
            // Outside the two updating steps no state counts as an error. Inside them the five
            // listed states, Unknown included, are normal, and any other state value counts as an
            // error.
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                trace.WriteLn("Current step: " + mCurrentStep.ToString());
                if (mCurrentStep != LCFWUpdateStep.UpdatingMainSystem
                    && mCurrentStep != LCFWUpdateStep.UpdatingResidentSystem)
                    return false;
                trace.WriteLn("Download state: " + downloadState.ToString());
                switch (downloadState)
                {
                    case LCDownloadEventData.LCDownloadState.Verifying:
                        trace.WriteLn("Return value: false");
                        return false;
                    case LCDownloadEventData.LCDownloadState.Programming:
                        trace.WriteLn("Return value: false");
                        return false;
                    case LCDownloadEventData.LCDownloadState.Done:
                        trace.WriteLn("Return value: false");
                        return false;
                    case LCDownloadEventData.LCDownloadState.ErasingFlash:
                        trace.WriteLn("Return value: false");
                        return false;
                    case LCDownloadEventData.LCDownloadState.Unknown:
                        trace.WriteLn("Return value: false");
                        return false;
                }
                trace.WriteLn("Return value: true");
                return true;
            }
        }
        /// <summary>
        /// A non-success result marks the whole task FinishedWithError and records the step, the
        /// result and a message. A later success does not clear this, so one failure decides the
        /// final state of DoWork. The module's own error text, if one arrived, wins over the
        /// generic text for the result.
        /// </summary>
        protected bool Succeeded(LCFWUpdateStepResult result)
        {
            if (LCFWUpdateStepResult.Succeeded != result)
            {
                mState = LCFWUpdateTaskState.FinishedWithError;
                mLastErrorStep = mCurrentStep;
                mLastErrorResult = result;
                if (!String.IsNullOrEmpty(mDownloadErrorMessage))
                    mLastErrorMessage = mDownloadErrorMessage;
                else
                    mLastErrorMessage = LookupErrorString(result);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs both downloads in one of two orders. With true it boots the resident system,
        /// downloads main, then boots main and downloads resident; with false the order is
        /// reversed. If the first boot fails, the order is swapped once, with
        /// mSwappedMainResidentUpdateOrder preventing further recursion, and mAction is switched to
        /// match. The second half runs whatever the outcome of the first half.
        /// </summary>
        protected void UpdateResidentAndMain(bool mainBeforeResident)
        {
            if (!mainBeforeResident)
            {
                SetCurrentStep(LCFWUpdateStep.BootingMainSystem);
                LCFWUpdateStepResult result = mInstrument.BootMainSystem(mSubject);
                if (LCFWUpdateStepResult.Succeeded != result)
                {
                    // Example: UpdateMainAndResident whose resident system fails to boot becomes
                    // UpdateResidentAndMain and restarts through the other branch. A second boot
                    // failure, after the swap, is recorded through Succeeded.
                    if (!mSwappedMainResidentUpdateOrder)
                    {
                        mSwappedMainResidentUpdateOrder = true;
                        if (LCFWUpdateTaskAction.UpdateResidentAndMain == mAction)
                            mAction = LCFWUpdateTaskAction.UpdateMainAndResident;
                        UpdateResidentAndMain(true);
                        return;
                    }
                    Succeeded(result);
                }
                else
                {
                    // First phase: with two actions the reported 0–100 maps to 0–50 of the overall
                    // value.
                    mActionIndex = 0;
                    SetCurrentStep(LCFWUpdateStep.UpdatingResidentSystem);
                    if (Succeeded(FirmwareFileDownloadResident(mSubject, mFirmwareFileResident)))
                    {
                        if (Succeeded(DoWaitUntilDownloadFinishedOrTimeout(120 /*seconds*/)))
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedResident);
                        }
                        else
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedResidentWithError);
                        }
                    }
                    else
                    {
                        SetCurrentStep(LCFWUpdateStep.FinishedResidentWithError);
                    }
                }
                // Reset so that the next wait loop polls until new events arrive, instead of
                // ending on the state left over from the first download.
                mDownloadState = LCDownloadEventData.LCDownloadState.Programming;
                SetCurrentStep(LCFWUpdateStep.BootingResidentSystem);
                if (Succeeded(mInstrument.BootResidentSystem(mSubject)))
                {
                    // Second phase: the reported 0–100 maps to 50–100 of the overall value.
                    mActionIndex = 1;
                    SetCurrentStep(LCFWUpdateStep.UpdatingMainSystem);

                    if (Succeeded(FirmwareFileDownloadMain(mSubject, mFirmwareFileMain)))
                    {
                        if (Succeeded(DoWaitUntilDownloadFinishedOrTimeout(120 /*seconds*/)))
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedMain);

                            SetCurrentStep(LCFWUpdateStep.BootingMainSystem);
                            // A reboot of the whole module is done here, so that the module
                            // does not stay in boot mode after the download.
                            if (Succeeded(mInstrument.RebootModule(mSubject))) ;
                        }
                        else
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedMainWithError);
                        }
                    }
                    else
                    {
                        SetCurrentStep(LCFWUpdateStep.FinishedMainWithError);
                    }
                }
            }
            else
            {
                // Mirror of the branch above, with main downloaded first while the resident system
                // runs.
                SetCurrentStep(LCFWUpdateStep.BootingResidentSystem);
                LCFWUpdateStepResult result = mInstrument.BootResidentSystem(mSubject);
                if (LCFWUpdateStepResult.Succeeded != result)
                {
                    if (!mSwappedMainResidentUpdateOrder)
                    {
                        mSwappedMainResidentUpdateOrder = true;
                        if (LCFWUpdateTaskAction.UpdateMainAndResident == mAction)
                            mAction = LCFWUpdateTaskAction.UpdateResidentAndMain;
                        UpdateResidentAndMain(false);
                        return;
                    }
                    Succeeded(result);
                }
                else
                {
                    mActionIndex = 0;
                    SetCurrentStep(LCFWUpdateStep.UpdatingMainSystem);
                    if (Succeeded(FirmwareFileDownloadMain(mSubject, mFirmwareFileMain)))
                    {
                        if (Succeeded(DoWaitUntilDownloadFinishedOrTimeout(120 /*seconds*/)))
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedMain);
                        }
                        else
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedMainWithError);
                        }
                    }
                    else
                    {
                        SetCurrentStep(LCFWUpdateStep.FinishedMainWithError);
                    }
                }
                mDownloadState = LCDownloadEventData.LCDownloadState.Programming;
                SetCurrentStep(LCFWUpdateStep.BootingMainSystem);
                if (Succeeded(mInstrument.BootMainSystem(mSubject)))
                {
                    mActionIndex = 1;
                    SetCurrentStep(LCFWUpdateStep.UpdatingResidentSystem);
                    if (Succeeded(FirmwareFileDownloadResident(mSubject, mFirmwareFileResident)))
                    {
                        if (Succeeded(DoWaitUntilDownloadFinishedOrTimeout(120 /*seconds*/)))
                        {
                            SetCurrentStep(LCFWUpdateStep.BootingMainSystem);
                            // The reboot runs only after the resident download succeeded, and its
                            // result decides between FinishedResident and the error step.
                            if (Succeeded(mInstrument.RebootModule(mSubject)))
                            {
                                SetCurrentStep(LCFWUpdateStep.FinishedResident);
                            }
                            else
                            {
                                SetCurrentStep(LCFWUpdateStep.FinishedResidentWithError);
                            }
                        }
                        else
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedResidentWithError);
                        }
                    }
                    else
                    {
                        SetCurrentStep(LCFWUpdateStep.FinishedResidentWithError);
                    }
                }
            }
            // WorkDone reads the versions once more if TaskFinished has subscribers.
            ReadFWVersions(out mNewFWVersionMain, out mNewFWVersionResident);
        }
        /// <summary>
        /// Body of the worker thread. It computes the action count, does nothing without an
        /// instrument, then runs the sequence chosen by mAction. Actions not handled in the switch,
        /// such as DoNothing, run no steps and end as Finished. Afterwards mState is turned into
        /// either the Finished step or one ModuleErrorDuringUpdate event.
        /// </summary>
        protected override void DoWork()
        {
            mActionCount = CalculateActionCountAndOverallProgressValue();
            mActionIndex = 0;

            if (mInstrument == null)
                return;

            mState = LCFWUpdateTaskState.Running;

            if (ModuleProgressed != null)
                ModuleProgressed(mSubject, 0, "");

            // Starting from Programming keeps the first wait loop polling until the module's first
            // event. The error text of a previous run is cleared so that Succeeded does not reuse
            // it.
            mDownloadState = LCDownloadEventData.LCDownloadState.Programming;
            mDownloadErrorMessage = String.Empty;
            switch (mAction)
            {
                case LCFWUpdateTaskAction.RepairCorruptedCANSlave:
                    {
                        SetCurrentStep(LCFWUpdateStep.UpdatingMainSystem);

                        // The identifiers are recorded before the download so that the module
                        // appearing afterwards can be found as one missing from this list.
                        List<string> moduleIdentifiers = new List<string>();
                        foreach (LC1100Module module in mInstrument.DeviceDriver.Modules)
                            moduleIdentifiers.Add(module.ModuleUniqueIdentifier);

                        // An empty identifier makes FirmwareFileDownloadForCANSlave send the file
                        // straight through the cluster access point, without switching any module
                        // first.
                        if (Succeeded(FirmwareFileDownloadForCANSlave("", mFirmwareFileMain)))
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedMain);
                            // Each new CAN slave identifier is assigned in turn, so with several
                            // the last in the driver's list wins, and with none the old value
                            // stays.
                            foreach (LC1100Module module in mInstrument.DeviceDriver.Modules)
                                if (!moduleIdentifiers.Contains(module.ModuleUniqueIdentifier) && module.IsCANSlave)
                                    mOriginalModuleIdentifier = module.ModuleUniqueIdentifier;

                            // Versions are read with the new identifier first, because
                            // ReadFWVersions looks up mOriginalModuleIdentifier before mSubject.
                            ReadFWVersions(out mNewFWVersionMain, out mNewFWVersionResident);
                        }
                        else
                        {
                            SetCurrentStep(LCFWUpdateStep.FinishedMainWithError);
                        }
                    }
                    break;
                case LCFWUpdateTaskAction.UpdateMain:
                    {
                        // Falls back to the I-type master when mSubject names no module directly.
                        LC1100Module module = mInstrument.FindModule(mSubject);
                        if (module == null)
                            module = mInstrument.FindITypeMaster(mSubject);

                        if (module == null)
                        {
                            SetCurrentStep(LCFWUpdateStep.UpdatingMainSystem);
                            // Recorded under UpdatingMainSystem, so the error event carries a step
                            // name.
                            Succeeded(LCFWUpdateStepResult.InternalError);
                        }
                        else if (module.IsCANSlave)
                        {
                            // CAN slaves are updated through the cluster access point instead of
                            // the boot and download sequence below; that method changes
                            // mCurrentStep itself.
                            SetCurrentStep(LCFWUpdateStep.UpdatingMainSystem);
                            if (Succeeded(FirmwareFileDownloadForCANSlave(mSubject, mFirmwareFileMain)))
                            {
                                SetCurrentStep(LCFWUpdateStep.FinishedMain);
                            }
                            else
                            {
                                SetCurrentStep(LCFWUpdateStep.FinishedMainWithError);
                            }
                        }
                        else
                        {
                            // The main firmware is written while the resident system runs.
                            SetCurrentStep(LCFWUpdateStep.BootingResidentSystem);
                            if (Succeeded(mInstrument.BootResidentSystem(mSubject)))
                            {
                                SetCurrentStep(LCFWUpdateStep.UpdatingMainSystem);

                                if (Succeeded(FirmwareFileDownloadMain(mSubject, mFirmwareFileMain)))
                                {
                                    if (Succeeded(DoWaitUntilDownloadFinishedOrTimeout(120 /*seconds*/)))
                                    {
                                        SetCurrentStep(LCFWUpdateStep.FinishedMain);

                                        SetCurrentStep(LCFWUpdateStep.BootingMainSystem);
                                        // A reboot of the whole module is done here, so that the module
                                        // does not stay in boot mode after the download.
                                        if (Succeeded(mInstrument.RebootModule(mSubject)))
                                            ;
                                    }
                                    else
                                    {
                                        SetCurrentStep(LCFWUpdateStep.FinishedMainWithError);
                                    }
                                }
                                else
                                {
                                    SetCurrentStep(LCFWUpdateStep.FinishedMainWithError);
                                }
                            }
                        }
                        // Read for every branch, failed ones included.
                        ReadFWVersions(out mNewFWVersionMain, out mNewFWVersionResident);
                    }
                    break;
                case LCFWUpdateTaskAction.UpdateResident:
                    {
                        // The resident firmware is written while the main system runs; after a
                        // successful wait the module is rebooted.
                        SetCurrentStep(LCFWUpdateStep.BootingMainSystem);
                        if (Succeeded(mInstrument.BootMainSystem(mSubject)))
                        {
                            SetCurrentStep(LCFWUpdateStep.UpdatingResidentSystem);
                            if (Succeeded(FirmwareFileDownloadResident(mSubject, mFirmwareFileResident)))
                            {
                                if (Succeeded(DoWaitUntilDownloadFinishedOrTimeout(120 /*seconds*/)))
                                {
                                    SetCurrentStep(LCFWUpdateStep.BootingMainSystem);
                                    if (Succeeded(mInstrument.RebootModule(mSubject)))
                                    {
                                        SetCurrentStep(LCFWUpdateStep.FinishedResident);
                                    }
                                    else
                                    {
                                        SetCurrentStep(LCFWUpdateStep.FinishedResidentWithError);
                                    }
                                }
                                else
                                {
                                    SetCurrentStep(LCFWUpdateStep.FinishedResidentWithError);
                                }
                            }
                            else
                            {
                                SetCurrentStep(LCFWUpdateStep.FinishedResidentWithError);
                            }
                        }
                        ReadFWVersions(out mNewFWVersionMain, out mNewFWVersionResident);
                    }
                    break;
                case LCFWUpdateTaskAction.UpdateMainAndResident:
                    UpdateResidentAndMain(true);
                    break;
                case LCFWUpdateTaskAction.UpdateResidentAndMain:
                    UpdateResidentAndMain(false);
                    break;
            }

            // Success sets Finished, clears mLastErrorResult and moves to the Finished step, which
            // has a display name.
            if (LCFWUpdateTaskState.FinishedWithError != mState)
            {
                mState = LCFWUpdateTaskState.Finished;
                mLastErrorResult = LCFWUpdateStepResult.Succeeded;
                SetCurrentStep(LCFWUpdateStep.Finished);
            }
            else if (ModuleErrorDuringUpdate != null)
            {
                // When the stored message is the generic error text and the failing step has a
                // display name, the name is put in front of it through the format string. Module
                // messages and other texts pass through unchanged.
                string stepUserName = LookupStepUserName(mLastErrorStep);
                if (!String.IsNullOrEmpty(stepUserName) &&
                    mLastErrorMessage.Equals(Strings.FWUpdateError))
                    ModuleErrorDuringUpdate(mSubject, mLastErrorStep, mLastErrorResult,           
                        string.Format(CultureInfo.CurrentUICulture, Strings.FWUpdateModuleMessageFormat, stepUserName, mLastErrorMessage));
                else
                    ModuleErrorDuringUpdate(mSubject, mLastErrorStep, mLastErrorResult, mLastErrorMessage);
            }
            // Recomputed because the swap in UpdateResidentAndMain may have changed mAction.
            mActionCount = CalculateActionCountAndOverallProgressValue();
        }

        /// <summary>
        /// Blocks the worker while mWaitingForSynchronization is true, checking every 500 ms and
        /// pumping messages. Synchronize, or clearing WaitForSynchronization from another thread,
        /// ends the loop. Returns Succeeded in every case.
        /// </summary>
        protected LCFWUpdateStepResult DoWaitForSynchronization()
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                while (mWaitingForSynchronization)
                {
                    try
                    {
                        // Exceptions from Sleep, such as an interrupt of the thread, are swallowed
                        // and the loop goes on.
                        Thread.Sleep(500);
                    }
                    catch { }
                    Application.DoEvents();
                }
            }
            return LCFWUpdateStepResult.Succeeded;
        }
        /// <summary>
        /// Returns when the firmware-download is finished, or timed-out at the given
        /// time-out time in seconds.
        /// </summary>
        /// <param name="timeOutSeconds"></param>
        /// <returns></returns>
        protected LCFWUpdateStepResult DoWaitUntilDownloadFinishedOrTimeout(double timeOutSeconds)
        {
            // The timeout is an inactivity limit: it restarts whenever any download event arrives,
            // so only timeOutSeconds without events fail the wait. With 0 or less there is no
            // limit.
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                DateTime timeOut = DateTime.Now;
                // timeOutSeconds <= 0 means - wait endless!
                if (0 < timeOutSeconds)
                    timeOut = timeOut.AddSeconds(timeOutSeconds);

                int lastPercentValue = mProgressPercentValue;
                Application.DoEvents();

                // Polls while the module is verifying, programming or erasing, and also while it
                // reports Done but the highest progress seen is below 100. Example: Done at 98
                // keeps waiting, Done at 100 ends the loop.
                while (IsDownloadRunning(mDownloadState)
                    || (LCDownloadEventData.LCDownloadState.Done == mDownloadState
                        && mLastDataReceivedProgressPercentValue < 100))
                {
                    trace.WriteLn("Module identifier: " + mSubject);
                    trace.WriteLn("Download state: " + mDownloadState.ToString());
                    trace.WriteLn("Progress percent value: " + mLastDataReceivedProgressPercentValue.ToString());
                    lastPercentValue = mProgressPercentValue;
                    try
                    {
                        Thread.Sleep(500);
                    }
                    catch { }
                    Application.DoEvents();

                    if (mDataReceived)
                    {
                        // The deadline restarts from now, and the flag is cleared so that the next
                        // pass reacts only to newer events.
                        timeOut = DateTime.Now.AddSeconds(timeOutSeconds);
                        mDataReceived = false;
                    }
                    else if (0 < timeOutSeconds)
                    {
                        if (timeOut <= DateTime.Now)
                        {
                            // A timeout parks the task, so WaitingForSynchronization reports it,
                            // and returns Timeout, which the caller's Succeeded records as a
                            // failure.
                            mWaitingForSynchronization = true;
                            trace.WriteLn("Error detected: TIMEOUT", TraceEventType.Error);
                            return LCFWUpdateStepResult.Timeout;
                        }
                    }
                }
                trace.WriteLn(string.Format("Finished waiting for {0} (last state: {1}, {2}%)", this.mSubject,
                    mDownloadState.ToString(), this.mLastDataReceivedProgressPercentValue));
                // Fixed 7-second pause after the download ends, before the final state is checked.
                Thread.Sleep(7000);

                // An error state reported by the module is also returned as Timeout; Succeeded
                // then uses mDownloadErrorMessage if the handler recorded one.
                if (IsError(mDownloadState))
                {
                    mWaitingForSynchronization = true;
                    trace.WriteLn("Error detected: " + mDownloadState.ToString(), TraceEventType.Error);
                    return LCFWUpdateStepResult.Timeout;
                }

                // Parks the worker only when WaitForSynchronization was requested; the progress
                // event shows listeners that the task is waiting.
                this.mWaitingForSynchronization = mWaitForSynchronization;
                if (this.mWaitingForSynchronization)
                {
                    RaiseModuleProgressed(this.mSubject, mProgressPercentValue, Strings.FWUpdateWaiting);
                    DoWaitForSynchronization();
                }
                trace.WriteLn("Return value: Succeeded");
                return LCFWUpdateStepResult.Succeeded;
            }
        }
        /// <summary>
        /// Checks if the given state argument is a running download state.
        /// </summary>
        /// <param name="downloadState"></param>
        /// <returns></returns>
        protected static bool IsDownloadRunning(LCDownloadEventData.LCDownloadState downloadState)
        {
            // Only Verifying, Programming and ErasingFlash count as running; Done, Unknown and
            // error states end the first condition of the wait loop.
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                trace.WriteLn("Download state: " + downloadState.ToString());
                switch (downloadState)
                {
                    case LCDownloadEventData.LCDownloadState.Verifying:
                    case LCDownloadEventData.LCDownloadState.Programming:
                    case LCDownloadEventData.LCDownloadState.ErasingFlash:
                        trace.WriteLn("Return value: true");
                        return true;
                }
                trace.WriteLn("Return value: false");
                return false;
            }
        }
        /// <summary>
        /// Calculates the action count used for calculating the progress percent value.
        /// </summary>
        protected int CalculateActionCountAndOverallProgressValue()
        {
            // Both combined orders count as two actions with a base of 200, and everything else as
            // one action with a base of 100. The count is also returned so callers can assign it.
            if (LCFWUpdateTaskAction.UpdateMainAndResident == mAction ||
                LCFWUpdateTaskAction.UpdateResidentAndMain == mAction)
            {
                mInitialProgressPercentValue = 200;
                mActionCount = 2;
            }
            else
            {
                mInitialProgressPercentValue = 100;
                mActionCount = 1;
            }
            return mActionCount;
        }
        /// <summary>
        /// The two versions come from two sources: the revision stored on the module object and,
        /// for modules that are not CAN slaves, a version query sent to the device. With the
        /// resident system active, the queried version is reported as main and the stored one as
        /// resident; otherwise the other way round. Returns false with both values empty when no
        /// module is found.
        /// </summary>
        protected bool ReadFWVersions(out string fwVersionMain, out string fwVersionResident)
        {
            fwVersionMain = String.Empty;
            fwVersionResident = String.Empty;
            if (mInstrument != null && mInstrument.DeviceDriver != null)
            {
                LC1100Module module = mInstrument.FindModule(mOriginalModuleIdentifier);
                if (module == null)
                    module = mInstrument.FindModule(mSubject);
                if (module != null)
                {
                    string firmwareFileCheck = module.ModuleFWRevision + module.ModuleFWRevisionBuild;
                    string firmwareFileCheck1 = String.Empty;
                    if (!module.IsCANSlave)
                    {
                        try
                        {
                            LCReplyData dataReceived = mInstrument.DeviceDriver.Send(module, "AREV?");
                            if (dataReceived.IsAcceptedCommand)
                            {
                                // Takes the text after the first comma and trims double quotes at
                                // both ends, or takes the whole reply if there is no comma.
                                // Example: the reply abc,"1.2" yields 1.2.
                                if (0 <= dataReceived.Reply.IndexOf(",", StringComparison.OrdinalIgnoreCase))
                                {
                                    firmwareFileCheck1 = dataReceived.Reply.Substring(dataReceived.Reply.IndexOf(",", StringComparison.OrdinalIgnoreCase) + 1).Trim(new char[] { '\"' });
                                }
                                else
                                    firmwareFileCheck1 = dataReceived.Reply.Trim(new char[] { '\"' });
                            }
                        }
                        catch
                        {
                            // An exception gives a placeholder version; a rejected command leaves
                            // the value empty.
                            firmwareFileCheck1 = "?.??.??";
                        }
                    }
                    if (module.IsResidentSystemActive)
                    {
                        fwVersionMain = firmwareFileCheck1;
                        fwVersionResident = firmwareFileCheck;
                    }
                    else
                    {
                        fwVersionMain = firmwareFileCheck;
                        fwVersionResident = firmwareFileCheck1;
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets Running before the thread starts, so State reads Running at once; DoWork sets it
        /// again.
        /// </summary>
        public void Start()
        {
            mState = LCFWUpdateTaskState.Running;
            base.Start();
        }

        /// <summary>
        /// Without an instrument, DeviceReplyError maps to the generic error text.
        /// </summary>
        public static string LookupErrorString(LCFWUpdateStepResult stepResult)
        {
            return LookupErrorString(stepResult, null);
        }

        /// <summary>
        /// Maps step results to display text. DeviceReplyError uses the driver's last reply error
        /// when an instrument is given, Unknown gives an empty string, and values outside the
        /// switch fall back to the enum name.
        /// </summary>
        public static string LookupErrorString(LCFWUpdateStepResult stepResult, LCFWUpdateInstrument lcFWUpdateInstrument)
        {
            switch (stepResult)
            {
                case LCFWUpdateStepResult.Succeeded:
                    return Strings.FWUpdateSuccess; ;
                case LCFWUpdateStepResult.Failed:
                    return Strings.FWUpdateError;
                case LCFWUpdateStepResult.InternalError:
                    return Strings.FWUpdateError;
                case LCFWUpdateStepResult.Timeout:
                    return Strings.FWUpdateTimeOut;
                case LCFWUpdateStepResult.Unknown:
                    return String.Empty;
                case LCFWUpdateStepResult.DeviceReplyError:
                    if (lcFWUpdateInstrument != null)
                        return lcFWUpdateInstrument.DeviceDriverLastReplyError;
                    else
                        return Strings.FWUpdateError;
                case LCFWUpdateStepResult.NotConnected:
                    return Strings.FWUpdateErrorConnectionLost;
            }
            return stepResult.ToString();
        }

        /// <summary>
        /// Idle and the two successful Finished steps give an empty name, which suppresses the step
        /// prefix in DoWork's error message. Steps outside the switch give the enum name.
        /// </summary>
        public static string LookupStepUserName(LCFWUpdateStep step)
        {
            switch (step)
            {
                case LCFWUpdateStep.Idle:
                    return "";
                case LCFWUpdateStep.Finished:
                    return Strings.FWUpdateFinished;
                case LCFWUpdateStep.BootingMainSystem:
                    return Strings.FWUpdateRebootingMainSystem;
                case LCFWUpdateStep.BootingResidentSystem:
                    return Strings.FWUpdateRebootingResidentSystem;
                case LCFWUpdateStep.UpdatingMainSystem:
                    return Strings.FWUpdateUpdatingMainSystem;
                case LCFWUpdateStep.UpdatingResidentSystem:
                    return Strings.FWUpdateUpdatingResidentSystem;
                case LCFWUpdateStep.FinishedResident:
                    return "";
                case LCFWUpdateStep.FinishedMain:
                    return "";
                case LCFWUpdateStep.FinishedResidentWithError:
                    return Strings.FWUpdateError;
                case LCFWUpdateStep.FinishedMainWithError:
                    return Strings.FWUpdateError;
            }
            return step.ToString();
        }

        /// <summary>
        /// Clears progress, recomputes the action count and returns to Initialized; the error
        /// fields, the current step and the synchronization flags keep their values.
        /// </summary>
        public void Reset()
        {
            mProgressPercentValue = 0;
            CalculateActionCountAndOverallProgressValue();
            mState = LCFWUpdateTaskState.Initialized;
        }
        /// <summary>
        /// Merges a requested action into mAction and stores the file for it. Adding one single
        /// action while the other is already set yields UpdateResidentAndMain, whichever came
        /// first. Adding one already covered by a combined action only replaces its file. Example:
        /// UpdateResident with "r", then UpdateMain with "m", gives UpdateResidentAndMain with both
        /// files. Combined actions use the one parameter for both files. Other action values leave
        /// everything unchanged. Returns the resulting action.
        /// </summary>
        public LCFWUpdateTaskAction AddAction(LCFWUpdateTaskAction action,
            string parameter)
        {
            switch (action)
            {
                // Repair replaces any other action and takes the parameter as the main file.
                case LCFWUpdateTaskAction.RepairCorruptedCANSlave:
                    mAction = action;
                    mFirmwareFileMain = parameter;
                    break;
                case LCFWUpdateTaskAction.UpdateMain:
                    if (LCFWUpdateTaskAction.UpdateResident == mAction)
                        mAction = LCFWUpdateTaskAction.UpdateResidentAndMain;
                    else if (LCFWUpdateTaskAction.UpdateResidentAndMain == mAction
                        || LCFWUpdateTaskAction.UpdateMainAndResident == mAction)
                        ;
                    else
                        mAction = action;
                    mFirmwareFileMain = parameter;
                    break;
                case LCFWUpdateTaskAction.UpdateResident:
                    if (LCFWUpdateTaskAction.UpdateMain == mAction)
                        mAction = LCFWUpdateTaskAction.UpdateResidentAndMain;
                    else if (LCFWUpdateTaskAction.UpdateResidentAndMain == mAction
                        || LCFWUpdateTaskAction.UpdateMainAndResident == mAction)
                        ;
                    else
                        mAction = action;
                    mFirmwareFileResident = parameter;
                    break;
                case LCFWUpdateTaskAction.UpdateMainAndResident:
                    mAction = action;
                    mFirmwareFileMain = parameter;
                    mFirmwareFileResident = parameter;
                    break;
                case LCFWUpdateTaskAction.UpdateResidentAndMain:
                    mAction = action;
                    mFirmwareFileMain = parameter;
                    mFirmwareFileResident = parameter;
                    break;
            }
            CalculateActionCountAndOverallProgressValue();
            return mAction;
        }

        /// <summary>
        /// Removing one part of a combined action keeps the other part, and removing UpdateMain
        /// while UpdateResident is set keeps UpdateResident. In all other cases, such as removing
        /// UpdateMain from UpdateMain or from RepairCorruptedCANSlave, the result is DoNothing.
        /// Removing a combined action gives DoNothing, and actions outside the switch leave mAction
        /// unchanged.
        /// </summary>
        public LCFWUpdateTaskAction RemoveAction(LCFWUpdateTaskAction action)
        {
            switch (action)
            {
                case LCFWUpdateTaskAction.UpdateMain:
                    if (LCFWUpdateTaskAction.UpdateMainAndResident == mAction
                        || LCFWUpdateTaskAction.UpdateResidentAndMain == mAction
                        || LCFWUpdateTaskAction.UpdateResident == mAction)
                        mAction = LCFWUpdateTaskAction.UpdateResident;
                    else
                        mAction = LCFWUpdateTaskAction.DoNothing;
                    break;
                case LCFWUpdateTaskAction.UpdateResident:
                    if (LCFWUpdateTaskAction.UpdateMainAndResident == mAction
                        || LCFWUpdateTaskAction.UpdateResidentAndMain == mAction
                        || LCFWUpdateTaskAction.UpdateMain == mAction)
                        mAction = LCFWUpdateTaskAction.UpdateMain;
                    else
                        mAction = LCFWUpdateTaskAction.DoNothing;
                    break;
                case LCFWUpdateTaskAction.UpdateMainAndResident:
                    mAction = LCFWUpdateTaskAction.DoNothing;
                    break;
                case LCFWUpdateTaskAction.UpdateResidentAndMain:
                    mAction = LCFWUpdateTaskAction.DoNothing;
                    break;
            }
            // Not recounted while running, so progress of the current run keeps its divisor.
            if (mState != LCFWUpdateTaskState.Running)
                mActionCount = CalculateActionCountAndOverallProgressValue();
            return mAction;
        }

        /// <summary>
        /// Clears both flags: a worker parked in DoWaitForSynchronization is released, and later
        /// download waits do not park it.
        /// </summary>
        public void Synchronize()
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                this.mWaitForSynchronization = false;
                this.mWaitingForSynchronization = false;
            }
        }

        /// <summary>
        /// Initiates the download of the resident firmware of the given module.
        /// </summary>
        /// <param name="moduleUniqueIdentifier"></param>
        /// <param name="firmwareFileName"></param>
        /// <returns></returns>
        public LCFWUpdateStepResult FirmwareFileDownloadResident(string moduleUniqueIdentifier
            , string firmwareFileName)
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                trace.WriteLn("Filename: " + firmwareFileName);
                if (mInstrument == null)
                {
                    trace.WriteError("Instrument is null");
                    return LCFWUpdateStepResult.InternalError;
                }

                trace.WriteLn("Searching for module " + moduleUniqueIdentifier);
                LC1100Module module = mInstrument.FindModule(moduleUniqueIdentifier);
                if (module == null)
                    module = mInstrument.FindITypeMaster(moduleUniqueIdentifier);
                // Resident firmware is downloaded only while the resident system is not active,
                // only to a module that is not a CAN slave, and only with a file name; otherwise
                // the result is Failed.
                if (module != null
                    && !module.IsResidentSystemActive && !module.IsCANSlave
                    && !String.IsNullOrEmpty(firmwareFileName))
                {
                    // Set before the download so that events from this module are accepted from
                    // the start.
                    mModuleUsedForFWUpdateCall = module.ModuleUniqueIdentifier.Replace("-R:", ":");
                    try
                    {
                        // Reset so that the wait loop needs a fresh report of 100 from this
                        // download before it accepts Done.
                        this.mLastDataReceivedProgressPercentValue = 0;
                        LCFWUpdateStepResult result = mInstrument.FirmwareFileDownload(module, firmwareFileName);
                        trace.WriteLn("Result: " + result.ToString());
                        return result;
                    }
                    catch
                    {
                        // Any exception from the driver becomes InternalError.
                        trace.WriteLn("Caught exception!");
                        return LCFWUpdateStepResult.InternalError;
                    }
                }
                else
                {
                    if (module == null)
                        trace.WriteLn("Could not find module!");
                    trace.WriteError("Failed to download main file.");
                    return LCFWUpdateStepResult.Failed;
                }
            }
        }
        /// <summary>
        /// Initiates the download of the main firmware of the given module.
        /// </summary>
        /// <param name="moduleUniqueIdentifier"></param>
        /// <param name="firmwareFileName"></param>
        /// <returns></returns>
        public LCFWUpdateStepResult FirmwareFileDownloadMain(string moduleUniqueIdentifier
            , string firmwareFileName)
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                trace.WriteLn("Filename: " + firmwareFileName);
                if (mInstrument == null)
                {
                    trace.WriteError("Instrument is null");
                    return LCFWUpdateStepResult.InternalError;
                }

                trace.WriteLn("Searching for module " + moduleUniqueIdentifier);
                LC1100Module module = mInstrument.FindModule(moduleUniqueIdentifier);
                if (module == null)
                    module = mInstrument.FindITypeMaster(moduleUniqueIdentifier);
                // Main firmware is downloaded when the main system is not active, or for a CAN
                // slave whose resident system is not active either.
                if (module != null
                    && !String.IsNullOrEmpty(firmwareFileName)
                    && (!module.IsMainSystemActive
                    || (module.IsCANSlave && !module.IsResidentSystemActive)))
                {
                    // Set before the download so that the handler accepts this module's events
                    // from the first one.
                    mModuleUsedForFWUpdateCall = module.ModuleUniqueIdentifier.Replace("-R:", ":");
                    try
                    {
                        this.mLastDataReceivedProgressPercentValue = 0;
                        LCFWUpdateStepResult result = mInstrument.FirmwareFileDownload(module, firmwareFileName);
                        trace.WriteLn("Result: " + result.ToString());
                        return result;
                    }
                    catch
                    {
                        trace.WriteLn("Caught exception!");
                        return LCFWUpdateStepResult.InternalError;
                    }
                }
                else
                {
                    if (module == null)
                        trace.WriteLn("Could not find module!");
                    trace.WriteError("Failed to download main file.");
                    return LCFWUpdateStepResult.Failed;
                }
            }
        }
        /// <summary>
        /// Updates CAN slave firmware through the cluster access point module that
        /// FindClusterAccessPoint returns. Given an identifier whose module runs its main system,
        /// it first sends a command to that module and waits for the access point before fetching
        /// it again. The file is then sent to the access point, events are tracked under the access
        /// point's identifier, and after a successful wait another command is sent to it. The
        /// method changes mCurrentStep itself.
        /// </summary>
        public LCFWUpdateStepResult FirmwareFileDownloadForCANSlave(string moduleUniqueIdentifier
            , string firmwareFileName)
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                trace.WriteLn("Filename: " + firmwareFileName);
                if (mInstrument == null || mInstrument.DeviceDriver == null)
                {
                    trace.WriteError("Instrument is null");
                    return LCFWUpdateStepResult.InternalError;
                }

                LC1100Module capModule = mInstrument.FindClusterAccessPoint();
                if (capModule == null)
                {
                    trace.WriteError("Failed to find CAP module");
                    return LCFWUpdateStepResult.InternalError;
                }

                string moduleIdentifier = capModule.ModuleUniqueIdentifier;
                if (!String.IsNullOrEmpty(moduleUniqueIdentifier))
                {
                    trace.WriteLn("Searching for module " + moduleUniqueIdentifier);
                    LC1100Module canModule = mInstrument.FindModule(moduleUniqueIdentifier);
                    if (canModule == null)
                    {
                        trace.WriteError("Could not find module");
                        return LCFWUpdateStepResult.InternalError;
                    }

                    // The command is sent only while the module's main system is active; otherwise
                    // the download goes ahead directly.
                    if (canModule.IsMainSystemActive)
                    {
                        SetCurrentStep(LCFWUpdateStep.BootingResidentSystem);
                        moduleIdentifier = capModule.ModuleUniqueIdentifier;

                        LCReplyData replyData = mInstrument.DeviceDriver.Send(canModule, "XFER");
                        if (!replyData.IsAcceptedCommand)
                        {
                            trace.WriteError("Failed to reboot CAN slave module");
                            return LCFWUpdateStepResult.InternalError;
                        }
                        // Pauses through DoWait before polling for the access point module within
                        // DoWaitForModule's limit.
                        LCFWUpdateInstrument.DoWait(10);

                        if (!mInstrument.DoWaitForModule(60d, moduleIdentifier))
                        {
                            trace.WriteError("Could not find CAN slave module after reboot");
                            return LCFWUpdateStepResult.Failed;
                        }
                        // Fetched again so that the download uses the module object found after
                        // the wait.
                        capModule = mInstrument.FindClusterAccessPoint();
                    }
                }
                try
                {
                    if (capModule == null)
                    {
                        trace.WriteError("Could not find CAP module after reboot");
                        return LCFWUpdateStepResult.Failed;
                    }

                    SetCurrentStep(LCFWUpdateStep.UpdatingMainSystem);
                    // Programming keeps the wait loop polling until the first event arrives.
                    mDownloadState = LCDownloadEventData.LCDownloadState.Programming;
                    // Events are matched against the access point's identifier, since the download
                    // is sent to it.
                    mModuleUsedForFWUpdateCall = moduleIdentifier.Replace("-R:", ":");
                    bool result = mInstrument.DeviceDriver.FirmwareFileDownload(capModule, firmwareFileName);
                    if (result)
                    {
                        LCFWUpdateStepResult doWaitResult = DoWaitUntilDownloadFinishedOrTimeout(120 /*seconds*/);
                        if (LCFWUpdateStepResult.Succeeded == doWaitResult)
                        {
                            SetCurrentStep(LCFWUpdateStep.BootingMainSystem);
                            LCReplyData replyData = mInstrument.DeviceDriver.Send(capModule, "LOAD:BXFR");
                            if (!replyData.IsAcceptedCommand)
                            {
                                trace.WriteError("Failed to reboot CAN slave module after update");
                                return LCFWUpdateStepResult.Failed;
                            }
                            LCFWUpdateInstrument.DoWait(15);
                        }
                        // A failed wait result is returned as is, without the follow-up command.
                        return doWaitResult;
                    }
                    else
                    {
                        trace.WriteError("Device driver returned error");
                        return LCFWUpdateStepResult.Failed;
                    }
                }
                catch
                {
                    // Here exceptions become Failed, where the resident and main download methods
                    // return InternalError.
                    trace.WriteError("Caught exception during update");
                    return LCFWUpdateStepResult.Failed;
                }
            }
        }

        #endregion

    }
}
