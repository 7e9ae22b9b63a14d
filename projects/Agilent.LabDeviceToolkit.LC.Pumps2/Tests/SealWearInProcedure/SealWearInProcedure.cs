namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.SealWearInProcedure
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.LC.Data;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
    using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
    using Agilent.LabDeviceToolkit.Windows.Forms;
    using Agilent.LabDeviceToolkit.Xml;

    /// <summary>
    /// This test procedure performs a sealwash for aegir and a seal wear-in for Binary, leaving them ready for use again.
    /// </summary>
    /// <seealso cref="PumpTestBase" />
    public class SealWearInProcedure : PumpTestBase
    {
        /// <summary>
        /// Signals for visualizing the seal wear-in progress
        /// </summary>
        private enum Plot
        {
            Pressure,
            Flow,
            Ripple,
        }

        /// <summary>
        /// Different types of subscriptions
        /// </summary>
        private enum SignalSubscription
        {
            None,
            Purge,
            WearIn,
        }

        /// <summary>
        /// Gets or sets the target pressure for sealwash/wearin.
        /// </summary>
        private int TargetPressure { get; set; } = 380;

        /// <summary>
        /// Gets or sets the kprs pid default
        /// </summary>
        private string KprsPidDefault { get; set; } = "0.5,15.0,250.0";

        /// <summary>
        /// Gets or sets the minimum run time. The procedure keeps running until the minimum run time is reached
        /// and exactly fulfills the exit conditions, or until the maximum run time is reached.
        /// </summary>
        private TimeSpan MinRunTime { get; set; } = TimeSpan.FromMinutes(15);

        /// <summary>
        /// Gets or sets the maximum run time.
        /// </summary>
        private TimeSpan MaxRunTime { get; set; } = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Gets or sets the signals for all plots.
        /// </summary>
        private Dictionary<Plot, SIGNAL> Signals { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether receiving actuals is recording.
        /// </summary>
        private bool RecordActual { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the purge procedure is skipped entirely.
        /// </summary>
        private bool SkipPurge { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pump is already stopped.
        /// </summary>
        private bool PumpStopped { get; set; }

        /// <summary>
        /// Gets or sets the time when the procedure has started
        /// </summary>
        private DateTime TimeStart { get; set; }

        /// <summary>
        /// Gets or sets the total duration for the wear-in
        /// </summary>
        private DataResultValue ResultDuration { get; set; }

        /// <summary>
        /// Gets or sets the flow status of the wear-in
        /// </summary>
        private DataResultValue StatusFlow { get; set; }

        /// <summary>
        /// Gets or sets the pressure status of the wear-in
        /// </summary>
        private DataResultValue StatusPressure { get; set; }

        /// <summary>
        /// Send cancel signal for stopping procedure
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void TestAutomation_GenericFinished(object sender, TestFinishEventArgs e)
        {
            // The token is cancelled before cleanup begins.
            this.TokenSource.Cancel();  // cancel procedure on user stop

            // Cleanup failures are only logged, so the base handler below always runs.
            try // try to cleanup
            {
                this.StopPump(); this.StopSignals();
            }
            catch(Exception ex)
            {
                this.EPTrace.Error("Cleanup - de-register event handler: " + ex.Message);
            }

            base.TestAutomation_GenericFinished(sender, e);
        }

        /// <summary>
        /// Stops the pump.
        /// </summary>
        private void StopPump()
        {
            // StopPump runs both at the end of StepWearIn and when the test finishes; the flag
            // keeps the stop commands from being sent twice.
            if (this.PumpStopped) return;
            this.mICLPump?.SendCommand("STOP;KPRS:STOP;FLOW 0;");

            // restore default - only 1312B requires this, needs a clean exit
            if (this.mICLPump != null && this.mICLPump is ICL_Pump_G1312B)
            {
                // Puts back the PID read in StepPrepare, or the built-in default string if that
                // read was not accepted.
                this.mICLPump.SendCommand("KPRS:~PID " + this.KprsPidDefault);
            }

            this.PumpStopped = true;
        }

        /// <summary>
        /// Prepare the procedure and show dialog msg box.
        /// </summary>
        public void StepPrepare()
        {
            DataLimit data;
            // The limit range, in minutes, overrides the 15 and 30 minute defaults.
            if (base.PluginData.Limits.TryGetValue("SealWearInRunTime", out data))
            {
                this.MaxRunTime = TimeSpan.FromMinutes(data.XmlItemAsRange.UPPERLIMIT);
                this.MinRunTime = TimeSpan.FromMinutes(data.XmlItemAsRange.LOWERLIMIT);
            }

            // help the developer, shorten maintime to stop procedure
            if (this.mICLPump.LcModule.IsSimulator)
            {
                this.ShowMessageBox(
                    "LC Simulator detected: \r\n * Pressure & Flow simulation is active\r\n * purge and run times will be reduced\r\n * have fun!",
                    UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
                // The simulator runs between 1 and 3 minutes instead.
                this.MaxRunTime = TimeSpan.FromMinutes(3);
                this.MinRunTime = TimeSpan.FromMinutes(1);

                // fake run time and save it to the test definition
                try
                {
                    // Writes the shortened times back into the test definition; the empty catch
                    // lets the run go on when no limit entry exists.
                    data.XmlItemAsRange.UPPERLIMIT = this.MaxRunTime.TotalMinutes;
                    data.XmlItemAsRange.LOWERLIMIT = this.MinRunTime.TotalMinutes;
                }
                catch
                {
                }
            }

            // All three result values are required; if any one is missing the step throws.
            if (base.PluginData.ResultValues.TryGetValue("WearInDuration", out var r) && base.PluginData.ResultValues.TryGetValue("WearInFlowStatus", out var f) && base.PluginData.ResultValues.TryGetValue("WearInPressureStatus", out var p))
            {
                this.ResultDuration = r;
                this.StatusFlow = f;
                this.StatusPressure = p;
            }
            else
            {
                throw new Exception("WearInFlowStatus or WearInPressureStatus missing in test definition!");
            }

            // display window and wait till user confirms
            var prepareDialog = new PrepareDialogStandard()
            {
                Title = Strings.DlgPrepare_Title,
                Message = Strings.SealWearIn_Text_PrepareDialog
            };

            // Binary pumps allow a single channel, the other pumps several.
            prepareDialog.SetSelectionRule(this.mICLPump is ICL_Pump_Binary
                ? SelectionRule.CHANNEL_SINGLE
                : SelectionRule.CHANNEL_MAX_TWO);

            prepareDialog.SetChannels(this.mICLPump, this.mICLPump.Channels.ConvertAll(channel => channel.ToString()).ToArray(), new List<string>() { "5" }, new List<string>() { this.mICLPump.LcModule.IsSimulator ? "1" : "2" });
            prepareDialog.IsPurgingEnforced = false;

            if (DialogResult.Cancel == this.ShowDlgModal(prepareDialog))
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, string.Empty);
            }
            else
            {
                // Purge is skipped when it is not chosen in the dialog.
                this.SkipPurge = !prepareDialog.Purge;
                this.PumpStopped = false;
                this.mPurgeParams = new List<ChannelStruct>(prepareDialog.Channels);
                foreach (var ch in this.mPurgeParams.Where(ch => ch.Selected))
                {
                    // Only the channels selected in the dialog are switched.
                    this.HandleReply(this.mICLPump.SetChannel(ch.ID));     // pump module allows only the selected channel to be switched on
                }

                // Flow is zeroed before the pump is switched on.
                this.mICLPump.Flow = 0;     // set flow to zero for counter protection
                this.mICLPump.SendCommand("FRMP 100");

                // make a backup of the original pid value
                if (this.mICLPump is ICL_Pump_G1312B)
                {
                    // Only a G1312B has its PID backed up; a rejected reply keeps the default
                    // string.
                    var x = this.mICLPump.SendCommand("KPRS:~PID?");
                    if (x.IsAcceptedCommand)
                    {
                        this.KprsPidDefault = x.Reply;
                    }
                }

                //// switch pump on
                if (!this.mICLPump.SwitchOn())
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.SealWearInProcedure_Text_Switching_pump_on_failed);
                }

                // The full limit applies until StepWearIn; there Aegir lowers it to the target
                // pressure.
                this.SetMaxPressure(this.mICLPump.HighPressureLimit);
                this.SetMaxPressureAsHIPR();

                // target for pressure ramp - HIPR - 20 as offset
                this.TargetPressure = this.mICLPump.HighPressureLimit - 20;

                // clear all signals
                this.Signals = new Dictionary<Plot, SIGNAL>();
                // Nothing is recorded until SetSignalSubscription fills the signals.
                this.RecordActual = false;

                // subscribe to actuals
                this.OnActual += this.SealWearInProcedure_OnActual;
            }
        }

        /// <summary>
        /// Execute purging or skip it completely
        /// </summary>
        public void StepPurge()
        {
            if (this.SkipPurge)
            {
                base.Procedure.CurrentStep.STEPSTATUS = STEPSTATUS.Skipped;
            }
            else
            {
                if (this.mICLPump.LcModule.IsSimulator)
                {
                    this.mICLPump.SendCommand("~sim:res 3");
                }

                this.OpenPurgeValve();
                // Purge signals are recorded only while DoPurge runs; None clears them afterwards.
                this.SetSignalSubscription(SignalSubscription.Purge);
                this.DoPurge();
                this.SetSignalSubscription(SignalSubscription.None);

                // after the purge: restore flow=0
                this.mICLPump.Flow = 0;
            }
        }

        /// <summary>
        /// Execute the wear-in procedure
        /// </summary>
        public void StepWearIn()
        {
            // The valve is closed before pressure is built.
            this.ClosePurgeValve();

            if (this.mICLPump.LcModule.IsSimulator)
            {
                this.mICLPump.SendCommand("~sim:res 150");
            }

            // resistive and aegir need different preparation for the test
            if (this.mICLPump is ICL_Pump_Binary)
            {
                this.mICLPump.SendCommand("COMP 50,0,0;CCBL -5,-5;CSTR -1!");
            }
            else
            {
                this.mICLPump.SendCommand("CBLT 100;STRK -1!");
            }

            // Recording starts before the clock, so flow samples cover the whole timed run.
            this.SetSignalSubscription(SignalSubscription.WearIn);
            this.TimeStart = DateTime.UtcNow;
            var pumpFlow = 5d;
            TimeSpan duration;

            // setup the pressure ramp
            if (this.mICLPump is ICL_Pump_Aegir)
            {
                // Aegir builds pressure by capping the maximum at the target and running a flow of
                // 5.
                this.SetMaxPressure(this.TargetPressure);
                this.SetMaxPressureAsHIPR();

                this.mICLPump.SendCommand("FRMP 40");
                this.mICLPump.Flow = pumpFlow;
            }
            else
            {
                if (this.mICLPump is ICL_Pump_G1312B)
                {
                    // This PID is temporary; StopPump restores the saved value.
                    this.mICLPump.SendCommand("KPRS:~PID 1.0,5.0,250.0");
                }

                // kprs ramp which can be used for aegir in future as well - but needs to be tested
                var x = mICLPump.SendCommand($"KPRS:STRT {this.TargetPressure},-{pumpFlow.ToString(System.Globalization.CultureInfo.InvariantCulture)},99999");

                // The ramp command formats the flow with the invariant culture so the decimal
                // separator is '.' on any locale; a rejected command fails the test.
                if (!x.IsAcceptedCommand)
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.SealWearInProcedure_Text_Failed_to_start_pressure_ramp + "\r\n" + x.CodeDescriptionLocalized);
                }
            }

            // run procedure till exit condition or time out event has been reached
            duration = TimeSpan.Zero;
            var exitConditionReached = false;

            // The loop ends on user stop, on the exit condition, or on the first poll after
            // MaxRunTime has passed, since the check uses <=.
            while (this.IsTestAutomationRunning(false) && duration <= this.MaxRunTime && !exitConditionReached)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
                duration = DateTime.UtcNow.Subtract(this.TimeStart);
                // Shown in minutes with one decimal, e.g. 15.43 min gives 15.4.
                this.ResultDuration.Value = Math.Round(duration.TotalMinutes, 1);

                // check exit conditions: target pressure reached for 20s
                if (duration < this.MinRunTime) continue;

                var avgDuration = TimeSpan.FromSeconds(20);
                // Last() needs at least one pressure sample and throws on an empty signal.
                var currentPressure = this.Signals[Plot.Pressure].GetSignalDataY().Last();
                var flowValuesTemp = this.Signals[Plot.Flow].GetSignalDataY();
                // Window length in samples: with the 1/60 step set in ExtractSignalData, 20 s is
                // 0.333 min / 0.01667, about 20; the cast truncates.
                var minSampleSize = (int)(avgDuration.TotalMinutes / this.Signals[Plot.Flow].X_STEP);

                // collect some data before evaluation
                if (flowValuesTemp.Length <= minSampleSize) continue;

                // sample range is limited by previous defined duration
                var flowValues =
                    flowValuesTemp.ToList()
                        .Skip(Math.Max(0, flowValuesTemp.Count() - minSampleSize))
                        .ToList();

                // Only the last window is evaluated, e.g. the last 20 flow samples.
                var max = flowValues.Max();
                var min = flowValues.Min();
                var avg = flowValues.Average();
                var slope = 0d;
                var offset = 0d;
                this.CalculateLinFit(flowValues.ToArray(), this.Signals[Plot.Flow].X_STEP, 0, ref slope, ref offset);

                // check exit requirements
                var xPressureLowCond = currentPressure > this.TargetPressure * 0.8;
                // Pressure must exceed 80 % of target, e.g. target 380 needs more than 304; flow
                // must vary by less than 0.3 and have a slope of at most 0.3.
                var xFlowCond = Math.Abs(max - min) < 0.3 && slope <= 0.3;
                // Both conditions must hold on the same poll; they are re-checked every second.
                exitConditionReached = xPressureLowCond && xFlowCond;

                // visual feedback
                this.StatusPressure.ValueStr = xPressureLowCond ? Strings.SealWearInProcedure_StepWearIn_OK : Strings.SealWearInProcedure_StepWearIn_Too_low;
                this.StatusPressure.IsValid = xPressureLowCond;
                this.StatusFlow.ValueStr = xFlowCond ? Strings.SealWearInProcedure_StepWearIn_OK : Strings.SealWearInProcedure_StepWearIn_Unstable;
                this.StatusFlow.IsValid = xFlowCond;
            }

            // A stopped test records no flow drop and is not marked passed.
            if (!this.IsTestAutomationRunning(false)) return;

            // result value - flowDrop
            this.TestResult.SET_COMMENT = exitConditionReached
                ? string.Empty
                : Strings.SealWearInProcedure_StepWearIn_Maximum_wear_in_runtime_reached;

            var flowResults = this.Signals[Plot.Flow].GetSignalDataY().ToList();
            var minSampleSizeAvg = (int)(TimeSpan.FromSeconds(20).TotalMinutes / this.Signals[Plot.Flow].X_STEP);
            // The start window skips the first 2 minutes on Aegir and 1 minute otherwise, i.e. 120
            // or 60 samples at the 1/60 step.
            var offsetStart = this.mICLPump is ICL_Pump_Aegir ? 2 : 1;
            // The simulator takes the first sample as the start value; otherwise about 20 samples
            // after the offset are averaged, and Average throws if none remain.
            var avgFlowStart = this.mICLPump.LcModule.IsSimulator ? flowResults.First() : flowResults
                                 .Skip((int)(offsetStart / this.Signals[Plot.Flow].X_STEP))
                                 .Take(minSampleSizeAvg)
                                 .Average();
            // The end value averages the last ~20 samples; with fewer, Skip gets a negative count
            // and all samples are used.
            var avgFlowEnd = flowResults.Skip(flowResults.Count() - minSampleSizeAvg).Average();
            // FlowDrop is start minus end, rounded to 3 decimals, e.g. 5.012 - 4.870 = 0.142.
            this.PluginData.ResultValues["FlowDrop"].Value = Math.Round(avgFlowStart - avgFlowEnd, 3);

            // stop procedure as early as possible - wear-in finished
            this.StopPump();

            // release pressure before cleaning up
            if (!this.WaitTillPressureDecreased(20)) return;

            // all done, without errors!
            this.TestStatus = TESTSTATUS.Passed;
        }

        /// <summary>
        /// Waits till pressure decreased to a defined value
        /// </summary>
        /// <param name="maxPressure">The maximum pressure.</param>
        /// <returns><c>true</c> if pressured decreased, else <c>false</c></returns>
        private bool WaitTillPressureDecreased(double maxPressure)
        {
            var currentPressure = this.Signals[Plot.Pressure].GetSignalDataY().Last();
            this.TestResult.SET_COMMENT = Strings.WaitingUntilPressureReleasedToContinue;
            // Polls once a second until pressure drops below the limit or the test stops.
            while (this.IsTestAutomationRunning(false) && currentPressure >= maxPressure)
            {
                // waiting for the pressure to drop under
                Task.Run(() => Thread.Sleep(1000)).Wait();
                currentPressure = this.Signals[Plot.Pressure].GetSignalDataY().Last();
            }
            // Returns false on stop; the waiting comment stays and StepWearIn does not set PASSED.
            if (this.IsTestAutomationRunning(false))
            {
                this.TestResult.SET_COMMENT = string.Empty;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Fires when receiving a message for actual signals (e.g. flow, pressure).
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ComponentDataEventArgs"/> instance containing the event data.</param>
        private void SealWearInProcedure_OnActual(object sender, ComponentDataEventArgs e)
        {
            // Actuals from other modules, or arriving while recording is off, are dropped.
            if (!this.RecordActual) return;
            var data = e.Data as LCActualsData;
            if (data == null) return;
            if (data.ModuleUniqueIdentifier != this.mICLPump.ModuleID) return;

            this.ExtractSignalData(data, "ACT:PRES", Plot.Pressure);
            this.ExtractSignalData(data, "ACT:FLOW", Plot.Flow);
            this.ExtractSignalData(data, "ACT:RIPL", Plot.Ripple);
        }

        /// <summary>
        /// Extracts the signal data from an actual message.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="actual">The actual (name) to extract.</param>
        /// <param name="plot">The target plot.</param>
        private void ExtractSignalData(LCActualsData data, string actual, Plot plot)
        {
            // Plots absent from Signals, as after SignalSubscription.None, are ignored.
            if (!this.Signals.ContainsKey(plot)) return;
            var sig = this.Signals[plot];

            var val = data.GetActualDoubleParam(actual);
            if (!sig.X_STEPSpecified)
            {
                // The step is set once, on the first sample: 1/60 minute per point.
                sig.SET_XSTEP(0, 1d / 60);
            }

            sig.AddDataPointY(val);
        }

        /// <summary>
        /// Sets the signal subscription for visualization.
        /// </summary>
        /// <param name="subType">Type of the sub.</param>
        private void SetSignalSubscription(SignalSubscription subType)
        {
            // Recording is paused and the signals cleared before refilling, so the handler never
            // writes into a half-built set.
            this.RecordActual = false;
            this.Signals.Clear();
            if (subType == SignalSubscription.None) return;

            // Signal names are built from the enum, e.g. "Signal_Pressure_WearIn".
            this.Signals.Add(Plot.Pressure, this.PluginData.Signals["Signal_Pressure_" + subType].TestXmlItem);
            this.Signals.Add(Plot.Flow, this.PluginData.Signals["Signal_Flow_" + subType].TestXmlItem);
            this.Signals.Add(Plot.Ripple, this.PluginData.Signals["Signal_Ripple_" + subType].TestXmlItem);

            if (!this.mICLPump.ActivateActual(new[] { "ACT:PRES", "ACT:FLOW", "ACT:RIPL" }))
            {
                // On failure recording stays off.
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, "Failed to activate monitor data from device!");
                return;
            }

            // wait a little to let the actuals being transmitted properly
            Thread.Sleep(1);
            this.RecordActual = true;
        }

        /// <summary>
        /// Stops the signal subscription and de-register event handlers.
        /// </summary>
        private void StopSignals()
        {
            this.RecordActual = false;
            // The handler is attached in StepPrepare and detached only here.
            this.OnActual -= this.SealWearInProcedure_OnActual;
        }
    }
}
