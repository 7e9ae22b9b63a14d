/*
 * Runs a pressure offset on the CE module in fixed steps with user prompts. It sends PRSC 0 and
 * waits for event 15561 to release pressure, prompts the user to open the bottles, sends POFS and
 * waits for event 15560, then prompts the user to close the bottles. It then restores pressure
 * control and waits until the module is ready, repeating this while the user answers Yes. A step
 * that times out or finds processing stopped shows a message through DisplayProcessingStopped and
 * restores pressure control. m_BottlesOpen records that the open prompt was shown, so such
 * messages also remind the user to close the bottles.
 */
using System;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System.Threading;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    public class PerformPressureOffset : ActionItem, IAction
    {
        /// <summary>
        /// Timeouts of 5 minutes each for releasing and correcting pressure, and 2 minutes for
        /// rebuilding it.
        /// </summary>
        static private TimeSpan TimeOutVacuumReleased = new TimeSpan(0, 5, 0);
        static private TimeSpan TimeOutPressureCorrected = new TimeSpan(0, 5, 0);
        static private TimeSpan TimeOutPressureReturned = new TimeSpan(0, 2, 0);
        /// <summary>
        /// True from the open-bottles prompt until pressure is rebuilt; reset at the start of every
        /// run.
        /// </summary>
        private bool m_BottlesOpen = false;

        public PerformPressureOffset()
        {
            m_ActionName = Resources.Action_PerformPressureOffset;
            m_ActionDescription = Resources.Action_PerformPressureOffset_Desc;
            m_RequiredModules = InstrumentModule.CE;
            m_PreOccupyModules = InstrumentModule.CE;
            m_ShowRunCompletionDialog = ActionState.Completed;
        }

        public void Run()
        {
            ReportStarting();
            m_BottlesOpen = false;
            try
            {
                DialogResult userInput = DialogResult.None;

                SetStateRunning();
                ReportProgress(Resources.Message_ReleasingPressure, 1);
                SendCommandCE("PRSC 0");
                // The share of 19 runs from the 1 just reported up to the 20 reported next; the
                // outcome is read afterwards from m_EventObserved.
                WaitForEvent(15561, PerformPressureOffset.TimeOutVacuumReleased,
                             19.0f, Resources.Message_ReleasingPressure);

                // A timeout while still processing marks the action as failed; if processing had
                // already stopped, the state set by the stop is kept and chooses the text and icon
                // shown.
                if (!IsProcessing() || !m_EventObserved)
                {
                    RestorePressureControl();
                    if (!m_EventObserved && IsProcessing())
                        m_ProgressingState = ActionState.Error;
                    NumberFormatInfo numberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;
                    string message = Resources.PressureOffset_TimeoutReleasingPressure;
                    string action = string.Format(numberFormatInfo, message, InstrumentInfo.DurationString(PerformPressureOffset.TimeOutVacuumReleased));
                    DisplayProcessingStopped(action);

                    return;
                }

                ReportProgress(Resources.PressureOffset_OpeningBottles, 20);

                if (IsProcessing())
                {
                    // The flag is set once the OK prompt returns, so every later stop message adds
                    // the close-bottles reminder.
                    userInput = SendShowMessageBox(Resources.PressureOffset_OpenBottles, MessageBoxIcon.None, MessageBoxButtons.OK);
                    m_BottlesOpen = true;
                }

                // Catches a stop during the prompt; the reminder is added only if the prompt was
                // shown.
                if (!IsProcessing())
                {
                    DisplayProcessingStopped(Resources.Error_NullException);
                    RestorePressureControl();
                    return;
                }

                ReportProgress(Resources.PressureOffset_CorrectingPressure, 40);
                // Progress base set to 40 so the next wait's share of 20 ends at the 60 reported
                // after it.
                m_CurrentProgressRatio = m_CurrentProgress;

                SendCommandCE("POFS");
                WaitForEvent(15560, PerformPressureOffset.TimeOutPressureCorrected,
                             20.0f, Resources.PressureOffset_CorrectingPressure);
                if (!IsProcessing() || !m_EventObserved)
                {
                    if (!m_EventObserved && IsProcessing())
                        m_ProgressingState = ActionState.Error;
                    NumberFormatInfo numberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;
                    string message = Resources.PressureOffset_TimeoutCorrectingPressure;
                    string action = string.Format(numberFormatInfo, message, InstrumentInfo.DurationString(PerformPressureOffset.TimeOutPressureCorrected));
                    DisplayProcessingStopped(action);

                    RestorePressureControl();
                    return;
                }

                ReportProgress(Resources.PressureOffset_ClosingBottles, 60);

                if (IsProcessing())
                {
                    userInput = SendShowMessageBox(Resources.PressureOffset_CloseBottles, MessageBoxIcon.None, MessageBoxButtons.OK);
                }

                bool succeeded;
                string parameters;
                TimeSpan duration;
                // Each pass restores pressure control and waits up to 2 minutes; userInput is
                // cleared first so that a success, which shows no dialog, ends the loop.
                do
                {
                    userInput = DialogResult.None;
                    ReportProgress(Resources.Message_RebuildingPressure, 80);
                    m_CurrentProgressRatio = m_CurrentProgress;  

                    RestorePressureControl();
                    parameters = string.Empty;
                    duration = new TimeSpan(0, 0, 0);
                    succeeded = WaitUntilReady(m_CEModule, PerformPressureOffset.TimeOutPressureReturned,
                                               20.0f, Resources.Message_RebuildingPressure, out parameters, out duration);

                    if (succeeded)
                    {
                        NumberFormatInfo numberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;
                        string message = Resources.PressureOffset_PressureRebuild;
                        string action = string.Format(numberFormatInfo, message, InstrumentInfo.DurationString(duration));
                        ReportCompletion(action);
                        // Cleared after success, so later messages add no reminder.
                        m_BottlesOpen = false;
                    }
                    else
                    {
                        NumberFormatInfo numberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;
                        string message = Resources.PressureOffset_PressureNotRebuild;
                        string action = string.Format(numberFormatInfo, message, InstrumentInfo.DurationString(PerformPressureOffset.TimeOutPressureReturned));
                        // Yes retries restoring pressure; No leaves the loop without a completion
                        // report.
                        userInput = SendShowMessageBox(action, MessageBoxIcon.Exclamation, MessageBoxButtons.YesNo);
                    }
                }
                while (userInput == DialogResult.Yes && IsProcessing());
            }
            catch (Exception ex)
            {
                // The error is logged and shown, with the bottle reminder if m_BottlesOpen is
                // still set, then Reset runs.
                CEException.LogError(ex);
                m_ProgressingState = ActionState.Error;
                DisplayProcessingStopped(ex.Message);
                Reset();
            }
        }

        /// <summary>
        /// Chooses text and icon by state: aborted shows the abort text with an exclamation icon,
        /// error shows info with the hand icon, and any other state shows info with the asterisk
        /// icon.
        /// </summary>
        private void DisplayProcessingStopped(string info)
        {
            MessageBoxIcon icon = MessageBoxIcon.Hand;
            string message = string.Empty;
            switch (m_ProgressingState)
            {
                case ActionState.Aborted:
                    message = Resources.AbortedProcessing;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case ActionState.Error:
                    message = info;
                    icon = MessageBoxIcon.Hand;
                    break;
                default:
                    message = info;
                    icon = MessageBoxIcon.Asterisk;
                    break;
            }

            // While the bottles are open, the close-bottles prompt is appended after a blank line.
            if (m_BottlesOpen)
            {
                message += Environment.NewLine + Environment.NewLine + Resources.PressureOffset_CloseBottles;
            }

            SendShowMessageBox(message, icon, MessageBoxButtons.OK);
        }

        public override bool IsReadyToRun(out string localizedMessage)
        {
            localizedMessage = string.Empty;
            return true;
        }
    }
}
