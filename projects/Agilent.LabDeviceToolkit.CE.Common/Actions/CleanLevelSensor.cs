using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using System.IO.Ports;
using System.Threading;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System.Globalization;



namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    /// <summary>
    /// Cleans the level sensor with a cleaning vial: the operator places the vial, then the module
    /// removes overfill, runs the flush cycles and removes the remaining liquid before the vial is
    /// released.
    /// </summary>
    public class CleanLevelSensor : VialAction, IAction
    {
        /// <summary>
        /// Starts as the estimate for 8 cycles so GetEstimatedDuration has a value before Run; Run
        /// recomputes it from m_FlushCycles.
        /// </summary>
        private int m_TotalRunTimeInMilliSeconds = GetTotalRuntimeInMilliSeconds(8);

        private const double m_CleaningVialFillHeightCentiMeters = 1.5;      // the fill height of the cleaning vial corresponds to 1800 counts (or 1.5 cm) of HPGC Total (not 2 cm as is the flush cycle fill height)
        private const double m_CleaningProcedureDurationMinutes = 3.5;       // 3 identical flushing cycles plus an additional drinking procedure incl. final aspiration of the cleaning liquid lead to a total duration of the cleaning procedure of ~3.5 minutes

        private const int InitializationTimeInMilliSeconds = 2000;           // ~ 2.0 seconds
        private const int DurationOfOverfillRemovalInMilliSeconds = 8000;    // ~ 8.0 seconds
        private const int ImmersingSensingOrificeTimeInMilliSeconds = 1000;  // ~ 1.0 seconds
        private const int LevelSensorOnOffSwitchTimeInMilliSeconds = 100;    // ~ 0.1 seconds: the command VALVE:SWITCH 5,1 has to be sent 2x within 1 sec to be effective 
        private const int DrinkingMainTimeInMilliSeconds = 10000;            // ~10.0 seconds
        private const int DrinkingPauseInMilliSeconds = 1000;                // ~ 1.0 seconds
        private const int DrinkingFinalTimeInMilliSeconds = 3000;            // ~ 3.0 seconds
        private const int FinalLiquidRemovalTimeInMilliSeconds = 5000;       // ~ 5.0 seconds
        private const int CleanUpTimeInMilliSeconds = 2000;                  // ~ 2.0 seconds

        public CleanLevelSensor()
        {
            m_ActionName = Resources.Action_CleanLevelSensor;
            m_ActionDescription = Resources.Action_CleanLevelSensor_Desc;
            m_RequiredModules = InstrumentModule.CE;
            m_PreOccupyModules = InstrumentModule.CE;
            m_ShowRunCompletionDialog = ActionState.Completed;
            m_FlushCycles = 8;
        }

        public void Run()
        {
            ReportStarting();
            try
            {
                ReportProgress(Resources.Message_ProvidingVial, 0);
                SendCommandCE("RRPL");      // return all tower pins to upper position
                SendCommandCE(string.Format("TRAY:MOVEVIAL 4,{0}", m_VialPosition));        // release airlock for vial

                // Formatting uses the current culture so the fill height 1.5 and the duration 3.5
                // show the local decimal separator.
                NumberFormatInfo numberFormat = Thread.CurrentThread.CurrentCulture.NumberFormat;
                string actionMessageGlobalized = Resources.CleanLevelSensor_UserInstructions;
                string actionMessage = string.Format(numberFormat, actionMessageGlobalized, m_CleaningVialFillHeightCentiMeters, m_CleaningProcedureDurationMinutes);
                ReportProgress(Resources.Message_ProvidingVial, 1);
                DialogResult userInput = DialogResult.None;
                int vialState = 0;
                // Repeats until the tray reports a valid vial state, the operator cancels or
                // processing stops; a failed check shows the last error with OK/Cancel.
                do
                {
                    if (IsProcessing())
                    {
                        userInput = RequestFlushParameters(actionMessage);     // wait until the user placed the cleaning vial
                    }

                    if (IsProcessing())
                    {
                        string newVialConfiguration = SendCommandWithReplyParamCE(string.Format("TRAY:GETVIALSTATE? {0}", m_VialPosition), 1);
                        // int.Parse throws on a reply that is not an integer, which ends the run
                        // through the catch block.
                        vialState = int.Parse(newVialConfiguration);
                    }
                    else
                    {
                        userInput = m_Test.ShowMessageBox(Message(m_LastErrorMessage), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);
                    }
                }
                while (!InstrumentInfo.IsVialStateValid(vialState) && userInput == DialogResult.OK && IsProcessing());   // update the vial configuration


                if (DialogResult.OK == userInput && IsProcessing())
                {
                    // Example with 8 cycles: 10000 + 8 * 15100 + 5000 + 2000 = 137800 ms.
                    m_TotalRunTimeInMilliSeconds = GetTotalRuntimeInMilliSeconds(m_FlushCycles);	// overrides the default value in order to compensate for a possible deviation from the default drinking cycle number
                    // Progress per second of run time in percent: 100000 / 137800 is about 0.73
                    // for 8 cycles.
                    float progressRatio = 100000f / m_TotalRunTimeInMilliSeconds;

                    SetStateRunning();

                    SendCommandCE("VALVE:SWITCH 4,1");		// close rinsing pump vent for clogging removal
                    SendCommandCE(string.Format("VIALHANDLER:LOADVIAL {0}, {1}, {2}",
                                  (int)VialState.Replenish, (int)LifterPositionIndex.Capillary15mmAboveBottomOfVial, m_VialPosition));
                    // Two seconds' worth of progress are counted at once before the overfill wait
                    // starts.
                    m_CurrentProgressRatio = 2 * progressRatio;
                    ReportProgress(Resources.Message_ProvidingVial, (int)m_CurrentProgressRatio);
                    Wait(DurationOfOverfillRemovalInMilliSeconds, progressRatio, Resources.Message_ProvidingVial);
                    SendCommandCE("VALVE:SWITCH 4,0");		// open rinsing pump vent


                    // IsProcessing is checked at each cycle so an abort stops between cycles
                    // instead of finishing all of them.
                    for (int cycle = 0; cycle < m_FlushCycles && IsProcessing(); cycle++)
                    {
                        NumberFormatInfo numberFormatInfo = Thread.CurrentThread.CurrentCulture.NumberFormat;
                        string modeProgress = Resources.Message_FlushStep;
                        actionMessage = string.Format(numberFormatInfo, modeProgress, (cycle + 1), m_FlushCycles);

                        SendCommandCE(string.Format("VIALHANDLER:LOADVIAL {0}, {1}, {2}",
                                      (int)VialState.Replenish, (int)LifterPositionIndex.CapillaryAtBottomOfVial, m_VialPosition));
                        WaitForEvent((int)VialHandlerState.Ready, new TimeSpan(0, 0, 30), 1 * progressRatio, actionMessage);
                        m_CurrentProgressRatio += (1 * progressRatio);
                        m_CurrentProgress = (int)m_CurrentProgressRatio;
                        SendCommandCE("VALVE:SWITCH 5,1");     // switch Level Sensor from ERROR state to OK state (needs 2 sec) 
                        Wait(LevelSensorOnOffSwitchTimeInMilliSeconds, progressRatio, actionMessage);
                        SendCommandCE("VALVE:SWITCH 5,0");     // switch Level Sensor from ERROR state back to OK state

                        SendCommandCE(string.Format("VIALHANDLER:LOADVIAL {0}, {1}, {2}",
                                      (int)VialState.Replenish, (int)LifterPositionIndex.Capillary15mmAboveBottomOfVial, m_VialPosition));
                        // Drops the fractional progress so the following event wait, which adds
                        // 0.0, starts from a whole percent.
                        m_CurrentProgressRatio = m_CurrentProgress;
                        // The zero weight keeps this event wait from moving the progress bar; the
                        // timed waits below carry the progress.
                        WaitForEvent((int)VialHandlerState.Ready, new TimeSpan(0, 0, 30), 0.0f, actionMessage);

                        SendCommandCE("VALVE:SWITCH 5,1");		              // main drinking phase
                        Wait(DrinkingMainTimeInMilliSeconds, progressRatio, actionMessage);
                        SendCommandCE("VALVE:SWITCH 5,0");		              // pause
                        Wait(DrinkingPauseInMilliSeconds, progressRatio, actionMessage);
                        SendCommandCE("VALVE:SWITCH 5,1");		              // final drinking phase
                        Wait(DrinkingFinalTimeInMilliSeconds, progressRatio, actionMessage);
                    }

                    // The final removal is skipped after an abort, but the vial is still released
                    // below.
                    if (IsProcessing())
                    {
                        SendCommandCE(string.Format("VIALHANDLER:LOADVIAL {0}, {1}, {2}",
                                      (int)VialState.Replenish, (int)LifterPositionIndex.LowerAlignmentReplenish, m_VialPosition));
                        SendCommandCE("VALVE:SWITCH 4,1");	        // close rinsing pump vent
                        Wait(FinalLiquidRemovalTimeInMilliSeconds, progressRatio, Resources.CleanLevelSensor_RemoveRemainder);
                        SendCommandCE("VALVE:SWITCH 4,0");	        // open rinsing pump vent

                        SendCommandCE("VALVE:SWITCH 5,0");		      // switch back the Level Sensor to normal mode
                    }

                    // Runs for both completed and aborted runs so the vial is always given back to
                    // the tray; completion is reported only when not aborted.
                    CleanUpAndReleaseVial(VialState.Replenish, "");
                    if (ActionState.Aborted != m_ProgressingState)
                        ReportCompletion("");
                }

            }
            catch (Exception ex)
            {
                ReportProgress(Resources.Working_Error, m_CurrentProgress);
                m_ProgressingState = ActionState.Error;
                // The vial is released on failure too, with the exception text passed along.
                CleanUpAndReleaseVial(VialState.Replenish, ex.Message);
            }
        }

        /// <summary>
        /// Calculates the total duration of the cleaning process in milliseconds independent from the configured drinking cycle number
        /// </summary>
        public static int GetTotalRuntimeInMilliSeconds(int numberOfFlushCycles)
        {
            // Example with 8 cycles: 10000 + 8 * (1000 + 100 + 10000 + 1000 + 3000) + 5000 + 2000
            // = 137800 ms.
            return DrinkingMainTimeInMilliSeconds + (numberOfFlushCycles * (ImmersingSensingOrificeTimeInMilliSeconds + LevelSensorOnOffSwitchTimeInMilliSeconds + DrinkingMainTimeInMilliSeconds + DrinkingPauseInMilliSeconds + DrinkingFinalTimeInMilliSeconds)) + FinalLiquidRemovalTimeInMilliSeconds + CleanUpTimeInMilliSeconds;
        }

        public static int GetTotalRuntimeInSeconds(int numberOfFlushCycles)
        {
            // Adds 3 seconds per cycle on top of the timed waits; for 8 cycles 24 + 137 = 161 s,
            // with the milliseconds truncated by integer division.
            return 3 * numberOfFlushCycles + GetTotalRuntimeInMilliSeconds(numberOfFlushCycles) / 1000;
        }

        protected override int CalculateRuntimeSeconds(int numberOfFlushCycles)
        {
            return GetTotalRuntimeInSeconds(numberOfFlushCycles);
        }

        /// <summary>
        /// Estimated value of the action time in milliseconds
        /// </summary>
        public override int GetEstimatedDuration()
        {
            return m_TotalRunTimeInMilliSeconds;
        }


    }
}
