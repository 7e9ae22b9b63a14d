/*
 * Runs the tube-cleaning action for a replenish vial. The user is asked to place the vial until
 * the tray reports a valid vial state; then a command list with a fixed id is built on the CE
 * module to run REPL:CLEANTUBES for the chosen vial position and flush count. Run waits up to the
 * instrument's reported remaining time for event 15620, then stops and deletes the list and
 * releases the vial, with or without an error message. Abort and the exception path also stop and
 * delete the same list id, so Run and Abort share it.
 */
using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    public class CleanTubes : VialAction, IAction
    {
        /// <summary>
        /// Fixed id of the command list, used in every COSY command of Run and Abort; deleting it
        /// before creating it clears any list left under the same id.
        /// </summary>
        public const int CosyListId = 4711;

        public CleanTubes()
        {
            m_ActionName = Resources.Action_CleanTubes;
            m_ActionDescription = Resources.Action_CleanTubes_Desc;
            m_RequiredModules = InstrumentModule.CE;
            m_PreOccupyModules = InstrumentModule.CE;
            m_ShowRunCompletionDialog = ActionState.Undefined;
            // Default flush count sent with REPL:CLEANTUBES; with 5, GetTotalRuntimeInSeconds
            // gives 60 + 5 * 60 = 360 seconds.
            m_FlushCycles = 5;
        }

        public void Run()
        {
            ReportStarting();
            try
            {
                ReportProgress(Resources.Message_ProvidingVial, 0);
                DialogResult userInput = DialogResult.None;
                int vialState = 0;
                // Repeats the placement dialog while the tray's vial state is not valid, the user
                // pressed OK and processing continues; if processing has stopped, the last error
                // is shown with OK/Cancel and the loop ends because IsProcessing is part of its
                // condition.
                do
                {
                    if (IsProcessing())
                    {
                        userInput = RequestFlushParameters(Resources.CleanTubes_UserInstructions);
                    }

                    if (IsProcessing())
                    {
                        string configuration = SendCommandWithReplyParamCE(string.Format("TRAY:GETVIALSTATE? {0}", m_VialPosition), 1);
                        // int.Parse throws on a reply that is not an integer; the catch block
                        // below then reports the error and releases the vial.
                        vialState = int.Parse(configuration);
                    }
                    else
                    {
                        userInput = m_Test.ShowMessageBox(Message(m_LastErrorMessage), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);
                    }
                }
                while (!InstrumentInfo.IsVialStateValid(vialState) && userInput == DialogResult.OK && IsProcessing());

                if (IsProcessing() && userInput == DialogResult.OK)
                {
                    SetStateRunning();

                    ReportProgress(Resources.CleanTubes_Cleaning, 10);
                    m_CurrentProgressRatio = m_CurrentProgress;

                    // The list is deleted, created, filled with the single cleaning command and
                    // started, in that order.
                    SendCommandCE(string.Format("COSY:DEL {0}", CleanTubes.CosyListId));
                    SendCommandCE(string.Format("COSY:NEW {0}", CleanTubes.CosyListId));
                    SendCommandCE(string.Format("COSY:ISEQ {0},\"REPL:CLEANTUBES {1},{2}\"", CleanTubes.CosyListId, m_VialPosition, m_FlushCycles));
                    SendCommandCE(string.Format("COSY:STRT {0}", CleanTubes.CosyListId));

                    DateTime startTime = DateTime.Now;

                    // The reply is parsed with the invariant culture; an unparsable reply or one
                    // below 30 seconds falls back to 180 seconds.
                    string replReplyMessage = SendCommandWithReplyParamCE(string.Format("ACT:REPLREMAININGTIME?"), 0);
                    float remainingTime = 0.0f;
                    if (!float.TryParse(replReplyMessage, NumberStyles.Float, CultureInfo.InvariantCulture, out remainingTime))
                    {
                        remainingTime = 180.0f;
                    }

                    if (remainingTime < 30.0f)
                    {
                        remainingTime = 180.0f;
                    }

                    // Splits the seconds into whole minutes and the rest: 185.5 gives 3 here and
                    // (int)(185.5 - 180) = 5, a timeout of 3 min 5 s.
                    int seconds = (int)(remainingTime / 60);
                    TimeSpan timeout = new TimeSpan(0, seconds, (int)(remainingTime - seconds * 60));
                    // Waits for event 15620 with a share of 89 after the 10 already reported; on
                    // failure it waits once more with the same timeout and a share of 1, so the
                    // total wait can reach twice the timeout.
                    bool succeeded = WaitForEvent(15620, timeout, 89.0f, Resources.CleanTubes_Cleaning);
                    if (!succeeded)
                        succeeded = WaitForEvent(15620, timeout, 1.0f, Resources.CleanTubes_Cleaning);

                    // The list is stopped and deleted whether or not the event arrived.
                    SendCommandCE(string.Format("COSY:STOP {0}", CleanTubes.CosyListId));
                    SendCommandCE(string.Format("COSY:DEL {0}", CleanTubes.CosyListId));
                    // On failure the message includes the time elapsed since the list was started,
                    // and the vial is released with that message.
                    if (!succeeded)
                    {
                        timeout += timeout;
                        string addMsg = string.Format(Resources.CleanTubes_NotFinished, 
                            InstrumentInfo.DurationString((DateTime.Now - startTime)));
                        ReportError(new CEException(addMsg));
                        CleanUpAndReleaseVial(VialState.Replenish, addMsg);
                    }
                    else
                    {
                        CleanUpAndReleaseVial(VialState.Replenish, "");
                        // No completion report when the action was aborted during the wait.
                        if (ActionState.Aborted != m_ProgressingState)
                        {
                            ReportCompletion("");
                        }
                    }
                }
                else
                {
                    // Reached when the user cancelled or processing stopped before the run began;
                    // this branch makes no release call.
                    m_ProgressingState = ActionState.Aborted;
                    ReportCompletion(Resources.AbortedProcessing);
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
                // The list is also removed after an exception; if these commands throw here, the
                // vial is still released.
                try
                {
                    SendCommandCE(string.Format("COSY:STOP {0}", CleanTubes.CosyListId));
                    SendCommandCE(string.Format("COSY:DEL {0}", CleanTubes.CosyListId));
                }
                catch (Exception)
                {
                }

                CleanUpAndReleaseVial(VialState.Replenish, ex.Message);
            }
        }

        /// <summary>
        /// Calculates the total duration of the cleaning process in seconds. 
        /// An initial offset of 60 sec and a duration of 60 sec per flush cycle is assumed.
        /// </summary>
        public static int GetTotalRuntimeInSeconds(int numberOfFlushCycles)
        {
            // Fixed estimate, independent of the instrument's reported time: 3 cycles give 60 +
            // 180 = 240 seconds.
            return 60 + numberOfFlushCycles * 60;
        }

        protected override int CalculateRuntimeSeconds(int numberOfFlushCycles)
        {
            return GetTotalRuntimeInSeconds(numberOfFlushCycles);
        }

        public override void Abort()
        {
            // Stops and deletes the list before the general ABRT command, then lets the base class
            // do its abort handling.
            SendCommandCE(string.Format("COSY:STOP {0}", CleanTubes.CosyListId));
            SendCommandCE(string.Format("COSY:DEL {0}", CleanTubes.CosyListId));
            SendCommandCE("ABRT");
            base.Abort();
        }
    }
}
