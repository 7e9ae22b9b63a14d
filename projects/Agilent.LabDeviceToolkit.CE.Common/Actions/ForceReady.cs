/*
 * Toggles the CE module between a forced ready state and its normal state, using flags in
 * InstrumentInfo. When no restore is pending, it clears user errors on the CE and detector
 * modules, sends PRSC 3, switches the cassette temperature analysis flag on if it was off while
 * recording the old value, and sets m_NeedToRestoreReadyState. The next run sees that flag and
 * sends PRSC 1 followed by RestoreReadyState(true) instead. An exception is reported and followed
 * by Reset.
 */
using System;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    public class ForceReady : ActionItem, IAction
    {
        public ForceReady()
        {
            m_ActionName = Resources.Action_ForceReady;
            m_ActionDescription = Resources.Action_ForceReady_Desc;
            m_RequiredModules = InstrumentModule.CE;
            // The only action in this folder that pre-occupies no module.
            m_PreOccupyModules = InstrumentModule.None;
            m_ShowRunCompletionDialog = ActionState.Error;
        }

        public void Run()
        {
            ReportStarting();
            try
            {
                SetStateRunning();
                ReportProgress(Resources.Working_Running, 0);

                if (InstrumentInfo.m_NeedToRestoreReadyState)
                {
                    // required to restore ready state even if segment is already in error state
                    SendCommand(m_CEModule, "PRSC 1", false);
                    ReportProgress(Resources.Working_Running, 50);
                    RestoreReadyState(true);
                }
                else
                {
                    SendCommand(m_CEModule, "CLER", false);     // clear user errors in CE
                    SendCommand(m_DetectorModule, "CLER", false);     // clear user errors in DAD
                    ReportProgress(Resources.Working_Running, 33);
                    SendCommand(m_CEModule, "PRSC 3", false);   // initializing CE
                    ReportProgress(Resources.Working_Running, 66);

                    // overwrite the value only if it was not already modified
                    string reply = SendCommandWithReplyParam(m_CEModule, "CASSETTETEMPERATUREENABLEANALYSIS?", 0, false);
                    // Only a reply that parses as a byte is used; otherwise the flag is left alone
                    // and nothing is recorded for restore.
                    byte analysisTemperatureFlag = 0;
                    if (byte.TryParse(reply, out analysisTemperatureFlag))
                    {
                        // A value of 1 needs nothing restored; any other value, such as 0, is
                        // saved and replaced by 1.
                        if (1 != analysisTemperatureFlag)
                        {
                            InstrumentInfo.m_NeedToRestoreCASSETTETEMPERATUREENABLEANALYSIS = true;
                            InstrumentInfo.m_ValueToRestoreCASSETTETEMPERATUREENABLEANALYSIS = analysisTemperatureFlag;
                            SendCommand(m_CEModule, "CASSETTETEMPERATUREENABLEANALYSIS 1", false);   // sets temperature enable analysis flag ON if it was set to OFF explicitly by the user
                        }
                    }

                    // Set only after the commands above succeed; an exception before this point
                    // leaves it unset, so the next run takes this branch again.
                    InstrumentInfo.m_NeedToRestoreReadyState = true;
                }
                ReportCompletion(string.Format(Resources.ForceReady_Done, Resources.Module_CE));
            }
            catch (Exception ex)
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
