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
        private string[] RunBarcodeReaderCleaning(MultisamplerModule multisampler, int lastStep, Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView.ViewState lastState)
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
                    Tuple.Create<string, Action>("BCRCleaningToolInstructionDialog",
                        () => All(Dialog()).OfType<Button>().Single(b => b.Name == "continueButton").PerformClick()));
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

            Assert.Equal(new[] { "BCRCleaning Step Preparation: Status Done", "BCRCleaning Step Cleaning: Status Done", "BCRCleaning Step Finalization: Status Done" }, steps);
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
            Assert.Equal(new[] { "BCRCleaning Step Preparation: Status Error", "BCRCleaning Step Cleaning: ", "BCRCleaning Step Finalization: " }, steps);
            Assert.Equal(new[] { "LGHT 1" }, multisampler.Received.Where(c => c.StartsWith("LGHT") || c.StartsWith("BCR:CLEAN")).ToArray());
        }

        [Fact]
        public void DelayVolumeToolShowsTheCollectorsPeakDetectorAndStoresItsNewDelayVolume()
        {
            var collector = new FractionCollectorModule(standIn, "G1364C", "DEAAF00005");
            standIn.Modules.Add(collector);
            var collectorDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(collectorDriver.Connection.Connect());
            // the detector is the collector's peak detector, 80 µl before it
            collector.PeakDetectors.Add("G1315D:DEAAD00003");
            collectorDriver.Send(collectorDriver.Modules.Single(m => m.ModuleType == "G1364C"), "PDDL \"G1315D:DEAAD00003\", 0, 80");
            collector.Received.Clear();
            string folder = PlugInBuilder.NewFolder();
            string shown = null;
            RESULT result;
            try
            {
                result = Run(collectorDriver, SamplerTest("DelayVolumeTool", collector.Identifier, folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeToolUI>(form);
                    var control = All(screen).OfType<Agilent.LabDeviceToolkit.LC.Samplers.AfracoDelayVolumeControl>().Single();
                    ListView configured = All(control).OfType<ListView>().Single(l => l.Name == "ConfiguredDevicesListView");
                    // the only configured detector is selected once the collector is read
                    TestSetRunTests.WaitFor(() => control.Visible && configured.Items.Count == 1 && configured.Items[0].Selected, 30);
                    var volume = All(control).OfType<NumericTextBox>().Single(t => t.Name == "DelayVolumeTextBox");
                    shown = configured.Items[0].SubItems[1].Text + " " + volume.Text;
                    // the operator types the new volume and applies it
                    volume.Modified = true;
                    volume.Text = "118";
                    Button apply = All(control).OfType<Button>().Single(b => b.Name == "ApplyButton");
                    Assert.True(apply.Enabled);
                    apply.PerformClick();
                    Assert.False(apply.Enabled);
                });
            }
            finally
            {
                collectorDriver.Connection.Disconnect();
            }

            Assert.Equal("G1315D:DEAAD00003 80", shown);
            Assert.Equal(new[] { "PDDL \"G1315D:DEAAD00003\", 0, 118" }, collector.Received.Where(c => c.StartsWith("PDDL ")).ToArray());
            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // the result lists the detector, its volume marked as stored
            ROW row = result.TABLES.Single(t => t.TABLETITLE == "Afraco Delay Volume Table Configured Detectors").ROWS.Single();
            Assert.Equal(new[] { "*", "G1315D:DEAAD00003", "118.00" }, row.CELL.Select(c => c.CELLVAL.Split(' ')[0]).ToArray());
        }
    }
}
