using System;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Samplers
{
    /// <summary>The barcode reader cleaning and the delay volume tools, run by the test-set engine against the stand-in.</summary>
    public partial class SamplerTestRunTests
    {
        /// <summary>
        /// Runs the barcode reader cleaning tool on the multisampler: Start (each step starts the next
        /// one itself), the operator goes on in the cleaning instructions, until the given step ends
        /// as given; then the operator closes the tool. Returns the steps as the result lists them.
        /// </summary>
        private string[] RunBarcodeReaderCleaning(MultisamplerModule multisampler, int lastStep, Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView.ViewState lastState, params Tuple<string, Action>[] answers)
        {
            var bcrDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(bcrDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            try
            {
                RESULT result = Run(bcrDriver, SamplerTest("BCRCleaningTool", multisampler.Identifier, folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.BCRCleaningToolUI>(form);
                    var procedure = Steps(screen);
                    Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
                    TestSetRunTests.WaitFor(() => start.Enabled, 20);
                    start.PerformClick();
                    TestSetRunTests.WaitFor(() => procedure[lastStep].State == lastState, 30);
                    // the operator closes the tool: the program first asks it whether it can stop
                    Assert.True(form.Controls.OfType<UIApplication>().Single().CanStopTestRun());
                },
                    new[] { Tuple.Create<string, Action>("BCRCleaningToolInstructionDialog",
                        () => All(Dialog()).OfType<Button>().Single(b => b.Name == "continueButton").PerformClick()) }.Concat(answers).ToArray());
                return result.TABLES.Single().ROWS.Select(r => r.CELL[0].CELLVAL + ": " + r.CELL[1].CELLVAL).ToArray();
            }
            finally
            {
                bcrDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void BarcodeReaderCleaningPutsTheReaderIntoCleaningModeWithTheLightOnAndBack()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
            standIn.Modules.Add(multisampler);
            string[] steps = RunBarcodeReaderCleaning(multisampler, 2, Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView.ViewState.OK);

            Assert.Equal(new[] { "Prepare the cleaning: Done", "Clean the barcode reader: Done", "Finish the cleaning: Done" }, steps);
            // preparation: light on, cleaning mode on; the operator cleans; finalization: mode off, light off
            Assert.Equal(new[] { "LGHT 1", "BCR:CLEAN 1", "BCR:CLEAN 0", "LGHT 0" }, multisampler.Received.Where(c => c.StartsWith("LGHT") || c.StartsWith("BCR:CLEAN")).ToArray());
            Assert.False(multisampler.BCRCleaning);
        }

        [Fact]
        public void BarcodeReaderCleaningStopsWhenTheSamplerRefusesTheCleaningMode()
        {
            // without a barcode reader the sampler refuses the cleaning mode
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007") { Options = "" };
            standIn.Modules.Add(multisampler);
            string[] steps = RunBarcodeReaderCleaning(multisampler, 0, Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView.ViewState.Error);

            // the preparation failed, no further step ran: the light it switched on stays on
            Assert.Equal(new[] { "Prepare the cleaning: Error", "Clean the barcode reader: ", "Finish the cleaning: " }, steps);
            Assert.Equal(new[] { "LGHT 1" }, multisampler.Received.Where(c => c.StartsWith("LGHT") || c.StartsWith("BCR:CLEAN")).ToArray());
        }

        [Fact]
        public void BarcodeReaderCleaningSwitchesNothingOnWhenTheOperatorLeavesTheDoorOpen()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
            standIn.Modules.Add(multisampler);
            multisampler.OpenDoor();
            bool asked = false;
            string[] steps = RunBarcodeReaderCleaning(multisampler, 0, Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView.ViewState.Error,
                Tuple.Create<string, Action>("door was detected open", () =>
                {
                    asked = true;
                    Dialog().DialogResult = DialogResult.Cancel;
                }));

            // the door is checked first: cancelled there, neither the light nor the cleaning mode is switched on
            Assert.True(asked);
            Assert.Equal("Prepare the cleaning: Error", steps[0]);
            Assert.DoesNotContain(multisampler.Received, c => c.StartsWith("LGHT") || c.StartsWith("BCR:CLEAN"));
        }

        /// <summary>
        /// Runs the delay volume tool on the fraction collector, whose peak detector is the detector with
        /// 80 µl stored (the collector collecting, if so given): the operator types the given volume
        /// for the detector and applies it. Returns the result; what the screen showed first (the
        /// detector and its volume) and whether Apply is offered after the apply. The given action, if
        /// any, is what the operator does first on the tool.
        /// </summary>
        private RESULT RunDelayVolumeTool(FractionCollectorModule collector, bool collecting, string newVolume, out string shown, out bool applyOffered, Action<Agilent.LabDeviceToolkit.LC.Samplers.AfracoDelayVolumeControl> first, params Tuple<string, Action>[] answers)
        {
            var collectorDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(collectorDriver.Connection.Connect());
            collector.PeakDetectors.Add("G1315D:DEAAD00003");
            LC1100Module module = collectorDriver.Modules.Single(m => m.ModuleType == collector.Type);
            collectorDriver.Send(module, "PDDL \"G1315D:DEAAD00003\", 0, 80");
            if (collecting)
            {
                collectorDriver.Send(module, "STPT 10");
                collectorDriver.Send(module, "STRT");
            }
            collector.Received.Clear();
            string folder = PlugInBuilder.NewFolder();
            string firstShown = null;
            bool offered = false;
            try
            {
                RESULT result = Run(collectorDriver, SamplerTest("DelayVolumeTool", collector.Identifier, folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeToolUI>(form);
                    var control = All(screen).OfType<Agilent.LabDeviceToolkit.LC.Samplers.AfracoDelayVolumeControl>().Single();
                    first?.Invoke(control);
                    ListView configured = All(control).OfType<ListView>().Single(l => l.Name == "ConfiguredDevicesListView");
                    // the only configured detector is selected once the collector is read
                    TestSetRunTests.WaitFor(() => control.Visible && configured.Items.Count == 1 && configured.Items[0].Selected, 30);
                    var volume = All(control).OfType<NumericTextBox>().Single(t => t.Name == "DelayVolumeTextBox");
                    firstShown = configured.Items[0].SubItems[1].Text + " " + volume.Text;
                    // the operator types the new volume and applies it
                    volume.Modified = true;
                    volume.Text = newVolume;
                    Button apply = All(control).OfType<Button>().Single(b => b.Name == "ApplyButton");
                    Assert.True(apply.Enabled);
                    apply.PerformClick();
                    offered = apply.Enabled;
                }, answers);
                shown = firstShown;
                applyOffered = offered;
                return result;
            }
            finally
            {
                collectorDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void DelayVolumeToolShowsTheCollectorsPeakDetectorAndStoresItsNewDelayVolume()
        {
            var collector = new FractionCollectorModule(standIn, "G1364C", "DEAAF00005");
            standIn.Modules.Add(collector);
            string shown;
            bool applyOffered;
            RESULT result = RunDelayVolumeTool(collector, false, "118", out shown, out applyOffered, null);

            Assert.Equal("G1315D:DEAAD00003 80", shown);
            Assert.False(applyOffered);
            Assert.Equal(new[] { "PDDL \"G1315D:DEAAD00003\", 0, 118" }, collector.Received.Where(c => c.StartsWith("PDDL ")).ToArray());
            // the result lists the detector, its volume marked as stored
            ROW row = result.TABLES.Single(t => t.TABLETITLE == "Configured detectors").ROWS.Single();
            Assert.Equal(new[] { "*", "G1315D:DEAAD00003", "118.00" }, row.CELL.Select(c => c.CELLVAL.Split(' ')[0]).ToArray());
        }

        [Fact]
        public void DelayVolumeToolTellsWhenTheCollectorRefusesTheVolume()
        {
            // a collecting collector refuses to change its delay volumes
            var collector = new FractionCollectorModule(standIn, "G1364C", "DEAAF00005");
            standIn.Modules.Add(collector);
            string shown, message = null;
            bool applyOffered;
            RESULT result = RunDelayVolumeTool(collector, true, "118", out shown, out applyOffered, null,
                Tuple.Create<string, Action>("memory could not be updated", () =>
                {
                    message = (string)Dialog().GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Dialog());
                    Dialog().DialogResult = DialogResult.OK;
                }));

            Assert.Contains("0003", message);
            Assert.DoesNotContain(collector.Received, c => c.StartsWith("PDDL "));
            // the operator may apply it again; the result lists the volume typed, not marked as stored
            Assert.True(applyOffered);
            ROW row = result.TABLES.Single(t => t.TABLETITLE == "Configured detectors").ROWS.Single();
            Assert.Equal(new[] { "", "G1315D:DEAAD00003", "118.00" }, row.CELL.Select(c => c.CELLVAL.Split(' ')[0]).ToArray());
        }

        [Fact]
        public void DelayVolumeToolResetAfterABootWithTheDoorOpenLocksTheToolWhileTheNextResetRuns()
        {
            var collector = new FractionCollectorModule(standIn, "G1364C", "DEAAF00005") { BootingDoorOpen = true };
            standIn.Modules.Add(collector);
            string shown;
            bool applyOffered;
            var enabled = new System.Collections.Generic.List<bool>();
            RunDelayVolumeTool(collector, false, "118", out shown, out applyOffered, control =>
            {
                // the operator, asked to close the door, cancels; then closes it and resets the collector
                Button reset = All(control).OfType<Button>().Single(b => b.Name == "ResetButton");
                TestSetRunTests.WaitFor(() => reset.Enabled, 30);
                collector.BootingDoorOpen = false;
                reset.PerformClick();
                ListView configured = All(control).OfType<ListView>().Single(l => l.Name == "ConfiguredDevicesListView");
                configured.EnabledChanged += (s, e) => enabled.Add(configured.Enabled);
                reset.PerformClick();
            },
                Tuple.Create<string, Action>("door was detected open", () => Dialog().DialogResult = DialogResult.Cancel));

            Assert.Equal("G1315D:DEAAD00003 80", shown);
            // the next reset locks the tool until it ends (the last lock: the tool closing)
            Assert.Equal(new[] { false, true }, enabled.Take(2).ToArray());
        }
    }
}
