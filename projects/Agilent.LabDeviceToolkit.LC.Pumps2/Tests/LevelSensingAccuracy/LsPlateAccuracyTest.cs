/*
 * Runs a level-sensing plate accuracy test. For each load cell, the operator places a bottle on
 * the plate and the pump draws from it, and the drop in weight read from the plate's signal is
 * compared with the volume pumped. The test automation calls StepPrepare, StepPurge,
 * StepMeasurement and StepEvaluation in turn. StepPrepare sets the pump, the level-sensing module,
 * the channel and the Status value that the later steps use. Results maps each cell to its
 * LsPlateResult, and its last entry is treated as the cell being measured, including by the
 * NewSignalData callback that receives subscribed signal data. Handlers hooked on start undo the
 * filter and pump settings when the test finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Extensions;
using System.Threading;
using System.Threading.Tasks;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.LevelSensingAccuracy
{
    public class LsPlateAccuracyTest : PumpTestBase
    {
        #region Constants

        /// <summary>
        /// Flow used for the optional purge step and, on pumps without an automated purge valve, as
        /// the flow set while measuring.
        /// </summary>
        private const double PurgeFlowMl = 5;
        private const double MeasurementFlowMl = 5;
        /// <summary>
        /// Only appears in the purge comment text.
        /// </summary>
        private const double PreparePurgeVolumeMl = 10;
        /// <summary>
        /// Volume passed to the purge command while measuring on pumps with an automated purge
        /// valve, and the reference from which the measured weight drop is subtracted to give
        /// Delta.
        /// </summary>
        private const double MeasureVolumeMl = 5;

        #endregion

        #region Properties

        /// <summary>
        /// Length of each cell's measured window; InitiatePumping runs the purge for twice this, so
        /// pumping goes on until StopPumping ends it.
        /// </summary>
        private TimeSpan MeasurementTime => TimeSpan.FromMinutes(1);

        private TimeSpan PurgeTime => TimeSpan.FromMinutes(2);

        /// <summary>
        /// Pause after pumping starts, before the initial weight is read.
        /// </summary>
        private TimeSpan WaitTimeAfterStartingPump { get; } = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Defaults to true; StepPrepare overwrites it with the dialog choice, and StepPurge does
        /// nothing when it is false.
        /// </summary>
        private bool Purge { get; set; } = true;

        #endregion

        // ReSharper disable once MemberCanBeMadeStatic.Local
        private ICL_SlaveBase LsModule { get; set; }

        private PumpChannel MeasurementChannel { get; set; }

        /// <summary>
        /// Looked up again on each access from the first required module type in the test XML, so
        /// it reflects the instrument at the time of the call.
        /// </summary>
        private List<ICL_Pump> InstrumentPumps
        {
            get { return mICLInstr.GetModules<ICL_Pump>(TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES[0]); }
        }

        /// <summary>
        /// Filled by StepMeasurement in LoadCell enum order; its Last() entry is taken as the cell
        /// currently being measured.
        /// </summary>
        private Dictionary<LoadCell, LsPlateResult> Results { get; }
        /// <summary>
        /// Set at the end of StepPrepare; StepPurge and StepMeasurement write progress text into
        /// it, so they depend on StepPrepare having reached its end.
        /// </summary>
        private DataResultValue Status { get; set; }


        public LsPlateAccuracyTest()
        {
            Results = new Dictionary<LoadCell, LsPlateResult>();
            // Subscribed once here; the Started handler then registers the finishing handlers for
            // each run.
            TestAutomation.Started += LevelSensingAccuracyTest_Started;
        }

        // ReSharper disable once InconsistentNaming
        public void StepPrepare()
        {
            // Finds the module under test, lets the operator pick a pump and a channel, switches
            // the pump on and prepares the valve; any cancel or failure ends the test through
            // ErrorAction and returns early.
            LsModule = mICLInstr.GetModule<ICL_SlaveBase>(ModuleUnderTest.ModuleUniqueIdentifier);


            if (!SelectPump()) return;

            var prepareDlg = new PrepareDialogStandard
            {
                Title = Strings.DlgPrepare_Title,
                Message = string.Format(Strings.LSAccuracyTest_StepPrepare_PrepareMessage, LsModule.ModuleID)
            };

            // The dialog allows a single channel, and First() below takes the ID of the selected
            // one.
            prepareDlg.SetSelectionRule(SelectionRule.CHANNEL_SINGLE);
            // Offers every pump channel, with the purge flow and purge time formatted with "#", so
            // 5 and 2 minutes show as "5" and "2".
            prepareDlg.SetChannels(mICLPump, mICLPump.Channels.ConvertAll(channel => channel.ToString()).ToArray(),
                new List<string>(1) { PurgeFlowMl.ToString("#") },
                new List<string>(1) { PurgeTime.TotalMinutes.ToString("#") });
            // Purging cannot be skipped when the product level is below 40.
            prepareDlg.IsPurgingEnforced = CurrentProductLevel<40;

            if (DialogResult.Cancel == ShowDlgModal(prepareDlg))
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, "");
                return;
            }

            MeasurementChannel = prepareDlg.Channels.ToList().Where(c => c.Selected).First().ID;
            // The channel is recorded in the result values as well as set on the pump.
            PluginData.ResultValues["SelectedChannel"].ValueStr = MeasurementChannel.ToString();
            mICLPump.SetChannel(MeasurementChannel);

            Purge = prepareDlg.Purge;

            if (!mICLPump.SwitchOn())
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, Strings.ErrorPumpOn);
                return;
            }

            // Clearing here lets StepMeasurement add each cell again on a rerun without hitting a
            // duplicate key.
            Results.Clear();

            // Sent to every pump of the required type, not only the selected one.
            InstrumentPumps.ForEach(p => p.SendCommand("REMOTECLIENT:TEARDOWN 'SolventLevelVol'"));
            // Pumps with an automated purge valve switch it by command while pumping; all other
            // pumps have the valve opened here.
            if (!mICLPump.AutomatedPurgeValve)
            {
                OpenPurgeValveWithReturnValue(string.Empty);
            }

            Status = PluginData.ResultValues["StatusInfo"];
        }

        // ReSharper disable once InconsistentNaming
        public void StepPurge()
        {
            // Runs only if the operator left purging enabled.
            if (!Purge) return;

            TestResult.SET_COMMENT = string.Format(Strings.LSAccuracyTest_PurgeComment, PreparePurgeVolumeMl,
                PurgeTime.TotalSeconds, PurgeFlowMl);
            // Counts PurgeTime down in Status on a background task while PurgePump runs on this
            // thread.
            var progress = StartProgressTask("", Status, Strings.LSAccuracyTest_Status_PurgeTimeRemaining, PurgeTime,
                TokenSource.Token);
            var ret = mICLPump.PurgePump(MeasurementChannel, PurgeFlowMl, PurgeTime, TokenSource.Token);

            // On abort or cancellation, returns without reporting the purge result.
            if (!IsTestAutomationRunning(false) || TokenSource.IsCancellationRequested)
                return;

            // Gives the countdown up to 5 more seconds to end before Status is hidden.
            progress.Wait(TimeSpan.FromSeconds(5));
            Status.TestXmlItem.SHOWTOUSER = false;
            Status.TestXmlItem.COMPLETETOSHOW = false;

            // A failed purge aborts the test and includes the reply text; a successful one clears
            // the purge comment.
            if (!ret.Succeeded)
                this.ErrorAction(TESTSTATUS.AbortedbySystem, string.Format(Strings.PurgeFailed, ret));
            else
                TestResult.SET_COMMENT = string.Empty;
        }

        public void StepMeasurement()
        {
            // Measures each LoadCell value in enum order; a failed cell or stopped automation ends
            // the loop, which leaves the later cells out of Results.
            Status.ValueStr = Strings.LevelSensingAccuracyTest_StepMeasurement_Preparing_measurement;
            PluginData.ResultValues["MeasurementVolume"].Value = MeasureVolumeMl;

            foreach (LoadCell cell in Enum.GetValues(typeof(LoadCell)))
            {
                // CreateForCell takes this cell's result values from PluginData.
                var results = LoadCellEpcResult.CreateForCell(cell, PluginData);
                Results.Add(cell, new LsPlateResult(cell, results));
                // The cell is added before it is measured, so Last() here and in NewSignalData
                // refers to it.
                if (!MeasureCell(Results.Last().Value) || !IsTestAutomationRunning(false))
                    return;
            }
        }

        // ReSharper disable once InconsistentNaming
        public void StepEvaluation()
        {
            // Passes only when every cell in Results has a valid Delta; cells skipped by an early
            // stop are not in Results and are not checked.
            if (Results.Any(lc => !lc.Value.Results.Delta.IsValid))
            {
                TestResult.SET_COMMENT = Strings.ResultComment_NotAllResultsInLimit;
                ShowMessageBox(Strings.LSAccuracyTest_LimitsFailed, UIMessageDialog.Icons.ErrorIcon);
                TestAutomation.Finish(TESTSTATUS.Failed);
            }
            else
            {
                TestAutomation.Finish(TESTSTATUS.Passed);
            }
        }

        // Is called before the test starts execution
        private void LevelSensingAccuracyTest_Started(object sender, TestStartEventArgs e)
        {
            // Removing a handler before adding it keeps a single registration when the test is
            // started more than once.
            TestAutomation.Finishing -= LevelSensingAccuracyTest_Finishing;
            TestAutomation.Finishing += LevelSensingAccuracyTest_Finishing;

            TestAutomation.Finished -= LevelSensingAccuracyTest_Finished;
            TestAutomation.Finished += LevelSensingAccuracyTest_Finished;
        }

        // Is called before the test calls Finished
        private void LevelSensingAccuracyTest_Finishing(object sender, TestFinishEventArgs e)
        {
            // Unsubscribes itself first, so it runs once per registration even if the cleanup
            // throws.
            TestAutomation.Finishing -= LevelSensingAccuracyTest_Finishing;

            try
            {
                DeactivateSignals();
                // Restores filter setting 1 on cells 1 to 6, undoing the 0 that MeasureCell sets
                // for each cell; the null check covers a run that ended before StepPrepare found
                // the module.
                LsModule?.SendCommand(
                    "lc:use:filter 1,1;lc:use:filter 2,1;lc:use:filter 3,1;lc:use:filter 4,1;lc:use:filter 5,1;lc:use:filter 6,1");
                // Ends the purge on automated-valve pumps and otherwise sends a reset command; the
                // null checks cover a run that ended before a pump was chosen.
                if (mICLPump?.AutomatedPurgeValve ?? false)
                {
                    mICLPump.SendCommand("PURG 0");
                }
                else
                {
                    mICLPump?.SendCommand("COSY:RSET;");
                }
            }
            catch (Exception exception)
            {
                // Errors are logged so that cleanup does not throw out of the finishing event.
                EPTrace.Error("Cleanup - de-register event handler: " + exception.Message);
            }
        }

        private void LevelSensingAccuracyTest_Finished(object sender, TestFinishEventArgs e)
        {
            EPTrace.Info("Finished handler starts");
            // Unsubscribes itself so that it runs once per start.
            TestAutomation.Finished -= LevelSensingAccuracyTest_Finished;

            try
            {
            }
            catch (Exception exception)
            {
                EPTrace.Error("Cleanup - close channels: " + exception.Message);
            }

            EPTrace.Info("Finished handler done");
        }

        // ReSharper restore InconsistentNaming
        private bool SelectPump()
        {
            // With no pumps the test aborts, a single pump is taken directly, and several pumps
            // are offered in a selection dialog; the method returns false whenever the test was
            // aborted.
            var avaialblePumps = InstrumentPumps;
            if (avaialblePumps.Count == 0)
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, Strings.ErrNoValidPump);
                return false;
            }

            if (avaialblePumps.Count == 1)
            {
                mICLPump = avaialblePumps[0];
            }
            else
            {
                var pumps = avaialblePumps.Select(p => p.ModuleID);
                var d = new ModuleSelection();
                d.SetModules(pumps.ToArray());
                if (ShowDlgModal(d) == DialogResult.Cancel)
                {
                    this.ErrorAction(TESTSTATUS.AbortedbySystem, "");
                    return false;
                }

                mICLPump = mICLInstr.GetModule<ICL_Pump>(d.SelectedModule);
            }

            PluginData.ResultValues["SelectedPump"].ValueStr = mICLPump.ModuleID;
            // Flow is set to 0 and the module is passed to AddRestoreModule before any measurement
            // starts.
            mICLPump.Flow = 0;
            AddRestoreModule(mICLPump.LcModule);
            if (mICLPump.LcModule.IsSimulator && mICLPump.AutomatedPurgeValve)
            {
                // Some firmwares (2.33, but not 2.28) seem to break on synthesizer pumps if we try to set a pressure limit
                // that is above the pump's max pressure. So for simulators, we override the default parameter to be in 
                // a range where we know thats not an issue.
                mICLPump.SendCommand("~rstr 2.5");
            }
            return true;
        }


        private bool MeasureCell(LsPlateResult result)
        {
            // Prompts for the bottle, sets the cell's filter to 0, and starts pumping. It reads
            // the weight after WaitTimeAfterStartingPump and again after MeasurementTime, then
            // stops pumping and stores the drop. A false result means the test was aborted.
            var cell = result.Cell;
            if (DialogResult.Cancel ==
                ShowMessageBox(string.Format(Strings.LSAccuracyTest_MoveBottleToScale, cell),
                    UIMessageDialog.Icons.NoticeIcon,
                    UIMessageDialog.Buttons.OkCancel))
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, "");
                return false;
            }

            LsModule.SendCommand($"lc:use:filter {(int)cell},0");
            // Waits 1.5 s after the filter command before pumping starts.
            Task.Delay(1500).Wait();

            TestResult.SET_COMMENT = string.Format(Strings.LSAccuracyTest_Comment_MeasuringCellByPumping, cell,
                MeasureVolumeMl);
            if (!InitiatePumping())
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem,
                    Strings.LSAccuracyTest_MeasureCell_Starting_pump_flow_failed);
                return false;
            }

            // Subscribes this cell's signals so that GetWeight has data to read.
            ActivateSignal(result);

            Task.Delay(WaitTimeAfterStartingPump).Wait(TokenSource.Token);
            if (!IsTestAutomationRunning(false))
                return false;

            // The initial reading is the latest load-cell value after the 15 s wait.
            var initialWeight = result.GetWeight(Position.Initial);
            result.Results.Initial.Value = initialWeight;

            // Blocks for MeasurementTime while Status shows a countdown; false means the countdown
            // did not end within its allowance.
            if (!WaitAndShowProgress(result.Cell.ToString(), Status,
                    Strings.LSAccuracyTest_Status_MeasureCellTimeRemaining,
                    TimeSpan.FromSeconds(MeasurementTime.TotalSeconds * 1)))
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem,
                    Strings.LSAccuracyTest_MeasureCell_Error_occured_while_pumping_from_bottle);
                return false;
            }

            if (!IsTestAutomationRunning(false))
                return false;

            Status.TestXmlItem.SHOWTOUSER = false;
            Status.TestXmlItem.COMPLETETOSHOW = false;

            // The final reading is taken while the pump is still running, before the 1 s pause and
            // StopPumping.
            var measuredWeight = result.GetWeight(Position.Final);

            Task.Delay(1000).Wait();

            if (!StopPumping())
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem,
                    Strings.LSAccuracyTest_MeasureCell_Starting_pump_flow_failed);
                return false;
            }

            // rare cases might happen where the flow is actually greater if the solvent holding plate was moved by the operator (which might also happen by e.g. simply touching the tube).
            // In this case, the delta would be negative. To avoid stopping the test, we do not display the real value, but set the valid status to off which will cause the UI to be in warning status.
            var delta = Math.Round(initialWeight - measuredWeight, 3, MidpointRounding.AwayFromZero);
            // Rounded to 3 decimals: an initial 120.4567 and a final 115.2001 give 5.2566, which
            // is stored as 5.257 in Change.
            result.Results.Change.Value = delta;
            // A drop under 0.5, including any negative drop when the scale rose, is not
            // rated against limits; the delta is marked VAL_OFF with a message instead of a value.
            if (delta < 0.5d)
                {
                // An initial 100.0 and a final 100.2 give -0.2 and take this branch, and so does a
                // drop of 0.3.
                result.Results.Delta.TestXmlItem.LIMITS = null;
                result.Results.Delta.TestXmlItem.NAMEDVALUE_UNIT = string.Empty;
                result.Results.Delta.TestXmlItem.SET_VALUE =
                    Strings.LSAccuracyTest_MeasureCell_Measured_an_unexpected_increase_on_scale;
                result.Results.Delta.TestXmlItem.ValidState = Xml.NAMEDVALUES.NAMEDVALUE_VALIDSTATE.VAL_OFF;
                result.Results.Delta.TestXmlItem.Show();
            }
            else
            {
                // Delta is the shortfall against MeasureVolumeMl: a drop of 5.257 gives Delta = 5
                // - 5.257 = -0.257, whose validity StepEvaluation checks.
                result.Results.Delta.Value = MeasureVolumeMl - delta;
            }

            // Ends the signal subscriptions and sets the cell's filter back to 1 before the next
            // cell.
            DeactivateSignals();
            LsModule.SendCommand($"lc:use:filter {(int)cell},1");
            TestResult.SET_COMMENT = "";

            return true;
        }



        private bool WaitAndShowProgress(string prefix, DataResultValue progressResultValue, string stringId,
            TimeSpan totalTime)
        {
            // The linked source is cancelled with the test's token, and is also cancelled here on
            // timeout so the countdown task stops.
            var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(TokenSource.Token);
            try
            {
                // ReSharper disable once RedundantAssignment
                var progressTask = StartProgressTask(prefix, progressResultValue, stringId, totalTime, tokenSource.Token);

                // Allows 5 s beyond totalTime, so 60 s becomes 65000 ms.
                var milliSeconds = (int)totalTime.Add(TimeSpan.FromSeconds(5)).TotalMilliseconds;
                if (!progressTask.Wait(milliSeconds, tokenSource.Token))
                {
                    tokenSource.Cancel();
                    return false;
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
                // Task got cancelled -> Do nothing
            }
            finally
            {
                tokenSource.Dispose();
            }

            return true;
        }

        private static Task StartProgressTask(string prefix, DataResultValue progressResultValue, string stringId,
            TimeSpan totalTime,
            CancellationToken token)
        {
            // Writes the remaining seconds into the result value once a second, from totalTime
            // down to 0, so 60 s gives 61 updates; it stops on cancellation or if the write
            // throws.
            var progressTask = Task.Run(() =>
            {
                // update the current time of the progress progressDialog
                var totalSeconds = totalTime.TotalSeconds;

                while (!token.IsCancellationRequested && totalSeconds>=0)
                {
                    try
                    {
                        progressResultValue.ValueStr = string.Format(stringId, prefix,
                            totalSeconds >= 0 ? (object)totalSeconds : "0");

                        totalSeconds--;
                        Task.Delay(1000).Wait();
                    }
                    catch
                    {
                        return;
                    }
                }
            }, token);

            return progressTask;
        }


        private bool InitiatePumping()
        {
            // The purge runs for twice MeasurementTime, which is 120 s for 1 minute.
            var measurementTime = TimeSpan.FromSeconds(2.0 * MeasurementTime.TotalSeconds);

            // Firmware 7.40 and later also gets ";PRMP 0" appended to the ramp command.
            var pressureRamp = mICLPump.LcModule.IsFWRevisionAtLeast(7, 40) ? ";PRMP 0" : "";

            // With an automated purge valve, the ramp and purge commands run on a background task
            // that is not awaited, so this method returns while the purge is still running;
            // otherwise the flow is set directly to PurgeFlowMl.
            if (mICLPump.AutomatedPurgeValve)
            {
                // UP,DOWN are pressure ramps. Scales with limits and flow settings. At 1000 bar, the wash pump gets to 100 % in < 1 second
                Task.Run(() =>
                {
                    HandleReply(mICLPump.SendCommand("FRUP 100;FRDW 100" + pressureRamp));
                    HandleReply(mICLPump.PurgePump(MeasurementChannel, MeasureVolumeMl, measurementTime,
                        TokenSource.Token));
                });
                
            }
            else
            {
                // G4290/G7120 need this.
                HandleReply(mICLPump.SendCommand("FRMP 100" + pressureRamp));
                mICLPump.Flow = PurgeFlowMl;
            }

            // The result shows only whether the automation is still running; the command replies
            // go to HandleReply.
            return IsTestAutomationRunning(false);
        }


        private bool StopPumping()
        {
            // Mirrors InitiatePumping: ends the purge on automated-valve pumps and sets the flow
            // to 0 on the others.
            HandleReply(mICLPump.SendCommand(mICLPump.AutomatedPurgeValve ? "PURG 0" : "FLOW 0"));
            return IsTestAutomationRunning(false);
        }




        private void NewSignalData(ICL_BaseDevice sender, ISignalInfo signal, LCSignalData signalData)
        {
            // Empty batches are dropped.
            if (signalData.ScaledDataPoints.Length == 0)
                return;

            // Data goes to the newest entry in Results, which is the cell being measured; null
            // signals are skipped.
            Results.Last().Value.SignalLoadCell?.AddSignalData(signal, signalData);
            Results.Last().Value.SignalAdc?.AddSignalData(signal, signalData);
        }


        private void ActivateSignal(LsPlateResult result)
        {
            // Ends the subscriptions of all cells first, so only this cell feeds NewSignalData.
            DeactivateSignals();
            // Signals are matched by a name containing the cell's number, for example "LoadCell_2"
            // for a cell whose value is 2.
            var signalLoadCell =
                LsModule.Signals.FirstOrDefault(s => s.Name.Contains($"LoadCell_{(int)result.Cell}"));
            // A missing or failed signal aborts the test and returns, leaving this result's later
            // signals unset.
            if (signalLoadCell == null)
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, "Bottle plate signal not found!");
                return;
            }

            var signalAdc =
                LsModule.Signals.FirstOrDefault(s =>
                    s.Name.Contains($"ADC_LC_{(int)result.Cell}"));
            if (signalAdc == null)
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, "ADC signal not found!");
                return;
            }


            // activate load cell signal
            if (!LsModule.ActivateSignal(signalLoadCell))
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, "Failed to activate bottle plate signal!");
                return;
            }

            // The load-cell signal is tied to the PluginData signal named "LoadCellWeight" plus
            // the cell name, and its subscription is kept in Disposable.
            result.SignalLoadCell = new LevelSensingSignal(signalLoadCell,
                PluginData.Signals[$"LoadCellWeight{result.Cell}"].TestXmlItem)
            {
                Disposable = signalLoadCell.Device.SubscribeSignal(signalLoadCell, NewSignalData)
            };

            // activate load cell ADC signal
            if (!LsModule.ActivateSignal(signalAdc))
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, "Failed to activate ADC bottle plate signal!");
                return;
            }

            result.SignalAdc = new LevelSensingSignal(signalAdc,
                PluginData.Signals[$"LoadCellADC{result.Cell}"].TestXmlItem)
            {
                Disposable = signalAdc.Device.SubscribeSignal(signalAdc, NewSignalData)
            };

            // Pauses 1.5 s before the caller goes on.
            Task.Delay(1500).Wait();
        }


        private void DeactivateSignals()
        {
            // Covers every cell in Results; signals left null by an activation that stopped early
            // are skipped.
            foreach (var lsPlateResult in Results)
            {
                lsPlateResult.Value.SignalLoadCell?.Deactivate();
                lsPlateResult.Value.SignalAdc?.Deactivate();
            }
        }
    }

}
