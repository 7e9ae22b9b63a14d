/*
 * Runs a capillary leak test on a 2D-LC pump system. StepPrepare identifies the system through
 * Controller2DSystem, records module info, takes settings from a config dialog and makes the pump
 * ready. The side A and side B steps then each measure one loop side while streaming pressure and
 * flow into the test's signal plots, and StepEvaluateResult checks every result value against its
 * limits. Results come both from measurement-ended events and from the value MeasureSide returns;
 * both go through UpdateResults, which can cancel the shared TokenSource and abort the test. The
 * measurement steps rely on StepPrepare having set Config and Controller first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System.Threading;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.CapillaryLeak2DLC
{
    public class CapillaryLeak2DlcTest : PumpTestBase
    {
        /// <summary>
        /// Links each subscribed device signal to the plot item that receives its points.
        /// ActivateSignals fills it and StopSignals empties it, so it holds only the current side's
        /// signals.
        /// </summary>
        private readonly Dictionary<ISignalInfo, SIGNAL> _signals;
        /// <summary>
        /// Set to true only after both the config dialog and the port/plug prompt were accepted.
        /// The finish handler then reminds the user to remove the blank nut only in runs that got
        /// that far.
        /// </summary>
        private bool ShowBlankNutRemoveMessage { get; set; }

        public CapillaryLeak2DlcTest() : base()
        {
            _signals = new Dictionary<ISignalInfo, SIGNAL>();
        }

        internal Configuration Config { get; set; }

        internal Controller2DSystem? Controller { get; set; }

        protected override void TestAutomation_GenericFinished(object? sender, TestFinishEventArgs e)
        {
            // Cancels first so that a MeasureSide still running sees the token before pressure is
            // released. Each cleanup step has its own try, so a failure in one still lets the
            // other and the base handler run.
            TokenSource.Cancel();

            try
            {
                Controller?.ReleasePressure();
            }
            catch (Exception ex)
            {
                EPTrace.Error($"Cleanup - releasing pressure: {ex.Message}");
            }

            try
            {
                StopSignals();
            }
            catch (Exception ex)
            {
                EPTrace.Error($"Cleanup - stopping signals: {ex.Message}");
            }

            base.TestAutomation_GenericFinished(sender, e);

            if (ShowBlankNutRemoveMessage)
            {
                ShowMessageBox(Strings.CapillaryLeak2DlcTest_TestAutomation_GenericFinished_Please_remove_the_blank_nut, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
            }
        }

        public void StepPrepare()
        {
            ShowBlankNutRemoveMessage = false;

            Config = new Configuration();

            try
            {
                // IdentifySystem and the event wiring can throw. The catch turns that into a
                // failed test and returns before Controller is used further.
                Controller = Controller2DSystem.IdentifySystem(ICLInstrument);

                CreateInfoResultValues();

                // Handlers on these events place plot markers at each position's start and end.
                // The end handler also pushes each partial result into UpdateResults, so limits
                // are checked during the measurement and not only after MeasureSide returns.
                Controller.MeasurementStartedEvent += (_, e) => AddMeasurementMarker(e);
                Controller.MeasurementEndedEvent += (_, e) =>
                {
                    AddMeasurementMarker(e);
                    UpdateResults(e.Result);
                };
            }
            catch (Exception x)
            {
                ErrorAction(this, TESTSTATUS.Failed, $"{Strings.CapillaryLeak2DlcTest_StepPrepare_Error_while_identifying_the_system}: {x.Message}");
                return;

            }

            // Fails the test only when neither deck has a loop. Having loops on one deck is
            // enough, and the dialog then greys out the empty side.
            if (Controller.DeckALoops < 1 && Controller.DeckBLoops < 1)
            {
                ErrorAction(this, TESTSTATUS.Failed, Strings.CapillaryLeak2DlcTest_StepPrepare_NoLoopsConfigured);
                return;
            }

            Controller.PrepareSystem();

            // Seeds the maximum pressure from the configured target and then lets the HIPR and
            // instrument-dependent calls adjust it. The resulting MaxPressure, truncated to int,
            // becomes the target shown in the dialog.
            SetMaxPressure(Config.TargetPressureBar);
            SetMaxPressureAsHIPR();
            SetInstrumentDependentMaxPressure();
            Config.TargetPressureBar = (int)MaxPressure;

            var dialogResult = ShowConfigUi();
            if (DialogResult.Cancel == dialogResult)
            {
                ErrorAction(this, TESTSTATUS.AbortedbyUser, "Config UI");
                return;
            }

            ShowBlankNutRemoveMessage = true;

            // Deck values
            if (PluginData.ResultValues.TryGetValue("NumberOfLoops", out DataResultValue? numberOfLoops))
            {
                // For example, three loops on deck A and none on B gives "A:3 B:0".
                numberOfLoops.ValueStr = $"A:{Controller.DeckALoops} B:{Controller.DeckBLoops}";
            }

            // ASM values
            if (Controller.ValveSwitch.ValveType == ValveType.Valve_6_5_DVM && PluginData.ResultValues.TryGetValue("ASMPathInMeasurementFriendly", out DataResultValue? asmLoopIdentified))
            {
                asmLoopIdentified.ValueStr = Config.MeasureAsmLoop ? Strings.Yes : Strings.No;
                TestResult.NAMEDVALUES.Replace(new NAMEDVALUE
                {
                    NAME = "ASMPathInMeasurement",
                    SET_VALUE = Config.MeasureAsmLoop ? Strings.Yes : Strings.No,
                    SET_MIN_VISIBILITY_LEVEL = 40
                });
            }

            if (!Controller.MakeReady())
                ErrorAction(this, TESTSTATUS.Failed, "Making 2D pump ready failed!");
        }

        public void StepLeakMeasurementSideA()
            => LeakMeasurement(LoopSide.A);

        public void StepLeakMeasurementSideB()
            => LeakMeasurement(LoopSide.B);

        public void StepEvaluateResult() => CheckLimits();

        private void LeakMeasurement(LoopSide side)
        {
            // MeasureLoopPath is a flag set of sides. A side the user did not select marks the
            // current step as Skipped instead of measuring it.
            if (!Config.MeasureLoopPath.HasFlag(side))
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
                return;
            }

            ActivateSignals(side);

            var result = Controller.MeasureSide(side, Config, TokenSource.Token);

            // UpdateResults, called from the ended event, may already have aborted the run. In
            // that case nothing more is reported here.
            if (!IsTestAutomationRunning(false))
                return;

            UpdateResults(result);

            // A preparation failure always fails the test. A measurement failure fails it only
            // when ContinueOnFail is off, with the failing results joined by CRLF. Any other
            // status continues.
            switch (result.SummaryStatus)
            {
                case LeakResult.Status.FailureInPrepare:
                    ErrorAction(this, TESTSTATUS.Failed, result.SummaryMessage);
                    break;
                case LeakResult.Status.FailureInMeasurement:
                    if (!Config.ContinueOnFail)
                        ErrorAction(this, TESTSTATUS.Failed, string.Join("\r\n", result.Results.Where(r => r.ResultStatus == LeakResult.Status.FailureInMeasurement).ToList()).ToString());
                    break;
            }

            StopSignals();
        }

        private void UpdateResults(LeakResultSet result)
        {
            // Builds the result key from the side and position. For example, side A, position 2
            // gives "DeckALoop2Leak" with deck valves and "ALoop2Leak" otherwise. Keys that do not
            // exist are skipped.
            var prefix = (Controller.ParkingConfig == ParkingType.DeckValves) ? "Deck" : "";

            result.Results.ForEach(r =>
            {
                if (PluginData.ResultValues.TryGetValue($"{prefix}{r.Side}Loop{r.Position}Leak", out DataResultValue? resultDataValue))
                {
                    if (r.ResultStatus == LeakResult.Status.Success)
                    {
                        resultDataValue.Value = r.LeakRateInMl;
                    }
                    else
                    {
                        // A failed position gets a text value and is marked INVALID instead of
                        // receiving a rate. CheckLimits below then sees it.
                        resultDataValue.TestXmlItem.SET_VALUE = r.ResultStatus == LeakResult.Status.FailureInMeasurement ? Strings.CapillaryLeak2DlcTest_UpdateResults_Failure_during_measurement : Strings.CapillaryLeak2DlcTest_UpdateResults_Failure_during_preparation;
                        resultDataValue.TestXmlItem.ValidState = NAMEDVALUE_VALIDSTATE.INVALID;
                        resultDataValue.TestXmlItem.Show();
                    }
                }
            });

            // Checks limits without changing TestStatus. It cancels the token so the measurement
            // in progress stops, but only while the automation is still running, which keeps a
            // second abort from being raised.
            if (!CheckLimits(false) && !Config.ContinueOnFail && IsTestAutomationRunning(false))
            {
                TokenSource.Cancel();
                ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.CapillaryLeak2DlcTest_UpdateResults_Measurement_out_of_limits);
            }
        }

        private void AddMeasurementMarker(MeasurementStartEventArgs start)
        {
            AddXMarker(
                Controller.ParkingConfig == ParkingType.DeckValves ? $"Deck: {start.Side} Loop {start.Position}" : $"Side: {start.Side}",
                Helper.GetColor(start.Position));
        }

        private bool CheckLimits(bool setTestStatus = true)
        {
            // Returns true when no result value is both marked as specified and invalid, including
            // when there are no result values. Values whose validity is unspecified never fail.
            if (!PluginData.ResultValues.Values.Any(drv => !drv.TestXmlItem.ISVALID && drv.TestXmlItem.ISVALIDSpecified))
                return true;

            if (setTestStatus)
                TestStatus = TESTSTATUS.AbortedbySystem;

            return false;
        }

        private void ActivateSignals(LoopSide loopSide)
        {
            // Stopping the previous side first is needed because Dictionary.Add throws on a key
            // already present, and the same pump signals are reused for side B.
            if (_signals.Any())
                StopSignals();

            var signalPresure = Controller.Pump2D.Signals.FirstOrDefault(s => s.Name.Equals("Pressure"));
            if (signalPresure != null)
            {
                // The target plot is chosen by side. For example, side B writes pressure into
                // "SignalPressureB".
                _signals.Add(signalPresure, PluginData.Signals[$"SignalPressure{loopSide}"].TestXmlItem);
                signalPresure.Device.SubscribeSignal(signalPresure, NewSignalData);
            }

            var signalFlow = Controller.Pump2D.Signals.FirstOrDefault(s => s.Name.Equals("Flow"));
            if (signalFlow != null)
            {
                _signals.Add(signalFlow, PluginData.Signals[$"SignalFlow{loopSide}"].TestXmlItem);
                signalFlow.Device.SubscribeSignal(signalFlow, NewSignalData);
            }

            if (_signals.Any())
            {
                Controller.Pump2D.ActivateSignal(_signals.Keys);
                // Blocks for 1.5 s after activation before the measurement starts.
                Thread.Sleep(1500);
            }
            else
            {
                AddLogLine("FYI...no signals Pressure and Flow found on the module!?", LOG_CATEGORY.LogWarning);
            }
        }

        private void StopSignals()
        {
            foreach (var signal in _signals)
            {
                // Unsubscribes and deactivates each signal, then clears the map. A second call
                // therefore does nothing.
                signal.Key.Device.UnsubscribeSignal(signal.Key, NewSignalData);
                Controller.Pump2D.DeactivateSignal(signal.Key);
            }
            _signals.Clear();
        }

        private void NewSignalData(ICL_BaseDevice sender, ISignalInfo signal, LCSignalData signalData)
        {
            if (signalData.ScaledDataPoints.Length == 0)
                return;

            // Drops packets for signals that are no longer mapped, such as data that arrives after
            // StopSignals.
            if (!_signals.ContainsKey(signal))
                return;

            if (!_signals[signal].X_STEPSpecified)
                _signals[signal].SET_XSTEP(0, signalData.Interval / 60000d); // 60000d means 1000 * 60

            _signals[signal].AddDataPointsY(signalData.ScaledDataPoints);
        }

        protected override void AddXMarker(string label, System.Drawing.Color color)
        {
            AddXMarker(label, color, 0d);
        }

        protected void AddXMarker(string text, System.Drawing.Color color, double xOffset)
        {
            // The marker position comes from the first signal that already has data: point count ×
            // X_STEP minus xOffset, clamped at 0. For example, 600 points × 0.005 gives 3.0. Later
            // signals reuse that position, because once it is set it is no longer below zero.
            double longestSignalTime = double.MinValue;

            foreach (var item in _signals)
            {
                var d = item.Value.GetSignalDataY();
                if (d is null || d.Length == 0)
                    continue;

                // The check is false once the position has been set, even when it was clamped to
                // 0. Signals with no data yet get no marker.
                if (longestSignalTime < 0)
                {
                    longestSignalTime = d.Length * item.Value.X_STEP;
                    longestSignalTime -= xOffset;
                    if (longestSignalTime < 0)
                        longestSignalTime = 0d;
                }

                item.Value.AddSignalMarkerX(text, longestSignalTime, color);
            }
        }

        private void CreateInfoResultValues()
        {
            var ns = TestResult.NAMEDVALUES;
            // Records the pump, valve and parking setup at visibility level 40.
            ns.Replace(new NAMEDVALUE { NAME = "2D Pump", SET_VALUE = Controller.Pump2D.ModuleID, SET_MIN_VISIBILITY_LEVEL = 40 });
            ns.Replace(new NAMEDVALUE { NAME = "2D Valve", SET_VALUE = Controller.ValveSwitch.Info(), SET_MIN_VISIBILITY_LEVEL = 40 });
            ns.Replace(new NAMEDVALUE { NAME = "ParkConfig", SET_VALUE = Controller.ParkingConfig.ToString(), SET_MIN_VISIBILITY_LEVEL = 40 });
            // Deck valve entries are written only for the DeckValves parking type. A missing park
            // valve gives a null value through the ?. operator.
            if (Controller.ParkingConfig == ParkingType.DeckValves)
            {
                ns.Replace(new NAMEDVALUE { NAME = "DeckA", SET_VALUE = Controller.ValveParkA?.Info(), SET_MIN_VISIBILITY_LEVEL = 40 });
                ns.Replace(new NAMEDVALUE { NAME = "DeckB", SET_VALUE = Controller.ValveParkB?.Info(), SET_MIN_VISIBILITY_LEVEL = 40 });
            }
        }

        private DialogResult ShowConfigUi()
        {
            // Reads the gradient composition from the pump as an int. GetChannelInUse turns it
            // into the channel preselected in the dialog.
            var pumpChannelsRaw = Controller.Pump2D.SendCommand<int>("P2DLC:GRAD:COMP?");
            var channelInUse = GetChannelInUse(Controller.Pump2D, pumpChannelsRaw);

            var configDialog = new ConfigDialog2Dlc(new ConfigDialog2DLCSettings()
            {
                Channels = Controller.Pump2D.Channels,
                SelectedChannel = channelInUse,
                TargetPressure = Config.TargetPressureBar,
                ParkingConfig = Controller.ParkingConfig,
                AsmValveInstalled = Controller.ValveSwitch.ValveType == ValveType.Valve_6_5_DVM,
                Message = Strings.CapillaryLeak2DlcTest_ShowConfigUi_Message,
                DeckASelectable = Controller.DeckALoops > 0,
                DeckBSelectable = Controller.DeckBLoops > 0
            })
            { Title = Strings.CapillaryLeak2DlcTest_ShowConfigUi_Configure_the_test_run };

            var result = ShowDlgModal(configDialog.UiForm);

            // Any result other than OK is returned unchanged, and Config keeps its previous
            // values.
            if (result != DialogResult.OK)
                return result;

            Config.PumpChannel = configDialog.SelectedChannel;
            Config.ContinueOnFail = configDialog.ContinueMeasurementOnFailure;
            Config.MeasureAsmLoop = configDialog.IncludeAsmLoopInMeasurement;
            Config.MeasureLoopPath = configDialog.LoopsToMeasure;
            // A Valve_6_7_DVM uses port 6 and plug 7. Any other valve type uses port 5 and plug
            // 10. Both numbers fill the prompt text.
            int port = Controller.ValveSwitch.ValveType == ValveType.Valve_6_7_DVM ? 6 : 5;
            int plug = Controller.ValveSwitch.ValveType == ValveType.Valve_6_7_DVM ? 7 : 10;

            // The OkCancel result of this prompt is what StepPrepare receives. Cancelling here
            // aborts the test just as cancelling the dialog does.
            result = ShowMessageBox(string.Format(Strings.CapillaryLeak2DlcTest_ShowConfigUi_, port, plug), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);
            return result;
        }
    }
}
