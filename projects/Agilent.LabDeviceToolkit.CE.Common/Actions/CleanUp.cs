/*
 * Resets the CE module and reports how long it took to become ready, letting the user retry while
 * it is not. Run calls Reset with a 90 second timeout, then loops: on a retry it first checks
 * whether the vial handler is already ready and otherwise waits for its ready event, then measures
 * the duration and either reports completion or asks Yes/No whether to try again. IsReadyToRun
 * allows the action without any check.
 */
using System;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    public class CleanUp : ActionItem, IAction
    {
        /// <summary>
        /// Used for the initial Reset and again for each retry wait: 1 minute 30 seconds.
        /// </summary>
        static private TimeSpan TimeoutForReset = new TimeSpan(0, 1, 30);

        public CleanUp()
        {
            m_ActionName = Resources.Action_CleanUp;
            m_ActionDescription = Resources.Action_CleanUp_Desc;
            m_RequiredModules = InstrumentModule.CE;
            m_PreOccupyModules = InstrumentModule.CE;
            m_ShowRunCompletionDialog = ActionState.Completed | ActionState.Error;

        }

        public void Run()
        {
            try
            {
                DialogResult userInput = DialogResult.None;
                DateTime startTime = DateTime.Now;
                TimeSpan duration = new TimeSpan(0, 0, 0);

                bool succeeded = Reset(TimeoutForReset, out duration);
                do
                {
                    // Skipped on the first pass because Reset has already run; userInput leaves
                    // None only after a failed attempt.
                    if (userInput != DialogResult.None)
                    {
                        string message = string.Empty;
                        if (IsReadyToRunVialHandler(false, out message))
                        {
                            succeeded = true;
                        }
                        else
                        {
                            // Progress restarts at 20 so that the wait's share of 80 ends at 100.
                            m_CurrentProgressRatio = 20.0f;
                            m_CurrentProgress = (int)m_CurrentProgressRatio;
                            succeeded = WaitForEvent((int)VialHandlerState.Ready, TimeoutForReset, 80.0f, string.Format(Resources.Reset_Initializing, Resources.Module_CE));
                        }
                    }

                    // Prefers the time the awaited event was seen; if that is not later than the
                    // start, the time elapsed until now is used.
                    if (m_EventObservedTime > startTime)
                        duration = m_EventObservedTime - startTime;
                    else
                        duration = DateTime.Now - startTime;
                    if (succeeded)
                    {
                        NumberFormatInfo numberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;
                        string modeProgress = Resources.CleanUp_Ready;
                        string message = string.Format(numberFormatInfo, modeProgress, Resources.Module_CE, InstrumentInfo.DurationString(duration));
                        ReportCompletion(message);
                    }
                    else
                    {
                        // An aborted action gets no retry dialog; No ends the loop.
                        if (ActionState.Aborted != m_ProgressingState)
                        {
                            NumberFormatInfo numberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;
                            string modeProgress = Resources.CleanUp_NotReady;
                            string message = string.Format(numberFormatInfo, modeProgress, Resources.Module_CE, InstrumentInfo.DurationString(duration));
                            userInput = SendShowMessageBox(message, MessageBoxIcon.Exclamation, MessageBoxButtons.YesNo);
                        }
                        else
                        {
                            userInput = DialogResult.No;
                        }
                    }
                }
                while (!succeeded && userInput == DialogResult.Yes && IsProcessing());
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Returns true with an empty message without checking the instrument.
        /// </summary>
        public override bool IsReadyToRun(out string localizedMessage)
        {
            localizedMessage = string.Empty;
            return true;
        }
    }
}
