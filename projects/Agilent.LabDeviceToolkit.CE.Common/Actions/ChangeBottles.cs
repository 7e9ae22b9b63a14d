/*
 * Releases the CE pressure so the user can change bottles, waits for the user to confirm, and then
 * rebuilds the pressure, offering a retry when the rebuild does not finish in time. Run drives
 * this through ActionItem helpers: it sends CE commands, waits with timeouts for specific
 * instrument events, and reports progress at 2, 33 and 66 percent. m_BottlesOpen records whether
 * the user was told to change the bottles, so a stop message can also ask them to close the
 * bottles. IsReadyToRun adds no conditions of its own.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    public class ChangeBottles : ActionItem, IAction, IInstrumentInfo
    {
        #region definitions
        const InstrumentModule PreOccupyModules = InstrumentModule.CE;

        /// <summary>
        /// The release wait and its timeout message both use this 5-minute limit.
        /// </summary>
        static readonly TimeSpan TimeOutVacuumReleased = new TimeSpan(0, 5, 0);

        static readonly TimeSpan TimeOutPressureCorrected = new TimeSpan(0, 5, 0);

        /// <summary>
        /// Limit for each rebuild attempt; the not-rebuilt prompt quotes the same value.
        /// </summary>
        static readonly TimeSpan TimeOutPressureReturned = new TimeSpan(0, 2, 0);
        #endregion

        #region variables
        /// <summary>
        /// Set after the change-bottles dialog has been confirmed and cleared once pressure is
        /// rebuilt; DisplayProcessingStopped reads it.
        /// </summary>
        bool m_BottlesOpen = false;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the ChangeBottles class.
        /// </summary>
        public ChangeBottles()
        {
            m_ActionName = Resources.Action_ChangeBottles;
            m_ActionDescription = Resources.Action_ChangeBottles_Desc;
            m_RequiredModules = InstrumentModule.CE;
            m_PreOccupyModules = PreOccupyModules;
            m_ShowRunCompletionDialog = ActionState.Completed;
        }
        #endregion

        #region IAction
        /// <summary>
        /// Release the pressure, wait for the user to finish and rebuild the pressure
        /// </summary>
        public void Run()
        {
            ReportStarting();
            // Reset at the start of each run so a flag left by an earlier run cannot add the
            // close-bottles note.
            m_BottlesOpen = false;

            try
            {
                DialogResult dlgResult = DialogResult.None;
                SetStateRunning();

                ReportProgress(Resources.Message_ReleasingPressure, 2);
                // Sends PRSC 0 to the CE module, then waits up to 5 minutes for event 15561.
                SendCommandCE("PRSC 0");

                WaitForEvent(15561, TimeOutVacuumReleased,
                    31f, Resources.Message_ReleasingPressure);

                // If processing was stopped, display a message
                if (!IsProcessing() || !m_EventObserved)
                {
                    // Reached on abort or timeout. Pressure control is restored first; a timeout
                    // while still processing counts as an error, and the message quotes the
                    // 5-minute release limit formatted by DurationString.
                    RestorePressureControl();
                    if (!m_EventObserved && IsProcessing())
                    {
                        m_ProgressingState = ActionState.Error;
                    }
                    DisplayProcessingStopped(String.Format(
                        Thread.CurrentThread.CurrentCulture.NumberFormat, 
                        Resources.PressureOffset_TimeoutReleasingPressure,
                        InstrumentInfo.DurationString(TimeOutVacuumReleased)));
                    return;
                }

            
                ReportProgress(Resources.ChangeBottles_ChangingBottles, 33);
                if (IsProcessing())
                {
                    // Blocks until the user confirms with OK; the flag is set only afterwards, so
                    // any later stop also asks the user to close the bottles.
                    dlgResult = SendShowMessageBox(
                        Resources.ChangeBottles_ChangeBottles,
                        MessageBoxIcon.None,
                        MessageBoxButtons.OK);
                    m_BottlesOpen = true;
                }

                // If processing was stopped, display a message
                if (!IsProcessing())
                {
                    // An abort during the dialog ends the run here, with pressure control restored
                    // after the message has been shown.
                    DisplayProcessingStopped(Resources.Error_NullException);
                    RestorePressureControl();
                    return;
                }

                // Each pass restores pressure control and waits up to 2 minutes for event 15020.
                // On timeout the user is asked whether to retry, and only Yes while still
                // processing repeats the loop.
                do  // If the pressure is not rebuilt in time, 
                {   // give the user another chance to rebuild it.
                    dlgResult = DialogResult.None;
                    ReportProgress(Resources.Message_RebuildingPressure, 66);

                    m_CurrentProgressRatio = m_CurrentProgress;
                    RestorePressureControl();

                    DateTime start = DateTime.Now;
                    // The rebuild wait and the failure message both use TimeOutPressureReturned.
                    WaitForEvent(15020, TimeOutPressureReturned,
                        31f, Resources.Message_RebuildingPressure);
                    // The measured time goes into the completion message; for example, a rebuild
                    // seen after 40 seconds reports those 40 seconds, not the 2-minute limit.
                    TimeSpan duration = DateTime.Now - start;

                    if (m_EventObserved)
                    {
                        ReportCompletion(String.Format(
                            Thread.CurrentThread.CurrentCulture.DateTimeFormat,
                            Resources.PressureOffset_PressureRebuild,
                            InstrumentInfo.DurationString(duration)));
                        m_BottlesOpen = false;
                    }
                    else
                    {
                        // Answering No, or aborting, ends the loop with m_BottlesOpen still set.
                        dlgResult = SendShowMessageBox(
                            String.Format(
                            Thread.CurrentThread.CurrentCulture.DateTimeFormat,
                            Resources.PressureOffset_PressureNotRebuild,
                            InstrumentInfo.DurationString(TimeOutPressureReturned)),
                            MessageBoxIcon.Exclamation, MessageBoxButtons.YesNo);
                    }
                } while ((dlgResult == DialogResult.Yes) && IsProcessing());
            }
            catch (Exception ex)
            {
                // Any exception is logged, marks the state as Error, is shown to the user (with
                // the close-bottles note if the bottles are open) and is followed by Reset.
                CEException.LogError(ex);
                m_ProgressingState = ActionState.Error;
                DisplayProcessingStopped(ex.Message);
                Reset();
            }
        }
        #endregion

        #region Process Control
        /// <summary>
        /// Chooses the text and icon from m_ProgressingState: Aborted replaces info with the
        /// standard abort text and shows Exclamation, Error shows info with Hand, and any other
        /// state shows info with Asterisk. When m_BottlesOpen is set, a reminder to close the
        /// bottles is added after a blank line.
        /// </summary>
        private void DisplayProcessingStopped(string info)
        {
            MessageBoxIcon icon = MessageBoxIcon.Hand;
            string info_withIIR = string.Empty;

            switch (m_ProgressingState)
            {
                case ActionState.Aborted:
                    info_withIIR = Resources.AbortedProcessing;
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case ActionState.Error:
                    info_withIIR = info;
                    icon = MessageBoxIcon.Hand;
                    break;
                default:
                    info_withIIR = info;
                    icon = MessageBoxIcon.Asterisk;
                    break;
            }

            if (m_BottlesOpen)
            {
                info_withIIR = info_withIIR
                    + Environment.NewLine + System.Environment.NewLine
                    + Resources.PressureOffset_CloseBottles;
            }
            SendShowMessageBox(info_withIIR, icon, MessageBoxButtons.OK);
        }
        #endregion

        #region other interfaces
        /// <summary>
        /// Operations to determine if the action can run at the given state
        /// </summary>
        /// <param name="localizedMessage">Message for not ready</param>
        /// <returns>True if can run otherwise false</returns>
        public override bool IsReadyToRun(out string localizedMessage)
        {
            // No extra ready conditions 
            localizedMessage = String.Empty;
            // Always ready to run, with an empty message.
            return true;
        }
        #endregion
    }
}
