/*
 * Runs one instrument action as a tracked job and reports its progress, state and dialogs to a
 * host application. A single m_ProgressingState value drives the flow: ReportStarting and
 * SetStateRunning move it into a processing state, and Abort, ReportError and ReportCompletion
 * move it out. IsProcessing reads that state to gate the instrument commands sent through this
 * class's overrides and to end the polling loops. The waiting helpers turn elapsed time into a
 * float progress ratio and push it through ReportProgress to SendProgress, whose handlers can set
 * Continue to false to abort. The dialog helpers save the state, switch to a waiting state, and
 * afterward restore it unless something else changed it in the meantime.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    /// <summary>
    /// Base for CE actions. Subclasses drive the instrument through the inherited command methods
    /// and report through the Report* methods. The host subscribes to ProgressEvent and the dialog
    /// events and can stop the action with Abort.
    /// </summary>
    public class ActionItem : InstrumentInfo
    {
        #region const
        #endregion

        #region public fields

        /// <summary>
        /// Sleep between polls in WaitForEvents, WaitUntilReady and WaitUntilNotReadyVanish, so an
        /// abort or state change is noticed within roughly 30 ms plus the time of one poll.
        /// </summary>
        const int PollForEventInterval = 30; //looping delay in ms
        
        /// <summary>
        /// Exposed through ShowRunCompletionDialog. This class only stores it and starts it at
        /// Error.
        /// </summary>
        protected ActionState m_ShowRunCompletionDialog = ActionState.Error;

        /// <summary>
        /// Holds the result of whichever dialog helper ran last. SendShowUserDialog returns the
        /// dialog's own result and does not update it after the dialog closes.
        /// </summary>
        protected DialogResult m_LastDialogResult = DialogResult.None;

        private bool m_ShowMessageBoxAsLDT = false;

        /// <summary>
        /// Name for the action
        /// </summary>
        protected string m_ActionName;
        public string ActionName
        {
            get { return m_ActionName; }
            set { m_ActionName = value; }
        }

        protected string m_ActionDescription;
        public string ActionDescription
        {
            get { return m_ActionDescription; }
            set { m_ActionDescription = value; }
        }

        /// <summary>
        /// Bit mask read by PreOccupy. It starts as CE only, so by default just the CE module is
        /// pre-occupied.
        /// </summary>
        protected InstrumentModule m_PreOccupyModules = InstrumentModule.CE;
        public InstrumentModule PreOccupyModules
        {
            get { return m_PreOccupyModules; }
        }

        /// <summary>
        /// Does not take the lock. Once the state is Aborted, IsProcessing is false, so the wait
        /// loops exit at their next check and the SendCommand overrides stop sending.
        /// </summary>
        public virtual void Abort()
        {
            m_ProgressingState = ActionState.Aborted;
        }

        //if DisplayProgress is true, always display what ever returned from SendProgress, no matter error, message, aborting and completed.
        protected bool m_DisplayProgress = true;
        public bool DisplayProgress
        {
            get { return m_DisplayProgress; }
        }

        protected string m_LastErrorMessage = string.Empty;

        /// <summary>
        /// Integer percentage last passed to ReportProgress. SendProgress copies it into every
        /// ProgressInfo.
        /// </summary>
        protected int m_CurrentProgress;
        public int CurrentProgress
        {
            get { return m_CurrentProgress; }
        }

        /// <summary>
        /// Fractional progress accumulator used by the wait helpers. Each helper adds a time-based
        /// share on top of it and truncates it to an int when reporting, so steps smaller than one
        /// percent are not lost between polls.
        /// </summary>
        protected float m_CurrentProgressRatio;

        protected bool m_ProcessingNeedsToAbort = false;

        protected ActionState m_ProgressingState;
        public ActionState ProgressingState
        {
            get { return m_ProgressingState; }
        }
        #endregion

        #region event
        /// <summary>
        /// Raised synchronously from SendProgress on the action's thread while the instance lock is
        /// held. A handler that sets Continue to false on the ProgressInfo aborts the action.
        /// </summary>
        public event ReportProgressEventHandler ProgressEvent;

        /// <summary>
        /// Backing delegate for DisplayUserDialog. SendShowUserDialog invokes it directly and then
        /// polls the dialog's result.
        /// </summary>
        RequestUserDialog DisplayUserDialogEvent;
        /// <summary>
        /// This event is to inform main app to display the action item's sub user dialog.
        /// This Event need to handle the action item's user dialog display in main app, and 
        /// link them together.
        /// </summary>
        public event RequestUserDialog DisplayUserDialog
        {
            // Synchronized on an instance method locks on this, which is the same monitor that
            // ReportProgress and the other lock(this) blocks use. Subscribing can therefore wait
            // for a progress report in flight.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { DisplayUserDialogEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { DisplayUserDialogEvent -= value; }
        }

        /// <summary>
        /// Backing delegate for DisplayMessageBox. SendShowMessageBox invokes it and then polls
        /// m_ProgressingState, not a dialog result.
        /// </summary>
        RequestMessageBox DisplayMessageBoxEvent;
        /// <summary>
        /// This event is to inform main app to display the action item's message box.
        /// This Event need to handle the action item's message box display in main app, and 
        /// link them together.
        /// </summary>
        public event RequestMessageBox DisplayMessageBox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { DisplayMessageBoxEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { DisplayMessageBoxEvent -= value; }
        }
        #endregion

        #region Private Properties
        #endregion

        #region Public and internal Properties
        public ActionState ShowRunCompletionDialog
        {
            get { return m_ShowRunCompletionDialog; }
            set { m_ShowRunCompletionDialog = value; }
        }
        #endregion

        #region constructors
        /// <summary>
        /// m_RequiredModules comes from the base class. Setting it to CE makes Reset perform its
        /// full sequence unless the CE bit is cleared later. The state starts as Undefined, which
        /// IsProcessing treats as not processing.
        /// </summary>
        public ActionItem()
        {
            m_CurrentProgress = 0;
            m_RequiredModules = InstrumentModule.CE;
            m_PreOccupyModules = InstrumentModule.CE;
            m_ProgressingState = ActionState.Undefined;
        }
        #endregion

        #region functions

        //base function will return 1000, this function will calculate user history record to get a better running duration time.
        public virtual int GetEstimatedDuration()
        {
            return 1000; //This default value is used to calculate the total progress for those action class that did not inherit this method.
        }

        /// <summary>
        /// Tests each module bit separately against the mask. With CE|DAD both modules are
        /// occupied; with only CE, just m_CEModule is.
        /// </summary>
        public void PreOccupy()
        {
            //1100 CE occuppy
            if ((int)InstrumentModule.CE == ((int)m_PreOccupyModules & (int)InstrumentModule.CE))
            {
                CheckAndSetOccupy(m_CEModule, true);
            }
            //1100 detector occuppy
            if ((int)InstrumentModule.DAD == ((int)m_PreOccupyModules & (int)InstrumentModule.DAD))
            {
                CheckAndSetOccupy(m_DetectorModule, true);
            }            
        }

        /// <summary>
        /// Reset with a one-minute timeout. Any exception is logged and added to the test log
        /// rather than rethrown, so callers cannot tell success from failure here. The initial
        /// waiting-time value is overwritten by the out parameter.
        /// </summary>
        protected void Reset()
        {
            try
            {                
                TimeSpan timeoutDefault = new TimeSpan(0, 1,0);                
                TimeSpan waitingTimeDefault = new TimeSpan(0, 1,0);                
                Reset(timeoutDefault, out waitingTimeDefault);                
            }
            catch (Exception e)
            {
                CEException.LogError(e);
                m_Test.AddLogLine(string.Format(
                    Resources.Error_Action
                    , Resources.Action_Reset
                    , e.Message)
                    , LOG_CATEGORY.LogError);
            }
        }

        /// <summary>
        /// Returns true right away, without reporting anything, when there is no CE module or CE is
        /// not in m_RequiredModules. Otherwise it reports progress at 5, 10 and 15 percent, sends
        /// RSET and CLER, then waits for the Ready event.
        /// </summary>
        protected bool Reset(TimeSpan timeoutForReset, out TimeSpan waitingTime)
        {
            System.DateTime waitingStart = System.DateTime.Now;
            // Assigned before the early return because an out parameter must be set on every path.
            // The value here is close to zero.
            waitingTime = System.DateTime.Now - waitingStart;

            if (null == m_CEModule ||
                InstrumentModule.CE != (m_RequiredModules & InstrumentModule.CE))
            {
                return true;
            }

            // ReportStarting sets Starting and SetStateRunning moves it to Running. Without these
            // steps IsProcessing would be false, and the gated SendCommand would drop RSET and
            // CLER.
            ReportStarting();
            SetStateRunning();

            //1100 Reset
            ReportProgress(Resources.Reset_RestoreReady, 5);
            RestoreReadyState(true);

            ReportProgress(string.Format(Resources.Reset_Reset, Resources.Module_CE), 10);
            m_Instrument.SendCommand(m_CEModule, "RSET");
            m_Instrument.SendCommand(m_CEModule, "CLER");
            m_Instrument.SendCommand(m_DetectorModule, "CLER");
            ReportProgress(string.Format(Resources.Reset_Reset, Resources.Module_CE), 15);

            // Seeds the ratio with the 15 just reported. With timeoutPercent 80 over one minute,
            // progress is 15 + 80 × 30/60 = 55 after 30 s and reaches 95 at timeout, matching the
            // next report.
            m_CurrentProgressRatio = m_CurrentProgress;
            bool result = WaitForEvent((int)VialHandlerState.Ready,
                timeoutForReset, 80,
                string.Format(Resources.Reset_Initializing, Resources.Module_CE));
            // Pressure control is switched on and 100 percent is reported even when the wait timed
            // out. The timeout only shows in the returned value.
            ReportProgress(Resources.Reset_Pressure, 95);
            SwitchPressureControlOn();
            ReportProgress(string.Format(Resources.Reset_Done, Resources.Module_CE), 100);

            waitingTime = System.DateTime.Now - waitingStart;
            return result;
        }

        /// <summary>
        /// Prefixes the action name and a blank line to the text. For example, action "Flush" with
        /// body "Done" gives "Flush", an empty line, then "Done".
        /// </summary>
        public string Message(string body)
        {
            return m_ActionName + Environment.NewLine + Environment.NewLine + body;
        }
        /// <summary>
        /// Marks the action as showing a message box while the base dialog runs. Afterward the
        /// saved state is restored only if nothing changed it during the dialog, so an Abort or
        /// Error set meanwhile is kept. A saved state of DisplayMessageBox becomes Running instead,
        /// so the action does not stay in the dialog state.
        /// </summary>
        public override DialogResult ShowLDTMessageBox(string message, UIMessageDialog.Icons icons, UIMessageDialog.Buttons buttons)
        {
            ActionState savedState = m_ProgressingState;
            m_ProgressingState = ActionState.DisplayMessageBox;
            m_LastDialogResult = base.ShowLDTMessageBox(Message(message), icons, buttons);
            if (ActionState.DisplayMessageBox == m_ProgressingState)
            {
                if (ActionState.DisplayMessageBox == savedState)
                {
                    m_ProgressingState = ActionState.Running;
                }
                else
                {
                    m_ProgressingState = savedState;
                }
            }
            return m_LastDialogResult;
        }
        //This should be send in thread function...region started...
        protected DialogResult SendShowUserDialog(Form dialog)
        {
            ActionState savedState = m_ProgressingState;
            m_ProgressingState = ActionState.WaitingForUserInput;

            dialog.Text = m_ActionName;
            m_LastDialogResult = DialogResult.None;
            dialog.DialogResult = DialogResult.None;

            if (null != DisplayUserDialogEvent)
            {
                DisplayUserDialogEvent(dialog);
                while (DialogResult.None == dialog.DialogResult)
                    System.Threading.Thread.Sleep(200);
            }

            // Restores the saved state only when the state is still WaitingForUserInput, so an
            // abort during the dialog is not undone.
            if (ActionState.WaitingForUserInput == m_ProgressingState) m_ProgressingState = savedState;

            return dialog.DialogResult;
        }

        //This need to be send without thread, later action will wait for result.
        public void ShowUserDialog(Form parent, Form dialog)
        {
            ActionState savedState = m_ProgressingState;
            m_ProgressingState = ActionState.WaitingForUserInput;

            dialog.Text = m_ActionName;
            dialog.DialogResult = DialogResult.None;
            m_LastDialogResult = DialogResult.None;
            // parent must not be null, because its Icon is read here and it is also used as the
            // owner in ShowDialog.
            dialog.Icon = parent.Icon;
            dialog.ShowIcon = true;

            m_LastDialogResult = dialog.ShowDialog(parent);
            if (ActionState.WaitingForUserInput == m_ProgressingState)
            {
                if (ActionState.WaitingForUserInput == savedState)
                {
                    m_ProgressingState = ActionState.Running;
                }
                else
                {
                    m_ProgressingState = savedState;
                }
            }
        }
        //This need to be reconsidered, for LDT dialog, the activity should be controled by UIDialog itself.
        protected DialogResult SendShowMessageBox(string message,
            MessageBoxIcon icons, MessageBoxButtons buttons)
        {
            ActionState savedState = m_ProgressingState;
            m_ProgressingState = ActionState.DisplayMessageBox;            
            m_LastDialogResult = DialogResult.None;

            if (m_ShowMessageBoxAsLDT)
            {
                m_LastDialogResult = ShowLDTMessageBox(message, ConvertIcon(icons), ConvertButton(buttons));
            }
            else if (null != DisplayMessageBoxEvent)
            {
                DisplayMessageBoxEvent(message, icons, buttons);
                while (ActionState.DisplayMessageBox == m_ProgressingState)
                    System.Threading.Thread.Sleep(200);
            }


            if (ActionState.DisplayMessageBox == m_ProgressingState) m_ProgressingState = savedState;
            return m_LastDialogResult;
        }

        //This need to be reconsidered, for LDT dialog, the activity should be controled by UIDialog itself.
        public DialogResult ShowMessageBox(Form parent, string message,
            MessageBoxIcon icons, MessageBoxButtons buttons)
        {
            ActionState savedState = m_ProgressingState;
            m_ProgressingState = ActionState.DisplayMessageBox;

            if (m_ShowMessageBoxAsLDT)
            {
                // ShowLDTMessageBox is virtual and overridden above, so the message is prefixed
                // with the action name and the state handling happens again inside it.
                m_LastDialogResult = ShowLDTMessageBox(message, ConvertIcon(icons), ConvertButton(buttons));
            }
            else 
            {
                m_LastDialogResult = MessageBox.Show(parent, message, m_ActionName, buttons, icons);
            }
            if (ActionState.DisplayMessageBox == m_ProgressingState)
            {
                if (ActionState.DisplayMessageBox == savedState)
                {
                    m_ProgressingState = ActionState.Running;
                }
                else
                {
                    m_ProgressingState = savedState;
                }
            }
            return m_LastDialogResult;
        }

        /// <summary>
        /// Maps WinForms button sets to LDT ones. YesNoCancel becomes YesNoAbrt, and every other
        /// set, such as RetryCancel or AbortRetryIgnore, falls back to Ok.
        /// </summary>
        public static UIMessageDialog.Buttons ConvertButton(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    return UIMessageDialog.Buttons.Ok;
                case MessageBoxButtons.OKCancel:
                    return UIMessageDialog.Buttons.OkCancel;
                case MessageBoxButtons.YesNo:
                    return UIMessageDialog.Buttons.YesNo;
                case MessageBoxButtons.YesNoCancel:
                    return UIMessageDialog.Buttons.YesNoAbrt;
                default:
                    return UIMessageDialog.Buttons.Ok;
            }
        }
        /// <summary>
        /// Error also covers Hand and Stop, and Warning also covers Exclamation, because those
        /// MessageBoxIcon members share the same values. Everything else becomes the notice icon.
        /// </summary>
        public static UIMessageDialog.Icons ConvertIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return UIMessageDialog.Icons.ErrorIcon;
                case MessageBoxIcon.Warning:
                    return UIMessageDialog.Icons.WarningIcon;
                default:
                    return UIMessageDialog.Icons.NoticeIcon;
            }
        }
        /// <summary>
        /// This function wait in loop for the timeout of the duration.
        /// Each 0.5 second will check the progress abortion event.
        /// In the loop will update the current progress continuly.
        /// Updating the percent is in 0.5 second base.
        /// </summary>
        /// <param name="milliSeconds"></param>
        /// <param name="percentPerSecond"></param>
        /// <param name="progressMessage"></param>
        protected void Wait(int milliSeconds, float percentPerSecond, string progressMessage)
        {
            // Splits the wait into 500 ms steps plus a remainder. For example, 1250 ms at 10
            // percent per second gives two steps of +5 and a 250 ms remainder of +2.5, for +12.5
            // in total.
            int times = milliSeconds / 500;
            int remaining = milliSeconds % 500;
            for (int i = 0; i < times; ++i)
            {
                // Checked before each sleep, so an abort stops the wait within one step of at most
                // 500 ms.
                if (!IsProcessing()) break;
                System.Threading.Thread.Sleep(500);
                m_CurrentProgressRatio += 0.5f * percentPerSecond;
                if (IsProcessing()) ReportProgress(progressMessage, (int)m_CurrentProgressRatio);
            }
            if ((IsProcessing()) && remaining > 0)
            {
                System.Threading.Thread.Sleep(remaining);
                m_CurrentProgressRatio += remaining * 0.001f * percentPerSecond;
                if (IsProcessing()) ReportProgress(progressMessage, (int)m_CurrentProgressRatio);
            }
        }

        protected bool WaitForEvents(int[] eventIds, TimeSpan timeout, 
            float timeoutPercent, string progressMessage)
        {            
            // m_EventObserved and m_WaitingForEventIds are shared state set outside this method.
            // The loop only reads the flag, which must be turned true elsewhere while this thread
            // sleeps.
            m_EventObserved = false;
            m_WaitingForEventIds = eventIds;

            //loop until one of events are detected
            DateTime startTime = System.DateTime.Now;
            //Over flow should never happen during the waiting time.
            float savedProgress = m_CurrentProgressRatio;
            TimeSpan duration = System.DateTime.Now - startTime;
            // Exits on the event, on loss of processing, or at timeout. A zero timeout skips the
            // loop entirely, so the division below never runs with a zero divisor. The return
            // value tells only whether the event was seen; it does not say which condition ended
            // the wait.
            while (!m_EventObserved && IsProcessing() && duration < timeout)
            {
                System.Threading.Thread.Sleep(PollForEventInterval);
                duration = System.DateTime.Now - startTime;
                // Progress grows linearly from the saved ratio by timeoutPercent over the full
                // timeout. It can exceed savedProgress + timeoutPercent slightly on the last poll,
                // because duration may overshoot the timeout.
                m_CurrentProgressRatio = savedProgress + timeoutPercent * (float)(duration.TotalMilliseconds / timeout.TotalMilliseconds);
                if (IsProcessing())
                {
                    ReportProgress(progressMessage, (int)m_CurrentProgressRatio);
                }
            }

            return m_EventObserved;
        }

        /// <summary>
        /// Wraps a single id in a one-element array so that one polling loop serves both the
        /// single-event and the multi-event case.
        /// </summary>
        protected bool WaitForEvent(int eventId, TimeSpan timeout,
            float timeoutPercent, string progressMessage)
        {
            int[] events = new int[1];
            events[0] = eventId;
            return WaitForEvents(events, timeout, timeoutPercent, progressMessage);
        }

        protected bool WaitUntilReady(LC1100Module module, TimeSpan timeout,
            float timeoutPercent, string progressMessage, out string readyState, out TimeSpan duration)
        {
            // Starts as NotReady so that, if the loop finds no Idle state, the mapping below
            // leaves readyState at the NotReady text.
            LC1100ModuleState lc1100ModuleState = LC1100ModuleState.NotReady;

            readyState = Resources.ModuleState_NotReady;

            DateTime startTime = System.DateTime.Now;
            //Over flow should never happen during the waiting time.
            float savedProgress = m_CurrentProgressRatio;
            duration = System.DateTime.Now - startTime;
            // A do-while, so the module is always polled at least once, even with a zero timeout
            // or when not processing.
            do
            {
                System.Threading.Thread.Sleep(PollForEventInterval);
                // readyState is passed by ref, so the driver can write its own text. The switch
                // below then overwrites it with a localized resource for every known state except
                // NotReady.
                lc1100ModuleState = m_Instrument.DeviceDriver.GetModuleState(module,
                    System.Threading.Thread.CurrentThread.CurrentCulture, ref readyState);
                duration = System.DateTime.Now - startTime;

                // Progress here uses the same time-proportional formula as WaitForEvents. A zero
                // timeout counts as fully elapsed.
                m_CurrentProgressRatio = savedProgress + (timeout.TotalMilliseconds > 0
                    ? timeoutPercent * (float)(duration.TotalMilliseconds / timeout.TotalMilliseconds)
                    : timeoutPercent);
                if (IsProcessing())
                {
                    if (string.IsNullOrEmpty(progressMessage))
                    {
                        ReportProgress(Resources.Wait_UntilReady, (int)m_CurrentProgressRatio);
                    }
                    else
                    {
                        ReportProgress(progressMessage, (int)m_CurrentProgressRatio);
                    }
                }
            }
            while (IsProcessing() && LC1100ModuleState.Idle != lc1100ModuleState && duration < timeout);

            switch (lc1100ModuleState)
            {
                case LC1100ModuleState.Error:
                    readyState = Resources.ModuleState_Error;
                    break;
                case LC1100ModuleState.Idle:
                    readyState = Resources.ModuleState_Idle;
                    break;
                case LC1100ModuleState.Measurement:
                    readyState = Resources.ModuleState_Measurement;
                    break;
                case LC1100ModuleState.NotReady:
                    break;
                case LC1100ModuleState.Resident:
                    readyState = Resources.ModuleState_Resident;
                    break;
                case LC1100ModuleState.Test:
                    readyState = Resources.ModuleState_Test;
                    break;
                case LC1100ModuleState.Unknown:
                    readyState = Resources.ModuleState_Unknown;
                    break;
                default:
                    break;
            }

            // True only for Idle. A timeout, an abort, or any other module state returns false,
            // and readyState describes the last state seen.
            return LC1100ModuleState.Idle == lc1100ModuleState;
        }

        /// <summary>
        /// Polls ACT:NRDY? on m_CEModule as an integer bit field. The module parameter is not used
        /// for the query.
        /// </summary>
        protected bool WaitUntilNotReadyVanish(LC1100Module module, TimeSpan timeout,
            float timeoutPercent, string progressMessage, int notReadyFlagsToVanish, 
            out TimeSpan duration)
        {
            DateTime startTime = System.DateTime.Now;
            //Over flow should never happen during the waiting time.
            float savedProgress = m_CurrentProgressRatio;
            duration = System.DateTime.Now - startTime;

            // While the action is not processing, the gated SendCommandWithReplyParam returns an
            // empty string. TryParse then fails and the method returns false without polling.
            string strStatus = SendCommandWithReplyParam(m_CEModule, "ACT:NRDY?", 0, false);
            int iStatus = -1;
            //int.Parse will cause exception if the status is not int.
            if (!int.TryParse(strStatus, out iStatus))
            {
                return false;
            }
            do
            {
                System.Threading.Thread.Sleep(PollForEventInterval);

                strStatus = SendCommandWithReplyParam(m_CEModule, "ACT:NRDY?", 0, false);
                //int.Parse will cause exception if the status is not int.
                if (!int.TryParse(strStatus, out iStatus))
                {
                    // An unparsable reply, including the empty string returned after an abort,
                    // ends the wait with false instead of throwing.
                    return false;
                }
                duration = System.DateTime.Now - startTime;

                m_CurrentProgressRatio = savedProgress + (timeout.TotalMilliseconds > 0
                    ? timeoutPercent * (float)(duration.TotalMilliseconds / timeout.TotalMilliseconds)
                    : timeoutPercent);
                if (IsProcessing())
                {
                    if (string.IsNullOrEmpty(progressMessage))
                    {
                        ReportProgress(Resources.Wait_UntilReady, (int)m_CurrentProgressRatio);
                    }
                    else
                    {
                        ReportProgress(progressMessage, (int)m_CurrentProgressRatio);
                    }
                }
            }
            // Polling continues while any of the requested flags is still set. The method returns
            // true only when every one of them has cleared.
            while (IsProcessing() && (0 != (iStatus & notReadyFlagsToVanish)) 
                && duration < timeout);


            // For example, with flags 2: status 6 (binary 110) still has bit 2 and keeps polling,
            // while status 4 (binary 100) has it cleared and gives true. With flags 0 the result
            // is always true.
            return 0 == (iStatus & notReadyFlagsToVanish);
        }

        /// <summary>
        /// Gate for commands: once the action has aborted, failed or completed, commands are not
        /// sent and false is returned, so pending steps stop driving the instrument.
        /// </summary>
        public override bool SendCommand(LC1100Module module, string command, bool setOccupy)
        {
            if (IsProcessing())
            {
                return base.SendCommand(module, command, setOccupy);
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string instead of a reply when not processing. Callers that parse the
        /// reply must accept that.
        /// </summary>
        public override string SendCommandWithReplyParam(LC1100Module module, string command, int paramIndex, bool setOccupy)
        {
            if (IsProcessing())
            {
                return base.SendCommandWithReplyParam(module, command, paramIndex, setOccupy);
            }
            return string.Empty;
        }
        /// <summary>
        /// Forces Running while PRSC 1 is sent, so IsProcessing reports true even after an abort or
        /// error, then puts back the exact previous state.
        /// </summary>
        protected void RestorePressureControl()
        {
            ActionState savedState = m_ProgressingState;
            m_ProgressingState = ActionState.Running;

            SendCommandCE("PRSC 1");

            m_ProgressingState = savedState;
        }

        /// <summary>
        /// Builds a ProgressInfo from the current state, name, message and integer percent.
        /// Continue starts false only when already aborted. If a handler clears Continue on a live
        /// action, Abort is called afterward. Nothing is raised when there are no subscribers.
        /// </summary>
        private void SendProgress(string message)
        {
            if (null != ProgressEvent)
            {
                ProgressInfo progress = new ProgressInfo(m_ProgressingState, m_ActionName, message, m_CurrentProgress);

                progress.Continue = !m_ProgressingState.Equals(ActionState.Aborted);

                ProgressEvent(this, progress);

                if (!progress.Continue && !m_ProgressingState.Equals(ActionState.Aborted))
                {
                    Abort();
                }
            }
        }

        /// <summary>
        /// Stores the truncated percent and raises the event under the instance lock, so reports
        /// from different threads do not interleave.
        /// </summary>
        protected void ReportProgress(string message, int intPctComplete)
        {
            lock (this)
            {
                m_CurrentProgress = intPctComplete;
                SendProgress(message);
            }
        }

        /// <summary>
        /// Clears progress, the ratio and the last error before any step runs, so a reused action
        /// does not carry over its old percent or message.
        /// </summary>
        protected void ReportStarting()
        {
            lock (this)
            {
                if (!IsInitialized())
                {
                    CEException.LogDebug("CE instrument action is not initialized.");
                }
                m_CurrentProgress = 0;
                m_CurrentProgressRatio = 0;
                m_LastErrorMessage = string.Empty;
                m_ProgressingState = ActionState.Starting;
                SendProgress(Resources.Working_Starting);               
            }
        }

        /// <summary>
        /// An abort takes precedence: when already Aborted, the state stays Aborted and the error
        /// is not logged. The message is still sent to listeners.
        /// </summary>
        protected void ReportError(Exception e)
        {
            lock (this)
            {
                if (ActionState.Aborted != m_ProgressingState)
                {
                    m_ProgressingState = ActionState.Error;
                    CEException.LogError(e);
                    m_Test.AddLogLine(string.Format(Resources.Error_Action, m_ActionName, e.Message)
                        , LOG_CATEGORY.LogError);
                    m_LastErrorMessage = e.Message;
                }
                if (e.GetType() == typeof(CEException))
                {
                    SendProgress(e.Message);                    
                }
                else
                {
                    SendProgress(e.Message);                    
                }
            }
        }

        /// <summary>
        /// Keeps Aborted and Error as final states. Only otherwise is progress set to 100 and the
        /// state set to Completed. A null message is replaced by an empty one before being sent.
        /// </summary>
        protected void ReportCompletion(string message)
        {
            lock (this)
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "";
                }
                if (ActionState.Aborted == m_ProgressingState)
                {
                    m_ProgressingState = ActionState.Aborted;
                }
                else
                {
                    if (ActionState.Error != m_ProgressingState)
                    {
                        m_CurrentProgress = 100;
                        m_CurrentProgressRatio = 100;
                        m_ProgressingState = ActionState.Completed;
                    }
                }
                SendProgress(message);
            }
        }

        /// <summary>
        /// Resets progress but sends no event, so listeners see the Scheduled state only with the
        /// next report.
        /// </summary>
        public void SetStateScheduled()
        {
            lock (this)
            {
                // show scheduled state
                m_ProgressingState = ActionState.Scheduled;
                m_CurrentProgress = 0;
                m_CurrentProgressRatio = 0;
            }
        }

        /// <summary>
        /// Moves to Running only from Starting or Scheduled. An Abort or Error that arrives before
        /// this call is therefore not overwritten.
        /// </summary>
        public void SetStateRunning()
        {
            lock (this)
            {
                if (ActionState.Starting == m_ProgressingState ||
                ActionState.Scheduled == m_ProgressingState)
                {
                    m_ProgressingState = ActionState.Running;
                }                
            }
        }

        /// <summary>
        /// Scheduled, Undefined, Completed, Error and Aborted all count as not processing. This is
        /// the single test that the waits and command overrides rely on.
        /// </summary>
        public bool IsProcessing()
        {
            return ((ActionState.Starting == m_ProgressingState)
                || (ActionState.Running == m_ProgressingState)
                || (ActionState.WaitingForUserInput == m_ProgressingState)
                || (ActionState.DisplayMessageBox == m_ProgressingState));
        }

        /// <summary>
        /// Events are ignored unless processing. An EE event with a non-empty error text switches
        /// the action to Error through ReportError, which makes the waits and commands stop. Every
        /// event, error or not, is then passed to TrackEvent.
        /// </summary>
        public override void OnInstrumentEvent(object sender, ComponentDataEventArgs e)
        {
            if (IsProcessing())
            {
                LCEventData eventData = (LCEventData)e.Data;
                if (null != eventData)
                {
                    if (eventData.EventType == "EE")
                    {
                        string errMessage = GetErrorMessageFromEvent(eventData);
                        if (!string.IsNullOrEmpty(errMessage))
                        {
                            ReportError(new CEException(errMessage));

                            m_Test.AddLogLine(errMessage, LOG_CATEGORY.LogError);
                        }
                    }
                    TrackEvent(eventData);
                }
           }
        }
        /// <summary>
        /// The base handler runs first so that m_ConnectionLost reflects this event. A lost
        /// connection then sets the error text and reports an error, which ends processing unless
        /// the action was already aborted.
        /// </summary>
        public override void OnInstrumentProtocolEvent(object sender, ComponentDataEventArgs e)
        {
            // Call base functionality first
            base.OnInstrumentProtocolEvent(sender, e);

            if (m_ConnectionLost)
            {
                m_LastErrorMessage = Resources.Error_ConnectionLost;
                ReportError(new CEException(Resources.Error_ConnectionLost));
            }
        }
        #endregion
    }
}
