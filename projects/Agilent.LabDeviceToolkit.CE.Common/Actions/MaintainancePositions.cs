/*
 * Unloads vials from the lifters and reports a completion text. The text is the list of unloaded
 * vials from UnloadVialsFromLifters, followed after a blank line by the done or the aborted
 * message; when nothing was unloaded, only that message is shown.
 */
using System;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.LC;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    public class MaintainancePositions : VialAction, IAction
    {
        public MaintainancePositions()
        {
            m_ActionName = Resources.Action_MaintainancePositions;
            m_ActionDescription = Resources.Action_MaintainancePositions_Desc;
            m_RequiredModules = InstrumentModule.CE;
            m_PreOccupyModules = InstrumentModule.CE;
            m_ShowRunCompletionDialog = ActionState.Error | ActionState.Aborted | ActionState.Completed; ;
        }

        public void Run()
        {
            ReportStarting();
            try
            {
                SetStateRunning();
                UnloadVialsFromLifters(1, 33.0f);
                // A null or empty m_UnloadedVials means there is no vial list text, so the message
                // becomes just the status.
                if (string.IsNullOrEmpty(m_UnloadedVials))
                    m_UnloadedVials = ActionState.Aborted == m_ProgressingState ? Resources.AbortedProcessing : Resources.MaintainancePositions_Done;
                else
                {
                    // The two line breaks put a blank line between the vial list and the status.
                    m_UnloadedVials += Environment.NewLine;
                    m_UnloadedVials += Environment.NewLine;
                    m_UnloadedVials += ActionState.Aborted == m_ProgressingState ? Resources.AbortedProcessing : Resources.MaintainancePositions_Done;
                }
                ReportCompletion(m_UnloadedVials);
            }
            catch(Exception ex)
            {
                ReportError(ex);
                Reset();
            }
        }

        public override bool IsReadyToRun(out string localizedMessage)
        {
            localizedMessage = string.Empty;
            return true;
        }
    }
}
