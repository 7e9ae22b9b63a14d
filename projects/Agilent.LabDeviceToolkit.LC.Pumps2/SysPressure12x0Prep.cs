/*
 * Prepares and tears down a system pressure test on a pump handled as ICL_Pump_Cetus.
 * ConfigureSysPressureTest records the dual-channel option and head type, builds channel-specific
 * purge valve prompts, blocks the system, opens the RDSIGMON channel and records the selected
 * channel. ParkHead, ClosePurgeValvePrep and Restore rely on the IsIndyPump, ChannelBSelected and
 * message properties it sets. ShowOpenPurgeValveDialog links ClosePurgeValvePrep to Restore, so
 * the reopen prompt appears only after the valve was closed. Restore also runs when the generic
 * finished handler fires.
 */
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class SysPressure12x0Prep : SysPressureTestBase
    {
        #region public methods

        public void ConfigureSysPressureTest()
        {
            // Reset so a Restore that comes before the valve is closed does not ask to reopen it.
            ShowOpenPurgeValveDialog = false;

            // Sets IsIndyPump, which the prompt texts below and GetCurrentPressure depend on.
            DetermineIndependentChannelStatus();
            AutoPrepareRun();

            if (!ConfigureSamplerAndPumpTest(false))
                return;

            if (IsIndyPump && mChannels != null)
            {
                // Only dual-channel pumps get these texts; otherwise the open and close messages
                // stay empty strings.
                InsertBlanknutDescription = $"{Strings.PressureTestStepDescInsertBlankNut}.\r\n" +
                                                Strings.PressureTestBlanknutBehindMixingPoint;

                var channel = ChannelStruct.IsChannelAXSelected(mChannels)
                    ? Strings.MessageChannelA
                    : Strings.MessageChannelB;
                OpenPurgeValveForPurgingDescription = string.Format(Strings.OpenPurgeValveOfChannelForPurging, channel);
                OpenPurgeValveMessage = string.Format(Strings.OpenTheChannelPurgeValve, channel);
                ClosePurgeValveMessage = string.Format(Strings.CloseTheChannelPurgeValve, channel);
            }

            if (!SetSystemBlock(true, false))
                return;

            if (!CheckPumpReady())
                return;

            // If the channel cannot be opened, the failure is reported and the channel loop is
            // skipped.
            if (!Instrument.OpenChannel(mICLPump.LcModule, "RDSIGMON"))
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.ErrorOpenRdChannel);
            }
            else if (mChannels != null)
            {
                // Each selected channel overwrites the stored result, so the last selected one
                // wins; with none selected, ChannelBSelected keeps its previous value.
                foreach (var channel in mChannels)
                {
                    if (!channel.Selected)
                        continue;

                    PluginData.ResultValues["Channel"].ValueStr = channel.ID.ToString();
                    // B, C and D all count as the B side, which switches the pressure reading to
                    // ACT:PRESB?.
                    ChannelBSelected = channel.ID == PumpChannel.B || channel.ID == PumpChannel.C ||
                                       channel.ID == PumpChannel.D;
                }
            }
        }

        public void ParkHead()
        {
            // Parks only after the reading falls below 5; if the automation stops first, nothing
            // is parked.
            if (!WaitTillPressureDecreased(5))
                return;

            var result = (mICLPump as ICL_Pump_Cetus).ParkHeadForSystemLeak();
            if (!result)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, result.ErrorMessage);
            }
        }

        public void ClosePurgeValvePrep()
        {
            ShowOpenPurgeValveDialog = true;

            // Set before closing so Restore asks to reopen the valve.
            ClosePurgeValve(ClosePurgeValveMessage);
        }

        public void Restore()
        {
            try
            {
                // Stop errors are ignored so the valve prompt and RestoreInstrument still run.
                mICLPump.Stop();
            }
            catch
            {
            }

            if (ShowOpenPurgeValveDialog)
            {
                OpenPurgeValve(OpenPurgeValveMessage);
                // Cleared so a second Restore, whether called directly or from the finished
                // handler, does not prompt again.
                ShowOpenPurgeValveDialog = false;
            }

            RestoreInstrument();
        }

        protected override void TestAutomation_GenericFinished(object sender, TestFinishEventArgs e)
        {
            Restore();

            base.TestAutomation_GenericFinished(sender, e);
        }

        #endregion public methods

        #region private properties

        private string OpenPurgeValveMessage { get; set; } = string.Empty;
        private string ClosePurgeValveMessage { get; set; } = string.Empty;

        private bool ShowOpenPurgeValveDialog { get; set; } = false;
        private bool IsIndyPump { get; set; } = false;
        private bool ChannelBSelected { get; set; } = true;

        #endregion private properties

        #region private methods

        private void DetermineIndependentChannelStatus()
        {
            // The HFDUAL module option marks the pump as dual-channel.
            IsIndyPump = mICLPump.LcModule.ModuleOptionsList.Contains("HFDUAL");
            PluginData.ResultValues["IsIndyPump"].ValueStr = IsIndyPump.ToString().ToLower();

            var installedHeadInfo = (mICLPump as ICL_Pump_Cetus).InstalledHeadInfo;
            // Head results are written only for a known type; any known type other than AtP is
            // reported as Prep.
            if (installedHeadInfo.HeadType != ICL_Pump_Cetus.HeadTypes.Unknown)
            {
                PluginData.ResultValues["HeadInfo"].ValueStr =
                    installedHeadInfo.HeadType == ICL_Pump_Cetus.HeadTypes.AtP ? Strings.RVHeadTypeValueAtop : Strings.RVHeadTypeValuePrep;
                PluginData.ResultValues["HeadType"].ValueStr = string.Format(Strings.RVHeadTypeInfoValue,
                    installedHeadInfo.PartNumber,
                    installedHeadInfo.MaximumPressure,
                    installedHeadInfo.MaximumFlow);
            }
        }

        /// <summary>
        /// Polls the pressure once per second while the automation runs. With readings 12, 7 and 4
        /// against a limit of 5, it waits twice and returns true. It returns false if the
        /// automation stopped, and then leaves the waiting comment in place.
        /// </summary>
        private bool WaitTillPressureDecreased(double maxPressure)
        {
            var curPressure = GetCurrentPressure();
            TestResult.SET_COMMENT = Strings.WaitingUntilPressureReleasedToContinue;

            while (IsTestAutomationRunning(false) && curPressure >= maxPressure)
            {
                // Waiting on the task blocks this thread for about one second.
                Task.Run(() => Thread.Sleep(1000)).Wait(); // wait one second
                curPressure = GetCurrentPressure();
            }

            if (IsTestAutomationRunning(false))
            {
                TestResult.SET_COMMENT = string.Empty;
                return true;
            }

            return false;
        }

        private double GetCurrentPressure()
        {
            // Dual-channel pumps on the B side read the second channel's pressure.
            if (IsIndyPump && ChannelBSelected)
            {
                return mICLPump.SendCommand<double>("ACT:PRESB?");
            }

            return mICLPump.SendCommand<double>("ACT:PRES?");
        }
        #endregion private methods

    }
}
