using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Dialogs;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;


namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    /// <summary>
    /// This action lowers the pressure on the row of solvent vails
    /// and opens the inlet and outlet tube valves to let the solvent flow
    /// on the CE tubes.
    /// </summary>
    public class FlushTubes : VialAction, IAction
    {
        public const int EventPressureCommandFinished = 15561;

        private int m_FlushTimeSeconds = 20;
        public static readonly System.TimeSpan TimeOutPressureSystem = new System.TimeSpan(0, 1, 0);	// Allow 60 seconds for the pressure system to finish

        public FlushTubes()
            : base()
        {
            this.m_ActionName = Resources.Action_FlushTubes;
            this.m_ActionDescription = Resources.Action_FlushTubes_Desc;
            this.m_RequiredModules = InstrumentModule.CE;
            this.m_PreOccupyModules = InstrumentModule.CE;		// Block sending commands to CE until this action is returns
            this.m_ShowRunCompletionDialog = ActionState.Undefined;
        }

        public void Run()
        {
            this.ReportStarting();
            try
            {
                this.ReportProgress(Resources.FlushTubes_RequestingTime, 0);
                SelectFlushDuration dlg = new SelectFlushDuration();
                dlg.UserInstructions = Resources.FlushTubes_UserInstructions;
                dlg.FlushTime = this.m_FlushTimeSeconds;
                DialogResult result = this.SendShowUserDialog(dlg);
                this.m_FlushTimeSeconds = dlg.FlushTime;
                
                if (!this.IsProcessing())
                {
                    // The dialog may end processing; in that case the last error is shown, and the
                    // result is replaced by that box's result.
                    result = m_Test.ShowMessageBox(Message(m_LastErrorMessage), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
                }
                if (this.IsProcessing() && (DialogResult.OK == result))
                {
                    SetStateRunning();
                    //first set the pressure system flowsetting to zero
                    this.ReportProgress(Resources.FlushTubes_PressureReducing, 10);
                    m_CurrentProgressRatio = m_CurrentProgress;
                    this.SendCommandCE("PRSC 4");
                    this.WaitForEvent(
                        EventPressureCommandFinished,
                        TimeOutPressureSystem,
                        10.0f,
                        Resources.FlushTubes_PressureReducing);
                    this.ReportProgress(Resources.FlushTubes_ValvesOpening, 20);
                    this.SendCommandCE("VALVE:SWITCH 3,1");
                    this.SendCommandCE("VALVE:SWITCH 4,1");
                    //and wait a while to let the tubes flush
                    this.ReportProgress(Resources.FlushTubes_Flushing, 21);
                    //give the user the option to abort operation 
                    this.Wait((1000 * this.m_FlushTimeSeconds), 58.0f / this.m_FlushTimeSeconds, Resources.FlushTubes_Flushing);
                    //after a certain time the tuves need to be closed again
                    this.ReportProgress(Resources.FlushTubes_ValvesClosing, 89);
                    this.SendCommandCE("VALVE:SWITCH 3,0");
                    this.SendCommandCE("VALVE:SWITCH 4,0");
                    //and after closing the valves set the pressure to full flow again
                    this.ReportProgress(Resources.FlushTubes_PressureActivating, 90);
                    m_CurrentProgressRatio = m_CurrentProgress;
                    this.SendCommandCE("PRSC 1");
                    this.WaitForEvent(
                        EventPressureCommandFinished,
                        TimeOutPressureSystem,
                        10.0f,
                        Resources.FlushTubes_PressureActivating);
                    // WaitForEvent can return after a cancel, so the valves and pressure are
                    // restored here before the method ends.
                    if (ActionState.Aborted == this.m_ProgressingState)
                    {
                        RestorePressureSystem();
                    }
                    else
                    {
                        this.ReportCompletion(String.Format(CultureInfo.CurrentCulture.NumberFormat,
                            Resources.FlushTubes_Done, this.m_FlushTimeSeconds));
                    }
                }
                else
                {
                    this.m_ProgressingState = ActionState.Aborted;
                    this.ReportCompletion(Resources.AbortedProcessing);
                }
            }
            catch (Exception e)
            {
                RestorePressureSystem();

                if (ActionState.Aborted != this.m_ProgressingState)
                {
                    this.ReportError(e);
                }
            }
        }

        private void RestorePressureSystem()
        {
            // The state is forced to Running so that the valve and pressure commands are still
            // sent after an abort, then it is put back.
            ActionState savedState = m_ProgressingState;
            m_ProgressingState = ActionState.Running;

            this.SendCommandCE("VALVE:SWITCH 3,0");
            this.SendCommandCE("VALVE:SWITCH 4,0");
            this.SendCommandCE("PRSC 1");

            m_ProgressingState = savedState;
        }

        /// <summary>
        /// Check the the third lifter (replenishment) has a vial
        /// That vial is the one containing solvent
        /// </summary>
        /// <returns>vial number in replenishment lifter (-1) for error</returns>
        private int GetReplenishmentLifterOccupied()
        {
            if (null == this.m_Instrument)
            {
                return -1;
            }
            int iVial = -1;
            LCReplyData moduleResponse = this.m_Instrument.SendCommand(this.m_CEModule,
                "LIFTER:OCCUPIED? 3");
            string sVial = moduleResponse.GetStringParam(1);
            if (!Int32.TryParse(sVial, out iVial))
            {
                return -1;
            }
            return iVial;
        }

        public override bool IsReadyToRun(out string localizedMessage)
        {

            // A flush can start only when the replenish lifter holds a vial, that is, when it
            // reports a number above zero.
            if (0 < GetReplenishmentLifterOccupied())
            {
                localizedMessage = string.Empty;
                return true;
            }
            else
            {
                localizedMessage = Resources.FlushTubes_NoVialInReplenishmentLifter;
                return false;
            }
        }

        /// <summary>
        /// ABRT stops the instrument before the base class marks the action as aborted.
        /// </summary>
        public override void Abort()
        {
            this.SendCommandCE("ABRT");
            base.Abort();
        }
    }
}
